namespace ZXPToolbox.Views {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    

    /// <summary>
    /// Page with the magnetic and smart card encoding options
    /// </summary>
    public partial class PrintEncodeOption : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        public ZXPToolbox.ViewModel.viewModel_PrintEncodeOption ModelEncode;

        public PrintEncodeOption() {
            InitializeComponent();
            ModelEncode = new ZXPToolbox.ViewModel.viewModel_PrintEncodeOption();
            this.DataContext = ModelEncode;
            // Features restricted for the user on the Security page are disabled.
            btnMagRead.IsEnabled = MainWindow.UserRole.page5;
            btnMagEncode.IsEnabled = MainWindow.UserRole.page6;
        }

        /// <summary>
        /// Key names are checked instead of typed characters, so the digit row gives names such as
        /// "D5"; those still match because the pattern looks for one hex character anywhere in the
        /// name.
        /// </summary>
        private void txtInput_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (chkInputHex.IsChecked == true) {
                // Upper casing keeps the letters typed in hex mode within A-F and never a-f.
                txtInput.CharacterCasing = CharacterCasing.Upper;
                if (!System.Text.RegularExpressions.Regex.IsMatch(e.Key.ToString(), "[0-9A-F]")) {
                    e.Handled = true;
                }
            }
            else {
                txtInput.CharacterCasing = CharacterCasing.Normal;
            }
        }

        private void chkInputHex_Click(object sender, RoutedEventArgs e) {
            // Clearing on every toggle stops text entered under one mode from staying in the box
            // under the other.
            txtInput.Text = "";
        }

        /// <summary>
        /// Only the first character is checked, so callers pass one character at a time. Lowercase
        /// a-f is rejected.
        /// </summary>
        private bool ValidateHex(char[] ch) {
            // if numeric data
            if (char.IsNumber(ch[0])) {
                return true;
            }
            // if character data
            else {
                if (ch[0] >= 'A' && ch[0] <= 'F') {
                    return true;
                }
            }
            return false;
        }
        // ISO Click Event
        private void optISO_Click(object sender, RoutedEventArgs e) {
            // A format change can make existing track text invalid under the new rules, so all
            // three tracks are emptied before the model is updated.
            ModelEncode.MagneticEncoding.Track1 = "";
            ModelEncode.MagneticEncoding.Track2 = "";
            ModelEncode.MagneticEncoding.Track3 = "";

            ModelEncode.UpdateMagneticEncoding();
        }
        /// <summary>
        ///     This function gets invoked when enter a character on the 
        ///         input datatype on Track 1 input text box.
        /// 
        ///     Encoding Type: 
        ///         Binary 
        ///         Distinct 
        ///     Input Mode: 
        ///         Hex 
        ///         ASCII
        /// Input Type       |  Input CharList      |  Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII w/ Binary  | All Printable Char   | No Validation
        /// ASCII w/ AAMVA   | % ^ ( )              | Char 32-95, 97-122
        ///                  | -.0-9                |
        ///                  | A-Z                  |
        /// ASCII w/ CUSTOM  | All Printable Char   | No Validation
        /// ASCII            | % ^ ( )              | Char 32-95, 97-122
        ///                  | -.0-9                |
        ///                  | A-Z                  |
        /// </summary>
        /// 
        /* Verify the input if its  valid or not
        */
        private void txtTrack1_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            char[] ch;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }
            // if no input
            if (e.Text.Length == 0)
                return;

            // Only the first character of the composition is checked.
            ch = e.Text.ToCharArray();
            // if ASCII is selected
            if (btnHex.IsChecked == false) {
                // Validate breakable input
                if ((ch[0] == (char)0x08)
                    || ((ch[0] > '@' && ch[0] < '[')
                         || (ch[0] > '/' && ch[0] < ':'))) {
                    e.Handled = false;
                    return;
                }

                switch (ch[0]) {
                    case (char)32: // Space
                    case (char)36: // $
                    case (char)40: // (
                    // Codes 41, 45, 46, 47 and 94 are ) - . / and ^.
                    case (char)41:
                    case (char)45:
                    case (char)46:
                    case (char)47:
                    case (char)94:
                        e.Handled = false;
                        return;
                    default:
                        e.Handled = true;
                        return;
                }
            }
            // if HEX is selected
            else {
                // In hex mode any character outside 0-9 and A-F falls through to the rejection
                // below.
                if (ValidateHex(ch)) {
                    e.Handled = false;
                    return;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        ///     This function gets invoked when enter a character on the 
        ///         input datatype on Track 2 input text box.
        /// 
        ///     Encoding Type: Binary and Distinct 
        ///     Input Mode: Hex and ASCII
        /// Input Type       |  Input CharList      |  Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII            | 0-9 :                | No Validation
        /// </summary>
        /* Verify the input if its  valid or not
        */
        private void txtTrack2_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            char[] ch;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }
            // if no input
            if (e.Text.Length == 0)
                return;

            ch = e.Text.ToCharArray();
            // ASCII Mode is selected
            if (btnHex.IsChecked == false) {
                // if backspace or '='
                if ((ch[0] == (char)0x08)
                    || (ch[0] == (char)0x3d)) // = 
                {
                    e.Handled = false;
                    return;
                }

                // Accepts digits only, so ':' is rejected even though the table lists it.
                e.Handled = !(char.IsNumber(ch[0]));
                return;
            }
            // HEX Mode is selected
            else {
                if (ValidateHex(ch)) {
                    e.Handled = false;
                    return;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        ///     This function gets invoked when enter a character on the 
        ///         input datatype on Track 3 input text box.
        /// 
        ///     Encoding Type: 
        ///         Binary 
        ///         Distinct 
        ///     Input Mode: 
        ///         Hex 
        ///         ASCII
        /// Input Type       | Input CharList       | Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII w/ Binary  | All Printable Char   | No Validation
        /// ASCII w/ AAMVA   | 0-9                  | No Validation
        /// ASCII w/ ISO     | % ^ 0-9 = :          | 
        ///                  |                      | Char 32-95, 97-122
        ///                  |                      | Char 48-63
        /// </summary>
        /* Verify the input if its  valid or not
        */
        private void txtTrack3_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            char[] ch;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }
            // if no input
            if (e.Text.Length == 0)
                return;

            ch = e.Text.ToCharArray();
            // ASCII Mode is selected
            if (btnHex.IsChecked == false) {
                // if the file is AAMVA
                if (optAAMVA.IsChecked == true) {
                    // if char is breakable
                    if (ch[0] == (char)0x08
                        || ((ch[0] > '@' && ch[0] < '[')
                             || (ch[0] > '/' && ch[0] < ':'))) {
                        e.Handled = false;
                        return;
                    }
                    switch (ch[0]) {
                        case (char)32: // Space
                        case (char)36: // $
                        case (char)40: // (
                        case (char)41: // )
                        case (char)45: // -
                        case (char)46: // .
                        case (char)47: // /
                        case (char)94: // ^
                            e.Handled = false;
                            return;
                        default:
                            // invalid input
                            e.Handled = true;
                            return;
                    }
                }
                // if the file is ISO
                else {
                    // With ISO, Track 3 allows only digits, '=' and backspace.
                    if (((ch[0] > '/' && ch[0] < ':')
                         || (ch[0] == (char)0x3d) // =
                         || (ch[0] == (char)0x08))) {
                        e.Handled = false;
                        return;
                    }
                    e.Handled = true;
                    return;
                }
            }
            // HEX Mode is selected
            else {
                if (ValidateHex(ch)) {
                    e.Handled = false;
                    return;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        ///     This function gets invoked when pasting the data 
        ///         on Track 1 input text box
        /// 
        ///     Encoding Type: Binary and Distinct 
        ///     Input Mode: Hex and ASCII
        /// Input Type       |  Input CharList      |  Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII w/ Binary  | All Printable Char   | No Validation
        /// ASCII w/ AAMVA   | % ^ ( )              | Char 32-95, 97-122
        ///                  | -.0-9                |
        ///                  | A-Z                  |
        /// ASCII w/ CUSTOM  | All Printable Char   | No Validation
        /// ASCII            | % ^ ( )              | Char 32-95, 97-122
        ///                  | -.0-9                |
        ///                  | A-Z                  |
        /// </summary>
        /* Verify the data if its valid or not
        */
        private void txtTrack1_Pasting(object sender, DataObjectPastingEventArgs e) {
            bool bChar;
            String pasteData;
            int i;
            char[] ch;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }
            bChar = false;
            // transform data to string
            pasteData = (String)e.DataObject.GetData(DataFormats.Text).ToString();
            for (i = 0; i < pasteData.Length; i++) {
                // Transform the string to characters 
                ch = pasteData.ToCharArray();
                // if ASCII Mode is selected
                if (btnHex.IsChecked == false) {
                    // if breakable char
                    if (ch[i] == (char)0x08
                        || ((ch[i] > '@' && ch[i] < '[')
                             || (ch[i] > '/' && ch[i] < ':'))) {
                        bChar = true;
                    }
                    // if lowercase alphabet
                    else if (ch[i] >= 'a' && ch[i] <= 'z') {
                        bChar = false;
                    }
                    else {
                        switch (ch[i]) {
                            case (char)32: // Space
                            case (char)36: // $
                            case (char)40: // (
                            case (char)41: 
                            case (char)45:
                            case (char)46:
                            case (char)47:
                            case (char)94:
                                bChar = true;
                                break;
                            default:
                                bChar = false;
                                break;
                        }
                    }
                }
                // else HEX mode is selected
                else {
                    if (ValidateHex(new char[] { ch[i] })) {
                        bChar = true;
                    }
                    else
                        bChar = false;
                }
                // if invalid char, dont paste anything
                if (!bChar) {
                    System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                    dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show("Please enter a valid data.",
                        "ZXP Series 9 Toolbox",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand);

                        txtTrack1.Text = "";
                    }));
                    // One bad character is enough to reject the whole paste, so checking stops
                    // here.
                    return;
                }
            }
        }

        /// <summary>
        ///     This function gets invoked when pasting the data 
        ///         on Track 2 input text box
        /// 
        ///     Encoding Type: Binary and Distinct 
        ///     Input Mode: Hex and ASCII
        /// Input Type       |  Input CharList      |  Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII            | 0-9 :                | No Validation
        /// </summary>
        /* Verify the data if its valid or not
        */
        private void txtTrack2_Pasting(object sender, DataObjectPastingEventArgs e) {
            string pasteData;
            char[] ch;
            int i;
            bool bChar;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }

            pasteData = (string)e.DataObject.GetData(DataFormats.Text).ToString();
            // Unlike Track 1, the array is built once, before the loop.
            ch = pasteData.ToCharArray();
            
            for (i = 0;i < pasteData.Length;i++) {
                bChar = false;
                // if ASCII Mode is selected
                if (btnHex.IsChecked == false) {
                    // Digits and '=' pass in ASCII mode, as in typed input.
                    bChar = char.IsNumber(ch[i]) || ch[i] == '=';
                }
                // else HEX Mode is selected
                else {
                    if (ValidateHex(new char[] { ch[i] })) {
                        bChar = true;
                    }
                    else
                        bChar = false;
                }
                // The whole box is cleared once the paste is done, not just the pasted part.
                if (!bChar) {
                    System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                    dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show("Please enter a valid data.",
                        "ZXP Series 9 Toolbox",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand);

                        txtTrack2.Text = "";
                    }));
                    return;
                }
            }
        }

        /// <summary>
        ///     This function gets invoked when pasting the data 
        ///         on Track 3 input text box
        /// 
        ///     Encoding Type: Binary and Distinct 
        ///     Input Mode: Hex and ASCII
        /// Input Type       | Input CharList       | Valid Range
        /// -----------------+----------------------+------------------
        /// Hex with Binary  | A-F 0-9              | No Validation
        /// Hex              | A-F 0-9              | No Validation
        /// ASCII w/ Binary  | All Printable Char   | No Validation
        /// ASCII w/ AAMVA   | 0-9                  | No Validation
        /// ASCII w/ ISO     | % ^ 0-9 = :          | 
        ///                  |                      | Char 32-95, 97-122
        ///                  |                      | Char 48-63
        /// </summary>
        /* Verify the data if its valid or not
        */
        private void txtTrack3_Pasting(object sender, System.Windows.DataObjectPastingEventArgs e) {
            string pasteData;
            char[] ch;
            bool bChar;
            int i;
            // if Binary or Custom AAMVA
            if ((optBinary.IsChecked == true)
                || (optCustom.IsChecked == true)) {
                e.Handled = false;
                return;
            }
            // transform Data to String
            pasteData = (string)e.DataObject.GetData(DataFormats.Text).ToString();
            // Transform String to Character 
            ch = pasteData.ToCharArray(); 
            // Set once and overwritten for each character, so only the character just checked
            // matters.
            bChar = false;
            // Validate data on each char
            for (i = 0;i < pasteData.Length;i++) {
                // if ASCII Mode is selected
                if (btnHex.IsChecked == false) {
                    // if the file is AAMVA
                    if (optAAMVA.IsChecked == true) {
                        // if char is breakable
                        if (ch[i] == (char)0x08
                            || ((ch[i] > '@' && ch[i] < '[')
                                 || (ch[i] > '/' && ch[i] < ':'))) {
                            bChar = true;
                        }
                        else {
                            switch (ch[i]) {
                                case (char)32: // Space
                                case (char)36: // $
                                case (char)40: // (
                                case (char)41: // )
                                case (char)45: // -
                                case (char)46: // .
                                case (char)47: // '/'
                                case (char)94: // ^
                                    bChar = true;
                                    break;
                                default:
                                    // invalid input
                                    bChar = false;
                                    break;
                            }
                        }
                    }
                    // if the file is ISO type
                    else {
                        if (ch[i] > '/' && ch[i] < ':'
                            || (ch[i] == (char)0x3d) // =
                            || (ch[i] == (char)0x08)) {
                            bChar = true;
                        }
                        else {
                            // invalid input
                            bChar = false;
                        }
                    }
                }
                // HEX Mode is selected
                else {
                    if (ValidateHex(new char[] { ch[i] })) {
                        bChar = true;
                    }
                    else
                        bChar = false;
                }
                // if the data being paste is invalid...
                if (!bChar) {
                    // Deferred the same way as for Tracks 1 and 2, so the message and the clearing
                    // come after the paste.
                    System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                    dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show("Please enter a valid data.",
                        "ZXP Series 9 Toolbox",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand);

                        txtTrack3.Text = "";
                    }));
                    return;
                }
            }
        }

        /// <summary>
        /// Unchecking a track both disables it and empties its data, so the model never keeps text
        /// for a track that is turned off.
        /// </summary>
        private void Track1_Checked(object sender, RoutedEventArgs e) {
            if (Track1.IsChecked == false) {
                ModelEncode.MagneticEncoding.Track1Checked = false;
                ModelEncode.MagneticEncoding.Track1 = "";
            }
            else {
                ModelEncode.MagneticEncoding.Track1Checked = true;
            }

            // Runs for both states so the model picks up the new enabled flag.
            ModelEncode.UpdateMagneticEncoding();
        }
        private void Track2_Checked(object sender, RoutedEventArgs e) {
            if (Track2.IsChecked == false) {
                ModelEncode.MagneticEncoding.Track2 = "";
                ModelEncode.MagneticEncoding.Track2Checked = false;
            }
            else {
                ModelEncode.MagneticEncoding.Track2Checked = true;
            }

            ModelEncode.UpdateMagneticEncoding();
        }
        private void Track3_Checked(object sender, RoutedEventArgs e) {
            if (Track3.IsChecked == false) {
                ModelEncode.MagneticEncoding.Track3Checked = false;
                ModelEncode.MagneticEncoding.Track3 = "";
            }
            else {
                ModelEncode.MagneticEncoding.Track3Checked = true;
            }

            ModelEncode.UpdateMagneticEncoding();
        }

        private void optISO_Click_1(object sender, RoutedEventArgs e) {
        }
    }
}
