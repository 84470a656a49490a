/*
 * Provides a reusable base class that raises PropertyChanged for a named property. It also
 * declares sequential-layout structs for three kinds of data: a printer's network and wireless
 * settings, the details of one wireless access point, and the printer's identification strings.
 * The structs are plain data holders with no behaviour apart from PrinterIDInfo.Initialize.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using ZMOTIFPRINTERLib;

namespace Zebra.Printing.ZMJXML
{
    
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callable only from derived types, with the name of the property that changed; when
        /// nothing is subscribed, the call does nothing.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list, even if a handler is removed between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WirelessParams
    {
        public bool snmpEnabled { get; set; }
        public bool dhcpEnabled { get; set; }
        public string ipAddress { get; set; }
        public string netMask { get; set; }
        public string gateway { get; set; }
        public bool radioEnabled { get; set; }
        /// <summary>
        /// Both enum types come from the ZMOTIFPRINTERLib interop library.
        /// </summary>
        public WirelessCryptoTypeEnum wirelessCrypto { get; set; }
        public WirelessSecurityTypeEnum wirelessSecurity { get; set; }
        public string ssid { get; set; }
        public string bssid { get; set; }
        public string wirelessKey { get; set; }
        public int channel { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WAccessPoint
    {
        public string SSID { get; set; }
        public string BSSID { get; set; }
        public bool bSelected { get; set; }
        public int nChannel { get; set; }
        public bool bPrivacy { get; set; }
        public int nSignalStrength { get; set; }
        public bool bInfrastructure { get; set; }
        public string uSecurity { get; set; }
        public string uEncryption { get; set; }
        public int nMaxDataRate { get; set; }
        public bool EnableSSID { get; set; }
        public bool EnableBSSID { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PrinterIDInfo
    {
        public string vendor;
        public string model;
        public string serialNumber;
        public string mac;
        public string printHeadSerial;
        public string oemCode;
        public string fwVersion;
        public string mediaVersion;
        public string heaterVersion;
        public string zMotifVersion;
        public string lamSerialNo;
        public string lamFwVersion;
        public string lamMabVersion;
        public string WirelessMAC;

        /// <summary>
        /// A default or newly created PrinterIDInfo holds null in each of its fourteen strings.
        /// This sets every one of them to an empty string, so callers can read any field without a
        /// null check.
        /// </summary>
        public void Initialize()
        {
            fwVersion = "";
            heaterVersion = "";
            mac = "";
            mediaVersion = "";
            model = "";
            oemCode = "";
            printHeadSerial = "";
            serialNumber = "";
            vendor = "";
            zMotifVersion = "";
            lamSerialNo = "";
            lamFwVersion = "";
            lamMabVersion = "";
            WirelessMAC = "";
         }
    }
}
