/*
 * Drives a single printer motor for diagnostics, chosen by the command string in the
 * DiagnoticsData passed in. On load, some commands start their motor at once, while others first
 * show an instruction and wait for ON. ON, OFF and Warmup then send MotorCommands through the
 * application's shared Communication object, passing the motor index picked by the command and a
 * second argument of 1, 0 or 2 respectively. While a motor runs, a background thread polls printer
 * status every second and posts the result to the progress bar through the dispatcher. The bExit
 * flag is shared between the UI handlers and that thread, and setting it is what stops the
 * polling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Zebra.Printing.Communication;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for MotorPage.xaml
    /// </summary>
    public partial class MotorPage : Window
    {
        /// <summary>
        /// Win32 calls used by Window_Loaded to read the window style bits and write them back.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong); 
        /// <summary>
        /// Style index and the system-menu bit; clearing WS_SYSMENU removes the title bar's system
        /// menu and its close button, so the window is left through Close_Click.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;     
        /// <summary>
        /// Background poller started by ON_Click or Window_Loaded; each start creates a new Thread
        /// and stores it here.
        /// </summary>
        private Thread threadWatch;
        /// <summary>
        /// Stop flag read by RefreshThread at the top of each loop pass; OFF_Click sets it to true
        /// and ON_Click resets it to false before starting a new poller.
        /// </summary>
        private bool bExit;
        /// <summary>
        /// Keeps the caller's DiagnoticsData in place of the field initializer's instance; its
        /// Command, direction, speed, Period and RPM feed every MotorCommands call.
        /// </summary>
        public MotorPage(DiagnoticsData Data)
        {
            m_Data = Data;
            InitializeComponent();
            // Replaces the CommError from the field initializer; the same instance is passed by
            // ref to every call, so it holds whatever the latest call wrote.
            Error = new CommError();
        }
        private void ON_Click(object sender, RoutedEventArgs e)
        {
            // ON is disabled before anything is sent, so a second click cannot resend the start
            // command while this one runs.
            ON.IsEnabled = false;
            // The cases differ only in the message and the first argument. Period and RPM are
            // parsed from strings on every call, so a value that int.Parse or double.Parse rejects
            // throws FormatException after the label has changed but before anything is sent. A
            // command not listed here sends nothing, but the poller still starts.
            switch (m_Data.Command)
            {
                case "film takeup":
                    {
                        lblMessage.Text = "Turned on the film takeup motor...";
                        (Application.Current as App).Communication.MotorCommands(0, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "film payout":
                    {
                        lblMessage.Text = "Turned on the film payout motor...";
                        (Application.Current as App).Communication.MotorCommands(1, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card feed":
                    {
                        lblMessage.Text = "Turned on the card feed motor...";
                        (Application.Current as App).Communication.MotorCommands(2, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "head lift":
                    {
                        lblMessage.Text = "Turned on the head lift motor...";
                        (Application.Current as App).Communication.MotorCommands(3, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card x":
                    {
                        lblMessage.Text = "Turned on the card x motor...";
                        (Application.Current as App).Communication.MotorCommands(4, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card y":
                    {
                        lblMessage.Text = "Turned on the card y motor...";
                        (Application.Current as App).Communication.MotorCommands(5, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card z":
                    {
                        lblMessage.Text = "Turned on the card z motor...";
                        (Application.Current as App).Communication.MotorCommands(6, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "transfer roller":
                    {
                        lblMessage.Text = "Turned on the transfer roller motor...";
                        (Application.Current as App).Communication.MotorCommands(7, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "smart card":
                    {
                        lblMessage.Text = "Turned on the smart card motor...";
                        (Application.Current as App).Communication.MotorCommands(8, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "ribbon":
                    {
                        lblMessage.Text = "Turned on the ribbon motor...";
                        (Application.Current as App).Communication.MotorCommands(9, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "ribbon takeup":
                    {
                        lblMessage.Text = "Turned on the ribbon takeup motor...";
                        (Application.Current as App).Communication.MotorCommands(10, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
            }

            // Reset before starting the thread: after an earlier OFF the flag is still true, and
            // the new loop would exit without polling once.
            bExit = false;
            threadWatch = new Thread(new ThreadStart(RefreshThread));
            threadWatch.Start();
            // Progress starts at 40 and RefreshThread adds 2 per poll, so it reads 50 after five
            // one-second polls; OFF_Click sets it to 100.
            pbStatus.Value = 40;
            // Placeholder text that stays until the first poll writes the status string into Tag
            // about a second later.
            pbStatus.Tag = "Diagnostic progress";
            OFF.IsEnabled = true;
            // Warmup stays off while a motor runs; only OFF_Click's ribbon takeup branch turns it
            // back on.
            Warmup.IsEnabled = false;
        }
        private void OFF_Click(object sender, RoutedEventArgs e)
        {
            ON.IsEnabled = true;
            OFF.IsEnabled = false;
            // Set before the stop command is sent, so the poller ends at its next loop check; a
            // poll already sleeping or in progress may still post one more update.
            bExit = true;
            pbStatus.Value = 100;

            // Mirrors ON_Click, using the same motor index for each command but a second argument
            // of 0.
            switch (m_Data.Command)
            {
                case "film takeup":
                    {
                        lblMessage.Text = "Turned off the film takeup motor...";
                        (Application.Current as App).Communication.MotorCommands(0, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "film payout":
                    {
                        lblMessage.Text = "Turned off the film payout motor...";
                        (Application.Current as App).Communication.MotorCommands(1, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card feed":
                    {
                        lblMessage.Text = "Turned off the card feed motor...";
                        (Application.Current as App).Communication.MotorCommands(2, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "head lift":
                    {
                        lblMessage.Text = "Turned off the head lift motor...";
                        (Application.Current as App).Communication.MotorCommands(3, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card x":
                    {
                        lblMessage.Text = "Turned off the card x motor...";
                        (Application.Current as App).Communication.MotorCommands(4, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card y":
                    {
                        lblMessage.Text = "Turned off the card y motor...";
                        (Application.Current as App).Communication.MotorCommands(5, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "card z":
                    {
                        lblMessage.Text = "Turned off the card z motor...";
                        (Application.Current as App).Communication.MotorCommands(6, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "transfer roller":
                    {
                        lblMessage.Text = "Turned off the transfer roller motor...";
                        (Application.Current as App).Communication.MotorCommands(7, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "smart card":
                    {
                        lblMessage.Text = "Turned off the smart card motor...";
                        (Application.Current as App).Communication.MotorCommands(8, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "ribbon":
                    {
                        lblMessage.Text = "Turned off the ribbon motor...";
                        (Application.Current as App).Communication.MotorCommands(9, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        break;
                    }
                case "ribbon takeup":
                    {
                        lblMessage.Text = "Turned off the ribbon takeup motor...";
                        (Application.Current as App).Communication.MotorCommands(10, 0, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        // Warmup is offered only after the ribbon takeup motor has been stopped,
                        // since no other branch enables it.
                        Warmup.IsEnabled = true;
                        break;
                    }
            }
        }
        /// <summary>
        /// Sends the ribbon takeup motor index with a second argument of 2, whatever m_Data.Command
        /// is. Unlike ON_Click, it starts no poller and leaves bExit as OFF_Click set it, so the
        /// progress bar does not move. OFF is enabled so the user can stop the motor through
        /// OFF_Click.
        /// </summary>
        private void Warmup_Click(object sender, RoutedEventArgs e)
        {
            Warmup.IsEnabled = false;
            ON.IsEnabled = false;
            OFF.IsEnabled = true;
            lblMessage.Text = "Warming up the ribbon takeup motor...";
            (Application.Current as App).Communication.MotorCommands(10, 2, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // An enabled OFF means a motor is treated as running, so it is stopped and the poller
            // told to exit before the window closes.
            if (OFF.IsEnabled)
            {
                OFF_Click(sender, e);
            }
            this.Close();
        }

        /// <summary>
        /// Both initializers run before the constructor body, which then replaces each instance.
        /// </summary>
        DiagnoticsData m_Data = new DiagnoticsData();
        CommError Error = new Zebra.Printing.Communication.CommError();
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists by the Loaded event. The style is read, WS_SYSMENU is
            // masked out and the result written back, so every other style bit is kept.
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);

            Warmup.IsEnabled = false;
            OFF.IsEnabled = false;
            // The film and card feed commands only show an instruction and return, leaving ON as
            // it is and starting no poller until ON_Click. Every other listed command starts its
            // motor right away with the same arguments as ON_Click, then turns ON off and OFF on.
            switch (m_Data.Command)
            {
                case "film takeup":
                    {
                        lblMessage.Text = "Open cover, remove film and close cover. Then click On.";
                        return;
                    }
                case "film payout":
                    {
                        lblMessage.Text = "Open cover, remove film and close cover. Then click On.";
                        return;
                    }
                case "card feed":
                    {
                        lblMessage.Text = "Remove card hopper and click on.";
                        return;
                    }
                case "head lift":
                    {
                        lblMessage.Text = "Turned on the head lift motor...";
                        (Application.Current as App).Communication.MotorCommands(3, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "card x":
                    {
                        lblMessage.Text = "Turned on the card x motor...";
                        (Application.Current as App).Communication.MotorCommands(4, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "card y":
                    {
                        lblMessage.Text = "Turned on the card y motor...";
                        (Application.Current as App).Communication.MotorCommands(5, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "card z":
                    {
                        lblMessage.Text = "Turned on the card z motor...";
                        (Application.Current as App).Communication.MotorCommands(6, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "transfer roller":
                    {
                        lblMessage.Text = "Turned on the transfer roller motor...";
                        (Application.Current as App).Communication.MotorCommands(7, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "smart card":
                    {
                        lblMessage.Text = "Turned on the smart card motor...";
                        (Application.Current as App).Communication.MotorCommands(8, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "ribbon":
                    {
                        lblMessage.Text = "Turned on the ribbon motor...";
                        (Application.Current as App).Communication.MotorCommands(9, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
                case "ribbon takeup":
                    {
                        lblMessage.Text = "Turned on the ribbon takeup motor...";
                        (Application.Current as App).Communication.MotorCommands(10, 1, m_Data.ForwardDirection, m_Data.Speed, int.Parse(m_Data.Period), double.Parse(m_Data.RPM), ref Error);
                        ON.IsEnabled = false;
                        OFF.IsEnabled = true;
                        break;
                    }
            }
            
            // Reached by the commands that start at once and by a command no case matches; in the
            // latter case no motor was started but polling still begins.
            threadWatch = new Thread(new ThreadStart(RefreshThread));
            threadWatch.Start();
            pbStatus.Value = 40;
        }
        /// <summary>
        /// Runs on a background thread. Each pass waits a second, asks the printer for its status,
        /// then queues the UI update with BeginInvoke, because WPF controls may only be touched on
        /// the dispatcher thread.
        /// </summary>
        private void RefreshThread()
        {
            // The flag is checked only here, so after OFF_Click the loop can finish its current
            // sleep and poll before it stops.
            while (bExit == false)
            {
                Thread.Sleep(1000);
                // A new status object on each pass means every queued update reads its own result,
                // not one that a later poll has overwritten.
                ZMGeneralStatus status = new ZMGeneralStatus();

                 (Application.Current as App).Communication.GetPrinterStatus(ref status, ref Error);
                 Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                 {
                     // Tag carries the text built from the status and error codes; Value grows by
                     // 2 per completed poll, for example 40, 42, 44 over the first two polls.
                     pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                     pbStatus.Value += 2;
                 }));
            }
        }
    }
}
