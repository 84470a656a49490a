/*
 * Code-behind for the printer configuration page. It creates the configuration view model as the
 * data context, enables three control groups from the current user role, and wires column sorting
 * for the access point list. The wireless handlers move values between the form controls and the
 * view model's selected access point and wireless network objects. The chosen security type drives
 * the encryption type and the key length. A second class orders discovered printers in a list view
 * by its active sort columns.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using ZXPToolbox.ViewModel;
using Zebra.Printing.ZMJXML;
using Zebra.Printing.Communication;
using System.Windows;
using System.Windows.Data;
using System.Text.RegularExpressions;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for PrinterConfiguration.xaml
    /// </summary>
    public partial class PrinterConfiguration : Page
    {
        /// <summary>
        /// Created once in the constructor and used by every handler below; the same object is the
        /// page's data context, so bindings and handlers share its state.
        /// </summary>
        public viewModel_PrinterConfiguration ModelConfiguration;

        public PrinterConfiguration()
        {
            InitializeComponent();
            ModelConfiguration = new viewModel_PrinterConfiguration();
            this.DataContext = ModelConfiguration;
            // Features restricted for the user on the Security page are disabled.
            stackJobLog.IsEnabled = MainWindow.UserRole.page1;
            stackFirmwareAndSettings.IsEnabled = MainWindow.UserRole.page2;
            stackWirelessNetwork.IsEnabled = MainWindow.UserRole.page7;
            AddSortBinding();
        }

        private void AddSortBinding()
        {
            // Casts lv's view to GridView, so the XAML must give lv a GridView with at least seven
            // columns; column 0 gets no sort binding member.
            GridView myGridView = (GridView)lv.View;
            ListViewSorter.SetSortBindingMember(myGridView.Columns[1], new Binding("SSID"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[2], new Binding("BSSID"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[3], new Binding("Channel"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[4], new Binding("Privacy"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[5], new Binding("Signal"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[6], new Binding("Security"));
            ListViewSorter.SetCustomSorter(lv, new ItemClassSorter());
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void lv_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void SSIDText_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only when the list still has rows and the change removed the selection without
            // adding one, as when the current row is deselected; moving from one row to another
            // has an added item and skips the reset.
            if (lv.Items.Count > 0 && e.AddedItems.Count == 0)
            {
                // Resets the selected access point to an empty entry with both SSID and BSSID
                // enabled.
                ModelConfiguration._AccessPointSelected.bInfrastructure = false;
                ModelConfiguration._AccessPointSelected.bPrivacy = false;
                ModelConfiguration._AccessPointSelected.bSelected = false;
                ModelConfiguration._AccessPointSelected.BSSID = "";
                ModelConfiguration._AccessPointSelected.EnableBSSID = true;
                ModelConfiguration._AccessPointSelected.EnableSSID = true;
                ModelConfiguration._AccessPointSelected.nChannel = 0;
                ModelConfiguration._AccessPointSelected.nMaxDataRate = 0;
                ModelConfiguration._AccessPointSelected.nSignalStrength = 0;
                ModelConfiguration._AccessPointSelected.SSID = "";
                // Both lists are refilled with every option, using the same strings
                // SecurityCombo_SelectionChanged switches on; the defaults open and none set below
                // are among them.
                ModelConfiguration.SecurityList.Clear();
                ModelConfiguration.SecurityList.Add("open");
                ModelConfiguration.SecurityList.Add("wep40");
                ModelConfiguration.SecurityList.Add("wep104");
                ModelConfiguration.SecurityList.Add("wpa-psk");
                ModelConfiguration.SecurityList.Add("wpa2-psk");
                ModelConfiguration.EncryptionList.Clear();
                ModelConfiguration.EncryptionList.Add("none");
                ModelConfiguration.EncryptionList.Add("rc4");
                ModelConfiguration.EncryptionList.Add("tkip");
                ModelConfiguration.EncryptionList.Add("ccmp");
                ModelConfiguration._AccessPointSelected.uEncryption = "none";
                ModelConfiguration._AccessPointSelected.uSecurity= "open";
                ModelConfiguration.ChangeAccessPoint();
            }
        }

        /// <summary>
        /// Validates the MAC address.
        /// </summary>
        public Boolean ValidateBSSID(String str)
        {
            // Requires exactly six colon-separated pairs of hex digits in either case:
            // 00:1a:2B:3c:4D:5e matches, while 00-1A-2B-3C-4D-5E or a five-pair value fails.
            Regex BSSName = new Regex("^[a-fA-F0-9][a-fA-F0-9]:[a-fA-F0-9][a-fA-F0-9]:" +
                "[a-fA-F0-9][a-fA-F0-9]:[a-fA-F0-9][a-fA-F0-9]:" +
                        "[a-fA-F0-9][a-fA-F0-9]:[a-fA-F0-9][a-fA-F0-9]$");

            if (BSSName.IsMatch(str)) {return true;}
            return false;
        }

        private void ConnectButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // bConnect starts false and is set true at the end, so it stays false only when the
            // BSSID check returns early.
            ModelConfiguration.bConnect = false;
            WAccessPoint p= ModelConfiguration.AccessPointSelected;
            // When either EnableBSSID or EnableSSID is false, no form values are copied to
            // WirelessNetwork, yet bConnect still ends true.
            if (p.EnableBSSID)
            {
                if (ModelConfiguration.AccessPointSelected.EnableSSID)
                {
                    if (SSIDText.Text.Length > 0)
                    {
                        ModelConfiguration.WirelessNetwork.SSID = SSIDText.Text;
                    }
                    // On an invalid BSSID this shows a message and returns, so WirelessNetwork may
                    // already hold the new SSID written just above while the other fields keep
                    // their old values.
                    if (!ValidateBSSID(txtBSSID.Text))
                    {
                        System.Windows.MessageBox.Show("Please enter a valid BSSID.",
                        "ZXP Series 9 Toolbox",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                        return;

                    }
                    ModelConfiguration.WirelessNetwork.BSSID = txtBSSID.Text;
                    // Stores the combo's selected position, not its displayed text; with no
                    // selection this is -1.
                    ModelConfiguration.WirelessNetwork.Channel = cmbChannel.SelectedIndex;
                    ModelConfiguration.WirelessNetwork.Security = (string)SecurityCombo.SelectedValue;
                    ModelConfiguration.WirelessNetwork.Encryption = (string)cmbEncryption.SelectedValue;
                    ModelConfiguration.bConnect = true;
                }
            }
            ModelConfiguration.bConnect = true;
        }

        private void SecurityCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null or unknown selection matches no case and leaves the encryption, label and
            // length unchanged; the open case does not set lblPassPhrase, so the label keeps what
            // the last choice wrote.
            string strSecurity = (string)SecurityCombo.SelectedItem;
            switch (strSecurity)
            {
                case "open":
                    {
                        cmbEncryption.SelectedItem = "none";
                        TxtPass.MaxLength = 64;
                        break;
                    }
                // Both WEP choices set rc4 and the Key label and differ only in TxtPass.MaxLength:
                // 10 for wep40 and 26 for wep104, against 64 for the other choices.
                case "wep40":
                case "wep104":
                    {
                        cmbEncryption.SelectedItem = "rc4";
                        lblPassPhrase.Content = "Key";
                        if (strSecurity.CompareTo("wep40") == 0) { TxtPass.MaxLength = 10; }
                        else { TxtPass.MaxLength = 26; }
                        break;

                    }
                case "wpa-psk":
                    {
                        cmbEncryption.SelectedItem = "tkip";
                        lblPassPhrase.Content = "Pass phrase";
                        TxtPass.MaxLength = 64;
                        break;
                    }
                case "wpa2-psk":
                    {
                        cmbEncryption.SelectedItem = "ccmp";
                        lblPassPhrase.Content = "Pass phrase";
                        TxtPass.MaxLength = 64;
                        break;
                    }
            }
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void WirelessRestore_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void WirelessSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the form into the view model's selected access point only; unlike
            // ConnectButton_Click, it does no BSSID check, leaves WirelessNetwork untouched and
            // does not call ChangeAccessPoint.
            ModelConfiguration._AccessPointSelected.SSID = SSIDText.Text;
            ModelConfiguration._AccessPointSelected.BSSID = txtBSSID.Text;
            ModelConfiguration._AccessPointSelected.nChannel = cmbChannel.SelectedIndex;
            ModelConfiguration._AccessPointSelected.uSecurity = (string)SecurityCombo.SelectedItem;
            ModelConfiguration._AccessPointSelected.uEncryption = (string)cmbEncryption.SelectedItem;

        }
    }

    /// <summary>
    /// Comparer for PrinterDiscoveryInformation rows: it walks the active sort columns in order and
    /// compares the matching text fields, so later columns only break ties.
    /// </summary>
    class ItemClassSorter1 : ListViewCustomComparer
    {
        public override int Compare(object x, object y)
        {
            int returnValue;
            try
            {
                // Any failure, such as a row that is not a PrinterDiscoveryInformation, lands in
                // the catch and returns 0, so those rows compare as equal.
                PrinterDiscoveryInformation itemx = (PrinterDiscoveryInformation)x;
                PrinterDiscoveryInformation itemy = (PrinterDiscoveryInformation)y;
                string stringX = string.Empty;
                string stringY = string.Empty;
                int compareResult = 0;
                // Example: sorting by printerName ascending, then serialNumber ascending. Two rows
                // named Front with serials 2 and 1 tie on the name, and the serial compare is then
                // positive, so the row with serial 1 sorts first.
                foreach (string s in this.GetSortColumnList())
                {
                    switch (s)
                    {
                        case "printerName":
                            {
                                stringX = itemx.printerName;
                                stringY = itemy.printerName;
                                break;
                            }
                        case "serialNumber":
                            {
                                stringX = itemx.serialNumber;
                                stringY = itemy.serialNumber;
                                break;
                            }
                        case "ipAddress":
                            {
                                stringX = itemx.ipAddress;
                                stringY = itemy.ipAddress;
                                break;
                            }
                        case "connectionType":
                            {
                                stringX = itemx.connectionType;
                                stringY = itemy.connectionType;
                                break;
                            }
                        case "strStatus":
                            {
                                stringX = itemx.strStatus;
                                stringY = itemy.strStatus;
                                break;
                            }
                        // A column name with no case, such as details, keeps the strings from the
                        // previous tied column or the initial empty strings, so it always compares
                        // as 0.
                        default:
                            {
                                break;
                            }
                    }
                    // Any state other than ASC counts as descending and negates the result;
                    // string.Compare is culture-aware and puts null before any string.
                    if ((int)this.sortColumns[s] == (int)ListViewCustomComparer.EnumSortState.ASC)
                    {
                        compareResult = string.Compare(stringX, stringY);
                    }
                    else
                    {
                        compareResult = -1 * string.Compare(stringX, stringY);
                    }
                    if (compareResult != 0) break; //short circuit our sort condition
                }
                returnValue = compareResult;
            }
            catch (Exception)
            {
                returnValue = 0;
            }
            return returnValue;
        }
    }
}
