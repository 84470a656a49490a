/*
 * Runs a step-by-step cleaning wizard for the printer or laminator: the CleanType given to the
 * constructor picks one of six procedures, and Stage numbers the current step within it.
 * InitializeWindow shows the first prompt and sets Stage to 1. Each OK click then advances Stage
 * and sends the matching command through the application's Communication object. Steps that must
 * wait for the hardware start RefreshThread, which polls printer status or temperatures once a
 * second and passes results to the UI thread, where Stage moves on and the buttons are re-enabled.
 * Cancel_Click undoes the printer changes a procedure made, stops polling and closes the window;
 * Stage, bExit and err are shared by the UI thread and the polling thread.
 */
using System;
using System.Threading;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for CleanWindow.xaml
    /// </summary>
    public partial class CleanWindow : Window
    {

        /// <summary>
        /// Error holder passed by ref to the communication calls that take one; one instance serves
        /// every step and the polling thread.
        /// </summary>
        CommError err = new CommError();
        /// <summary>
        /// Selects the procedure that InitializeWindow, OK_Click, RefreshThread and Cancel_Click
        /// all switch on; no code here changes it after the constructor.
        /// </summary>
        public CleanType m_CleanType;
        /// <summary>
        /// Current step number, whose meaning differs per CleanType. OK_Click acts on some values
        /// and RefreshThread watches others. For CardFeed, the thread waits on 3 and 5 and OK
        /// handles 1, 2, 4 and 6. Both threads read and advance it.
        /// </summary>
        public int Stage;
        /// <summary>
        /// Most recently started polling thread. A new one is created for each waiting step that
        /// needs one, and Cancel_Click only stops the one held here.
        /// </summary>
        private Thread threadWatch;
        private ZMConfiguration m_Config = new ZMConfiguration();
        /// <summary>
        /// Transfer temperature set points saved at Heater step 1 before they are overwritten with
        /// 70. They stay 0 until then, and Cancel_Click uses that to decide whether anything needs
        /// writing back.
        /// </summary>
        private int TopSingle;
        private int TopDouble;
        private int BotSingle;
        private int BotDouble;
        /// <summary>
        /// Print side saved alongside the temperatures and written back with them on cancel.
        /// </summary>
        private PrinterSides Side;
        /// <summary>
        /// Flags for printer changes that Cancel_Click must undo: the door sensor disabled by the
        /// Heater procedure, and the fan turned on at Heater step 1.
        /// </summary>
        private bool DoorEnabled;
        private bool FanOn;
        /// <summary>
        /// Loop flag for RefreshThread, set by the dispatched UI callbacks when a wait is over and
        /// by Cancel_Click.
        /// </summary>
        private bool bExit;


        public CleanWindow(
            string Printername,
            CleanType Type,
            ZMConfiguration config
            )
        {
            // Set before InitializeWindow, which switches on it and may turn the door sensor off.
            this.m_CleanType = Type;
            // Heater step 1 edits this configuration and sends it, and Cancel_Click writes the
            // saved set points back into it before sending it again.
            this.m_Config = config;
            // Starts as true, so Cancel_Click turns the door sensor back on only if a step turned
            // it off.
            DoorEnabled = true;
            InitializeComponent();
            Stage = 0;
            InitializeWindow();
            // Runs after InitializeWindow, so the bar starts at 0 rather than the 10 that method
            // set.
            this.pbStatus.Value = 0;
        }

        private void InitializeWindow()
        {
            // Each case sets the title and first prompt, and some also send an opening command or
            // start polling straight away.
            switch (m_CleanType)
            {
                // Card feed stays disabled for the whole cleaning; Cancel/Close re-enables it.
                case CleanType.CardFeed:
                    Title = "Printer side card path cleaning";
                    lblMessage.Text = "Remove card hopper and click OK.";
                    ((App)System.Windows.Application.Current).Communication.EnableCardFeed(false);
                    break;

                case CleanType.FrontCardFeed:
                    Title = "Printer front card path cleaning";
                    lblMessage.Text = "Insert card in front feed slot. Click OK after inserting the card.";
                    break;
                case CleanType.Heater:
                    ((App)System.Windows.Application.Current).Communication.SetDoorSensor(false);
                    DoorEnabled = false;
                    Title = "Printer heater rollers cleaning";
                    lblMessage.Text = "Open cover, remove film and close cover. Then, click OK.";
                    break;
                case CleanType.LaminatorCardFeed:
                    Title = "Printer laminator card path cleaning";
                    lblMessage.Text = "Open the laminator door and remove all laminate spools. Close the door and click 'Next'.";
                    // The laminator procedures relabel OK as "Next". Here it stays enabled because
                    // the first step only asks the user to act.
                    OK.Content = "Next";
                    OK.IsEnabled = true;
                    break;
                case CleanType.LaminatorOven:
                    Title = "Printer laminator oven cleaning";
                    lblMessage.Text = "Wait until the laminator temperature falls below 60º C";
                    OK.Content = "Next";
                    // OK stays disabled until the polling thread sees both laminator temperatures
                    // at or below 60 and enables it.
                    OK.IsEnabled = false;
                    ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(0, ref err);
                    // The thread sleeps one second before its first check, and by then Stage has
                    // been set to 1 below. The oven cooling check only acts at Stage 1.
                    threadWatch = new Thread(RefreshThread);
                    threadWatch.Start();
                    break;
                case CleanType.LaminatorRoller:
                    Title = " Printer laminator rollers cleaning";
                    lblMessage.Text = "Open laminator cover remove both laminates prepare alcohol swap click 'Next'.";
                    OK.Content = "Next";
                    ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(0, ref err);
                    break;

            }
            // Every procedure enters OK_Click at Stage 1.
            Stage = 1;
            this.pbStatus.Value = 10;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Dispatches on procedure, then on Stage. Stage values with no case do nothing, which
            // covers clicks during waits, when OK is disabled anyway.
            switch (m_CleanType)
            {
                case CleanType.CardFeed:
                    {
                        switch (Stage)
                        {
                            case 1:
                                lblMessage.Text = "Insert cleaning card from the right side of the printer and click OK.";
                                Stage = 2;
                                this.pbStatus.Value = 20;
                                break;

                            // Starts the first cleaning pass and begins polling. When the printer
                            // reports an idle status, the thread moves Stage from 3 to 4 and
                            // re-enables OK.
                            case 2:
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(0, ref err);
                                Stage = 3;
                                this.pbStatus.Value = 30;
                                lblMessage.Text = "Wait until the cleaning process completes. The card will be ejected through the side slot.";
                                OK.IsEnabled = false;
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                break;

                            // Starts the second pass after the card is flipped. No new thread is
                            // needed, because the thread started at step 2 does not set bExit on
                            // the 3-to-4 move and keeps polling, now for Stage 5.
                            case 4:
                                this.pbStatus.Value = 70;
                                lblMessage.Text = "Wait until the cleaning process completes. The card will be ejected through the side slot.";
                                OK.IsEnabled = false;
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(0, ref err);
                                Stage = 5;
                                break;

                            // Re-enables the card feed that InitializeWindow disabled before
                            // closing.
                            case 6:
                                this.pbStatus.Value = 100;
                                ((App)System.Windows.Application.Current).Communication.EnableCardFeed(true);
                                this.Close();
                                break;
                            default: break;
                        }

                        break;
                    }

                case CleanType.FrontCardFeed:
                    {
                        switch (Stage)
                        {
                            // Uses cleaning command 1 for the front path. The thread moves Stage
                            // from 2 to 3 when the printer goes idle.
                            case 1:
                                lblMessage.Text = "Wait while cleaning process completes. The card will eject through the front feed slot.";
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(1, ref err);
                                Stage = 2;
                                this.pbStatus.Value = 20;
                                OK.IsEnabled = false;
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                break;

                            // The second pass reuses the running thread for the same reason as the
                            // side path, since bExit is only set on the final 4-to-5 move.
                            case 3:
                                this.pbStatus.Value = 60;
                                lblMessage.Text = "Wait while cleaning process completes. The card will eject through the front feed slot.";
                                OK.IsEnabled = false;
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(1, ref err);
                                Stage = 4;
                                break;

                            case 5:
                                this.pbStatus.Value = 100;
                                this.Close();
                                break;
                        }

                        break;
                    }

                case CleanType.Heater:
                    {
                        switch (Stage)
                        {
                            case 1:
                                // Saves the current set points first, so Cancel_Click can restore
                                // them after the temporary override below.
                                TopSingle = m_Config.imageTransfer.transferTemp.temp.topSingle.val;
                                TopDouble = m_Config.imageTransfer.transferTemp.temp.topDouble.val;
                                BotSingle = m_Config.imageTransfer.transferTemp.temp.bottomSingle.val;
                                BotDouble = m_Config.imageTransfer.transferTemp.temp.bottomDouble.val;
                                Side = m_Config.imageTransfer.side;
                                // All four set points drop to 70, the same limit RefreshThread
                                // waits for before cleaning can start.
                                m_Config.imageTransfer.transferTemp.temp.topSingle.val = 70;
                                m_Config.imageTransfer.transferTemp.temp.topDouble.val = 70;
                                m_Config.imageTransfer.transferTemp.temp.bottomSingle.val = 70;
                                m_Config.imageTransfer.transferTemp.temp.bottomDouble.val = 70;
                                ((App)System.Windows.Application.Current).Communication.SetConfiguration(m_Config, false, ConfigXMLWriter.ConfigType.transferTemp, ref err);
                                // The first message shows the saved double-sided set points, not
                                // live readings. From the next poll on, the thread replaces it
                                // with sensor values once a second.
                                lblMessage.Text = "Wait until the transfer temperature falls below 70ºC\n" + String.Format("Top transfer temperature :{0}ºC \n Bottom transfer temperature:{1}ºC", TopDouble, BotDouble);
                                Stage = 2;
                                this.pbStatus.Value = 20;
                                OK.IsEnabled = false;
                                // Pauses of 100 ms separate the configuration, door-sensor and fan
                                // commands. They run on the UI thread, so the window stalls about
                                // 300 ms.
                                Thread.Sleep(100);
                                ((App)System.Windows.Application.Current).Communication.SetDoorSensor(false);
                                DoorEnabled = false;
                                Thread.Sleep(100);
                                ((App)System.Windows.Application.Current).Communication.SendFanCommand(1, true, ref err);
                                Thread.Sleep(100);
                                FanOn = true;
                                // This thread only handles the cooling wait at Stage 2 and ends
                                // (bExit) once it moves Stage to 3.
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                break;

                            // Each Heater cleaning pass starts its own thread, because the
                            // previous one ended when its wait finished.
                            case 3:
                                lblMessage.Text = "Wait until the cleaning process is completed. The card will be ejected through the front feed slot.";
                                OK.IsEnabled = false;
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(2, ref err);
                                Stage = 4;
                                this.pbStatus.Value = 50;
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                break;

                            case 5:
                                lblMessage.Text = "Wait until the cleaning process is completed. The card will be ejected through the front feed slot.";
                                OK.IsEnabled = false;
                                ((App)System.Windows.Application.Current).Communication.CleanCommand(2, ref err);
                                Stage = 6;
                                this.pbStatus.Value = 70;
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                break;

                            // Final Heater step: OK is disabled and Cancel becomes "Close", so
                            // finishing always goes through Cancel_Click. That restores the set
                            // points, the door sensor and the fan.
                            case 7:
                                this.pbStatus.Value = 100;
                                Thread.Sleep(100);
                                lblMessage.Text = "Remove the cleaning card. Open the printer cover and install the transfer film. Close the printer cover and click 'Close' to complete the cleaning cycle.";
                                OK.IsEnabled = false;
                                Cancel.Content = "Close";
                                Cancel.IsEnabled = true;
                                break;
                        }

                        break;
                    }
                case CleanType.LaminatorCardFeed:
                    {
                        switch (Stage)
                        {
                            // The laminator card path first waits for cooling. The thread moves
                            // Stage from 2 to 3 once both laminator temperatures are at or below
                            // 60.
                            case 1:
                                this.Title = "Printer laminator card path cleaning";
                                lblMessage.Text = "Wait until the laminator temperature falls below 60º C";
                                OK.Content = "Next";
                                OK.IsEnabled = false;
                                ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(0, ref err);
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                Stage = 2;
                                this.pbStatus.Value = 20;
                                break;

                            // Prompt-only step: no command is sent until the user clicks "Clean"
                            // at Stage 4.
                            case 3:
                                lblMessage.Text = "Insert felt cleaning card in side slot where card hopper was located, then click 'Clean'.";
                                OK.Content = "Clean";
                                Stage = 4;
                                this.pbStatus.Value = 40;
                                break;

                            // Starts the laminator path clean with command 1. The thread watches
                            // Stage 5 and, on idle status, shows 100 and relabels Cancel as
                            // "Close" without changing Stage.
                            case 4:
                                ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(1, ref err);
                                lblMessage.Text = "Wait while cleaning process completes. When finished replace laminates.";
                                OK.IsEnabled = false;
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                Stage = 5;
                                this.pbStatus.Value = 70;
                                break;
                        }
                        break;
                    }
                case CleanType.LaminatorOven:
                    {

                        switch (Stage)
                        {
                            // Reached after the cooling thread set Stage to 2. It sends laminator
                            // command 5 and waits for the user to clean the rollers.
                            case 2:
                                this.pbStatus.Value = 60;
                                Stage = 3;
                                lblMessage.Text = "Clean both rollers with adhesive card. Click 'Next' when completed.";
                                ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(5, ref err);
                                OK.IsEnabled = true;
                                OK.Content = "Next";
                                OK.IsEnabled = true;
                                break;

                            // Prompt-only final step, which leaves Cancel as the way to finish.
                            case 3:
                                this.pbStatus.Value = 100;
                                Stage = 4;
                                lblMessage.Text = "Install oven assembly back and click Close.";
                                OK.IsEnabled = false;
                                Cancel.Content = "Close";
                                break;
                        }

                        break;
                    }
                case CleanType.LaminatorRoller:
                    {
                        switch (Stage)
                        {
                            // The Top button is shown, and OK ends up labelled "Bottom" because
                            // the second assignment replaces "Next". From here OK serves as the
                            // bottom-roller button.
                            case 1:
                                this.pbStatus.Value = 20;
                                lblMessage.Text = "Click Top button to clean top feed roller until it stops. Repeat the same for bottom roller by clicking Bottom button.";
                                OK.Content = "Next";
                                Top.Visibility = System.Windows.Visibility.Visible;
                                OK.Content = "Bottom";
                                Stage = 2;
                                break;

                            // Runs the bottom roller with command 2. Stage stays 2, so the user
                            // can repeat it once the thread re-enables OK on idle status.
                            case 2:
                                this.pbStatus.Value = 40;
                                ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(2, ref err);
                                threadWatch = new Thread(RefreshThread);
                                threadWatch.Start();
                                OK.IsEnabled = false;
                                break;
                        }

                        break;
                    }
            }
        }

        #region threads

        /// <summary>
        /// Polling loop run on a background thread while a step waits. It reads m_CleanType and
        /// Stage to pick what to query and fetches the data off the UI thread. Decisions that touch
        /// controls go through the dispatcher, because WPF controls may only be changed on their
        /// own thread.
        /// </summary>
        private void RefreshThread()
        {

            // Reset on entry so a fresh thread runs even though the previous one ended with bExit
            // true.
            bExit = false;

            while (!bExit)
            {   // Wait for a second while operations complete
                Thread.Sleep(1000);
                switch (m_CleanType)
                {
                    case CleanType.CardFeed:
                        {
                            // Only the two cleaning-pass stages are watched, and other stages just
                            // sleep again.
                            if ((Stage == 3) || (Stage == 5))
                            {
                                ZMGeneralStatus status = new ZMGeneralStatus();

                                ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref err);


                                // The status fetched above is captured by the lambda and evaluated
                                // on the UI thread.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    // These five statuses count as the pass being finished, and
                                    // any other status keeps waiting. Example: at Stage 3 a ready
                                    // status gives Stage 4 and enables OK, and the loop continues;
                                    // at Stage 5 it gives Stage 6 and ends the loop.
                                    if ((status.status == ZMPrinterStatus.paused) ||
                                        (status.status == ZMPrinterStatus.ready) ||
                                        (status.status == ZMPrinterStatus.sensorParked) ||
                                        (status.status == ZMPrinterStatus.hold) ||
                                        (status.status == ZMPrinterStatus.hopperEmpty))
                                    {
                                        OK.IsEnabled = true;
                                        if (Stage == 3)
                                        {
                                            Stage = 4;
                                            lblMessage.Text = "Flip cleaning card. Insert the card through side slot. Click OK.";
                                        }
                                        else
                                        {
                                            Stage = 6;
                                            this.pbStatus.Value = 100;
                                            lblMessage.Text = "Side card path cleaning has been completed successfully. Place the card hopper and click Close.";
                                            bExit = true;
                                            OK.IsEnabled = false;
                                            Cancel.Content = "Close";

                                        }
                                    }

                                    // Updated on every poll, finished or not, so the bar's tag
                                    // carries the latest status text.
                                    pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);

                                }));
                            }

                            break;
                        }

                    case CleanType.FrontCardFeed:
                        {
                            // Same scheme as the side path, with Stage 2 and 4 as the waiting
                            // steps.
                            if ((Stage == 2) || (Stage == 4))
                            {
                                ZMGeneralStatus status = new ZMGeneralStatus();
                                ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref err);

                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if ((status.status == ZMPrinterStatus.paused) ||
                                        (status.status == ZMPrinterStatus.ready) ||
                                        (status.status == ZMPrinterStatus.sensorParked) ||
                                        (status.status == ZMPrinterStatus.hold) ||
                                        (status.status == ZMPrinterStatus.hopperEmpty))
                                    {
                                        OK.IsEnabled = true;
                                        if (Stage == 2)
                                        {
                                            Stage = 3;
                                            this.pbStatus.Value = 50;
                                            lblMessage.Text = "Flip cleaning card.Insert the card through front card path. Click OK.";
                                        }
                                        else
                                        {
                                            Stage = 5;
                                            this.pbStatus.Value = 100;
                                            lblMessage.Text = "Front card path cleaning has been completed successfully.";
                                            bExit = true;
                                            OK.IsEnabled = false;
                                            Cancel.Content = "Close";
                                        }
                                    }

                                    pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);

                                }));
                            }

                            break;
                        }

                    case CleanType.Heater:
                        {
                            // Cooling wait. Example: a reading of top 72 and bottom 65 is not both
                            // at or below 70, so only the message is refreshed. A later reading of
                            // 70 and 64 sets Stage 3, enables OK and ends the loop.
                            if (Stage == 2)
                            {
                                SensorValues sensor = new SensorValues();
                                ((App)System.Windows.Application.Current).Communication.GetSensorValues(ref sensor, ref err);
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (sensor.topTransferTemp <= 70 && sensor.bottomTransferTemp <= 70)
                                    {
                                        Stage = 3;
                                        this.pbStatus.Value = 50;
                                        OK.IsEnabled = true;
                                        bExit = true;
                                        lblMessage.Text = "Remove backing from heater cleaning card. Insert card in front feed slot.Then, click OK.";
                                    }
                                    else
                                    {
                                        this.pbStatus.Tag = "Cooling";
                                        lblMessage.Text = "Wait until the transfer temperature falls below 70ºC\n" + String.Format("Top transfer temperature :{0}ºC \n Bottom transfer temperature:{1}ºC", sensor.topTransferTemp, sensor.bottomTransferTemp);
                                    }
                                }));
                            }
                            // Cleaning-pass waits, judged by the same idle-status set as the card
                            // path procedures.
                            if (Stage == 4 || Stage == 6)
                            {
                                ZMGeneralStatus status = new ZMGeneralStatus();

                                ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref err);


                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if ((status.status == ZMPrinterStatus.paused) ||
                                        (status.status == ZMPrinterStatus.ready) ||
                                        (status.status == ZMPrinterStatus.sensorParked) ||
                                        (status.status == ZMPrinterStatus.hold) ||
                                        (status.status == ZMPrinterStatus.hopperEmpty))
                                    {
                                        ((App)System.Windows.Application.Current).Communication.SendFanCommand(1, false, ref err);
                                        // The fan goes off on the first idle status after a pass.
                                        // FanOn is cleared so Cancel_Click does not send the
                                        // command again.
                                        FanOn = false;
                                        OK.IsEnabled = true;
                                        if (Stage == 4)
                                        {
                                            Stage = 5;
                                            this.pbStatus.Value = 70;
                                            bExit = true;
                                            lblMessage.Text = "Flip the cleaning card. Insert card in the front feed slot.Click OK. Once cleaning is completed, replace film.";
                                        }
                                        else
                                        {
                                            Stage = 7;
                                            this.pbStatus.Value = 100;
                                            lblMessage.Text = "Heater rollers cleaning has been completed successfully.";
                                            bExit = true;
                                            // Cancel stays disabled until the OK click at Stage 7
                                            // turns it back on as "Close".
                                            Cancel.IsEnabled = false;
                                        }
                                    }

                                    pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);

                                }));
                            }
                            break;
                        }

                    case CleanType.LaminatorCardFeed:
                        {
                            switch (Stage)
                            {
                                // Here Stage is written on the polling thread itself, before the
                                // UI update is queued, unlike the Heater case.
                                case 2:
                                    LaminatorSensorValues sensor = new LaminatorSensorValues();
                                    ((App)System.Windows.Application.Current).Communication.GetLaminatorSensorValues(ref sensor, ref err);
                                    if (sensor.bottomTemperature <= 60 && sensor.topTemperature <= 60)
                                    {
                                        Stage = 3;
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                        {
                                            this.pbStatus.Value = 40;
                                            lblMessage.Text = "Remove card hopper and click 'Next'.";
                                            OK.IsEnabled = true;
                                            OK.Content = "Next";
                                            bExit = true;
                                        }));
                                    }
                                    else
                                    {
                                        // The text is built on the polling thread, and the lambda
                                        // captures this local string.
                                        string Temp = String.Format("Top laminator temperature      : {0}°C.\r\nBottom laminator temperature : {1}°C.\r\n", sensor.topTemperature,
                                        sensor.bottomTemperature);

                                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                        {
                                            this.pbStatus.Tag = "Cooling";
                                            lblMessage.Text = Temp;

                                        }));
                                    }



                                    break;

                                // Stage is left at 5, so completion shows only through the full
                                // bar and the "Close" label.
                                case 5:
                                    ZMGeneralStatus status = new ZMGeneralStatus();
                                    ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref err);

                                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        if ((status.status == ZMPrinterStatus.paused) ||
                                            (status.status == ZMPrinterStatus.ready) ||
                                            (status.status == ZMPrinterStatus.sensorParked) ||
                                            (status.status == ZMPrinterStatus.hold) ||
                                            (status.status == ZMPrinterStatus.hopperEmpty))
                                        {
                                            this.pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                                            this.pbStatus.Value = 100;
                                            Cancel.Content = "Close";
                                            bExit = true;
                                        }

                                    }));
                                    break;
                            }

                            break;
                        }

                    case CleanType.LaminatorOven:
                        {
                            // The oven procedure has only this cooling wait, started by
                            // InitializeWindow. Stage 2 then hands control back to OK_Click.
                            if (Stage == 1)
                            {
                                LaminatorSensorValues sensor = new LaminatorSensorValues();
                                ((App)System.Windows.Application.Current).Communication.GetLaminatorSensorValues(ref sensor, ref err);
                                if (sensor.bottomTemperature <= 60 && sensor.topTemperature <= 60)
                                {
                                    Stage = 2;
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        this.pbStatus.Value = 20;
                                        lblMessage.Text = "Open the laminator cover. Remove the oven assembly and click 'Next'.";
                                        OK.IsEnabled = true;
                                        OK.Content = "Next";
                                        bExit = true;
                                    }));
                                }
                                else
                                {
                                    string Temp = String.Format("Top laminator temperature      : {0}°C.\r\nBottom laminator temperature : {1}°C.\r\n", sensor.topTemperature,
                                    sensor.bottomTemperature);

                                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        this.pbStatus.Tag = "Cooling";
                                        lblMessage.Text = Temp;

                                    }));
                                }
                            }

                            break;
                        }

                    case CleanType.LaminatorRoller:
                        {
                            // Polls regardless of Stage. On idle status, Stage 2 (bottom run)
                            // re-enables OK, and Stage 3 (top run) re-enables Top and returns
                            // Stage to 2. Both end the loop.
                            ZMGeneralStatus status = new ZMGeneralStatus();
                            ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref err);

                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                if ((status.status == ZMPrinterStatus.paused) ||
                                    (status.status == ZMPrinterStatus.ready) ||
                                    (status.status == ZMPrinterStatus.sensorParked) ||
                                    (status.status == ZMPrinterStatus.hold) ||
                                    (status.status == ZMPrinterStatus.hopperEmpty))
                                {
                                    bExit = true;
                                    switch (Stage)
                                    {
                                        case 2:
                                            OK.IsEnabled = true;
                                            Stage = 2;
                                            break;
                                        case 3:
                                            Top.IsEnabled = true;
                                            Stage = 2;
                                            break;
                                    }
                                }
                            }));
                            break;
                        }
                }
            }
        }

        #endregion

        /// <summary>
        /// Closes the wizard from any step. It first undoes procedure-specific printer changes,
        /// then the door sensor and fan, then stops polling.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the printer calls is caught and ignored, so stopping the thread
            // and closing below still run.
            try
            {
                //Turn off DLM fan WR60600 
                switch (m_CleanType)
                {
                    // All three laminator procedures send laminator command 3 on exit.
                    case CleanType.LaminatorOven:
                    case CleanType.LaminatorRoller:
                    case CleanType.LaminatorCardFeed:
                        Thread.Sleep(100);
                        ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(3, ref err);
                        break;
                    case CleanType.CardFeed:
                        ((App)System.Windows.Application.Current).Communication.EnableCardFeed(true);
                        break;
                    case CleanType.Heater:
                        // The saved values are non-zero only after Heater step 1 ran. Cancelling
                        // before that, or when all four saved set points were 0, leaves the
                        // printer configuration unsent.
                        if (TopSingle > 0 || TopDouble > 0 || BotDouble > 0 || BotSingle > 0)
                        {
                            m_Config.imageTransfer.transferTemp.temp.topSingle.val = TopSingle;
                            m_Config.imageTransfer.transferTemp.temp.topDouble.val = TopDouble;
                            m_Config.imageTransfer.transferTemp.temp.bottomSingle.val = BotSingle;
                            m_Config.imageTransfer.transferTemp.temp.bottomDouble.val = BotDouble;
                            m_Config.imageTransfer.side = Side;
                            ((App)System.Windows.Application.Current).Communication.SetConfiguration(m_Config, false, ConfigXMLWriter.ConfigType.transferTemp, ref err);
                        }
                        break;
                }
                // Runs for any procedure whose steps turned the door sensor off, which here is
                // only Heater.
                if (!DoorEnabled)
                {
                    Thread.Sleep(100);
                    ((App)System.Windows.Application.Current).Communication.SetDoorSensor(true);
                    DoorEnabled = true;
                }
                // The fan is still flagged on if the user cancels before a Heater pass reports
                // idle.
                if (FanOn)
                {
                    Thread.Sleep(100);
                    ((App)System.Windows.Application.Current).Communication.SendFanCommand(1, false, ref err);
                    FanOn = false;
                }
            }
            catch (Exception )
            {
               

            }
            // Ending the thread and close the window
            if (threadWatch != null)
            {
                // bExit makes the loop end after its current sleep. A thread inside Thread.Sleep
                // reports WaitSleepJoin rather than Running, so Abort is applied only when it is
                // caught mid-poll.
                bExit = true;
                if (threadWatch.ThreadState == ThreadState.Running)
                {
                    threadWatch.Abort();
                }
            }
            this.Close();
        }

        /// <summary>
        /// Standard Win32 index of the window style word and the style bit for the title-bar system
        /// menu.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Win32 calls that read and write the window style word of this window's handle.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // Clears the system-menu bit, which removes the title-bar close button and menu. That
            // leaves the dialog's own buttons, which lead to Cancel_Click's restoration, as the
            // visible way out.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        /// <summary>
        /// Stage 3 marks a top-roller run, so the polling thread re-enables Top rather than OK when
        /// the printer goes idle and then sets Stage back to 2.
        /// </summary>
        private void Top_Click(object sender, RoutedEventArgs e)
        {
            Stage = 3;
            ((App)System.Windows.Application.Current).Communication.CleanLaminatorCommand(4, ref err);
            Top.IsEnabled = false;
            threadWatch = new Thread(RefreshThread);
            threadWatch.Start();
        }
    }
}
