/*
 * Password prompt whose OK button copies the entered text into a public field and then closes the
 * window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZXPToolbox
{
    //-------------------------------------------------------------------------

    public partial class AdvancedPassword : Window
    {
        public string strAdvancedPassword;

        public AdvancedPassword()
        {
            InitializeComponent();

            // If the window is closed any way other than OK, this stays empty.
            strAdvancedPassword = "";
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            strAdvancedPassword = AdvancedPass.Password;
            Close();
        }
    }

    //-------------------------------------------------------------------------
}
