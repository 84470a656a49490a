/*
 * A dialog window with no state of its own; clicking its OK button simply closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the window was opened with ShowDialog, closing it returns control to the caller.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
