/*
 * Code-behind for a settings page with two groups of secret entries: the toolbox password (old,
 * new, confirm) and the printer passkey (current, new, confirm). Each entry is a PasswordBox
 * paired with a TextBox. Their change handlers mirror each other and write the value into the view
 * model's ToolboxPassword or PrinterSecurity object, while two toggle buttons swap which box of
 * each pair is visible. Opening the printer keys dialog needs a verified pass-phrase, which is
 * kept in the App's shared Passkey property and is cleared when verification fails.
 */
using System.Windows;
using System.Windows.Controls;
using ZXPToolbox.ViewModel;

namespace ZXPToolbox.Views
{
    public partial class ToolboxSettings : Page
    {
        /// <summary>
        /// When true, a verified pass-phrase does not open PrinterKeys; it only stays stored in
        /// App.Passkey.
        /// </summary>
        public bool bSelectPrinter = false;
        /// <summary>
        /// This is the page's DataContext and the single store that every change handler below
        /// writes to.
        /// </summary>
        public viewModel_ToolboxSettings viewModel = new viewModel_ToolboxSettings();
        public ToolboxSettings(bool selectPrinter)
        {
            bSelectPrinter = selectPrinter;
            InitializeComponent();
            this.DataContext = viewModel;
            // The toolbox password group starts masked: only its PasswordBoxes show until
            // btnDisplayChars is checked.
            txtOldTool.Visibility = Visibility.Hidden;
            txtNewTool.Visibility = Visibility.Hidden;
            txtConfirmTool.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the plain TextBoxes and hides the PasswordBoxes, or the reverse. Both boxes of a
        /// pair already hold the same text, so switching loses nothing.
        /// </summary>
        private void btnDisplayChars_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked and
            // shows the masked boxes.
            if (btnDisplayChars.IsChecked == true)
            {
                txtOldTool.Visibility = Visibility.Visible;
                txtNewTool.Visibility = Visibility.Visible;
                txtConfirmTool.Visibility = Visibility.Visible;

                pwdOldTool.Visibility = Visibility.Hidden;
                pwdNewTool.Visibility = Visibility.Hidden;
                pwdConfirmTool.Visibility = Visibility.Hidden;
            }
            else
            {
                pwdOldTool.Visibility = Visibility.Visible;
                pwdNewTool.Visibility = Visibility.Visible;
                pwdConfirmTool.Visibility = Visibility.Visible;

                txtOldTool.Visibility = Visibility.Hidden;
                txtNewTool.Visibility = Visibility.Hidden;
                txtConfirmTool.Visibility = Visibility.Hidden;

            }
        }

        /// <summary>
        /// Each PasswordChanged handler copies the typed value into the twin TextBox and then into
        /// the view model. The matching TextChanged handler does the reverse, so whichever box is
        /// visible, both stay equal.
        /// </summary>
        private void pwdNewTool_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtNewTool.Text = pwdNewTool.Password;
            viewModel.ToolboxPassword.Newpassword = txtNewTool.Text;
        }

