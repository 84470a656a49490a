/*
 * Finds the installed Zebra ZXP Series 9 card printers and keeps them in an observable list that
 * the page binds to as PrinterList. GetPrinterList asks WMI (Win32_Printer) for every printer and
 * keeps those whose driver name matches one of two exact strings. For each match it reads the
 * serial number and IP address from the registry, decodes the packed serial number and asks the
 * app's communicator for a status string. When a scan ends, the progress is set to 100 and the
 * main window is shown and enabled on the dispatcher; if nothing was found, the app's selection is
 * cleared; then EnableRefresh turns back on. GetPrinterList_Completed fills the same list from the
 * result of a CommRequest, and PrinterSelectionChanged hands the chosen printer to the
 * communicator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using ZXPToolbox.Helper;
using System.Management;
using Microsoft.Win32;
using System.Windows.Controls;
using Zebra.Printing.Communication;

namespace ZXPToolbox.ViewModel
{
    public class viewModel_SelectPrinter : viewModel_Page
    {
        /// <summary>
        /// Records a bit width on a field. In this class it only annotates ZXPSerialNumber;
        /// SerialNumberToString writes its shifts and masks out by hand, so changing a width here
        /// does not change the decoding.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
        sealed class BitfieldLengthAttribute : System.Attribute
        {
            uint length;

            public BitfieldLengthAttribute(uint length)
            {
                this.length = length;
            }

            public uint Length { get { return length; } }
        }

        /// <summary>
        /// The widths add up to 32 bits. Reading from the low end, Unit is bits 0-12, Week bits
        /// 13-18, Year bits 19-24 and Prefix bits 25-31.
        /// </summary>
        public struct ZXPSerialNumber
        {
            [BitfieldLength(13)]
            public UInt32 Unit;

            [BitfieldLength(6)]
            public UInt32 Week;

            [BitfieldLength(6)]
            public UInt32 Year;

            [BitfieldLength(7)]
            public UInt32 Prefix;
        }

        /// <summary>
        /// Each write is followed by OnPropertyChanged("EnableRefresh"), so the bound Refresh
        /// control stays in step. The field is off while a scan runs.
        /// </summary>
        bool _EnableRefresh;
        private ObservableCollection<PrinterDiscoveryInformation> objPrinterList = new ObservableCollection<PrinterDiscoveryInformation>();
        /// <summary>
        /// Indexed by the decoded 7-bit Prefix, which can be 0 to 127. Only indexes 0 to 10 exist,
        /// and SerialNumberToString falls back to "000" for anything larger.
        /// </summary>
        private string[] szPrefixes = { "000", "06A", "06C", "06J", "10A", "10C", "10J", "12A", "12C", "12J", "Z9J" };
        /// <summary>
        /// The first scan runs inside the constructor, on the calling thread, so the list is
        /// already filled when the view model is returned.
        /// </summary>
        public viewModel_SelectPrinter()
        {
            _EnableRefresh = false;
            OnPropertyChanged("EnableRefresh");
            GetPrinterList(true);
        }

        public bool EnableRefresh
        {
            get
            {
                return _EnableRefresh;
            }
            set
            {
                _EnableRefresh = value;
                OnPropertyChanged("EnableRefresh");
            }
        }
        #region Print list

        /// <summary>
        /// Calls GetPrinterStatus on the app's Communication object and turns the returned status
        /// and error codes into text with PrinterCommunicator.PrinterstatusToString.
        /// </summary>
        public string Getprinterstatus(string printername)
        {
            CommError commResult = new CommError();
            string printerstatus = "";
            ZMGeneralStatus status = default(ZMGeneralStatus);

            (Application.Current as App).Communication.GetPrinterStatus(ref status, ref commResult);
            printerstatus = PrinterCommunicator.PrinterstatusToString(status.status, status.error);
            return printerstatus;
        }

        /// <summary>
        /// requestData must be a List&lt;PrinterDiscoveryInformation&gt;, or the cast throws. Clear
        /// and each Add are queued with BeginInvoke in that order, so the old entries are removed
        /// before the new ones arrive. The status queries run on the calling thread.
        /// </summary>
        public void GetPrinterList_Completed(ref CommRequest objRequest)
        {
            {
                List<PrinterDiscoveryInformation> objINFO = (List<PrinterDiscoveryInformation>)objRequest.requestData;

                Application.Current.Dispatcher.BeginInvoke(new Action(() => objPrinterList.Clear()));

                foreach (PrinterDiscoveryInformation objInfo in objINFO)
                {
                    // A variable scoped to one iteration, so each queued Add lambda captures its
                    // own item.
                    PrinterDiscoveryInformation objTemp = objInfo;

                    // USB printers are addressed by serial number and all others by IP address.
                    // The display name is then replaced with the fixed text "ZXP Series 9".
                    if (objInfo.connectionType.CompareTo("USB") == 0)
                    {
                        objTemp.strStatus = Getprinterstatus(objInfo.serialNumber);
                    }
                    else
                    {
                        objTemp.strStatus = Getprinterstatus(objInfo.ipAddress);
                    }

                    objTemp.printerName = "ZXP Series 9";
                    objTemp.isGood = true;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        objPrinterList.Add(objTemp);
                    }));
                }
                // The app's IP is set to an empty string instead of null because
                // PrinterSelectionChanged reads its Length.
                if (objINFO.Count == 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        (Application.Current as App).SelectedPrinterName = null;
                        (Application.Current as App).SelectedIPAddress = "";
                        (Application.Current as App).SelectedSerialNumber = null;
                    }));
                }
                (Application.Current as App).UpdateProgress = 100;
                // Brings the main window back and re-enables it after the scan.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ((MainWindow)((Application.Current as App).MainWindow)).ShowMainWidow();
                    ((MainWindow)((Application.Current as App).MainWindow)).IsEnabled = true;
                }));
                // Set through the field and then raised by hand, since this method may run off the
                // UI thread.
                _EnableRefresh = true;
                OnPropertyChanged("EnableRefresh");
            }
        }

        /// <summary>
        /// Example: the value (3&lt;&lt;25)|(14&lt;&lt;19)|(27&lt;&lt;13)|42 gives Prefix 3 =
        /// "06J", Year "14", Week "27" and Unit "00042", so the result is "06J142700042". Every
        /// field is masked after the shift, so a negative input still gives a Prefix from 0 to 127.
        /// </summary>
        public void SerialNumberToString(int SerialNumber, ref string wszSerialNumber)
        {
            ZXPSerialNumber serialNumber = new ZXPSerialNumber();

            serialNumber.Prefix = (UInt32)((SerialNumber >> 25) & 0x7F);
            serialNumber.Year = (UInt32)((SerialNumber >> 19) & 0x3F);
            serialNumber.Week = (UInt32)((SerialNumber >> 13) & 0x3F);
            serialNumber.Unit = (UInt32)((SerialNumber >> 0) & 0x1FFF);

            // A Prefix of 11 or more has no table entry and becomes "000".
            wszSerialNumber = ((uint)serialNumber.Prefix < szPrefixes.Length) ? szPrefixes[serialNumber.Prefix] : "000";
            wszSerialNumber += serialNumber.Year.ToString("00");
            wszSerialNumber += serialNumber.Week.ToString("D2");
            wszSerialNumber += serialNumber.Unit.ToString("D5");
        }
        
        /// <summary>
        /// Copies every value under the printer's PrinterDriverData key into a dictionary.
        /// SerialNumber must be stored as a DWORD for the int cast to work. An out parameter is
        /// left unchanged when its value is missing, and the method ends by returning true.
        /// </summary>
        public bool GetPrinterSerialAndIPAddress(string PrinterName, ref string SerialNumber, ref string IPAddress)
        {
            Dictionary<string, object> printerValues;
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\"+ PrinterName + "\\PrinterDriverData"))
            {
                string[] valueNames = registryKey.GetValueNames();
                printerValues = valueNames.ToDictionary(name => name, registryKey.GetValue);
            }
            
            int nValue;
            object obValue;
            printerValues.TryGetValue("SerialNumber", out obValue);
            if (obValue != null)
            {
                nValue = (int)obValue;
                SerialNumberToString(nValue, ref SerialNumber);
            }
            printerValues.TryGetValue("IPAddress", out obValue);
            if (obValue != null)
            {
                IPAddress = (string)obValue;
            }
            return true;
        }
    
        /// <summary>
        /// Runs synchronously and clears the list on the calling thread before filling it. A port
        /// name that contains "USB" marks the printer as USB; any other port counts as Ethernet.
        /// </summary>
        public bool GetPrinterList(bool bFirst)
            {
            ManagementObjectSearcher search = new ManagementObjectSearcher("Select PortName,DriverName,Name from Win32_Printer");
            objPrinterList.Clear();
            foreach (ManagementObject printer in search.Get())
            {
                string port = (string)printer.Properties["PortName"].Value;
                string strProp1 = (string)printer.Properties["DriverName"].Value;
                string strProp2 = (string)printer.Properties["Name"].Value;
                string serial = "";
                string ipaddress = "";
                if (strProp1.CompareTo("Zebra ZXP Series 9 USB Card Printer") == 0 || strProp1.CompareTo("Zebra ZXP Series 9 Network Card Printer") == 0)
                {
                    bool bUSB;
                    if (port.Contains("USB"))
                    {
                        bUSB = true;
                    }
                    else
                    {
                        bUSB = false;
                    }
                    PrinterDiscoveryInformation objTemp= new PrinterDiscoveryInformation();
                    objTemp.printerName = strProp2 ;
                    objTemp.connectionType = bUSB ? "USB" : "Ethernet";
                    GetPrinterSerialAndIPAddress(objTemp.printerName, ref serial, ref ipaddress);
                    objTemp.serialNumber = serial;
                    objTemp.ipAddress = ipaddress;
                    objTemp.isGood = true;
                    // Uses the IP address when there is one and the serial number when the IP is
                    // empty. For example, a USB printer with no IPAddress value is queried by its
                    // decoded serial.
                    objTemp.strStatus = Getprinterstatus(objTemp.ipAddress.Length==0?objTemp.serialNumber:objTemp.ipAddress);
                    // The details text is "USB", or "Ethernet (address)" for network printers.
                    if (bUSB)
                        objTemp.details = objTemp.connectionType;
                    else
                        objTemp.details = objTemp.connectionType+" ("+ objTemp.ipAddress+")";
                    objPrinterList.Add(objTemp);
                }
            }
            
            (Application.Current as App).UpdateProgress = 100;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ((MainWindow)((Application.Current as App).MainWindow)).ShowMainWidow();
                ((MainWindow)((Application.Current as App).MainWindow)).IsEnabled = true;
            }));
            
            // With no matching printer, the app's previous selection is cleared so that no printer
            // stays selected from an earlier scan.
            if (objPrinterList.Count == 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    (Application.Current as App).SelectedPrinterName = null;
                    (Application.Current as App).SelectedIPAddress = "";
                    (Application.Current as App).SelectedSerialNumber = null;
                }));
            }
            _EnableRefresh = true;
            OnPropertyChanged("EnableRefresh");
            return true;
        }

        /// <summary>
        /// Points the communicator at the printer picked in the list, as Main does for a command
        /// line, opens it and shows its Dashboard.
        /// </summary>
        public void PrinterSelectionChanged()
        {
            App app = (App)Application.Current;
            // Follows the same rule as the list: the IP address when one is set, otherwise the
            // serial number.
            app.Communication.strPrintername = (app.SelectedIPAddress.Length == 0) ? app.SelectedSerialNumber : app.SelectedIPAddress;
            app.Communication.strPrinterDrivername = app.SelectedPrinterName;
            // The Dashboard page is shown only when OpenPrinter returns true.
            if (((MainWindow)app.MainWindow).OpenPrinter())
                ((MainWindow)app.MainWindow).ShowPage("Dashboard");
        }
        #endregion

        #region Refresh Button
        /// <summary>
        /// Each read builds a new PageCommand that wraps RefreshButtonClicked.
        /// </summary>
        public ICommand cmdRefreshList
        {
            get
            {
                return new PageCommand(RefreshButtonClicked);
            }
        }
        /// <summary>
        /// Turns refresh off before the scan; GetPrinterList turns it back on when it finishes.
        /// </summary>
        private void RefreshButtonClicked(object obj)
        {
            _EnableRefresh = false;
            OnPropertyChanged("EnableRefresh");
            GetPrinterList(false);
        }
        #endregion

        /// <summary>
        /// The scanning methods work on the backing field, so once the setter replaces the
        /// collection, later scans fill the new one.
        /// </summary>
        public ObservableCollection<PrinterDiscoveryInformation> PrinterList
        {
            get { return objPrinterList; }
            set { objPrinterList = value; OnPropertyChanged("PrinterList"); }
        }
    }
}
