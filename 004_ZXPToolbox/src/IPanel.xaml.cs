/*
 * A WPF dialog for choosing how printing is inhibited on one card side: not at all, over the
 * magnetic stripe, over the smartcard contact, or over a custom bitmap area. The constructor turns
 * the incoming Inhibit's type into a combo index. For the file-based type it also reads the saved
 * bitmap path from the printer's registry settings. Changing the selection swaps the preview image
 * and enables the bitmap group only for the custom option. On OK the index is cast back to
 * InhibitType. Stripe and smartcard choices are copied into the shared static devmode, a file
 * choice is written to the registry, and the dialog then closes with a true result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SWF = System.Windows.Forms;
using System.Resources;
using ZMotif = Zebra.Printing.ZMJXML;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for IPanel.xaml
    /// </summary>
    public partial class IPanel : System.Windows.Window
    {

        /// <summary>
        /// Shared by every instance. btnOK_Click writes a stripe or smartcard choice into its
        /// frontInhibit or backInhibit, so the caller reads those results here.
        /// </summary>
        public static Zebra.Printing.ZMJXML.ZMotifDevMode devmode;
        public Zebra.Printing.ZMJXML.Inhibit m_Inhibit;
        /// <summary>
        /// Picks the side for everything in the dialog: the title, the registry value name
        /// (IBFileNameFront or IBFileNameBack), the devmode member written on OK, and the default
        /// restored.
        /// </summary>
        public bool m_bFront;

        public IPanel(Zebra.Printing.ZMJXML.Inhibit Inhibit, bool bFront)
        {
            this.InitializeComponent();
            ComboInhibitType.Items.Add("Disable Inhibit");
            ComboInhibitType.Items.Add("Inhibit printing on magnetic stripe");
            ComboInhibitType.Items.Add("Inhibit printing on smartcard contact");
            ComboInhibitType.Items.Add("Custom file based Inhibit area");
            grpBitmapBased.IsEnabled = false;
            m_bFront = bFront;
            m_Inhibit = Inhibit;

            if (m_bFront)
                IPanelWindow.Title = "Front Inhibit";
            else
                IPanelWindow.Title = "Back Inhibit";

            // The combo index and the numeric InhibitType are treated as the same value, and
            // btnOK_Click casts back the same way. The four items added above must therefore stay
            // in enum order.
            ComboInhibitType.SelectedIndex = (int)m_Inhibit.type;
            if (m_Inhibit.type == ZMotif.InhibitType.InhibitNone_FileObject)
            {
                string SelectedPrinterName = ((App)System.Windows.Application.Current).SelectedPrinterName;
                // The path starts empty. If the registry has no value for this side, the text box
                // stays blank and SetImage clears the preview.
                string filepath = "";
                GetInhibitImagePath(SelectedPrinterName, ref filepath);
                txtBitmapBasedInhibit.Text = filepath;
                SetImage(txtBitmapBasedInhibit.Text);
            }
        }
        #region Registry Read Write Codes
        public bool GetInhibitImagePath(string PrinterName, ref string Filepath)
        {
            const string subkey = @"SYSTEM\CurrentControlSet\Control\Print\Printers\";

            using (Microsoft.Win32.RegistryKey ZebraKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey + PrinterName + @"\ZMOTIF_SETTING"))
            {
                // Retrieve an array of string that contains all the value names.
                string[] valueNames = ZebraKey.GetValueNames();

                // Builds a name-to-value map of every value under the key, using the key's
                // GetValue method as the value selector.
                var key_values = 
                    valueNames.ToDictionary
                        (name => name, 
                         ZebraKey.GetValue);

                object filepath;

                if (m_bFront == true)  //Bitmap based = 3, smartcard = 2, magstripe = 1
                {
                    key_values.TryGetValue("IBFileNameFront", out filepath);
                }
                else
                {
                    key_values.TryGetValue("IBFileNameBack", out filepath);
                }

                // The caller's Filepath is replaced only when the value exists; otherwise it keeps
                // whatever it held on entry.
                if (filepath != null)
                    Filepath = (string)filepath;
            }

            // Always returns true, so failures reach the caller only as exceptions.
            return true;
        }

        public bool SetInhibitImagePath(string PrinterName, string Filepath)
        {
            const string subkey = @"SYSTEM\CurrentControlSet\Control\Print\Printers\";

            // Opened writable under HKLM. Any exception here is caught in btnOK_Click, which shows
            // a message and keeps the dialog open.
            using (Microsoft.Win32.RegistryKey ZebraKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey + PrinterName + @"\ZMOTIF_SETTING", true))
            {
                if (m_bFront == true)  //Bitmap based = 3, smartcard = 2, magstripe = 1
                {
                    ZebraKey.SetValue("IBFileNameFront", Filepath);
                }
                else
                {
                    ZebraKey.SetValue("IBFileNameBack", Filepath);
                }
            }

            return true;
        }
        #endregion
        private void SetImage(string strFilePath)
        {
            // An empty path clears the preview. This is used for the None and custom selections
            // and for a missing registry path.
            if (strFilePath == "")
            {
                imgDisplay.Source = null;
            }
            else
            {
                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
                // RelativeOrAbsolute lets one method load both the relative "/Images/..." paths
                // used for built-in previews and the absolute paths returned by the file dialog.
                logo.UriSource = new Uri(strFilePath, UriKind.RelativeOrAbsolute);
                logo.EndInit();
                imgDisplay.Source = logo;
            }
        }

        private void ComboInhibitType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (ComboInhibitType.SelectedIndex)
            {
                case 0:
                    SetImage("");
                    txtBitmapBasedInhibit.Text = "";
                    grpBitmapBased.IsEnabled = false;
                    break;
                case 1:
                    SetImage("/Images/inhibit_magstripe.bmp");
                    txtBitmapBasedInhibit.Text = "";
                    grpBitmapBased.IsEnabled = false;
                    break;
                case 2:
                    SetImage("/Images/inhibit_smartcard.bmp");
                    txtBitmapBasedInhibit.Text = "";
                    grpBitmapBased.IsEnabled = false;
                    break;
                // The custom case leaves the text box untouched, so a path loaded or picked
                // earlier survives switching back. Only the preview is cleared.
                case 3:
                    SetImage("");
                    grpBitmapBased.IsEnabled = true;
                    break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlgFile = new Microsoft.Win32.OpenFileDialog();

            dlgFile.Title = "Select a bitmap file";
            dlgFile.Filter = "Bmp files (*.bmp)|*.bmp";
            dlgFile.FilterIndex = 2;
            dlgFile.RestoreDirectory = true;

            bool? bRes = dlgFile.ShowDialog();

            // ShowDialog returns a nullable bool; only true means a file was picked, while false
            // or null leaves the text and preview as they were.
            if (bRes == true)
            {
                txtBitmapBasedInhibit.Text = dlgFile.FileName;
                SetImage(txtBitmapBasedInhibit.Text);
            }
        }

        private void btnRestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Defaults differ by side: front goes to index 2 (smartcard contact) and back to index
            // 1 (magnetic stripe). The selection handler then updates the preview.
            if (m_bFront == true)
            {
                ComboInhibitType.SelectedIndex = 2;
            }
            else
            {
                ComboInhibitType.SelectedIndex = 1;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Storing the type happens before validation. If the custom choice is refused below,
            // m_Inhibit.type has already changed even though the dialog stays open.
            m_Inhibit.type = (Zebra.Printing.ZMJXML.InhibitType)ComboInhibitType.SelectedIndex;
            switch (m_Inhibit.type)
            {
                case InhibitType.InhibitSmartcard_BuildInObject:
                case InhibitType.InhibitStripe_BuildInObject:
                    if (m_bFront == true)
                        devmode.frontInhibit.type = m_Inhibit.type;
                    else
                        devmode.backInhibit.type = m_Inhibit.type;
                    break;
                case InhibitType.InhibitNone_FileObject:
                    // A custom choice without a bitmap path blocks closing, so the registry never
                    // receives an empty path from this dialog.
                    if (txtBitmapBasedInhibit.Text == "")
                    {
                        System.Windows.MessageBox.Show("Please Select the bitmap for Inhibit area and Try again", "ZXP Series 9 Card Printer", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    string SelectedPrinterName = ((App)System.Windows.Application.Current).SelectedPrinterName;

                    // A write failure is reported and the dialog stays open.
                    try
                    {
                        SetInhibitImagePath(SelectedPrinterName, txtBitmapBasedInhibit.Text);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Unable to save the bitmap path: " + ex.Message, "ZXP Series 9 Card Printer", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    break;
                // The plain no-inhibit type only closes the dialog; nothing is written to devmode
                // or the registry.
                case InhibitType.InhibitNone_BuildInObject:
                default:
                    break;
            }

            // A true DialogResult tells the ShowDialog caller that OK was accepted. Cancel closes
            // without setting it.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
