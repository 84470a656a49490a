/*
 * Builds a fixed list of toolbox entries when the control initializes, shows them in the tvMain
 * tree once it loads, and sends a click on an entry's radio button to the main window's page for
 * that entry. The _list collection is filled in OnInitialized, which WPF runs before Loaded, so
 * FillTree finds it already populated. Container expansion is hooked to the tree's item container
 * generator, because containers for newly added items are only created later.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ZXPToolbox.Library;
using System.Collections.ObjectModel;
using System.Security.Principal;

namespace ZXPToolbox.Controls
{
    /// <summary>
    /// Interaction logic for Toolboxitem.xaml
    /// </summary>
    public partial class Toolboxitem : UserControl
    {
        /// <summary>
        /// Holds the entries in display order; it is read when filling the tree and when locating
        /// containers to expand.
        /// </summary>
        private ObservableCollection<_ToolboxItem> _list = new ObservableCollection<_ToolboxItem>();

        public Toolboxitem()
        {
            InitializeComponent(); 
        }

        protected override void OnInitialized(EventArgs e)
        {
            
            base.OnInitialized(e);
            // bselect stays true only when no printer name is set, e.g. a null or empty name gives
            // a Dashboard entry with Checked false, while any non-empty name gives Checked true.
            bool bselect = true;
            if ((Application.Current as App).SelectedPrinterName != null && (Application.Current as App).SelectedPrinterName.Length > 0)
            {
                bselect = false;
            }
            // Non-selectable heading with empty icon paths, always placed first.
            _list.Add(new _ToolboxItem("TASKS","","",false,false));
            if (bselect)
            {
                _list.Add(new _ToolboxItem("Dashboard", @".\Images\DashboardW.png", @".\Images\DashboardB.png", true, false));
            }
            else
            {
                _list.Add(new _ToolboxItem("Dashboard", @".\Images\DashboardW.png", @".\Images\DashboardB.png", true, true));
            }
            _list.Add(new _ToolboxItem("Printer Configuration", @".\Images\PrinterConfigurationW.png", @".\Images\PrinterConfigurationB.png", true, false));
            _list.Add(new _ToolboxItem("Encoding Settings", @".\Images\PrintingEncodingW.png", @".\Images\PrintingEncodingB.png", true, false));
            _list.Add(new _ToolboxItem("Calibrate", @".\Images\CalibrateW.png", @".\Images\CalibrateB.png", true, false));
            _list.Add(new _ToolboxItem("Tools & Utilities", @".\Images\ToolsUtilityW.png", @".\Images\ToolsUtilityB.png", true, false));
            _list.Add(new _ToolboxItem("Advanced Settings", @".\Images\AdvancedSettingsW.png", @".\Images\AdvancedSettingsB.png", true, false));
            // The Security entry is left out when the process runs under the Windows guest
            // account.
            if (!WindowsIdentity.GetCurrent().IsGuest)
            {
                _list.Add(new _ToolboxItem("Security", @".\Images\SecurityW.png", @".\Images\SecurityB.png", true, false));
            }

         }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            FillTree();
        }

        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // The guard mirrors FillTree: it acts only while the tree has no items and the list
            // has entries, and only once the generator reports ContainersGenerated; entries that
            // have no container yet are skipped.
            if (tvMain.Items.Count == 0 && _list.Count > 0)
            {
                if (tvMain.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    TreeViewItem tvitem;
                    foreach(_ToolboxItem item in _list)
                    {
                        tvitem = (TreeViewItem)tvMain.ItemContainerGenerator.ContainerFromItem(item);
                        if (tvitem != null)
                        {
                            tvitem.IsExpanded = true;
                        }
                    }
                    
                }

            }
        }
        private void FillTree()
        { 
            // The check keeps entries from being added twice if Loaded is raised again, which WPF
            // does when the control is re-added to the visual tree.
            if (tvMain.Items.Count == 0 && _list.Count > 0)
            {
                foreach (_ToolboxItem item in _list)
                {
                    tvMain.Items.Add(item);
                    // The handler is attached once for each entry added, not once per fill.
                    tvMain.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
                }
                       

            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The radio button's DataContext is the bound entry, so ShowPage receives the same
            // text shown in the toolbox, e.g. "Calibrate".
            _ToolboxItem item =(_ToolboxItem) (((RadioButton)sender).DataContext);
            MainWindow mw = (MainWindow)Application.Current.MainWindow;
            
            mw.ShowPage(item.Name);
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

        }

    }
}
