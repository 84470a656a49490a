/*
 * Edits the printer's host authentication key and data encryption key in a window that works on a
 * shared ToolSettings_PrinterSecurity object. The constructor copies the object's enable flags
 * into two toggle buttons. Each key text box then writes its text into the object's pending key on
 * every change and shows a strength rating. The Apply handlers check the pending key against the
 * toggle state, ask for confirmation before disabling, and pass the object to the view model. Keys
 * can be typed in or generated from a new GUID through a context menu under each key button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media; // Contains brush objects.

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for PrinterKeys.xaml
    /// </summary>
    public partial class PrinterKeys : Window
    {
        /// <summary>
        /// View model that receives the checked key object from the Apply handlers, through
        /// btnHostAuth_Click or btnDataEnc_Click.
        /// </summary>
        public ViewModel.viewModel_ToolboxSettings objAdvanced;
        /// <summary>
        /// Shared settings object. The constructor reads its Enable flags, the TextChanged handlers
        /// write NewHostAuthKey and NewDataEncKey, and the Apply handlers check it and send it on.
        /// </summary>
        Zebra.Printing.Communication.ToolSettings_PrinterSecurity objKey;

        public PrinterKeys(Zebra.Printing.Communication.ToolSettings_PrinterSecurity key, ViewModel.viewModel_ToolboxSettings Advanced)
        {
            objAdvanced = Advanced;
            objKey = key;

            // Both fields are set first because the TextChanged handlers write into objKey, and
            // those handlers can fire while the XAML loads if a text box has initial text.
            InitializeComponent();
            // Shows the printer's current host authentication state in the toggle.
            // btnHostApply_Click later reads the toggle to decide whether to set or clear the key.
            if (objKey.EnableHostAuthkey)
            {
                btnAuthEnable.IsChecked = true;
            }
            else
            {
                btnAuthEnable.IsChecked = false;
            }

            // Same for data encryption; btnEncApply_Click reads this toggle.
            if (objKey.EnableDataEnckey)
            {
                btnDataEnable.IsChecked = true;
            }
            else
            {
                btnDataEnable.IsChecked = false;
            }
        }

        /// <summary>
        /// Returns true when every character is 0-9 or a-f in either case. For example, "0A1f"
        /// passes and "0G" fails at 'G'. An empty string returns true, so callers check the length
        /// separately.
        /// </summary>
        public bool IsHex(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                // Each character is lowercased as a one-character string and parsed back to a
                // char, so 'A' to 'F' pass the a-f range test.
                string st = str.Substring(i, 1).ToLower();
                char c = char.Parse(st);
                if ((c < 'a' || c > 'f') && (c < '0' || c > '9'))
                {
                    return false;
                }
            }
            return true;
        }

        private void mnuAuto_Click(object sender, RoutedEventArgs e)
        {
            // btnHostApply_Click compares this label with "Enter Key", so it records how the key
            // was chosen.
            TxtHost.Text = "Auto Generate Key";
            // Guid.ToString() gives 36 characters in 8-4-4-4-12 groups. Removing the 4 dashes
            // leaves exactly 32 hex digits, which Substring keeps whole, and ToUpper makes the
            // letters A-F. Setting Text raises TextHostAuth_TextChanged, which stores the key in
            // objKey and rates it.
            Guid g = Guid.NewGuid();
            string value = g.ToString();
            value = value.Replace("-", "");
            value = value.Substring(0, 32);
            TextHostAuth.Text = value.ToUpper();
        }

        private void mnuEnter_Click(object sender, RoutedEventArgs e)
        {
            TxtHost.Text = "Enter Key";
            // Makes the box editable. Clearing it also empties NewHostAuthKey through TextChanged.
            TextHostAuth.IsReadOnly = false;
            TextHostAuth.Text = "";
        }

        private void btnKey_Click(object sender, RoutedEventArgs e)
        {
            // Opens the button's context menu directly below the clicked button on a normal left
            // click.
            btnKey.ContextMenu.IsEnabled = true;
            btnKey.ContextMenu.PlacementTarget = (sender as Button);
            btnKey.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btnKey.ContextMenu.IsOpen = true;
        }

        private void mnuDataEnter_Click(object sender, RoutedEventArgs e)
        {
            TxtData.Text = "Enter Key";
            // Clearing the text also empties NewDataEncKey through TextDataEnc_TextChanged.
            TextDataEnc.Text = "";
        }

        private void mnuDataAuto_Click(object sender, RoutedEventArgs e)
        {
            TxtData.Text = "Auto Generate Key";
            // Same 32-digit uppercase key generation as for the host key; TextDataEnc_TextChanged
            // stores the result.
            Guid g = Guid.NewGuid();
            string value = g.ToString();
            value = value.Replace("-", "");
            value = value.Substring(0, 32);
            TextDataEnc.Text = value.ToUpper();
        }

        private void btnDataKey_Click(object sender, RoutedEventArgs e)
        {
            btnDataKey.ContextMenu.IsEnabled = true;
            btnDataKey.ContextMenu.PlacementTarget = (sender as Button);
            btnDataKey.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            btnDataKey.ContextMenu.IsOpen = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextHostAuth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every edit, including text set by the menu handlers. NewHostAuthKey
            // therefore matches the box until an Apply handler overwrites it.
            lblStrength.Content = GetStrength(TextHostAuth.Text, PbHost);
            objKey.NewHostAuthKey = TextHostAuth.Text;
        }

        /// <summary>
        /// Rates a key by length and by character groups, sets the background of pbCtrl and returns
        /// the rating label. Each character counts in exactly one class: uppercase letter, other
        /// letter, number, or anything else (special). Keys shorter than 8 characters are "Very
        /// weak" whatever their content.
        /// </summary>
        string GetStrength(string Password, ProgressBar pbCtrl)
        {
            StrengthMeter Strength = new StrengthMeter();

            string st = "";
            int n = Password.Length;
            for (int i = 0; i < n; i++)
            {
                if (char.IsLetter(Password[i]))
                {
                    if (char.IsUpper(Password[i]))
                    {
                        Strength.CapitalLetters++;
                    }
                    else
                    {
                        Strength.SmallLetters++;
                    }
                }
                else if (char.IsNumber(Password[i]))
                {
                    Strength.Numeric++;
                }
                else
                {
                    Strength.SpecialChars++;
                }
                Strength.Length++;
            }
            // Find the difficulty level from password
            if (Strength.Length < 8)
            {
                st = "Very weak";
                pbCtrl.Background = Brushes.LightGray;
            }
            else if (Strength.Length > 7 && Strength.Length < 14)
            {
                st = "Weak";
                // For 8 to 13 characters, uppercase, lowercase and numbers add one group each when
                // present. One special character adds 1 and two or more add 2, so the total is 1
                // to 5. Every character falls in some class, so the total is at least 1 and the
                // switch always matches. For example, "abcdefgh" gives 1 group, "Weak" in gray,
                // and "abcDEF12!?" gives 1+1+1+2 = 5, "Strong".
                int CharGroups = 0;
                if (Strength.CapitalLetters > 0)
                {
                    CharGroups++;
                }
                if (Strength.SmallLetters > 0)
                {
                    CharGroups++;
                }
                if (Strength.Numeric > 0)
                {
                    CharGroups++;
                }
                if (Strength.SpecialChars == 1)
                {
                    CharGroups++;
                }
                else if (Strength.SpecialChars > 1)
                {
                    CharGroups += 2;
                }
                switch (CharGroups)
                {
                    case 1:
                        st = "Weak";
                        pbCtrl.Background = Brushes.Gray;
                        break;
                    case 2:
                        st = "Better";
                        pbCtrl.Background = Brushes.LightBlue;
                        break;
                    case 3:
                        st = "Medium";
                        pbCtrl.Background = Brushes.Blue;
                        break;
                    case 4:
                    case 5:
                        st = "Strong";
                        pbCtrl.Background = Brushes.LightGreen;
                        break;
                }
            }
            else if (Strength.Length > 13)
            {
                st = "Better";
                // Same grouping for 14 or more characters, rated one step higher. For example, a
                // generated 32-digit key with digits and uppercase letters has 2 groups, "Medium"
                // in blue; adding lowercase gives 3, "Strong".
                int CharGroups = 0;
                if (Strength.CapitalLetters > 0)
                {
                    CharGroups++;
                }
                if (Strength.SmallLetters > 0)
                {
                    CharGroups++;
                }
                if (Strength.Numeric > 0)
                {
                    CharGroups++;
                }
                if (Strength.SpecialChars == 1)
                {
                    CharGroups++;
                }
                else if (Strength.SpecialChars > 1)
                {
                    CharGroups += 2;
                }
                switch (CharGroups)
                {
                    case 1:
                        st = "Better";
                        pbCtrl.Background = Brushes.LightBlue;
                        break;
                    case 2:
                        st = "Medium";
                        pbCtrl.Background = Brushes.Blue;
                        break;
                    case 3:
                        st = "Strong";
                        pbCtrl.Background = Brushes.LightGreen;
                        break;
                    case 4:
                    case 5:
                        st = "Very strong";
                        pbCtrl.Background = Brushes.Green;
                        break;
                }
            }
            return st;
        }

        private void TextDataEnc_TextChanged(object sender, TextChangedEventArgs e)
        {
            lblDataStrength.Content = GetStrength(TextDataEnc.Text, pbData);
            // Keeps NewDataEncKey equal to the box text in the same way as the host key.
            objKey.NewDataEncKey = TextDataEnc.Text;
        }

        /// <summary>
        /// A non-empty pending key must be hex and at least 32 characters long; longer keys pass.
        /// With the toggle on, an empty key is rejected too. With it off, the key is cleared and
        /// the user must confirm. Only then does objKey go to objAdvanced.btnHostAuth_Click.
        /// </summary>
        private void btnHostApply_Click(object sender, RoutedEventArgs e)
        {
            // Turns a null pending key into an empty one so the Length checks below cannot throw.
            if (objKey.NewHostAuthKey == null)
            {
                objKey.NewHostAuthKey = "";
            }
            if (objKey.NewHostAuthKey.Length > 0)
            {
                if (!IsHex(objKey.NewHostAuthKey) || objKey.NewHostAuthKey.Length < 32)
                {
                    MessageBox.Show("Host authentication key must be hexadecimal 32-digits long.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            if (btnAuthEnable.IsChecked == true)
            {
                if (objKey.NewHostAuthKey.Length < 32)
                {
                    MessageBox.Show("Host authentication must be hexadecimal 32-digits long.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // Re-reads the key from the text box, which TextChanged has already copied into
                // NewHostAuthKey.
                objKey.NewHostAuthKey = TextHostAuth.Text;
            }
            else
            {
                // The pending key is cleared before the prompt, so answering No returns with it
                // already empty.
                objKey.NewHostAuthKey = "";
                if (MessageBox.Show("Are you sure you want to disable the host authentication?", "ZXP Series 9 Toolbox", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }

            string NoChange = TxtHost.Text;
            // Rejects the case where the Enter Key path was chosen with the toggle on and no key
            // is pending.
            if ((NoChange.CompareTo("Enter Key") == 0) && (objKey.NewHostAuthKey.Length == 0) && (btnAuthEnable.IsChecked == true))
            {
                MessageBox.Show("Please enter a valid host authentication key.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The view model receives the whole settings object and applies the change to the
            // printer.
            objAdvanced.btnHostAuth_Click(objKey);
        }

        /// <summary>
        /// Same checks as btnHostApply_Click, for the data encryption key. Here the pending key is
        /// cleared only after the user confirms disabling.
        /// </summary>
        private void btnEncApply_Click(object sender, RoutedEventArgs e)
        {
            if (objKey.NewDataEncKey == null)
            {
                objKey.NewDataEncKey = "";
            }

            if (objKey.NewDataEncKey.Length > 0)
            {
                if (!IsHex(objKey.NewDataEncKey) || objKey.NewDataEncKey.Length < 32)
                {
                    MessageBox.Show("Encryption key must be hexadecimal 32-digits long.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            if (btnDataEnable.IsChecked == true)
            {
                if (objKey.NewDataEncKey.Length < 32)
                {
                    MessageBox.Show("Encryption key must be hexadecimal 32-digits long.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                objKey.NewDataEncKey = TextDataEnc.Text;
            }
            else
            {
                if (MessageBox.Show("Are you sure you want to disable the data encryption?", "ZXP Series 9 Toolbox", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
                objKey.NewDataEncKey = "";
            }

            string NoChange = TxtData.Text;
            if ((NoChange.CompareTo("Enter Key") == 0) && (objKey.NewDataEncKey.Length == 0) && (btnDataEnable.IsChecked == true))
            {
                MessageBox.Show("Please enter a valid data encryption key.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            objAdvanced.btnDataEnc_Click(objKey);
        }

        /// <summary>
        /// Counters for one GetStrength call. It is a struct held in a local, so each call starts
        /// from zero.
        /// </summary>
        private struct StrengthMeter
        {
            public int Length;
            public int CapitalLetters;
            public int SmallLetters;
            public int Numeric;
            public int SpecialChars;
        }
    }
}
