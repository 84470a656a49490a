using System.Windows;
using System.Windows.Controls;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for ConfirmPasskey.xaml
    /// </summary>
    public partial class ConfirmPasskey : Window
    {
        /// <summary>
        /// Holds the entered passkey after OK; stays empty if the window is closed any other way.
        /// </summary>
        public string stringPasskey;

        public ConfirmPasskey()
        {
            stringPasskey = "";
            InitializeComponent();
        }

        //Click event: OK button clicked
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            stringPasskey = PassKey.Password;
            Close();
        }
    }
}
