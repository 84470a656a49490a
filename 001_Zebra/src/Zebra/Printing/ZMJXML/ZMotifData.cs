/*
 * Declares the data shapes for card settings: integer and float min/max/val triples, a custom card
 * description with transfer temperature, transfer speed and lamination adjustment groups, and
 * struct forms of those groups. CustomCardInfo is a class that inherits the PropertyChanged event,
 * while CustomCardInfoT is a struct with the same member names whose groups use the T structs.
 * Every triple stores its three values independently, with no range check on set.
 */
using System.Runtime.InteropServices;

namespace Zebra.Printing.ZMJXML {
    /// <summary>
    /// MinMaxVal is a class, so structs that hold it, such as TransferTempInfoT and
    /// LaminationAdjustmentsNewT, share the same instances when copied. Setting val through one
    /// copy shows in every copy.
    /// </summary>
    public class MinMaxVal : NotifyPropertyChanged {
        public int min { get; set; }
        public int max { get; set; }
        public int val { get; set; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct MinMaxValFloat {
        public float min { get; set; }
        public float max { get; set; }
        public float val { get; set; }
    }

    public class CustomCardInfo : NotifyPropertyChanged {
        public int type { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public float thickness { get; set; }
        public byte coercivity { get; set; }
        public bool magStripe { get; set; }
        public bool contactEncode { get; set; }
        public bool contactlessEncode { get; set; }
        /// <summary>
        /// These three groups are public fields rather than properties, unlike the other members of
        /// this class.
        /// </summary>
        public TransferTempInfo transferTemp;
        public TransferSpeedInfo transferSpeed;
        public int calTable { get; set; }
        public LaminationAdjustmentsNew lamAdjustments;
        public string displayedString { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CustomCardInfoT {
        public int type { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public float thickness { get; set; }
        public byte coercivity { get; set; }
        public bool magStripe { get; set; }
        public bool contactEncode { get; set; }
        public bool contactlessEncode { get; set; }
        public TransferTempInfoT transferTemp { get; set; }
        public TransferSpeedInfoT transferSpeed { get; set; }
        public int calTable { get; set; }
        public LaminationAdjustmentsNewT lamAdjustments { get; set; }
        public string displayedString { get; set; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct TransferTempInfoT {
        public MinMaxVal topSingle { get; set; }
        public MinMaxVal bottomSingle { get; set; }
        public MinMaxVal topDouble { get; set; }
        public MinMaxVal bottomDouble { get; set; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct TransferSpeedInfoT {
        public MinMaxValFloatT inputSingle { get; set; }
        public MinMaxValFloatT outputSingle { get; set; }
        public MinMaxValFloatT inputDouble { get; set; }
        public MinMaxValFloatT outputDouble { get; set; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct MinMaxValFloatT {
        public float min { get; set; }
        public float max { get; set; }
        public float val { get; set; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct LaminationAdjustmentsNewT {
        public MinMaxVal topTempAdjust { get; set; }
        public MinMaxVal bottomTempAdjust { get; set; }
        /// <summary>
        /// Uses MinMaxValFloat rather than MinMaxValFloatT. The two have the same members but are
        /// distinct types, and one does not convert to the other.
        /// </summary>
        public MinMaxValFloat speedAdjust { get; set; }
    }
}
