/*
 * Holds the data shapes behind the printer utility's pages. Plain structs carry values read back
 * from a printer: versions, sensors, media levels, laminator state and network counters. Classes
 * that derive from NotifyPropertyChanged back editable settings, and only the properties with
 * hand-written setters raise change events. Some of those setters keep other members in step: the
 * job log ties LogFileName to createLogEachDay, the color page can lock yellow, magenta and cyan
 * together, and the black optimization page copies each value into front or back fields by Side.
 * Page classes such as PrinterSettingsPage bundle these sections as public fields.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing;
using Microsoft.Win32;

using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;

namespace Zebra.Printing.Communication
{
    /// <summary>
    /// Base class for the page models. Subclasses call OnPropertyChanged by hand from their
    /// setters, so auto-properties in derived classes never raise PropertyChanged.
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        #region Functions
        /// <summary>
        /// Actual implementation that raises the event. 
        /// null check is used to ensure it only fires when someone is listening
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // The delegate is copied to a local first, so a listener that unsubscribes on another
            // thread between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is always this instance, and the event carries only the property
                // name, not the old or new value.
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion 
    }

    #region PAGES

    #region Printer (Home)

    #region Printer Information

    /// <summary>
    /// A value type, so assigning or passing it copies every field. Here cardsPrinted is an int,
    /// while Dashboard_PrinterInformation carries CardsPrinted as a string.
    /// </summary>
    public struct PrinterPageInformation
    {
        public string firmwareVersion { get; set; }
        public string hcbVersion { get; set; }
        public string mabVersion { get; set; }
        public string lamVersion { get; set; }
        public string lamMabVersion { get; set; }
        public string commInterface { get; set; }
        public string serialNo { get; set; }
        public string transferType { get; set; }
        public string lamSerialNo { get; set; }
        public string magEncodeType { get; set; }
        public string smartcardEncoderType { get; set; }
        public string laminatorType { get; set; }
        public int cardsPrinted { get; set; }
        public string ipv4Address { get; set; }
        public string ipv6Address { get; set; }
        public string netmask { get; set; }
        public string gateway { get; set; }
        public string macAddress { get; set; }
    }

    /// <summary>
    /// Every member is a string, including counts such as CardsPrinted and CardsLaminated. Any
    /// numeric handling has to parse them first.
    /// </summary>
    public struct Dashboard_PrinterInformation
    {
        public string FWVersion { get; set; }
        public string LamVersion { get; set; }
        public string MABVersion { get; set; }
        public string HCBVersion { get; set; }
        public string LamMABVersion { get; set; }
        public string Interface { get; set; }
        public string TransferType { get; set; }
        public string CardType { get; set; }
        public string Serialno { get; set; }
        public string LamSerialno { get; set; }
        public string OCPStatus { get; set; }
        public string IPV4Address { get; set; }
        public string IPV6Address { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public string MACAddress { get; set; }
        public string MagneticEncodeType { get; set; }
        public string LaminatorType { get; set; }
        public string SmartcardEncodeType { get; set; }
        public string CardsPrinted { get; set; }
        public string CardsLaminated { get; set; }
        public string PerformanceOption { get; set; }
        public string ErrorRecovery { get; set; }
    }

    /// <summary>
    /// Most readings are strings. The exceptions are tricolorError, an int, and LaminatorPresent, a
    /// bool.
    /// </summary>
    public struct Dashboard_SensorInformation
    {
        public string filmTakeupEnc { get; set; }
        public string ribbonPayoutEnc { get; set; }
        public string doorOpen { get; set; }
        public string cardEdgeBlocked { get; set; }
        public string tricolorState { get; set; }
        public string lockSensorOpen { get; set; }
        public string headCamBlocked { get; set; }
        public string filmStripeBlocked { get; set; }
        public string cardFeederBlocked { get; set; }
        public int tricolorError { get; set; }
        public string volt24 { get; set; }
        public string voltAC { get; set; }
        public string printHeadTemp { get; set; }
        public string topTransferTemp { get; set; }
        public string bottomTransferTemp { get; set; }
        public bool LaminatorPresent { get; set; }
    }

    /// <summary>
    /// Each medium has a description, a remaining count and an initial size, all ints. Laminate
    /// values sit beside a LaminatorPresent flag, which a reader can check before using them.
    /// </summary>
    public struct Dashboard_Mediaformation
    {
        public string ribbonDescription { get; set; }
        public int ribbonRemaining { get; set; }
        public int ribbonInitialsize { get; set; }
        public string filmDescription { get; set; }
        public int filmRemaining { get; set; }
        public int filmInitialsize { get; set; }
        public bool LaminatorPresent { get; set; }
        public string topLaminateDescription { get; set; }
        public int topLaminateRemaining { get; set; }
        public int topLaminateInitialsize { get; set; }
        public string bottomLaminateDescription { get; set; }
        public int bottomLaminateRemaining { get; set; }
        public int bottomLaminateInitialsize { get; set; }
    }

    /// <summary>
    /// Laminator status for the dashboard. topMediaRaw and bottomMediaRaw are ints, and every other
    /// reading except LaminatorPresent is a string.
    /// </summary>
    public struct Dashboard_LaminatorPageInformation
    {
        public bool LaminatorPresent { get; set; }
        public string Status { get; set; }
        public string Faults { get; set; }
        public string Warnings { get; set; }
        public string LineVoltage { get; set; }
        public string LCBVersion { get; set; }
        public string MABVersion { get; set; }
        public string entryBlocked { get; set; }
        public string stagingBlocked { get; set; }
        public string exitBlocked { get; set; }
        public string lamDoorOpen { get; set; }
        public int topMediaRaw { get; set; }
        public int bottomMediaRaw { get; set; }
        public string topTemp { get; set; }
        public string botTemp { get; set; }
        public string TotalUptime { get; set; }
        public string TopBulpontime { get; set; }
        public string BottomBulpontime { get; set; }
        public string cardsProcessed { get; set; }
        public string cardsLaminated { get; set; }
    }

    /// <summary>
    /// Wireless link state and traffic counters. Most counters are int, so a value above
    /// int.MaxValue cannot be held here.
    /// </summary>
    public struct Dashboard_WirelessNetWorkInformation
    {
        public string state { get; set; }
        public int noiseFloor { get; set; } 
        /// <summary>
        /// channel is a byte, so it can only hold values from 0 to 255.
        /// </summary>
        public byte channel { get; set; }
        public string wirelessSecurity { get; set; }
        public int receiveSignalStrength { get; set; }
        public string wirelessCrypto { get; set; }
        public int signalToNoiseRatio { get; set; }
        public int rate { get; set; }
        public int linkLost { get; set; }
        public string bssid { get; set; }
        public string ssid { get; set; }
        public int failed { get; set; }
        public int rtsFailure { get; set; }
        public int ackFailure { get; set; }
        public int retry { get; set; }
        public int rxFrag { get; set; }
        public int multiRetry { get; set; }
        public int frameDuplicate { get; set; }
        public int frameCheckSeqError { get; set; } 
        public int txSuccessRate { get; set; }
        public int txRetryRate { get; set; }
        public int rxSuccessRate { get; set; }
        public int rxDuplicateRate { get; set; }
        public int rtsSuccess { get; set; }
        public int rtsSuccessRate { get; set; }
        public int txFrame { get; set; }
        public int multicastRxFrame { get; set; }
        public int multicastTransmissionFrame { get; set; }
        public string ipAddress { get; set; }
        public string netMask { get; set; }
        public string gateway { get; set; }
        public string macAddress { get; set; }
        public int bytesSent { get; set; }
        public int unicastPacketsSent { get; set; }
        public int sendErrors { get; set; }
        public int discardedPacketsSent  { get; set; }
        public int nonUnicastPacketsSent { get; set; }
        public int bytesReceived { get; set; }
        public int unicastPacketsReceived { get; set; }
        public int receiveErrors { get; set; }
        public int discardedPacketsReceived { get; set; }
        public int nonUnicastPacketsReceived { get; set; }
    }
    #endregion

    #region Printer Settings
    /// <summary>
    /// Settings read from the printer. Apart from ocpLanguage, every value is an int, including the
    /// offsets and errorRecoveryMode.
    /// </summary>
    public struct PrinterSettingsPageInformationValue
    {
        public string ocpLanguage { get; set; }
        public int lcdContrast { get; set; }
        public int errorRecoveryMode { get; set; }
        public int topSingle { get; set; }
        public int topDouble { get; set; }
        public int bottomSingle { get; set; }
        public int bottomDouble { get; set; }
        public int filmPrintXOffset { get; set; }
        public int filmPrintYOffset { get; set; }
        public int cardCenterXOffset { get; set; }
        public int cardCenterYOffset { get; set; }
    }
    #endregion
    #endregion

    #region Configuration Page

    #region Firmware And Settings
    /// <summary>
    /// All members are auto-properties, so setting them raises no PropertyChanged, even though the
    /// class derives from NotifyPropertyChanged. A bound view shows only the values present when it
    /// reads them.
    /// </summary>
    public class Configuration_FirmwareAndSettings : NotifyPropertyChanged
    {
        public string OCPLanguage { get; set; }
        public int Type { get; set; }
        public int LCDContrast { get; set; }
        public string ErrorRecoveryMode { get; set; }
        public bool bestPrintQuality { get; set; }
        public string FilePath { get; set; }
        #region Functions
        #endregion
    }
    #endregion

    #region Joblog
    public class Configuration_Joblog : NotifyPropertyChanged
    {
       
        public bool EnableLogging { get; set; }
        #region PROPERTIES
        /// <summary>
        /// Public backing field for createLogEachDay. Writing it directly skips both change events
        /// and leaves LogFileName as it was.
        /// </summary>
        public bool _createLogEachDay = false;
        public string _LogFileName;
        /// <summary>
        /// Toggling this property also rewrites LogFileName. Any name already entered is replaced
        /// whenever the flag is set, even to its current value.
        /// </summary>
        public bool createLogEachDay
        {
            get
            {
                return _createLogEachDay;
            }
            set
            {
                _createLogEachDay = value;
                // The flag's own event fires before LogFileName changes, so a listener reacting to
                // it still sees the old file name.
                OnPropertyChanged("createLogEachDay");
                if (_createLogEachDay)
                {
                    // Example: setting true gives LogFileName "ZXPLog", and setting false empties
                    // it. The two events then fire in order: createLogEachDay first, then
                    // LogFileName.
                    LogFileName = "ZXPLog";
                }
                else
                {
                    LogFileName = "";
                }
                // LogFileName is an auto-property, so its change must be announced here. Otherwise
                // bound views would keep showing the old name.
                OnPropertyChanged("LogFileName");
            }
        }

        /// <summary>
        /// Assigning LogFileName directly raises no event. Only changes made through
        /// createLogEachDay are announced.
        /// </summary>
        public string LogFileName { get; set; }
        public string Seperator { get; set; }
        public bool Time { get; set; }
        public bool Date { get; set; }
        public bool PrinterSerialNo { get; set; }
        public bool StaticText { get; set; }
        public string StaticTextVal { get; set; }
        public bool IPAddress { get; set; }
        public bool MagneticTrack1 { get; set; }
        public bool MagneticTrack2 { get; set; }
        public bool MagneticTrack3 { get; set; }
        public bool MagEncoder { get; set; }
        public bool UserName { get; set; }
        public bool ZMJJobID { get; set; }
        public string StoreAt { get; set; }
        #endregion
        #region Functions    
        #endregion
    }
    #endregion

    #region Wired Network

    public class Configuration_Wirednetwork : NotifyPropertyChanged
    {
        #region Properties
        public bool DHCP { get; set; }
        public bool SNMP { get; set; }
        public string IPAddress { get; set; }
        public string Subnetmask { get; set; }
        public string Gateway { get; set; }
        public string MACAddress { get; set; }
        #endregion
    }

    #endregion


    #region Wireless Network

    /// <summary>
    /// Settings for the wireless interface. The AccessPoint collection raises its own events when
    /// items are added or removed, but replacing the whole collection through the setter raises
    /// none.
    /// </summary>
    public class Configuration_WirelessNetwork : NotifyPropertyChanged
    {
        public ObservableCollection<WAccessPoint> AccessPoint { get; set; }
        #region Properties
        public bool DHCP { get; set; }
        public bool SNMP { get; set; }
        public string IPAddress { get; set; }
        public string Subnetmask { get; set; }
        public string Gateway { get; set; }
        public string SSID { get; set; }
        public string BSSID { get; set; }
        public int Channel { get; set; }
        public string Security { get; set; }
        public string Encryption { get; set; }
        /// <summary>
        /// The pass phrase is held as a plain string, like the other fields here.
        /// </summary>
        public string PassPhrase { get; set; }
        #endregion
        #region Functions        
        #endregion
    }
    #endregion

    #endregion

    #region Printer Settings Page

    #region Printing Options

    public class PrinterSettings_PrintingOptions : NotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Orientation is kept as a short. The rotations for each side are kept separately as
        /// RotationEnum values.
        /// </summary>
        public short dmOrientation{ get; set; }
        public PrintSide printSide { get; set; }
        public bool printFrontOnBackSide { get; set; }
        public RotationEnum frontRotation { get; set; }
        public RotationEnum backRotation { get; set; }

        #endregion
    }
    #endregion

    #region Card

    /// <summary>
    /// Card handling choices are plain ints. The Cards collection holds CustomCardInfo entries and
    /// notifies its own item changes.
    /// </summary>
    public class PrinterSettings_Card : NotifyPropertyChanged
    {
        #region Properties
        public int CardSource { get; set; }
        public int CardDestination { get; set; }
        public int ImageSize { get; set; }
        public int CardType { get; set; }
        public ObservableCollection<CustomCardInfo> Cards { get; set; }
        #endregion
    }

    #endregion

    #region Ribbon

    /// <summary>
    /// Per-side ribbon panel settings. The Enable and Visible flags are separate booleans, so
    /// nothing here keeps them consistent with the chosen panels or RibbonCombination.
    /// </summary>
    public class PrinterSettings_Ribbon : NotifyPropertyChanged
    {
        #region Properties
        public string RibbonType { get; set; }
        public int RibbonCombination { get; set; }
        public Print_Type FrontColor { get; set; }
        public Print_Type backColor { get; set; }
        public KPanel FrontK { get; set; }
        public KPanel BackK { get; set; }
        public Uv FrontUv { get; set; }
        public Uv BackUv { get; set; }
        public Inhibit FrontInhibit { get; set; }
        public Inhibit BackInhibit { get; set; }
        public bool PVC { get; set; }
        public bool EnableFrontK { get; set; }
        public bool EnableBackK { get; set; }
        public bool EnableFrontUv { get; set; }
        public bool EnableBackUv { get; set; }
        public bool VisibleFrontUv { get; set; }
        public bool VisibleBackUv { get; set; }
        #endregion
    }
    #endregion

        #region Laminator
    /// <summary>
    /// laminateOnly and EnablelaminateOnly are independent booleans, so setting one does not change
    /// the other.
    /// </summary>
    public class PrinterSettings_Laminator : NotifyPropertyChanged
    {
        public bool laminateOnly { get; set; }
        #region Properties
        public bool EnablelaminateOnly { get; set; }
        public string Description { get; set; }
        public string Mode { get; set; }
        public string TopLaminate { get; set; }
        public string BottomLaminate { get; set; }
        #endregion
    }
        #endregion
    /// <summary>
    /// Groups the four printer settings sections as public fields rather than properties. Each is
    /// null until assigned, and the class raises no change events itself.
    /// </summary>
    public class PrinterSettingsPage
    {
        public PrinterSettings_PrintingOptions PrintingOptions;
        public PrinterSettings_Ribbon Ribbon;
        public PrinterSettings_Card Card;
        public PrinterSettings_Laminator Laminator;
    }
    #endregion

    #region Calibrate And Optimize Page

    #region Calibrate
    /// <summary>
    /// Calibration values are held as MinMaxVal objects, and the LUT names and printhead serial
    /// number as strings. None of these setters raise change events.
    /// </summary>
    public class CalOptimize_Calibrate : NotifyPropertyChanged
    {
        #region Properties
        public MinMaxVal TopSingle { get; set; }
        public MinMaxVal TopDouble { get; set; }
        public MinMaxVal BottomSingle { get; set; }
        public MinMaxVal BottomDouble { get; set; }
        public MinMaxVal FilmPrintXOffset { get; set; }
        public MinMaxVal FilmPrintyOffset { get; set; }
        public string PrintheadSerialno { get; set; }
        public MinMaxVal PrintheadResistance { get; set; }
        public string CurrentLUT { get; set; }
        public string DefaultLUT { get; set; }
        public string CustomLUT { get; set; }
        public bool EnableApply { get; set; }
        #endregion
    }
    #endregion

    #region Color Adjustments
    public class CalOptimize_ColorAdjustments : NotifyPropertyChanged
    {
        #region Properties
        public bool Disable { get; set; }
        public int Brightness { get; set; }
        public int Contrast { get; set; }
        public SharpnessLevelEnum SharpeningFilter { get; set; }
        public int Preheat { get; set; }
        /// <summary>
        /// Read at the moment a color setter runs. Turning it on does not equalize the existing
        /// yellow, magenta and cyan values; the next color set does.
        /// </summary>
        public bool MaintainYMCRatio { get; set; }

        private int _Yellow;
        /// <summary>
        /// Setting Yellow always stores and announces it. If MaintainYMCRatio is true, magenta and
        /// cyan take the same value. Example: Yellow = 5 with the ratio kept gives Yellow, Magenta
        /// and Cyan all 5, and three events.
        /// </summary>
        public int Yellow
        {
            get
            {
                return _Yellow;
            }
            set
            {
                _Yellow = value;
                OnPropertyChanged("Yellow");
                if (MaintainYMCRatio)
                {
                    // Backing fields are written instead of the Magenta and Cyan properties, so
                    // their setters do not run. Events are raised explicitly just below.
                    _Magenta = _Yellow;
                    _Cyan = _Yellow;
                    OnPropertyChanged("Magenta");
                    OnPropertyChanged("Cyan");
                }
            }
        }

        private int _Magenta;
        public int Magenta
        {
            get
            {
                return _Magenta;
            }
            set
            {
                _Magenta = value;
                OnPropertyChanged("Magenta");
                if (MaintainYMCRatio)
                {
                    // Reads the Magenta getter, which returns the _Magenta value just stored, so
                    // all three colors end up equal.
                    _Yellow = Magenta;
                    _Cyan = Magenta;
                    OnPropertyChanged("Yellow");
                    OnPropertyChanged("Cyan");
                }
            }
        }
        private int _Cyan;
        public int Cyan
        {
            get
            {
                return _Cyan;
            }
            set
            {
                _Cyan = value;
                OnPropertyChanged("Cyan");
                if (MaintainYMCRatio)
                {
                    // Same linking as in Yellow and Magenta. The last color written sets all three
                    // while the ratio is kept.
                    _Yellow = _Cyan;
                    _Magenta = _Cyan;
                    OnPropertyChanged("Magenta");
                    OnPropertyChanged("Yellow");
                }
            }
        }

        public int Gamma { get; set; }
        public int Saturation	 { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public string SaveProfile { get; set; }
        public string PreviewProfile { get; set; }
        public string ProfileLocation { get; set; }
        #endregion
    }
    #endregion

        #region Black Optimization
    /// <summary>
    /// Black panel settings for both card sides behind one set of editable properties. Side selects
    /// which side's F* or B* properties each setter copies into. The Optimization setter rebuilds
    /// the Conversions choices and picks the conversion, and Conversion then decides which of
    /// threshold, brightness and contrast are enabled.
    /// </summary>
    public class CalOptimize_BlackOptimization : NotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty. The Optimization setter fills it with two or three entries on first use.
        /// </summary>
        ObservableCollection<string> _Conversions = new ObservableCollection<string>();
        #region Properties
        public bool Disable { get; set; }
        public bool FrontDisable { get; set; }
        public bool BackDisable { get; set; }
        /// <summary>
        /// Replacing the list announces Conversions. Later changes made by the Optimization setter
        /// act on whatever list is current at that time.
        /// </summary>
        public ObservableCollection<string> Conversions
        {
            get
            {
                return _Conversions;
            }
            set
            {
                _Conversions = value;
                OnPropertyChanged("Conversions");
            }
        }
        public bool EnableThreshold { get; set; }
        public bool EnableBrightness { get; set; }
        public bool EnableContrast { get; set; }

        /// <summary>
        /// Public backing field. A Side of 1 routes values to the B* properties, and any other
        /// value, including the default 0, routes them to the F* properties.
        /// </summary>
        public int _Side;
        /// <summary>
        /// Only stores and announces the side. It does not reload Optimization, Threshold or the
        /// other properties from the F* or B* copies, so they keep the last values until set again.
        /// </summary>
        public int Side
        {
            get
            {
                return _Side;
            }
            set
            {
                _Side = value;
                OnPropertyChanged("Side");
            }
        }

        public int _Optimization;
        /// <summary>
        /// Setting Optimization copies it to the current side, reshapes Conversions, chooses a
        /// conversion and updates the enable flags. The conversion is written to _Conversion, so
        /// the Conversion setter and its negative check do not run.
        /// </summary>
        public int Optimization
        {
            get
            {
                return _Optimization;
            }
            set
            {
                _Optimization = value;
                OnPropertyChanged("Optimization");
                if (Side == 1)
                {
                    BOptimization =_Optimization;
                }
                else
                {
                    FOptimization = _Optimization;
                }
                // Optimization 2 needs three conversion choices. A two-item list gains the
                // halftoning entry, and an empty list gets all three. A list of any other length
                // is left unchanged.
                if (_Optimization == 2)
                {
                    if (_Conversions.Count == 2)
                    {
                        _Conversions.Add("Dither 6X6 halftoning");
                    }
                    else if (_Conversions.Count == 0)
                    {
                        _Conversions.Add("Threshold");
                        _Conversions.Add("Dither error diffusion");
                        _Conversions.Add("Dither 6X6 halftoning");
                    }
                    // Example: Optimization 2 on an empty list gives three entries and conversion
                    // 1. Brightness and contrast are then enabled, and threshold is disabled.
                    _Conversion = 1;
                }
                else
                {

                    // Any other optimization allows only two choices. An empty list is filled with
                    // two, and a three-item list loses its last entry.
                    if (_Conversions.Count == 0)
                    {
                        _Conversions.Add("Threshold");
                        _Conversions.Add("Dither error diffusion");
                    }
                    else if (_Conversions.Count == 3)
                    {
                        _Conversions.RemoveAt(2);
                        _Conversion = 0;
                    }
                    // Decides the conversion whatever the list work above did. Example: after
                    // Optimization 2, setting 1 removes halftoning and gives conversion 0, so
                    // threshold only is enabled; setting 3 gives conversion 1.
                    if (_Optimization == 3)
                    {
                        _Conversion = 1;
                    }
                    else
                    {
                        _Conversion = 0;
                    }

                    
                }
                // The chosen conversion is copied to the current side, just as the optimization
                // was.
                if (Side == 1)
                {
                    BConversion = _Conversion;
                }
                else
                {
                    FConversion = _Conversion;
                }
                // Conversion 0 enables only threshold, and 1 enables brightness and contrast. Any
                // higher value enables only contrast.
                if (_Conversion == 0)
                {
                    EnableThreshold = true;
                    EnableBrightness = false;
                    EnableContrast = false;
                }
                else if (_Conversion == 1)
                {
                    EnableThreshold = false;
                    EnableBrightness = true;
                    EnableContrast = true;
                }
                else
                {
                    EnableThreshold = false;
                    EnableBrightness = false;
                    EnableContrast = true;
                }
                // The enable flags are auto-properties, so their events are raised here, once all
                // three are set.
                OnPropertyChanged("EnableThreshold");
                OnPropertyChanged("EnableBrightness");
                OnPropertyChanged("EnableContrast");
                // Conversions is announced even when the list instance is unchanged, so bound
                // views reread its entries.
                OnPropertyChanged("Conversions");
                OnPropertyChanged("Conversion");
            }
        }

        public int _Conversion;
        public int Conversion
        {
            get
            {
                return _Conversion;
            }
            set
            {
                // Negative values are dropped: nothing is stored, copied or announced. For
                // example, -1 leaves the previous conversion in place.
                if (value >=0)
                {
                _Conversion = value;
                OnPropertyChanged("Conversion");
                // Copies the conversion to the current side before updating the enable flags, in
                // the same way as the Optimization setter.
                if (Side == 1)
                {
                    BConversion = _Conversion;
                }
                else
                {
                    FConversion = _Conversion;
                }  
                // Same mapping as in the Optimization setter: 0 for threshold, 1 for brightness
                // and contrast, anything higher for contrast only.
                if (_Conversion == 0)
                {
                    EnableThreshold = true;
                    EnableBrightness = false;
                    EnableContrast = false;
                }
                else if (_Conversion == 1)
                {
                    EnableThreshold = false;
                    EnableBrightness = true;
                    EnableContrast = true;
                }
                else
                {
                    EnableThreshold = false;
                    EnableBrightness = false;
                    EnableContrast = true;
                }
                OnPropertyChanged("EnableThreshold");
                OnPropertyChanged("EnableBrightness");
                OnPropertyChanged("EnableContrast");
                }
            }
        }

        /// <summary>
        /// Threshold, Brightness, Contrast, Preheat and Intensity all follow one pattern. Each
        /// stores and announces its value, then copies it to B* when Side is 1 and to F* otherwise.
        /// </summary>
        public int _Threshold;
        public int Threshold
        {
            get
            {
                return _Threshold;
            }
            set
            {
                _Threshold = value;
                OnPropertyChanged("Threshold");
                if (Side == 1)
                {
                    BThreshold = _Threshold;
                }
                else
                {
                    FThreshold = _Threshold;
                }
            }
        }

        public int _Brightness;
        public int Brightness
        {
            get
            {
                return _Brightness;
            }
            set
            {
                _Brightness = value;
                OnPropertyChanged("Brightness");
                if (Side == 1)
                {
                    BBrightness = _Brightness;
                }
                else
                {
                    FBrightness = _Brightness;
                }
            }
        }
        public int _Contrast;
        public int Contrast
        {
            get
            {
               return _Contrast;
            }
            set
            {
                _Contrast = value;
                OnPropertyChanged("Contrast");
                if (Side == 1)
                {
                    BContrast = _Contrast;
                }
                else
                {
                    FContrast = _Contrast;
                }
            }
        }
        /// <summary>
        /// Separate from the Preheat on CalOptimize_ColorAdjustments. This value goes to FPreheat
        /// or BPreheat by Side.
        /// </summary>
        public int _Preheat;
        public int Preheat 
        {
            get
            {
                return _Preheat;
            }
            set
            {
                _Preheat = value;
                OnPropertyChanged("Preheat");
                if (Side == 1)
                {
                    BPreheat = _Preheat;
                }
                else
                {
                    FPreheat = _Preheat;
                }
            }
        }
        public int _Intensity;
        public int Intensity
        {
            get
            {
                return _Intensity;
            }
            set
            {
                _Intensity = value;
                OnPropertyChanged("Intensity");
                if (Side == 1)
                {
                    BIntensity = _Intensity;
                }
                else
                {
                    FIntensity = _Intensity;
                }
            }
        }
        /// <summary>
        /// Copies for each side, written by the setters above. They are auto-properties, so writes
        /// to them raise no events, and reading the main properties does not consult them.
        /// </summary>
        public int FOptimization { get; set; }
        public int FConversion { get; set; }
        public int FThreshold { get; set; }
        public int FBrightness { get; set; }
        public int FContrast { get; set; }
        public int FPreheat { get; set; }
        public int FIntensity { get; set; }
        public int BOptimization { get; set; }
        public int BConversion { get; set; }
        public int BThreshold { get; set; }
        public int BBrightness { get; set; }
        public int BContrast { get; set; }
        public int BPreheat { get; set; }
        public int BIntensity { get; set; }

        #endregion
    }
    #endregion

    /// <summary>
    /// Groups the calibration, color and black optimization sections as public fields. Each stays
    /// null until assigned.
    /// </summary>
    public class CalibrateAndOptimizePage
    {
        public CalOptimize_Calibrate Calibrate;
        public CalOptimize_ColorAdjustments ColorOptimization;
        public CalOptimize_BlackOptimization BlackOptimization;
    }
    #endregion

    #region Advanced Settings Page

    #region Laminator Adjustments

    /// <summary>
    /// Each laminator adjustment is held as a MinMaxVal. None of these setters raise change events.
    /// </summary>
    public class AdvancedSettings_LaminatorAdjustments : NotifyPropertyChanged
    {
        #region Properties
        public MinMaxVal TopRollerTempOffset { get; set; }
        public MinMaxVal BottomRollerTempOffset { get; set; }
        public MinMaxVal LaminatorSpeedOffset { get; set; }
        public MinMaxVal TopLeadingEdgeMargin { get; set; }
        public MinMaxVal BottomLeadingEdgeMargin { get; set; }
        public MinMaxVal PatchPlacementAdjust { get; set; }
        public MinMaxVal TrailingEdgeMargin { get; set; }
        #endregion
    }
    #endregion

    #region Tool Settings

    #region Printer Security
    /// <summary>
    /// Keys and passkeys are plain strings. Nothing here compares NewPasskey with ConfirmPasskey or
    /// ties the key fields to their Enable flags.
    /// </summary>
    public class ToolSettings_PrinterSecurity : NotifyPropertyChanged
    {
        #region Properties
        public bool EnablePasskey { get; set; }
        public bool EnableHostAuthkey { get; set; }
        public bool EnableDataEnckey { get; set; }
        public string CurrentPasskey { get; set; }
        public string NewPasskey { get; set; }
        public string ConfirmPasskey { get; set; }
        public string CurrentHostAuthKey { get; set; }
        public string NewHostAuthKey { get; set; }
        public string CurrentDataEncKey { get; set; }
        public string NewDataEncKey { get; set; }
        #endregion
    }
    #endregion

    #endregion

    /// <summary>
    /// Groups the power, mechanical and laminator adjustment sections as public fields. Each stays
    /// null until assigned, and the class raises no change events.
    /// </summary>
    public class AdvancedSettingsPage
    {
        public AdvancedSettings_PowerAdjustments PowerAdjustments;
        public AdvancedSettings_MechanicalAdjustments MechanicalAdjustments;
        public AdvancedSettings_LaminatorAdjustments LaminatorAdjustments;
    }
    #endregion

    #endregion
}
