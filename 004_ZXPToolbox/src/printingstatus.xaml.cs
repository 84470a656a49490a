/*
 * Shows the progress of one print job in a window while a worker thread polls the printer. The
 * constructor stores the job ID and starts UpdatePrintStatus. That method first checks that the
 * printer answers a status query, then asks for the job status once a second and queues UI updates
 * on the dispatcher. The updates write a status text into ProgressStatus.Tag, advance the bar, and
 * set JobCompleted when the job reaches eDone or eDoneError. The loop stops when it sees that
 * flag, which the OK and close buttons also set. GetJobStatus_Completed makes the same update for
 * an asynchronous reply.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Input;

namespace ZXPToolbox
{
    public partial class PrintingStatus : Window
    {
        /// <summary>
        /// The job the worker thread polls. The constructor sets it before the thread starts.
        /// </summary>
        public int JobID;
        /// <summary>
        /// Stop flag for the polling loop. The dispatched updates and the OK and close handlers
        /// write it on the UI thread; the worker thread reads it before each poll.
        /// </summary>
        public bool JobCompleted;
        /// <summary>
        /// Set true at construction, after each reply handled by GetJobStatus_Completed, and on
        /// close.
        /// </summary>
        public bool RequestProcessed;
        /// <summary>
        /// When true, ePrintingInProgress is shown as "Magnetic encoding" instead of "Printing in
        /// progress".
        /// </summary>
        public bool m_bMag;

        public PrintingStatus(int jobid, bool bMag = false)
        {
            JobID = jobid;
            RequestProcessed = true;
            JobCompleted = false;
            m_bMag = bMag;

            InitializeComponent();
            // The thread starts after InitializeComponent because its queued updates use
            // ProgressStatus and StatusOK. A new Thread is a foreground thread by default, so it
            // keeps the process alive until UpdatePrintStatus returns. Closing through StatusOK or
            // the close button sets JobCompleted, which ends it.
            Thread StatusThread = new Thread(this.UpdatePrintStatus);

            StatusThread.Start();
        }

        /// <summary>
        /// This method returns a string representation of the jobStatus, as interpreted by the unit.
        /// </summary>
        /// <param name="dwStatus"></param>
        /// <returns></returns>
        private string GetPrinterStatusString(Zebra.Printing.Communication.JobStatusEnum dwStatus)
        {
            // Maps each job state to display text; any value without a case is shown as "ready".
            switch (dwStatus)
            {
                case Zebra.Printing.Communication.JobStatusEnum.eInitializingPrinter:
                    return "Printer initializing";
                case Zebra.Printing.Communication.JobStatusEnum.eAtStation:
                    return "At station";
                case Zebra.Printing.Communication.JobStatusEnum.eBlack:
                    return "Black";
                case Zebra.Printing.Communication.JobStatusEnum.eCancelByError:
                    return "Cancel by error";
                case Zebra.Printing.Communication.JobStatusEnum.eCancelByUser:
                    return "Cancel by user";
                case Zebra.Printing.Communication.JobStatusEnum.eCleaningUp:
                    return "Cleaning up";
                case Zebra.Printing.Communication.JobStatusEnum.eClear:
                    return "Clear";
                case Zebra.Printing.Communication.JobStatusEnum.eContactError:
                    return "Contact error";
                case Zebra.Printing.Communication.JobStatusEnum.eContactlessError:
                    return "Contactless error";
                case Zebra.Printing.Communication.JobStatusEnum.eCyan:
                    return "Cyan";
                case Zebra.Printing.Communication.JobStatusEnum.eDoneError:
                    return "Done error";
                case Zebra.Printing.Communication.JobStatusEnum.eDone:
                    return "Completed";
                case Zebra.Printing.Communication.JobStatusEnum.eEjecting:
                    return "Ejecting";
                case Zebra.Printing.Communication.JobStatusEnum.eReceiving:
                    return "Receiving";
                case Zebra.Printing.Communication.JobStatusEnum.eReceiveOK:
                    return "Receive OK";
                case Zebra.Printing.Communication.JobStatusEnum.eReceiveError:
                    return "Receive error";
                case Zebra.Printing.Communication.JobStatusEnum.eOffline:
                    return "Offline";
                case Zebra.Printing.Communication.JobStatusEnum.eParsed:
                    return "Parsed";
                case Zebra.Printing.Communication.JobStatusEnum.ePrintingInProgress:
                    // The same in-progress state reads as magnetic encoding for jobs opened with
                    // bMag set.
                    if (m_bMag == true)
                    {
                        return "Magnetic encoding";
                    }
                    return "Printing in progress";
                case Zebra.Printing.Communication.JobStatusEnum.eYes:
                    return "Yes";
                case Zebra.Printing.Communication.JobStatusEnum.eNo:
                    return "No";
                case Zebra.Printing.Communication.JobStatusEnum.eYellow:
                    return "Yellow";
                case Zebra.Printing.Communication.JobStatusEnum.eMagenta:
                    return "Magenta";
                case Zebra.Printing.Communication.JobStatusEnum.eMagneticEncoding:
                    return "Magnetic encoding";
                case Zebra.Printing.Communication.JobStatusEnum.eMagWrite:
                    return "Mag write";
                case Zebra.Printing.Communication.JobStatusEnum.eMagWriteError:
                    return "Mag write error";
                case Zebra.Printing.Communication.JobStatusEnum.eMagRetrace:
                    return "Mag retrace";
                case Zebra.Printing.Communication.JobStatusEnum.eMagRetraceError:
                    return "mag retrace error";
                case Zebra.Printing.Communication.JobStatusEnum.eMagRead:
                    return "Mag read";
                case Zebra.Printing.Communication.JobStatusEnum.eMagReadError:
                    return "mag read error";
                case Zebra.Printing.Communication.JobStatusEnum.eMagReadEinError:
                    return "Mag read ein error";
                case Zebra.Printing.Communication.JobStatusEnum.eMagVerifying:
                    return "Mag verifying";
                case Zebra.Printing.Communication.JobStatusEnum.eSmartEncoderError:
                    return "Smart encoder error";
                case Zebra.Printing.Communication.JobStatusEnum.eReadError:
                    return "Read error";
                case Zebra.Printing.Communication.JobStatusEnum.eReadEinError:
                    return "Read ein error";
                case Zebra.Printing.Communication.JobStatusEnum.eWriteError:
                    return "Write error";
                case Zebra.Printing.Communication.JobStatusEnum.eRetraceError:
                    return "Retrace error";
                case Zebra.Printing.Communication.JobStatusEnum.eNotInPrinter:
                    return "Not in printer";
                case Zebra.Printing.Communication.JobStatusEnum.eFeeding:
                    return "Feeding";
                case Zebra.Printing.Communication.JobStatusEnum.ePrintingInProcess:
                    return "Printing in process";
                case Zebra.Printing.Communication.JobStatusEnum.eHeld:
                    return "Held";
                case Zebra.Printing.Communication.JobStatusEnum.eTransferWait:
                    return "Transfer wait";
                case Zebra.Printing.Communication.JobStatusEnum.eTransfering:
                    return "transfering";
                case Zebra.Printing.Communication.JobStatusEnum.eWaitingPrinter:
                    return "Waiting printer";
                case Zebra.Printing.Communication.JobStatusEnum.ePrinting:
                    return "Printing";
                case Zebra.Printing.Communication.JobStatusEnum.eLaminate:
                    return "Laminate";
                case Zebra.Printing.Communication.JobStatusEnum.eLaminateInsert:
                    return "Laminate insert";
                case Zebra.Printing.Communication.JobStatusEnum.eLaminating:
                    return "Laminating";
                case Zebra.Printing.Communication.JobStatusEnum.ePausing:
                    return "Pausing";
                case Zebra.Printing.Communication.JobStatusEnum.ePaused:
                    return "Paused";
                case Zebra.Printing.Communication.JobStatusEnum.eUnknown:
                    return "Unknown";
                default:
                    return "ready";
            }
        }

        /// <summary>
        /// This function is called asynchronously by the communication object as a reply to a GetJobStatus
        /// request.  If all is well, the job is finished when the jobState indicates eDone or eDoneError.
        /// </summary>
        /// <param name="request"></param>
        private void GetJobStatus_Completed(ref Zebra.Printing.Communication.CommRequest request)
        {
            // The reply counts only when the communication layer reports eNoError. Otherwise the
            // window is left as it is, though RequestProcessed is still set below.
            if (((Zebra.Printing.Communication.CommError)request.responseData).errorCode == Zebra.Printing.Communication.CommErrorCodes.eNoError)
            {
                Zebra.Printing.Communication.JobStatus status =
                    (Zebra.Printing.Communication.JobStatus)request.requestData;

                // Control updates are queued to the application dispatcher because WPF controls
                // may only be used from the thread that owns them.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // A non-zero errorCode in the job status takes precedence: the text comes from
                    // ZXPS9Error.GetErrorString instead of the state mapping.
                    if (status.errorCode == 0)
                    {
                        ProgressStatus.Tag = GetPrinterStatusString(status.printingStatus);
                    }
                    else
                    {
                        ProgressStatus.Tag = Zebra.Printing.Communication.ZXPS9Error.GetErrorString(status.errorCode);
                    }
                    // Both finished states end polling and fill the bar. eDoneError ends it too,
                    // with the error text left in Tag.
                    if ((status.printingStatus == Zebra.Printing.Communication.JobStatusEnum.eDone) ||
                        (status.printingStatus == Zebra.Printing.Communication.JobStatusEnum.eDoneError))
                    {
                        JobCompleted = true;
                        ProgressStatus.Value = 100;
                    }
                }));
            }
            // Set whether or not the reply reported an error.
            this.RequestProcessed = true;
        }

        private void UpdatePrintStatus()
        {
            // create communication request objects.  We will be reusing these.
            Zebra.Printing.Communication.CommError error = new Zebra.Printing.Communication.CommError();
            Zebra.Printing.Communication.ZMGeneralStatus status = new Zebra.Printing.Communication.ZMGeneralStatus();
            // This first status query serves as a reachability check. Only an exception changes
            // the flow here: the thread then shows "Offline" and exits without polling or
            // relabelling StatusOK.
            try
            {
                 (Application.Current as App).Communication.GetPrinterStatus(ref status, ref error);
            }
            catch (Exception)
            {
                // terminate thread...
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ProgressStatus.Tag = "Offline";
                }));
                return;
            }
            // while not (completed or canceled)
            Zebra.Printing.Communication.JobStatus jobstatus = new Zebra.Printing.Communication.JobStatus();
            // Each pass requests the job status synchronously, queues a UI update and sleeps one
            // second, so the flag is checked about once a second.
            while (this.JobCompleted == false)
            {
                // request the job status
                (Application.Current as App).Communication.GetJobStatus(this.JobID, ref jobstatus, ref error);
                // The callback method will update the JobCompleted flag in this dialog
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The lambda reads the captured local jobstatus when the dispatcher runs it,
                    // not when it was queued, so it shows the latest reply stored in that
                    // variable.
                    if (jobstatus.errorCode == 0)
                    {
                        ProgressStatus.Tag = GetPrinterStatusString(jobstatus.printingStatus);
                    }
                    else
                    {
                        ProgressStatus.Tag = Zebra.Printing.Communication.ZXPS9Error.GetErrorString(jobstatus.errorCode);
                    }
                    if ((jobstatus.printingStatus == Zebra.Printing.Communication.JobStatusEnum.eDone) ||
                        (jobstatus.printingStatus == Zebra.Printing.Communication.JobStatusEnum.eDoneError))
                    {
                        // Setting JobCompleted here ends the loop at its next check, after the
                        // current one-second sleep.
                        JobCompleted = true;
                        ProgressStatus.Value = 100;
                    }
                    // Adds 2 on every queued update, including right after the 100 set above. For
                    // example, 30 polls add 60 to the bar's starting value.
                    ProgressStatus.Value += 2;
                }));
                Thread.Sleep(1000);
            }
            // Relabels the button once the loop has ended, either because the job finished or
            // because a button set JobCompleted.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                StatusOK.Content = "OK";
            }));
        }

        private void StatusOK_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set first so the worker thread stops at its next check; then the window
            // closes.
            JobCompleted = true;
            Close();
        }

        /// <summary>
        /// This event handler is called when mouse down event fires within the title bar.  It
        /// allows the user to click and drag the secondary windows around in some fashion.
        /// </summary>
        /// <param name="sender">Title bar button.</param>
        /// <param name="e">Event args</param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Also sets RequestProcessed and JobCompleted, so the worker thread stops polling at
            // its next check.
            this.RequestProcessed = true;
            this.JobCompleted = true;
            Close();
        }

    }
}
