/*
 * The view model copies the magnetic stripe fields of the shared static devmode into a page object
 * when it is built. Before every read, encode or apply, UpdateMagneticEncoding copies them back,
 * so the printer calls see the page's latest choices. Reads and encodes go through the App's
 * Communication object with the App passkey, and a successful call opens a PrintingStatus dialog
 * for the returned action ID. Apply saves devmode to the driver when the App is standalone,
 * otherwise to the printer's XML file in the config folder. Each smart card command builds a new
 * SmartCardInfo from the page fields and appends the returned status message to the page's log.
 */
using System.Collections;
using System.Windows;
using System.Windows.Input;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.Helper;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Encoding settings view model: magnetic stripe settings, read and encode, and the smart card tab's
    /// reader, connect, read and write.
    /// </summary>
    public class viewModel_PrintEncodeOption : viewModel_Page
    {
        /// <summary>
        /// Holds both sub-pages; the properties below hand them out directly, so bindings edit the
        /// same objects the commands read.
        /// </summary>
        private EncodingSettingspage Page = new EncodingSettingspage();
        /// <summary>
        /// Reader names returned by GetSmartcardReaderList when the view model is built;
        /// CardEncoderIndex indexes this list, and GetSmartCardInfo casts each item to string.
        /// </summary>
        private ArrayList _CardReaders;
        /// <summary>
        /// Card type names sent as strCardType; CardTypeIndex indexes this array directly, so an
        /// index of 2 or more would throw.
        /// </summary>
        private string[] _CardTypes = { "SLE4442", "SLE4428" };

        public viewModel_PrintEncodeOption()
        {
            Page.MagneticEncoding = new MagneticEncodingPage();
            // The page holds the inverse of magEncodeEnabled, and UpdateMagneticEncoding negates
            // it back.
            Page.MagneticEncoding.DisableEncoding = !devmode.magData.magEncodeEnabled;
            // Enum values become combo indexes here and are cast back in UpdateMagneticEncoding,
            // so the order of the page's lists has to match the enums' numeric values.
            Page.MagneticEncoding.EncodingType = (int)devmode.magData.magEncodeType;
            Page.MagneticEncoding.Coercivity = (int)devmode.magData.magEncodeCoercivity;
            Page.MagneticEncoding.EncodingOnly = devmode.magData.magEncodeOnly;
            Page.MagneticEncoding.EncoderVerification = devmode.magData.MagVerifyRequired;
            Page.SmartcardEncoding = new SmartcardEncodingPage();
            // Starts the smart card log empty; AddMessage only ever appends to it.
            Page.SmartcardEncoding.Messages = "";
            // The reader list is fetched once, here, so a reader attached later does not appear
            // until a new view model is built.
            _CardReaders = ((App)Application.Current).Communication.GetSmartcardReaderList();
        }

        public MagneticEncodingPage MagneticEncoding
        {
            get { return Page.MagneticEncoding; }
        }

        public SmartcardEncodingPage SmartcardEncoding
        {
            get { return Page.SmartcardEncoding; }
        }

        public ArrayList CardReaders
        {
            get { return _CardReaders; }
        }

        public string[] CardTypes
        {
            get { return _CardTypes; }
        }

        /// <summary>
        /// Takes the page's magnetic settings into the driver settings and shows the changed tracks.
        /// </summary>
        public void UpdateMagneticEncoding()
        {
            devmode.magData.magEncodeEnabled = !Page.MagneticEncoding.DisableEncoding;
            devmode.magData.magEncodeType = (ZMOTIFPRINTERLib.MagEncodingTypeEnum)Page.MagneticEncoding.EncodingType;
            devmode.magData.magEncodeCoercivity = (ZMOTIFPRINTERLib.MagCoercivityEnum)Page.MagneticEncoding.Coercivity;
            devmode.magData.magEncodeOnly = Page.MagneticEncoding.EncodingOnly;
            devmode.magData.MagVerifyRequired = Page.MagneticEncoding.EncoderVerification;
            // A single notification for the whole sub-page makes the bindings re-read all of its
            // members.
            OnPropertyChanged("MagneticEncoding");
        }

        public ICommand cmdMagRead
        {
            get { return new PageCommand(MagRead_Click); }
        }

        private void MagRead_Click(object Parameter)
        {
            CommError Error = new CommError();
            string track1, track2, track3;
            int actionID;
            // The sync comes first because ReadMagData takes devmode, so the read uses the
            // encoding type and coercivity now shown on the page.
            UpdateMagneticEncoding();
            if (((App)Application.Current).Communication.ReadMagData(devmode, out track1, out track2, out track3, ((App)Application.Current).Passkey, out actionID, ref Error))
            {
                // Only the tracks that are turned on take the data read.
                if (Page.MagneticEncoding.Track1Checked)
                    Page.MagneticEncoding.Track1 = track1;
                if (Page.MagneticEncoding.Track2Checked)
                    Page.MagneticEncoding.Track2 = track2;
                if (Page.MagneticEncoding.Track3Checked)
                    Page.MagneticEncoding.Track3 = track3;
                OnPropertyChanged("MagneticEncoding");
                // Modal, owned by the main window, and given the action ID that the read returned.
                new PrintingStatus(actionID, true) { Owner = Application.Current.MainWindow }.ShowDialog();
            }
            else
                MessageBox.Show("Failed to read the magnetic stripe.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public ICommand cmdMagEncode
        {
            get { return new PageCommand(MagEncode_Click); }
        }

        private void MagEncode_Click(object Parameter)
        {
            CommError Error = new CommError();
            int actionID;
            // Same sync as for reading, because WriteMagData also takes devmode.
            UpdateMagneticEncoding();
            // Tracks that are turned off are sent empty.
            if (((App)Application.Current).Communication.WriteMagData(devmode, Page.MagneticEncoding.Track1Checked ? Page.MagneticEncoding.Track1 : "", Page.MagneticEncoding.Track2Checked ? Page.MagneticEncoding.Track2 : "", Page.MagneticEncoding.Track3Checked ? Page.MagneticEncoding.Track3 : "", ((App)Application.Current).Passkey, out actionID, ref Error))
                new PrintingStatus(actionID, true) { Owner = Application.Current.MainWindow }.ShowDialog();
            else
                MessageBox.Show("Failed to encode the magnetic stripe.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public ICommand cmdMagApply
        {
            get { return new PageCommand(MagApply_Click); }
        }

        private void MagApply_Click(object Parameter)
        {
            bool bResult;
            // Only the magnetic fields are copied in; the other devmode fields keep whatever other
            // pages last set, and they are saved along with them.
            UpdateMagneticEncoding();
            if (((App)Application.Current).Standalone)
                bResult = SavePrinterSetting(devmode);
            else
                bResult = new DevModeParser().SaveDevmodeXML(strConfigpath + ((App)Application.Current).SelectedPrinterName + ".xml", ref devmode);
            if (bResult)
                MessageBox.Show("Encoding settings have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save encoding settings.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private SmartCardInfo GetSmartCardInfo()
        {
            SmartCardInfo info = new SmartCardInfo();
            // The list is empty when no reader was found.
            info.strReaderName = Page.SmartcardEncoding.CardEncoderIndex < _CardReaders.Count ? (string)_CardReaders[Page.SmartcardEncoding.CardEncoderIndex] : "";
            info.strCardType = _CardTypes[Page.SmartcardEncoding.CardTypeIndex];
            info.bContact = Page.SmartcardEncoding.ContactEncoding;
            info.nAddress = (uint)Page.SmartcardEncoding.Address;
            info.nDataLength = Page.SmartcardEncoding.Length;
            info.strWriteData = Page.SmartcardEncoding.Input;
            // The PIN text is kept as typed; for example, "FF FF FF" leaves six hex digits, so the
            // next step sets nPinLength to 3, and a null PIN gives 0.
            info.strPin = Page.SmartcardEncoding.PIN;
            // The PIN is typed as hex pairs; spaces are ignored.
            info.nPinLength = (info.strPin ?? "").Replace(" ", "").Length / 2;
            return info;
        }

        private void AddMessage(SmartCardConnectStatus status)
        {
            // Messages build up across commands with no separator added, and nothing in this class
            // clears them.
            Page.SmartcardEncoding.Messages += status.strCardStatusMessage;
            OnPropertyChanged("SmartcardEncoding");
        }

        public ICommand cmdSmartConnect
        {
            get { return new PageCommand(SmartConnect_Click); }
        }

        private void SmartConnect_Click(object Parameter)
        {
            // Connect, feed, read, write and eject each rebuild the SmartCardInfo, so any page
            // change between clicks takes effect on the next command.
            AddMessage(((App)Application.Current).Communication.ConnectCard(GetSmartCardInfo()));
        }

        public ICommand cmdSmartFeed
        {
            get { return new PageCommand(SmartFeed_Click); }
        }

        private void SmartFeed_Click(object Parameter)
        {
            // Feed is the only smart card call that also takes devmode and the passkey.
            AddMessage(((App)Application.Current).Communication.FeedCard(devmode, GetSmartCardInfo(), ((App)Application.Current).Passkey));
        }

        public ICommand cmdSmartRead
        {
            get { return new PageCommand(SmartRead_Click); }
        }

        private void SmartRead_Click(object Parameter)
        {
            // The second argument is 1 when the page asks for hex output and 0 otherwise.
            AddMessage(((App)Application.Current).Communication.ReadData(GetSmartCardInfo(), Page.SmartcardEncoding.OutputHex ? 1 : 0));
        }

        public ICommand cmdSmartWrite
        {
            get { return new PageCommand(SmartWrite_Click); }
        }

        private void SmartWrite_Click(object Parameter)
        {
            // Hex input goes through the raw write, which takes the data as hex.
            if (Page.SmartcardEncoding.Hex)
                AddMessage(((App)Application.Current).Communication.WriteRawData(GetSmartCardInfo()));
            else
                AddMessage(((App)Application.Current).Communication.WriteData(GetSmartCardInfo()));
        }

        public ICommand cmdSmartEject
        {
            get { return new PageCommand(SmartEject_Click); }
        }

        private void SmartEject_Click(object Parameter)
        {
            AddMessage(((App)Application.Current).Communication.EjectCard(GetSmartCardInfo()));
        }
    }
}
