/*
 * Checks the calibration entries before saving and opens the advanced colour dialog, with one view
 * model acting as data context for both. The save handler clears the view model's ValidatePage
 * flag first and sets it again only after every field passes. Any failed check leaves the flag
 * false after a message box names the field. When the page is built, two groups of controls are
 * enabled or disabled from the user's role flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;
using ZXPToolbox.ViewModel;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for CalibrateAndOptimize.xaml
    /// </summary>
    public partial class CalibrateAndOptimize : Page
    {
        /// <summary>
        /// View model used by the bindings, the save check and the colour dialog.
        /// </summary>
        public viewModel_CalibrateAndOptimize Page;
        public CalibrateAndOptimize()
        {
            InitializeComponent();
            Page = new viewModel_CalibrateAndOptimize();
            this.DataContext = Page; 
            // Features restricted for the user on the Security page are disabled.
            dockLUT.IsEnabled = stackLUT.IsEnabled = MainWindow.UserRole.page3;
            SerialNo.IsEnabled = Resistance.IsEnabled = MainWindow.UserRole.page4;
        }

 
        private void CalibrateSave_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before any check, so an early return always leaves the page marked invalid.
            Page.ValidatePage = false; 
            if (TopSingle.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Top single", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (TopDouble.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Top double", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (BottomSingle.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Bottom single", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (BottomDouble.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Bottom double", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The pattern below allows exactly eight characters, so shorter text is turned away
            // before the regex runs.
            if (SerialNo.Text.Length == 0 || SerialNo.Text.Length < 8)
            {
                MessageBox.Show("Please enter a valid value for Print head serial number", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Two letters or digits, a hyphen, then five more, with the whole text anchored; for
            // example AB-12345 matches, while AB12345 or AB-1234 do not.
            Regex rx = new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9]-[a-zA-Z0-9][a-zA-Z0-9][a-zA-Z0-9][a-zA-Z0-9][a-zA-Z0-9]$");
            if (rx.IsMatch(SerialNo.Text) == false)
            {
                MessageBox.Show("Please enter a valid value for Print head serial number", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (Resistance.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Print head resistance", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (txtXOffset.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Card center X offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (txtYOffset.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Card center Y offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Only reached when all eight fields pass their checks.
            Page.ValidatePage = true; 
            
        }

        /// <summary>
        /// Gamma, saturation and the red, green and blue balance are set in this dialog.
        /// </summary>
        private void AdvancedColor_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the page's own view model object rather than a new one, and
            // ShowDialog blocks until it closes.
            AdvColorOptimization dialog = new AdvColorOptimization(Page);
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }
    }
}
