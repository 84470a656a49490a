/*
 * Runs one printer calibration, chosen by the command string in CalibrationData, as a step machine
 * driven by the OK button and a background status poller. Window_Loaded shows the first
 * instruction and removes the title-bar system menu. It may also turn off the door sensor or start
 * a routine at once. Each OK click starts the next routine and a new RefreshThread, which polls
 * printer status once a second and hands each result to the UI thread, where nTriColorState
 * advances and the next prompt appears. Cancel_Click restores the door sensor and fan and stops
 * the poller before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for Calibration.xaml
    /// </summary>
    public partial class Calibration :Window
    {
        /// <summary>
        /// Index that GetWindowLong and SetWindowLong use to read and write the window's style
        /// bits.
        /// </summary>
        const int GWL_STYLE = -16;    // &HFFFFFFF0
        const int WS_SYSMENU = 0x00080000;    // 系统菜单

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Status poller; a new one is stored on each OK click and on the auto-defaults load, and
        /// Cancel aborts whichever is still alive.
        /// </summary>
        private Thread threadWatch;
        public CalibrationData m_Data;
        /// <summary>
        /// Shared error holder passed by ref to every communication call; this class never reads it
        /// back.
        /// </summary>
        private CommError Error = new CommError();
        /// <summary>
        /// Set only when this window turned the door sensor off, so tricolor completion or Cancel
        /// turns it back on exactly when needed.
        /// </summary>
        public bool bDoorSensorDisabled = false;
        /// <summary>
        /// Set when damping switches the fan on, so Cancel knows to switch it off.
        /// </summary>
        public bool bPrintHeadFan = false;

        /// <summary>
        /// Step counter used by every command, not only tricolor: damping runs 1 to 4, ribbon
        /// torque runs 2 to 8. States 3 and 6 are torque steps where a poll result starts another
        /// routine instead of ending the polling.
        /// </summary>
        public int nTriColorState = 0;

        public Calibration(CalibrationData data)
        {
            m_Data = data;
            InitializeComponent();
            Error = new CommError();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;   //this代表当前的窗体

            // Clears the WS_SYSMENU bit, removing the system menu and close button, so the user
            // normally leaves through Cancel, which restores the door sensor and fan.
            SetWindowLong(windowHandle, GWL_STYLE, GetWindowLong(windowHandle, GWL_STYLE) & ~WS_SYSMENU); //取消系统菜单显示

            // Default starting step; ribbon torque overrides it with 2 so that OK_Click's case 2
            // runs the motor warm-up.
            nTriColorState = 1;

            switch (m_Data.Command)
            {
                case "ribbon damping":
                    lblMessage.Text = "Install mid-roll test ribbon (i.e ribbon remaining less than 50%) and close the printer door before starting damping calibration. Remove any InTM ribbon if it is installed. After this, click OK to continue.";

                    ((App)Application.Current).Communication.SetDoorSensor(false);//操作完成需要关闭门传感器

                    // Recorded so the sensor is turned back on later by Cancel.
                    bDoorSensorDisabled = true;
                    break;
                case "ribbon torque":
                    ((App)Application.Current).Communication.SetDoorSensor(false);
                    bDoorSensorDisabled = true;

                    lblMessage.Text = "Open the printer cover and remove the ribbon. Insert low torque fixture on the ribbon take-up (back of printer), ensure that the metal post is rotated forward towards the printhead prior to closing the printer door so as not to damage the printer and click OK.\n(Torque Fixtures should be calibrated once a day using the calibration turn table.)";
                    nTriColorState = 2;
                    break;
                case "tricolor":
                    lblMessage.Text = "Before performing tri color calibration, open the printer cover, remove the ribbon and close the printer cover. Then click Ok to continue.";
                    ((App)Application.Current).Communication.SetDoorSensor(false);//操作完成需要关闭门传感器

                    bDoorSensorDisabled = true;
                    break;
                // Magnetic position calibration leaves the door sensor as it is.
                case "mag position":
                    lblMessage.Text = " Load composite HiCo cards into the card hopper and click Ok to start calibration.";
                    break;
                case "auto calibrate set defaults":
                    lblMessage.Text = "performing auto set defaults calibration...";
                    ((App)Application.Current).Communication.RunCalibrationRoutine(4, 0, 0, 0, ref Error);

                    // Auto set defaults needs no operator step: the routine starts at once, so OK
                    // is disabled and polling starts here with the same 40 progress start that
                    // OK_Click uses.
                    OK.IsEnabled = false;

                    //get printer status
                    threadWatch = new Thread(this.RefreshThread);
                    threadWatch.Start();

                    pbStatus.Value = 40;
                    break;
                // An unknown command leaves the designed message and step 1; an OK click then only
                // disables OK and starts a poller.
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新打印机状态线程
        /// </summary>
        private void RefreshThread()
        {
            // Captured by the UI callback below; it is set on the UI thread and read by this loop.
            bool bExit = false;
         
            while (bExit == false)
            {
                // One-second wait before each status query.
                Thread.Sleep(1000);
                // A new status object each pass, so each queued callback sees the values of its
                // own poll.
                ZMGeneralStatus status = new ZMGeneralStatus();
                 ((App)System.Windows.Application.Current).Communication.GetPrinterStatus(ref status, ref Error);

                // BeginInvoke queues the UI work and returns at once, so the loop test runs
                // without waiting for this callback to set bExit.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only these statuses count as a routine having stopped, with out_of_ribbon
                    // accepted only for error code 6. Any other status just updates the progress
                    // text and bar.
                    if (status.status == ZMPrinterStatus.ready ||
                        status.status == ZMPrinterStatus.calibrate ||
                        status.status == ZMPrinterStatus.error ||
                        status.status == ZMPrinterStatus.fatal_error||
                        (status.status == ZMPrinterStatus.out_of_ribbon && status.error == 6))
                    {
                        // States 3 and 6 keep polling, because the switch below starts another
                        // routine from them.
                        if (nTriColorState!=3 && nTriColorState!=6)
                        {
                            this.Cancel.Content = "Close";
                            bExit = true;

                            this.pbStatus.Value = 100;
                        }

                        // A plain error or a fatal error ends the flow with the printer's status
                        // text. Out_of_ribbon with code 6 does not match here, so it falls through
                        // to the success handling.
                        if ((status.status == ZMPrinterStatus.error && !(status.status == ZMPrinterStatus.out_of_ribbon && status.error == 6)) ||
                            status.status == ZMPrinterStatus.fatal_error)
                        {
                            lblMessage.Text = "Calibration stopped: " + PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                            this.Cancel.Content = "Close";
                            this.Cancel.IsEnabled = true;
                            bExit = true;
                            this.pbStatus.Value = 100;
                        }
                        else
                        switch (m_Data.Command)
                        {
                            case "ribbon damping":
                                // Step 2 is set by OK_Click when damping starts. The BEMF value is
                                // read, Cancel is disabled and OK is re-enabled so the operator
                                // must press OK to reach step 4, and the fan is switched off.
                                if (nTriColorState == 2)//Ribbon damping calibration done:获取校准结果，提示操作员进行下一步动作
                                {
                                    ZMConfiguration config = new ZMConfiguration();
                                    ((App)System.Windows.Application.Current).Communication.GetConfiguration(ref config, ref Error);

                                    lblMessage.Text = "Ribbon damping calibration has been completed successfully.\n" +
                                        "    BEMF Potentiometer is " + string.Format("{0}", config.bemfPotentioMeter);

                                    nTriColorState = 3;

                                    Cancel.Content = "Cancel";
                                    Cancel.IsEnabled = false;

                                    bExit = true;

                                    OK.IsEnabled = true;

                                    ((App)System.Windows.Application.Current).Communication.SendFanCommand(0, false, ref Error);
                                    bPrintHeadFan = false;
                                }

                                break;
                            case "tricolor":
                                lblMessage.Text = "Tri color calibration has been completed successfully.";

                                //Enable door sensor
                                if (bDoorSensorDisabled)
                                {
                                    ((App)Application.Current).Communication.SetDoorSensor(true);
                                }
                                bDoorSensorDisabled = false;

                                break;
                            case "mag position":
                                // Reads back the card magnetic X offset that the calibration
                                // produced.
                                ZMConfiguration config1 = new ZMConfiguration();
                                ((App)System.Windows.Application.Current).Communication.GetConfiguration(ref config1, ref Error);

                                lblMessage.Text = " Magnetic position calibration has been completed successfully.\n"
                                    + " card offset is " + string.Format("{0}", config1.mechAdjustments.cardMagXOffset.val);
                                break;
                            case "auto calibrate set defaults":
                                lblMessage.Text = "auto set defaults calibration has been completed successfully.";
                                break;
                            case "ribbon torque":
                                // Torque trace: OK at 2 warms the motor and sets 3. A poll at 3
                                // runs low torque and sets 4 while polling continues. A poll at 4
                                // ends polling and asks for the high fixture, setting 5. OK at 5
                                // runs high torque and sets 6. A poll at 6 runs the calculation
                                // and sets 7. A poll at 7 reads M0 and sets 8.
                                switch (nTriColorState)
                                {
                                    case 3://Ribbon torque low done
                                        lblMessage.Text = "Running ribbon low torque calibration...";
                                        ((App)Application.Current).Communication.RunCalibrationRoutine(1, 1, double.Parse(m_Data.RPM), double.Parse(m_Data.LowTorque), ref Error);
                                        nTriColorState = 4;

                                        pbStatus.Value = 0;
                                        break;
                                    case 4://Ribbon torque low start
                                        lblMessage.Text = "Open the printer cover. Replace low torque fixture with high torque fixture on the ribbon take-up (back of printer), ensure that the metal post is rotated forward towards the printhead prior to closing the printer door so as not to damage the printer and click OK.\n(Torque Fixtures should be calibrated once a day using the calibration turn table.)";

                                        OK.IsEnabled = true;

                                        nTriColorState = 5;
                                        pbStatus.Value = 0;
                                        break;
                                    case 6://Start Ribbon torque high caculation
                                        lblMessage.Text = "Running ribbon torque calibration to calculate the values...";
                                        ((App)Application.Current).Communication.RunCalibrationRoutine(1, 3, double.Parse(m_Data.RPM), double.Parse(m_Data.LowTorque), ref Error);
                                        nTriColorState = 7;
                                        pbStatus.Value = 0;
                                        break;
                                    case 7://Ribbon torque calibration done
                                        ZMConfiguration config2 = new ZMConfiguration();
                                        ((App)Application.Current).Communication.GetConfiguration(ref config2, ref Error);

                                        lblMessage.Text = "Ribbon torque calibration has been completed successfully.\n"
                                            + string.Format("Takeup motor slope M0  {0}", config2.takeupMotor.m0);

                                        nTriColorState = 8;
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // Every poll stores the readable status in Tag and adds 2 to the bar; starting
                    // from 40, ten polls reach 60.
                    this.pbStatus.Tag = PrinterCommunicator.PrinterstatusToString(status.status, status.error);
                    this.pbStatus.Value += 2;
                }));
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            switch (m_Data.Command)
            {
                case "ribbon damping":
                    // First press at step 1 starts damping; the press at step 3, which happens
                    // after the results are shown, gives the final instruction.
                    if (nTriColorState == 1)
                    {
                        ((App)Application.Current).Communication.SendFanCommand(0, true, ref Error);
                        bPrintHeadFan = true;

                        lblMessage.Text = "Running ribbon damping calibration...";
                        ((App)Application.Current).Communication.RunCalibrationRoutine(0, 0, double.Parse(m_Data.RPM), double.Parse(m_Data.LowTorque), ref Error);

                        nTriColorState = 2;
                    }
                    else if (nTriColorState == 3)
                    {
                        lblMessage.Text = "Open the printer cover, remove the test ribbon. Reinstall the ribbon and INTM then close the printer cover.";
                        OK.IsEnabled = false;

                        Cancel.Content = "Close";
                        Cancel.IsEnabled = true;

                        // Step 4 ends the damping flow; the common code below still disables OK
                        // and starts another poller.
                        nTriColorState = 4;
                    }
                    break;
                case "tricolor":
                    lblMessage.Text = "Running tri color calibration...";

                    ((App)Application.Current).Communication.RunCalibrationRoutine(2, 0, 0, 0, ref Error);
                    break;
                case "mag position":
                    lblMessage.Text = " performing magnetic position calibration...";
                    ((App)Application.Current).Communication.RunCalibrationRoutine(3, 0, 0, 0, ref Error);
                    break;
                case "ribbon torque":
                    switch (this.nTriColorState)
                    {
                        case 2://Ribbon torque low start
                            lblMessage.Text = "Warming up the ribbon takeup motor...";
                            ((App)Application.Current).Communication.MotorCommands(10, 2, true, 33.3f, 3, double.Parse(m_Data.RPM), ref Error);

                            nTriColorState = 3;
                            break;
                        case 5://Ribbon torque high running
                            lblMessage.Text = "Running ribbon high torque calibration...";
                            ((App)Application.Current).Communication.RunCalibrationRoutine(1, 2, double.Parse(m_Data.RPM), double.Parse(m_Data.HighTorque), ref Error);

                            nTriColorState = 6;
                            break;
                        // At other torque steps OK has no routine to start, so only the common
                        // code below runs.
                        default:
                            break;
                    }
                    break;
                default:
                    //Do Nothing
                    break;
            }

            // Every click disables OK. Only the poller re-enables it, at damping step 3 and torque
            // step 5, so the operator cannot start a routine while one is running.
            OK.IsEnabled = false;

            //get printer status
            threadWatch = new Thread(this.RefreshThread);
            threadWatch.Start();

            pbStatus.Value = 40;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (bDoorSensorDisabled)
            {
                ((App)Application.Current).Communication.SetDoorSensor(true);
                bDoorSensorDisabled = false;
            }

            if (bPrintHeadFan)
            {
                ((App)Application.Current).Communication.SendFanCommand(0, false, ref Error);
            }

            // Commands such as tricolor never start a poller before OK is clicked, so the field
            // can still be null.
            if (threadWatch != null && threadWatch.IsAlive)
            {
                threadWatch.Abort();
            }

            this.Close();
        }
    }
}
