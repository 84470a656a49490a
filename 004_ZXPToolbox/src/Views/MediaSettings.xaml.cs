/*
 * Lets the user edit the ribbon panel settings held by the media view model through modal dialogs.
 * Each button passes the current front or back panel value to a dialog. The result is written back
 * only when the dialog closes with a true result, so cancelling leaves the ribbon untouched. The
 * ribbon type decides between an inhibit dialog and a UV dialog, and the lamination choice enables
 * or disables the laminate-only control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZXPToolbox.ViewModel;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for MediaSettings.xaml
    /// </summary>
    public partial class MediaSettings : Page
    {
        /// <summary>
        /// Same object as the data context; the handlers read it back through DataContext instead.
        /// </summary>
        public viewModel_MediaSettings ModelMedia;
        public MediaSettings()
        {
            InitializeComponent();
            ModelMedia = new viewModel_MediaSettings();
            this.DataContext = ModelMedia; 
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            viewModel_MediaSettings vm = (viewModel_MediaSettings)this.DataContext;
            // The dialog starts from the ribbon's current front K value and exposes the edited
            // value as m_Panel.
            BlackPanelOptions p = new BlackPanelOptions(vm.Ribbon.FrontK);
            p.Title = p.Title + " (Front)";
            p.Owner = Application.Current.MainWindow;
            if (p.ShowDialog() == true)
            {
                vm.Ribbon.FrontK = p.m_Panel;                
            }
        }

        private void btnBackKExtraction_Click(object sender, RoutedEventArgs e)
        {
            viewModel_MediaSettings vm = (viewModel_MediaSettings)this.DataContext;
            BlackPanelOptions p = new BlackPanelOptions(vm.Ribbon.BackK);
            p.Title = p.Title + " (Back)";
            p.Owner = Application.Current.MainWindow;
            
            if (p.ShowDialog() == true)
            {
                vm.Ribbon.BackK = p.m_Panel;
                
            }

        }

        private void btnFrontUv_Click(object sender, RoutedEventArgs e)
        {
            viewModel_MediaSettings vm = (viewModel_MediaSettings)this.DataContext;
            // Only these two ribbon type strings use the inhibit dialog; every other type,
            // including null, takes the UV branch.
            if (vm.Ribbon.RibbonType == "YMCKI" || vm.Ribbon.RibbonType == "YMCKKI")
            {
                // The second argument is true in both front dialogs and false in both back ones.
                IPanel p = new IPanel(vm.Ribbon.FrontInhibit, true);
                p.Owner = Application.Current.MainWindow;
                if (p.ShowDialog() == true)
                {
                    vm.Ribbon.FrontInhibit = p.m_Inhibit;
                }
            }
            else
            {
                // The UV dialog also receives the ribbon's PVC value along with the current front
                // UV setting.
                UvPanel p = new UvPanel(vm.Ribbon.FrontUv, vm.Ribbon.PVC, true);
                p.Owner = Application.Current.MainWindow;

                if (p.ShowDialog() == true)
                {
                    vm.Ribbon.FrontUv = p.m_Uv;
                }
            }
        }

        private void btnBackUv_Click(object sender, RoutedEventArgs e)
        {
            viewModel_MediaSettings vm = (viewModel_MediaSettings)this.DataContext;
            if (vm.Ribbon.RibbonType == "YMCKI" || vm.Ribbon.RibbonType == "YMCKKI")
            {
                IPanel p = new IPanel(vm.Ribbon.BackInhibit, false);
                p.Owner = Application.Current.MainWindow;
                if (p.ShowDialog() == true)
                {
                    vm.Ribbon.BackInhibit = p.m_Inhibit;
                }
            }
            else
            {
                UvPanel p = new UvPanel(vm.Ribbon.BackUv, vm.Ribbon.PVC, false);
                p.Owner = Application.Current.MainWindow;

                if (p.ShowDialog() == true)
                {
                    vm.Ribbon.BackUv = p.m_Uv;
                }
            }
        }

        private void cmbLaminationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = cmbLaminationMode.SelectedIndex;
            // Indices 0 and 4 disable the laminate-only control and any other index enables it,
            // including -1 when nothing is selected; for example, index 2 enables it.
            if (x == 0 || x == 4)
            {
                LaminateOnly.IsEnabled = false; 
            }
            else
            {
                LaminateOnly.IsEnabled = true; 
            }

        }
    }
}
