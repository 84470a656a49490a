/*
 * The view model fills four sub-pages when it is built: firmware, wired and wireless settings come
 * from the printer through the App's Communication object, and the job log settings come from the
 * shared devmode. The firmware, wired and wireless Apply commands each send one sub-page back on
 * its own and report the outcome through ShowResult. Job log changes go into devmode and are saved
 * by SaveDevmode. Scanning replaces the wireless page's access point list, and picking an entry
 * copies it into the wireless fields. Connect sends those fields only after the page has set
 * bConnect, and restoring a configuration file re-reads everything from the printer.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.Helper;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Printer configuration view model: firmware and settings, job log, wired and wireless
    /// network of the open printer.
    /// </summary>
    public class viewModel_PrinterConfiguration : viewModel_Page
    {
        /// <summary>
        /// The getters in GetPrinterConfiguration take the sub-pages by ref, which only works on
        /// fields, and they may replace the sub-page objects.
        /// </summary>
        private PrinterConfigurationPage Page = new PrinterConfigurationPage();
        /// <summary>
        /// Fixed choices for the wireless security and encryption lists; they are not read from the
        /// printer.
        /// </summary>
        private ObservableCollection<string> _SecurityList = new ObservableCollection<string>() { "open", "wep40", "wep104", "wpa-psk", "wpa2-psk" };
        private ObservableCollection<string> _EncryptionList = new ObservableCollection<string>() { "none", "rc4", "tkip", "ccmp" };

        /// <summary>
        /// The access point picked in the list; the page edits its members in place.
        /// </summary>
        public WAccessPoint _AccessPointSelected;

        /// <summary>
        /// Set by the page once the connect form has been checked.
        /// </summary>
        public bool bConnect = false;

        public viewModel_PrinterConfiguration()
        {
            Page.FirmwareAndSettings = new Configuration_FirmwareAndSettings();
            Page.JobLog = new Configuration_Joblog();
            Page.WiredNetwork = new Configuration_Wirednetwork();
            Page.WirelessNetwork = new Configuration_WirelessNetwork();
            // Scan_Click clears and refills this collection in place, so bindings to it see the
            // new entries.
            Page.WirelessNetwork.AccessPoint = new ObservableCollection<WAccessPoint>();
            // Building this view model calls the printer, once for each of the three sub-pages
            // read from the device.
            GetPrinterConfiguration();
        }

        public Configuration_FirmwareAndSettings FirmwareAndSettings
        {
            get { return Page.FirmwareAndSettings; }
        }

        public Configuration_Joblog JobLog
        {
            get { return Page.JobLog; }
        }

        public Configuration_Wirednetwork WiredNetwork
        {
            get { return Page.WiredNetwork; }
        }

        public Configuration_WirelessNetwork WirelessNetwork
        {
            get { return Page.WirelessNetwork; }
        }

        public ObservableCollection<string> SecurityList
        {
            get { return _SecurityList; }
        }

        public ObservableCollection<string> EncryptionList
        {
            get { return _EncryptionList; }
        }

        public WAccessPoint AccessPointSelected
        {
            get { return _AccessPointSelected; }
            set
            {
                _AccessPointSelected = value;
                // Any new selection, including one set through the list binding, at once
                // overwrites the SSID, BSSID, channel, security and encryption shown on the page.
                ChangeAccessPoint();
            }
        }

        /// <summary>
        /// Takes the selected access point into the wireless settings shown on the page.
        /// </summary>
        public void ChangeAccessPoint()
        {
            Page.WirelessNetwork.SSID = _AccessPointSelected.SSID;
            Page.WirelessNetwork.BSSID = _AccessPointSelected.BSSID;
            Page.WirelessNetwork.Channel = _AccessPointSelected.nChannel;
            Page.WirelessNetwork.Security = _AccessPointSelected.uSecurity;
            Page.WirelessNetwork.Encryption = _AccessPointSelected.uEncryption;
            // The setter raises no change itself; this call does it both for the setter and for
            // direct callers.
            OnPropertyChanged("AccessPointSelected");
            OnPropertyChanged("WirelessNetwork");
        }

        public void GetPrinterConfiguration()
        {
            CommError Error = new CommError();
            PrinterCommunicator Comm = ((App)Application.Current).Communication;
            // The return values are not checked, and all three calls share one CommError; the job
            // log part below runs in any case.
            Comm.PrinterConfiguration_GetFirmwareSettings(ref Page.FirmwareAndSettings, ref Error);
            Comm.PrinterConfiguration_GetWiredNetwork(ref Page.WiredNetwork, ref Error);
            Comm.PrinterConfiguration_GetWirelessNetwork(ref Page.WirelessNetwork, ref Error);
            // The job log settings are part of the driver settings.
            Page.JobLog.EnableLogging = devmode.logEnabled;
            Page.JobLog.createLogEachDay = devmode.createEachDay;
            Page.JobLog.LogFileName = devmode.logFileName;
            Page.JobLog.Seperator = devmode.separatorChar;
            // Static text is the %T field of the log format, as the job-log writer reads it.
            Page.JobLog.StaticText = ("" + devmode.logFormat).Contains("%T");
            OnPropertyChanged("FirmwareAndSettings");
            OnPropertyChanged("JobLog");
            OnPropertyChanged("WiredNetwork");
            OnPropertyChanged("WirelessNetwork");
        }

        private void ShowResult(bool bResult, string strWhat)
        {
            // On failure strWhat is lowercased, so "Network settings" becomes "Failed to save
            // network settings.".
            if (bResult)
                MessageBox.Show(strWhat + " have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save " + strWhat.ToLower() + ".", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public ICommand cmdFirmwareApply
        {
            get { return new PageCommand(FirmwareApply_Click); }
        }

        private void FirmwareApply_Click(object Parameter)
        {
            CommError Error = new CommError();
            ShowResult(((App)Application.Current).Communication.PrinterConfiguration_SetFirmwareSettings(Page.FirmwareAndSettings, ref Error), "Printer settings");
        }

        public ICommand cmdFirmwareUpload
        {
            get { return new PageCommand(FirmwareUpload_Click); }
        }

        private void FirmwareUpload_Click(object Parameter)
        {
            CommError Error = new CommError();
            // Sends the file at FilePath as typed on the page; the success message says only that
            // the firmware was sent.
            if (((App)Application.Current).Communication.FirmwareUpload(null, ((App)Application.Current).Passkey, Page.FirmwareAndSettings.FilePath, ref Error))
                MessageBox.Show("Firmware has been sent to the printer.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to update the firmware.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public ICommand cmdSaveConfiguration
        {
            get { return new PageCommand(SaveConfiguration_Click); }
        }

        private void SaveConfiguration_Click(object Parameter)
        {
            DialogTitle = "Enter a filename to save the printer configuration";
            string strFile = SaveFileName(DialogTitle, "Printer configuration files (*.xml)|*.xml|All files (*.*)|*.*", strConfigpath);
            // An empty name means the dialog was cancelled, and then nothing is saved.
            if (strFile.Length > 0)
                ShowResult(((App)Application.Current).Communication.SavePrinterSettings(strFile), "Printer configuration");
        }

        public ICommand cmdRestoreConfiguration
        {
            get { return new PageCommand(RestoreConfiguration_Click); }
        }

        private void RestoreConfiguration_Click(object Parameter)
        {
            DialogTitle = "Select a printer configuration file to restore";
            string strFile = GetOpenFileName(DialogTitle, "Printer configuration files (*.xml)|*.xml|All files (*.*)|*.*", strConfigpath);
            if (strFile.Length > 0)
            {
                ShowResult(((App)Application.Current).Communication.RestorePrinterSettings(strFile), "Printer configuration");
                // The configuration is re-read after a restore whether or not the restore
                // succeeded.
                GetPrinterConfiguration();
            }
        }

        public ICommand cmdJobLogApply
        {
            get { return new PageCommand(JobLogApply_Click); }
        }

        private void JobLogApply_Click(object Parameter)
        {
            // These go into the shared devmode, so they also go out with any later devmode save
            // made from another page.
            devmode.logEnabled = Page.JobLog.EnableLogging;
            devmode.createEachDay = Page.JobLog.createLogEachDay;
            devmode.logFileName = Page.JobLog.LogFileName;
            // The separator is set before the %T edit because both branches use the new one. With
            // ",", turning static text on makes "%D,%N" into "%T,%D,%N"; turning it off makes
            // "%T,%D,%N" back into "%D,%N", and a lone "%T" into "".
            devmode.separatorChar = Page.JobLog.Seperator;
            // Adds an empty %T field, or drops the %T field up to and with its separator.
            if (Page.JobLog.StaticText != ("" + devmode.logFormat).Contains("%T"))
                devmode.logFormat = Page.JobLog.StaticText ? "%T" + devmode.separatorChar + devmode.logFormat : Regex.Replace(devmode.logFormat, "%T.*?(" + Regex.Escape(devmode.separatorChar) + "|$)", "");
            // Saved like the other driver settings: to the driver when standalone, otherwise to
            // the printer's XML file.
            SaveDevmode("Job log settings");
        }

        public ICommand cmdWiredApply
        {
            get { return new PageCommand(WiredApply_Click); }
        }

        private void WiredApply_Click(object Parameter)
        {
            CommError Error = new CommError();
            ShowResult(((App)Application.Current).Communication.PrinterConfiguration_SetWiredNetwork(Page.WiredNetwork, ref Error), "Network settings");
        }

        public ICommand cmdScan
        {
            get { return new PageCommand(Scan_Click); }
        }

        private void Scan_Click(object Parameter)
        {
            CommError Error = new CommError();
            string strAPs = "";
            string strLog = "";
            WirelessAccessPoint APs = new WirelessAccessPoint();
            // When the scan fails, no message is shown and the old list stays.
            if (((App)Application.Current).Communication.ScanAPs(ref strAPs, ref Error))
            {
                // The first pass only counts the access points, the second fills the array.
                new ConfigXMLParser().ParseWirelessAP(ref APs, ref strAPs, ref strLog);
                // The count from the first pass sizes the array; for example, three access points
                // give an array of 3, and the loop below adds 3 entries.
                APs.pAP = new WAccessPoint[APs.nAccessPoint];
                new ConfigXMLParser().ParseWirelessAP(ref APs, ref strAPs, ref strLog);
                // Cleared in place instead of replaced, so the existing binding keeps the same
                // collection.
                Page.WirelessNetwork.AccessPoint.Clear();
                for (int i = 0; i < APs.nAccessPoint; i++)
                    Page.WirelessNetwork.AccessPoint.Add(APs.pAP[i]);
            }
        }

        public ICommand cmdConnect
        {
            get { return new PageCommand(Connect_Click); }
        }

        private void Connect_Click(object Parameter)
        {
            // Without the page's check, a click on Connect does nothing and shows no message.
            if (bConnect)
            {
                CommError Error = new CommError();
                // Sends the whole wireless page, including any fields edited after an access point
                // was picked.
                ShowResult(((App)Application.Current).Communication.PrinterConfiguration_SetWirelessNetwork(Page.WirelessNetwork, ref Error), "Wireless settings");
            }
        }
    }
}
