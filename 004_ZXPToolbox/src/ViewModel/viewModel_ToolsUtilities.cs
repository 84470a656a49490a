/*
 * Loads the printer's and laminator's cleaning information into one page object when constructed
 * and on each refresh, and writes edited intervals back through the application's shared
 * Communication object. Success or failure of a save is shown in a message box. The CleanPrinter
 * and CleanLaminator properties read straight from that page object, so GetCleaningInformation
 * must raise change notifications after each fetch for bindings to see new values. Each save
 * command sends only its own half of the page. GetConfiguration is a separate read that hands back
 * a freshly built configuration.
 */
using System.Windows;
using System.Windows.Input;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.Helper;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Tools and utilities view model: the printer configuration the cleaning dialogs start from,
    /// and the cleaning information and intervals of the printer and the laminator.
    /// </summary>
    public class viewModel_ToolsUtilities : viewModel_Page
    {
        /// <summary>
        /// Passed by ref to GetCleanPrinterInformation, so that call may swap in another object;
        /// the properties below read through Page each time for that reason.
        /// </summary>
        private ToolsUtilitiesPage Page = new ToolsUtilitiesPage();

        /// <summary>
        /// Set when a refresh has finished; the page's spinner waits for it.
        /// </summary>
        public bool RefreshCompleted = true;

        public viewModel_ToolsUtilities()
        {
            // Both halves are created before the first fetch, so bindings have objects to read
            // from the start.
            Page.CleanPrinter = new ToolsUtilities_CleanPrinter();
            Page.CleanLaminator = new ToolsUtilities_CleanLaminator();
            GetCleaningInformation();
        }

        public ToolsUtilities_CleanPrinter CleanPrinter
        {
            get { return Page.CleanPrinter; }
        }

        public ToolsUtilities_CleanLaminator CleanLaminator
        {
            get { return Page.CleanLaminator; }
        }

        public ZMConfiguration GetConfiguration()
        {
            ZMConfiguration config = new ZMConfiguration();
            CommError Error = new CommError();
            ((App)Application.Current).Communication.GetConfiguration(ref config, ref Error);
            return config;
        }

        public void GetCleaningInformation()
        {
            CommError Error = new CommError();
            ((App)Application.Current).Communication.GetCleanPrinterInformation(ref Page, ref Error);
            // Needed because the getters only forward to Page; without these the view keeps
            // showing the old values.
            OnPropertyChanged("CleanPrinter");
            OnPropertyChanged("CleanLaminator");
        }

        public ICommand cmdRefresh
        {
            // A new command object is built on every read of the property.
            get { return new PageCommand(Refresh); }
        }

        private void Refresh(object Parameter)
        {
            GetCleaningInformation();
            // The fetch above runs to completion first, so the flag only turns true once the
            // values are in; nothing in this class sets it false.
            RefreshCompleted = true;
        }

        public ICommand cmdSavePrinterIntervals
        {
            get { return new PageCommand(SavePrinterIntervals_Click); }
        }

        private void SavePrinterIntervals_Click(object Parameter)
        {
            CommError Error = new CommError();
            // A local is used so it can go by ref; if the call assigns a different object to it,
            // Page still keeps the old one.
            ToolsUtilities_CleanPrinter cleanPrinter = Page.CleanPrinter;
            if (((App)Application.Current).Communication.SetPrinterCleaningIntervals(ref cleanPrinter, ref Error))
                MessageBox.Show("Cleaning intervals have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save cleaning intervals.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public ICommand cmdSaveLaminatorIntervals
        {
            get { return new PageCommand(SaveLaminatorIntervals_Click); }
        }

        private void SaveLaminatorIntervals_Click(object Parameter)
        {
            CommError Error = new CommError();
            ToolsUtilities_CleanLaminator cleanLaminator = Page.CleanLaminator;
            if (((App)Application.Current).Communication.SetLaminatorCleaningIntervals(ref cleanLaminator, ref Error))
                MessageBox.Show("Cleaning intervals have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save cleaning intervals.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
