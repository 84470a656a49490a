using System;
using System.Collections.ObjectModel;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.ViewModel;

namespace ZXPToolbox
{
    /// <summary>
    /// The toolbox window: the side menu (Toolboxitem) and a frame showing the page picked in it.
    /// It opens the printer named on the command line and holds the security roles of the users.
    /// </summary>
    public partial class MainWindow : Window
    {
        public ObservableCollection<_SecurityRoleStruct> SecurityRoles = new ObservableCollection<_SecurityRoleStruct>();
        /// <summary>
        /// The role of the user running the toolbox (the first SelUser, set at start); the pages
        /// disable a feature whose page flag is false.
        /// </summary>
        public static _SecurityRoleStruct UserRole;
        private string _SelUser;
        private Views.Dashboard pageDashboard;
        private bool bPrinterOpen;

        public MainWindow()
        {
            InitializeComponent();
            App app = (App)Application.Current;
            app.AdminUser = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            // A local account's domain name is the machine name.
            app._DomainUser = Environment.UserDomainName != Environment.MachineName;
            viewModel_ToolboxSettings.ReadSecurityRoles(SecurityRoles);
            SelUser = app._DomainUser ? Environment.UserDomainName + @"\" + Environment.UserName : Environment.UserName;
        }

        /// <summary>
        /// The user whose roles the Security page edits; a user new to the list gets a role entry
        /// with every feature available.
        /// </summary>
        public string SelUser
        {
            get { return _SelUser; }
            set
            {
                _SelUser = value;
                foreach (_SecurityRoleStruct role in SecurityRoles)
                {
                    if (role.UserName == value)
                    {
                        if (UserRole == null)
                            UserRole = role;
                        return;
                    }
                }
                _SecurityRoleStruct newRole = new _SecurityRoleStruct();
                newRole.UserName = value;
                newRole.page1 = newRole.page2 = newRole.page3 = newRole.page4 = newRole.page5 = newRole.page6 = newRole.page7 = true;
                if (UserRole == null)
                    UserRole = newRole;
                SecurityRoles.Add(newRole);
            }
        }

        public string FWVersion
        {
            get { return txtFWVersion.Text; }
            set { txtFWVersion.Text = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            new Views.SpalshScreen() { Owner = this }.Show();
            App app = (App)Application.Current;
            if (app.SelectedPrinterName == null || app.SelectedPrinterName.Length == 0 || !OpenPrinter())
            {
                frmPage.Navigate(new Views.SelectPrinter());
                return;
            }
            ShowPage("Dashboard");
        }

        /// <summary>
        /// Opens the communicator and the request worker (App.Worker) on the printer names App
        /// holds and reads the printer's capabilities and driver settings for the pages.
        /// </summary>
        public bool OpenPrinter()
        {
            App app = (App)Application.Current;
            bPrinterOpen = false;
            CommError error = new CommError();
            txtPrinter.Text = app.SelectedPrinterName;
            if (App.Worker != null)
                App.Worker.TerminateWorker();
            PrinterCommunicationWorker.CreateThread(app.Communication.strPrintername, out App.Worker);
            App.Worker.Open(ref error);
            if (!app.Communication.Open(ref error))
            {
                MessageBox.Show(error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            ZMMediaInfo mediaInfo = new ZMMediaInfo();
            app.Communication.GetCapabilities(0, ref viewModel_Page.m_Caps, ref mediaInfo, ref error);
            PrinterIDInfo printerInfo = new PrinterIDInfo();
            app.Communication.GetPrinterInfo(ref printerInfo, ref error);
            viewModel_Page.m_Caps.WirelessAvailable = printerInfo.WirelessMAC != null && printerInfo.WirelessMAC.Length > 0;
            if (!viewModel_Page.ReadPrinterSetting(app.SelectedPrinterName, app.Standalone))
            {
                MessageBox.Show("Failed to read the printer's driver settings", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return bPrinterOpen = true;
        }

        /// <summary>
        /// Shows the page of a side-menu entry and loads it from the printer; while no printer is
        /// open, the selection page stays.
        /// </summary>
        public void ShowPage(string name)
        {
            if (!bPrinterOpen)
                return;
            Page page = null;
            switch (name)
            {
                case "Dashboard":
                    if (pageDashboard == null)
                    {
                        pageDashboard = new Views.Dashboard();
                        // The driver settings read at open are kept in the printer's shared XML file.
                        pageDashboard.objDashboard.SavePrinterSettings();
                    }
                    pageDashboard.objDashboard.RefreshDashboard();
                    page = pageDashboard;
                    break;
                case "Printer Configuration":
                    page = new Views.PrinterConfiguration();
                    break;
                case "Encoding Settings":
                    // Printing and encoding: the media settings page, whose last tab holds the encoding page.
                    Views.MediaSettings media = new Views.MediaSettings();
                    media.ModelMedia.GetPrinterSettingsInformation();
                    page = media;
                    break;
                case "Calibrate":
                    Views.CalibrateAndOptimize calibrate = new Views.CalibrateAndOptimize();
                    calibrate.Page.GetCalibrateAndOptimize();
                    calibrate.Page.Fill_ColorOptimization();
                    calibrate.Page.Fill_BlackOptimization();
                    page = calibrate;
                    break;
                case "Tools & Utilities":
                    page = new Views.ToolsUtilities();
                    break;
                case "Advanced Settings":
                    // Once a toolbox password is set (Security page), it is asked for here.
                    string password = Properties.Settings.Default.ToolboxPassword;
                    if (password.Length > 0)
                    {
                        AdvancedPassword prompt = new AdvancedPassword();
                        prompt.Owner = this;
                        prompt.ShowDialog();
                        if (!Properties.Settings.PasswordMatches(password, prompt.strAdvancedPassword))
                        {
                            MessageBox.Show("Password is incorrect", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    Views.AdvancedSettings advanced = new Views.AdvancedSettings();
                    advanced.PageAdvancedSettings.Fill_AdvancedSettings();
                    page = advanced;
                    break;
                case "Security":
                    page = new Views.ToolboxSettings(false);
                    break;
            }
            if (page != null)
            {
                ((App)Application.Current).CurrentPage = name;
                frmPage.Navigate(page);
            }
        }

        public void ShowHelp()
        {
            Views.AboutWindow about = new Views.AboutWindow();
            about.Owner = this;
            about.ShowDialog();
        }

        public void ShowMainWidow()
        {
            Show();
            Activate();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (pageDashboard != null)
            {
                pageDashboard.objDashboard.ExitThread = true;
                // Also ends the spinner's wait for a refresh the closed worker no longer answers.
                pageDashboard.objDashboard.DashboardCompleted = true;
            }
            CommError error = new CommError();
            if (App.Worker != null)
                App.Worker.TerminateWorker();
            ((App)Application.Current).Communication.Close(ref error);
        }
    }
}
