/*
 * Code-behind for the printer selection page. It uses a new select-printer view model as the data
 * context and sorts four list columns with ItemClassSorter1. On double-click it copies the chosen
 * printer's name, IP address and serial number into the App object, then tells the view model that
 * the selection changed.
 */
using Zebra.Printing.Communication;
using System.Windows.Controls;
using System.Windows.Input;
using ZXPToolbox.ViewModel; using System.Windows;
using System.Windows.Data;
namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for SelectPrinter.xaml
    /// </summary>
    public partial class SelectPrinter : Page
    {
        public SelectPrinter()
        {
            InitializeComponent();
            this.DataContext = new viewModel_SelectPrinter();
            AddSortBinding();
            //remove any selected items to prevent an issue connecting to a printer
            //after clicking diagnostics button
            myListView.SelectedItem = null;
        }

        private void AddSortBinding()
        {
            System.Windows.Controls.GridView myGridView = (System.Windows.Controls.GridView)myListView.View;
            ListViewSorter.SetSortBindingMember(myGridView.Columns[0], new Binding("printerName"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[1], new Binding("serialNumber"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[2], new Binding("details"));
            ListViewSorter.SetSortBindingMember(myGridView.Columns[3], new Binding("strStatus"));
            // Column 2 binds to details, which ItemClassSorter1 has no case for, so sorting by it
            // compares every pair of rows as equal.
            ListViewSorter.SetCustomSorter(myListView, new ItemClassSorter1());
        }

        private void myListView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With no selection, the App fields are cleared, the IP address to an empty string and
            // the others to null; Standalone keeps its value and the view model is not notified.
            if (myListView.SelectedItem != null)
            {
               (System.Windows.Application.Current as App).SelectedPrinterName = ((PrinterDiscoveryInformation)myListView.SelectedItem).printerName;
                (System.Windows.Application.Current as App).SelectedIPAddress = ((PrinterDiscoveryInformation)myListView.SelectedItem).ipAddress;
                (System.Windows.Application.Current as App).SelectedSerialNumber =
                    ((PrinterDiscoveryInformation)myListView.SelectedItem).serialNumber;
                (System.Windows.Application.Current as App).Standalone = true;

                ((viewModel_SelectPrinter)this.DataContext).PrinterSelectionChanged();
            }
            else
            {
                (System.Windows.Application.Current as App).SelectedPrinterName = null;
                (System.Windows.Application.Current as App).SelectedIPAddress = "";
                (System.Windows.Application.Current as App).SelectedSerialNumber = null;
            }
        }
    }
}