        private void pwdOldTool_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtOldTool.Text = pwdOldTool.Password;
            viewModel.ToolboxPassword.OldPassword = txtOldTool.Text;
        }

        private void pwdConfirmTool_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtConfirmTool.Text = pwdConfirmTool.Password;
            viewModel.ToolboxPassword.ConfirmPassword = txtConfirmTool.Text;
        }

        /// <summary>
        /// Copies plain-text edits back into the PasswordBox, so that the value is not lost when
        /// the masked box is shown again.
        /// </summary>
        private void txtOldTool_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdOldTool.Password = txtOldTool.Text;
            viewModel.ToolboxPassword.OldPassword = txtOldTool.Text;
        }

        private void txtNewTool_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdNewTool.Password = txtNewTool.Text;
            viewModel.ToolboxPassword.Newpassword = txtNewTool.Text;
        }

        private void txtConfirmTool_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdConfirmTool.Password = txtConfirmTool.Text;
            viewModel.ToolboxPassword.ConfirmPassword = txtConfirmTool.Text;
        }

        /// <summary>
        /// The printer passkey handlers follow the same mirroring pattern but write to
        /// PrinterSecurity instead of ToolboxPassword.
        /// </summary>
        private void pwdCurrent_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtCurrent.Text = pwdCurrent.Password;
            viewModel.PrinterSecurity.CurrentPasskey = pwdCurrent.Password;
        }

        private void txtCurrent_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdCurrent.Password = txtCurrent.Text;
            viewModel.PrinterSecurity.CurrentPasskey = txtCurrent.Text;
        }

        private void pwdNew_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtNew.Text = pwdNew.Password;
            viewModel.PrinterSecurity.NewPasskey = pwdNew.Password;
        }

        private void txtNew_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdNew.Password = txtNew.Text;
            viewModel.PrinterSecurity.NewPasskey = txtNew.Text;
        }

        /// <summary>
        /// Handles the confirm-passkey PasswordBox; it is the counterpart of
        /// txtConfirm_TextChanged.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            txtConfirm.Text = pwdConfirm.Password;
            viewModel.PrinterSecurity.ConfirmPasskey = pwdConfirm.Password;
        }

        private void txtConfirm_TextChanged(object sender, TextChangedEventArgs e)
        {
            pwdConfirm.Password = txtConfirm.Text;
            viewModel.PrinterSecurity.ConfirmPasskey = txtConfirm.Text;
        }

        /// <summary>
        /// Handles an already-verified result, unlike btnKeys_Click, which verifies the entry
        /// itself. This path also copies the pass-phrase into CurrentPasskey before opening
        /// PrinterKeys.
        /// </summary>
        public void Confirmpasskey_Completed(bool bVerified)
        {
            if (bVerified)
            {
                if (!bSelectPrinter)
                {
                    viewModel.PrinterSecurity.CurrentPasskey = (Application.Current as App).Passkey;
                    PrinterKeys ptr = new PrinterKeys(viewModel.PrinterSecurity, viewModel);
                    ptr.Owner = Application.Current.MainWindow;
                    ptr.ShowDialog();
                    // Clears the passkey from the view model once the modal PrinterKeys window has
                    // closed.
                    viewModel.PrinterSecurity.CurrentPasskey = "";
                }
            }
            else
            {
                MessageBox.Show("Pass-phrase mismatches with printer pass-phrase. Please enter a valid pass-phrase and try again", "Printer Passkey", MessageBoxButton.OK, MessageBoxImage.Error);
                (Application.Current as App).Passkey = "";
            }
        }

        /// <summary>
        /// Does the same visibility swap as btnDisplayChars_Checked, but for the printer passkey
        /// group.
        /// </summary>
        private void btnDisplayChar_Checked(object sender, RoutedEventArgs e)
        {
            if (btnDisplayChar.IsChecked == true)
            {
                txtCurrent.Visibility = Visibility.Visible;
                txtNew.Visibility = Visibility.Visible;
                txtConfirm.Visibility = Visibility.Visible;

                pwdCurrent.Visibility = Visibility.Hidden;
                pwdNew.Visibility = Visibility.Hidden;
                pwdConfirm.Visibility = Visibility.Hidden;
            }
            else
            {
                txtCurrent.Visibility = Visibility.Hidden;
                txtNew.Visibility = Visibility.Hidden;
                txtConfirm.Visibility = Visibility.Hidden;

                pwdCurrent.Visibility = Visibility.Visible;
                pwdNew.Visibility = Visibility.Visible;
                pwdConfirm.Visibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// Asks for the pass-phrase in a modal ConfirmPasskey dialog, then checks it against the
        /// printer through the view model.
        /// </summary>
        public void btnKeys_Click(object sender, RoutedEventArgs e)
        {
            bool bVerified = false;
            ConfirmPasskey ptr = new ConfirmPasskey();
            ptr.ShowDialog();

            (Application.Current as App).Passkey = ptr.stringPasskey;
            // The entered pass-phrase is already stored in App.Passkey at this point, so it is
            // shared before it is verified.
            bVerified = viewModel.VerifyPasskey(ptr.stringPasskey);
            if (bVerified)
            {
                // If the pass-phrase checks out while the page is in select-printer mode, nothing
                // further happens here.
                if (!bSelectPrinter)
                {
                    viewModel.PrinterSecurity.CurrentPasskey = (Application.Current as App).Passkey;
                    // PrinterKeys gets the same PrinterSecurity object and view model, so edits
                    // made in the dialog land on this page's state.
                    PrinterKeys ptr1 = new PrinterKeys(viewModel.PrinterSecurity, viewModel);
                    ptr1.Owner = Application.Current.MainWindow;
                    ptr1.ShowDialog();
                    // Resets CurrentPasskey after the dialog closes, while App.Passkey keeps the
                    // verified value.
                    viewModel.PrinterSecurity.CurrentPasskey = "";
                }
            }
            else
            {
                // On failure, the stored App.Passkey is wiped after the error message, so a wrong
                // entry is not reused.
                MessageBox.Show("Pass-phrase mismatches with printer pass-phrase. Please enter a valid pass-phrase and try again", "Printer Passkey", MessageBoxButton.OK, MessageBoxImage.Error);
                (Application.Current as App).Passkey = "";
            }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate btnActivate sets ActivePassKey to false.
            viewModel.ActivePassKey = (btnActivate.IsChecked == true);
        }
    }
}
