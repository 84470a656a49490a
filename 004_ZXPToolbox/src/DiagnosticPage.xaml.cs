/*
 * Runs one printer diagnostic action chosen by the DiagnoticsData passed to the constructor, then
 * watches the printer until that action ends. Window_Loaded does one of two things: it sends the
 * command at once, or, for transfers from hopper, center or atm and for laminator calibration, it
 * shows a prompt and leaves the send to OK_Click. The clutch is turned on at load and toggled by
 * OK. After a command is sent, a worker thread running RefreshThread polls printer status every
 * second and posts each result to the UI thread, which updates the message and progress bar and
 * ends the loop on a terminal status. Cancel_Click aborts that thread and closes the window, and
 * every printer call shares the Error field by reference.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Zebra.Printing.Communication;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for DiagnosticPage.xaml
    /// </summary>
    public partial class DiagnosticPage : Window
    {
        /// <summary>
        /// Describes the requested action. Type picks the branch, Command picks the sub-action for
        /// ribbon, initialize, engage, disengage and laminator, and From/To pick the transfer
        /// route.
        /// </summary>
        public DiagnoticsData m_Data;
        /// <summary>
        /// Worker running RefreshThread. It stays null until a command is sent here, and holds the
        /// latest poll, which Cancel_Click aborts.
        /// </summary>
        private System.Threading.Thread threadWatch = null;
        /// <summary>
        /// Win32 index of a window's style value and the style bit for the title-bar system menu;
        /// Window_Loaded uses them together to hide the close button.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Together with SetWindowLong below, this reads the window's style bits so Window_Loaded
        /// can clear one bit and keep the rest.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Receives error details from every printer call through ref, both on the UI thread and in
        /// RefreshThread; each call may overwrite it, and nothing in this class reads it back.
        /// </summary>
        Zebra.Printing.Communication.CommError Error = new Zebra.Printing.Communication.CommError();
        
        /// <summary>
        /// Data is stored before InitializeComponent, and Error is recreated here, replacing the
        /// instance from the field initializer.
        /// </summary>
        public DiagnosticPage(DiagnoticsData Data)
        {
            m_Data = Data;
            InitializeComponent();
            Error = new Zebra.Printing.Communication.CommError();
        }

        /// <summary>
        /// Sends the command held back at load. Window_Loaded first disables OK and re-enables it
        /// only for the clutch, for transfers from hopper, center or atm, and for laminator "Calc",
        /// so those are the cases that reach here.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (m_Data.Type == DiagnosticType.Clutch)
            {
                // The button caption holds the clutch state: "Off" means the clutch is on and this
                // click turns it off. Example: load leaves "Off"; the first click sends false and
                // shows "On", and the next sends true and shows "Off".
                string strafeArgs = OK.Content as string;

                if (strafeArgs.CompareTo("Off") == 0)
                {
                    (Application.Current as App).Communication.SendClutchCommand(false, ref Error);
                    OK.Content = "On";
                    lblMessage.Text = "Turned off film takeup clutch..";
                }
                else
                {
                    (Application.Current as App).Communication.SendClutchCommand(true, ref Error);
                    OK.Content = "Off";
                    lblMessage.Text = "Turned on film takeup clutch..";
                }
            }
            else if (m_Data.Type == DiagnosticType.Transport)
            {
                // The From/To pair selects the numeric transport code; for example, center to
                // reject sends 3. An unmatched pair sends nothing but still starts polling below.
                switch (m_Data.From)
                {
                    case "hopper":
                        switch (m_Data.To)
                        {
                            case "center":
                                lblMessage.Text = "Performing hopper to center transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(0, ref Error);
                                break;
                            case "contact":
                                lblMessage.Text = "Performing hopper to contact transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(1, ref Error);
                                break;
                            case "contactless":
                                lblMessage.Text = "Performing hopper to contactless transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(2, ref Error);
                                break;
                        }
                        break;
                    case "center":
                        switch (m_Data.To)
                        {
                            case "output":
                                lblMessage.Text = "Performing center to output transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(4, ref Error);
                                break;
                            case "reject":
                                lblMessage.Text = "Performing center to reject transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(3, ref Error);
                                break;
                            case "transfer":
                                lblMessage.Text = "Performing center to transfer transfer..";
                                (Application.Current as App).Communication.SendTransportCommand(5, ref Error);
                                break;
                        }
                        break;
                    case "atm":
                        lblMessage.Text = "Performing atm to center transfer..";
                        (Application.Current as App).Communication.SendTransportCommand(8, ref Error);
                        break;
                }
                // OK is disabled so the transfer is not sent again while the poll runs; the bar
                // starts at 40 and RefreshThread adds 2 per poll.
                OK.IsEnabled = false;
                threadWatch = new System.Threading.Thread(RefreshThread);// creating a thread to refresh the command status
                threadWatch.Start();
                pbStatus.Value = 40;
            }
            else if (m_Data.Type == DiagnosticType.Laminator)
            {
                (Application.Current as App).Communication.LamMediaCalibration(ref Error);
                // This branch is reached only for "Calc", because that is the only laminator
                // command Window_Loaded leaves OK enabled for, after prompting the user to load
                // laminate.
                lblMessage.Text = "Laminator media calibration command sent to printer.";
                OK.IsEnabled = false;
                threadWatch = new System.Threading.Thread(RefreshThread);// creating a thread to refresh the command status
                threadWatch.Start();
                pbStatus.Value = 40;
            }
        }

        /// <summary>
        /// Aborts a still-running poll before closing so it stops posting status updates. If no
        /// command was sent, threadWatch is null and only Close runs.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (threadWatch!=null)
            {
                if (threadWatch.IsAlive)
                {
                    threadWatch.Abort();
                }
            }
            this.Close();
        }

        /// <summary>
        /// Runs on the worker thread. Each pass waits one second, reads the printer status, then
        /// posts the result to the UI dispatcher, since labels and the progress bar may only be
        /// touched there. bExit is captured by the posted lambda and set on the UI thread; because
        /// BeginInvoke does not wait, the loop can poll once more before it sees the change.
        /// </summary>
        private void RefreshThread()
        {
            bool bExit = false;
            while (!bExit)
            {
                System.Threading.Thread.Sleep(1000);
                // Each poll gets a new status object, which GetPrinterStatus fills through ref.
                Zebra.Printing.Communication.ZMGeneralStatus status = new Zebra.Printing.Communication.ZMGeneralStatus();
                (Application.Current as App).Communication.GetPrinterStatus(ref status, ref Error);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Door open, misfeed, motor over-temperature and laminator error also end the
                    // wait. They show a failure text that names the printer state, and the state
                    // also goes into pbStatus.Tag.
                    if (status.status == Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusOK || status.status == Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusDoorOpen
                    || status.status == Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusCardMisfeed || status.status == Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusMotorOverTempShutdown
                    || status.status == Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusLaminatorError)
                    {
                        // Any terminal status ends the wait. Cancel becomes Close, the loop flag
                        // is set and the bar is filled to 100 before the type-specific success
                        // text is chosen.
                        Cancel.Content = "Close";
                        bExit = true;
                        pbStatus.Value = 100;
                        // Only the success text is chosen here; a type without a case, such as
                        // Clutch, keeps the message already shown.
                        switch (m_Data.Type)
                        {
                            case Zebra.Printing.Communication.DiagnosticType.Ribbon:
                                // Command is the panel name from Window_Loaded; for example,
                                // "cyan" gives "Ribbon advance to cyan has been completed
                                // successfully."
                                lblMessage.Text = "Ribbon advance to " + m_Data.Command + " has been completed successfully.";
                                break;
                            case Zebra.Printing.Communication.DiagnosticType.Initialize:
                                switch (m_Data.Command)
                                {
                                    case "mechanism":
                                        lblMessage.Text = "Initialized print mechanism successfully.";
                                        break;
                                    case "film":
                                        lblMessage.Text = "Initialized film successfully.";
                                        break;
                                    case "card transport":
                                        lblMessage.Text = "Initialized card transport successfully.";
                                        break;
                                }
                                break;
                            case Zebra.Printing.Communication.DiagnosticType.Engage:
                                switch (m_Data.Command)
                                {
                                    case "contact":
                                        lblMessage.Text = "Engaged contact successfully.";
                                        break;
                                    case "transfer roller":
                                        lblMessage.Text = "Engaged transfer roller successfully.";
                                        break;
                                    case "printhead":
                                        lblMessage.Text = "Engaged printhead successfully.";
                                        break;
                                }
                                break;
                            case Zebra.Printing.Communication.DiagnosticType.Disengage:
                                switch (m_Data.Command)
                                {
                                    case "contact":
                                        lblMessage.Text = "Disengaged contact successfully.";
                                        break;
                                    case "transfer roller":
                                        lblMessage.Text = "Disengaged transfer roller successfully.";
                                        break;
                                    case "printhead":
                                        lblMessage.Text = "Disengaged printhead successfully.";
                                        break;
                                }
                                break;
                            case Zebra.Printing.Communication.DiagnosticType.Transport:
                                lblMessage.Text = "Transfer from " + m_Data.From + " to " + m_Data.To + " has been completed successfully.";
                                Cancel.Content = "Close";
                                bExit = true;
                                break;
                            case Zebra.Printing.Communication.DiagnosticType.Laminator:
                                // Same three-way split as Window_Loaded: "read", "Calc", and any
                                // other command treated as restoring defaults.
                                if (m_Data.Command.CompareTo("read") == 0)
                                {
                                    lblMessage.Text = "Loading laminator parameters from EEPROM completed successfully.";
                                }
                                else if (m_Data.Command.CompareTo("Calc") == 0)
                                {
                                    lblMessage.Text = "Laminator media calibration has been completed successfully. Remove and rewind the laminate media in the spool(s).";
                                }
                                else
                                {
                                    lblMessage.Text = "Restoring laminator factory defaults completed successfully.";
                                }
                                break;
                        }
                        // Checked after the switch so that a failure text replaces whatever
                        // success text was just set.
                        if (status.status != Zebra.Printing.Communication.ZMPrinterStatus.ZMPrinterStatusOK)
                        {
                            lblMessage.Text = "Action did not complete: " + Zebra.Printing.Communication.PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                        }
                    }
                    // Runs on every poll, terminal or not. Tag gets the printer status text and
                    // the bar grows by 2, for example from 40 to 46 after three busy polls; on the
                    // final poll the 2 is added on top of the 100 set above.
                    pbStatus.Tag = Zebra.Printing.Communication.PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                    pbStatus.Value+=2;

                }), null);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists by the time Loaded fires, so the style can be changed here;
            // clearing WS_SYSMENU while keeping the other bits removes the title-bar menu and its
            // close button.
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
            // OK starts disabled; only the branches that wait for user confirmation, or that
            // toggle the clutch, re-enable it.
            OK.IsEnabled = false;
            // Most types send their command here and then reach the thread start after the switch.
            // The prompting branches return early, so no poll starts until OK_Click sends the
            // command.
            switch (m_Data.Type)
            {
                case Zebra.Printing.Communication.DiagnosticType.Ribbon:
                    // The panel name maps to index 0 to 4 in the order listed; an unknown name
                    // sends nothing, but polling still starts.
                    switch (m_Data.Command)
                    {
                        case "yellow":
                            lblMessage.Text = "Performing ribbon advance to yellow panel..";
                            (Application.Current as App).Communication.PanelCommand(0, ref Error);
                            break;
                        case "magenta":
                            lblMessage.Text = "Performing ribbon advance to magenta panel..";
                            (Application.Current as App).Communication.PanelCommand(1, ref Error);
                            break;
                        case "cyan":
                            lblMessage.Text = "Performing ribbon advance to cyan panel..";
                            (Application.Current as App).Communication.PanelCommand(2, ref Error);
                            break;
                        case "black":
                            lblMessage.Text = "Performing ribbon advance to black panel..";
                            (Application.Current as App).Communication.PanelCommand(3, ref Error);
                            break;
                        case "uv":
                            lblMessage.Text = "Performing ribbon advance to uv panel..";
                            (Application.Current as App).Communication.PanelCommand(4, ref Error);
                            break;
                    }
                    break;
                case Zebra.Printing.Communication.DiagnosticType.Initialize:
                    switch (m_Data.Command)
                    {
                        case "mechanism":
                            lblMessage.Text = "Initializing printer mechanism ..";
                            (Application.Current as App).Communication.InitializeSystem(0, ref Error);
                            break;
                        case "film":
                            lblMessage.Text = "Initializing retransfer film..";
                            (Application.Current as App).Communication.InitializeSystem(1, ref Error);
                            break;
                        case "card transport":
                            lblMessage.Text = "Initializing card transport..";
                            (Application.Current as App).Communication.InitializeSystem(2, ref Error);
                            break;
                    }
                    break;
                // Engage and Disengage share EngageCommand with the same part index (0 contact, 1
                // transfer roller, 2 printhead); the bool is true to engage and false to
                // disengage.
                case Zebra.Printing.Communication.DiagnosticType.Engage:
                    switch (m_Data.Command)
                    {
                        case "contact":
                            lblMessage.Text = "Engaging smartcard contact probe..";
                            (Application.Current as App).Communication.EngageCommand(0, true, ref Error);
                            break;
                        case "transfer roller":
                            lblMessage.Text = "Engaging transfer roller..";
                            (Application.Current as App).Communication.EngageCommand(1, true, ref Error);
                            break;
                        case "printhead":
                            lblMessage.Text = "Engaging printhead..";
                            (Application.Current as App).Communication.EngageCommand(2, true, ref Error);
                            break;
                    }
                    break;
                case Zebra.Printing.Communication.DiagnosticType.Disengage:
                    switch (m_Data.Command)
                    {
                        case "contact":
                            lblMessage.Text = "Disengaging smartcard contact probe..";
                            (Application.Current as App).Communication.EngageCommand(0, false, ref Error);
                            break;
                        case "transfer roller":
                            lblMessage.Text = "Disengaging transfer roller..";
                            (Application.Current as App).Communication.EngageCommand(1, false, ref Error);
                            break;
                        case "printhead":
                            lblMessage.Text = "Disengaging printhead..";
                            (Application.Current as App).Communication.EngageCommand(2, false, ref Error);
                            break;
                    }
                    break;
                // The clutch is switched on at load and OK is relabeled "Off" for OK_Click to
                // toggle; the break still starts a poll, which ends on the first terminal status.
                case Zebra.Printing.Communication.DiagnosticType.Clutch:
                    lblMessage.Text = "Turned on film takeup clutch..";
                    (Application.Current as App).Communication.SendClutchCommand(true, ref Error);
                    OK.Content = "Off";
                    OK.IsEnabled = true;
                    break;
                case Zebra.Printing.Communication.DiagnosticType.Transport:
                    // Transfers from hopper, center and atm only show a prompt and return, and
                    // OK_Click then sends the command chosen from From/To. A "cam" route is sent
                    // here instead, with code 6 for x or 7 for y.
                    switch (m_Data.From)
                    {
                        case "hopper":
                            lblMessage.Text = "Place cards in the card feed and then click OK.";
                            OK.IsEnabled = true;
                            return;
                        case "center":
                            lblMessage.Text = "Ensure that the card is in the center and then click OK.";
                            OK.IsEnabled = true;
                            return;
                        case "atm":
                            lblMessage.Text = "Place card in the ATM slot and then click OK.";
                            OK.IsEnabled = true;
                            return;
                        case "cam":
                            switch (m_Data.To)
                            {
                                case "x":
                                    lblMessage.Text = "Performing cam x ";
                                    (Application.Current as App).Communication.SendTransportCommand(6, ref Error);
                                    break;
                                case "y":
                                    lblMessage.Text = "Performing cam y";
                                    (Application.Current as App).Communication.SendTransportCommand(7, ref Error);
                                    break;
                            }
                            break;
                    }
                    break;
                case Zebra.Printing.Communication.DiagnosticType.Laminator:
                    
                     // "read" and restoring defaults are sent at once and keep OK disabled, while
                     // "Calc" only asks for laminate to be installed and leaves the send to
                     // OK_Click.
                     if (m_Data.Command.CompareTo("read") == 0)
                    {
                        lblMessage.Text = "Loading laminator parameters from EEPROM...";
                        (Application.Current as App).Communication.ReadLaminatorSettings(ref Error);
                        OK.IsEnabled = false;
                    }
                     else if (m_Data.Command.CompareTo("Calc") == 0)
                     {
                         lblMessage.Text = "Install full clear laminate in both top and bottom then close the laminator door and wait for laminator initialization to be completed. Then click OK to continue.";
                         OK.IsEnabled = true;
                         return;
                     }
                    else
                    {
                        (Application.Current as App).Communication.RestoreLamDefaults(ref Error);
                        lblMessage.Text = "Restoring laminator factory defaults..";
                        OK.IsEnabled = false;
                    }
                    break;
            }
            // Reached only by branches that sent a command here; the bar starts at 40 to show that
            // the command is out.
            threadWatch = new System.Threading.Thread(RefreshThread);// creating a thread to refresh the command status
            threadWatch.Start();
            pbStatus.Value =40;
        }
    }
}
