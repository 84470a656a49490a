/*
 * Keeps the dashboard page's printer, sensor, media, wireless and laminator data current by
 * reading it through the application's communication object. RefreshDashboard reads once on the
 * calling thread, then starts a background thread that rereads every second until ExitThread
 * becomes true; that thread then clears its own reference. The refresh command takes a different
 * path: it queues a request whose completion handler copies the returned page into the same
 * properties. Both paths set the performance text from devmode and post the firmware version to
 * the main window through the UI dispatcher.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Zebra.Printing.Communication;
using ZXPToolbox.Helper;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Dashboard view model. This class handles the following functionalities
    ///     1. Get printer information from the printer.
    ///     2. Get sensor information from the printer.
    ///     3. Get laminator information from the printer.
    ///     4. Get media information from the printer.
    ///     5. Get Wireless information from the printer.
    ///     6. Calls the communication layer.
    /// </summary>
    public class viewModel_Dashboard : viewModel_Page
    {
        #region Private Members

        /// <summary>
        /// These fields are filled by ref from the communication calls. GetDashboardInformation
        /// writes them directly, bypassing the setters below, so it raises the change notifications
        /// itself.
        /// </summary>
        public Dashboard_PrinterInformation _PrinterInformation;
        private Dashboard_SensorInformation  _SensorInformation;
        private Dashboard_LaminatorPageInformation _LaminatorInformation;
        private Dashboard_Mediaformation _MediaInformation;
        private Dashboard_WirelessNetWorkInformation _NetworkInformation;

        #endregion

        #region Constructor

        public viewModel_Dashboard()
        {
        }

        /// <summary>
        /// Refresh the dashboard
        /// </summary>
        public void RefreshDashboard()
        {
            // The first read runs before the loop starts, so the page has data without waiting the
            // loop's one-second sleep.
            GetDashboardInformation();
            WirelessAvailable = m_Caps.WirelessAvailable;
            // Only one refresh thread is started. While one is running, a repeat call just rereads
            // once on the caller's thread.
            if (RefreshThread == null)
            {
                RefreshThread = new Thread(RefreshThreadFn);
                // The flag is cleared before Start, so a true value left by an earlier stop
                // doesn't end the new loop at once.
                ExitThread = false;
                RefreshThread.Start();
            }

        }
        #endregion

        #region Public Properties

        public Dashboard_PrinterInformation PrinterInformation
        {
            get { return _PrinterInformation; }
            set
            {
                _PrinterInformation = value;
                OnPropertyChanged("PrinterInformation");
            }
        }

        public Dashboard_SensorInformation SensorInformation
        {
            get { return _SensorInformation; }
            set
            {
                _SensorInformation = value;
                OnPropertyChanged("SensorInformation");
            }
        }

        public Dashboard_LaminatorPageInformation LaminatorInformation
        {
            get { return _LaminatorInformation; }
            set
            {
                _LaminatorInformation = value;
                OnPropertyChanged("LaminatorInformation");
            }
        }

        public Dashboard_Mediaformation MediaInformation
        {
            get { return _MediaInformation; }
            set
            {
                _MediaInformation = value;
                OnPropertyChanged("MediaInformation");
            }
        }

        public Dashboard_WirelessNetWorkInformation NetworkInformation
        {
            get { return _NetworkInformation; }
            set
            {
                _NetworkInformation = value;
                OnPropertyChanged("NetworkInformation");
            }
        }

        /// <summary>
        /// Copied from m_Caps on each RefreshDashboard call.
        /// </summary>
        public bool WirelessAvailable = false;
        #endregion
        #region Thread Functions

        /// <summary>
        /// Set true by the completion handler. No code in this class sets it false.
        /// </summary>
        public bool DashboardCompleted = true;

        /// <summary>
        /// Apply the dashboard information returned by a completed request
        /// </summary>
        /// <param name="Parameter"></param>
        public void GetDashboardInformation_Completed(ref CommRequest Parameter)
        {
            // requestData must hold a DashboardPage. Any other type throws here, and this method
            // has no catch.
            DashboardPage results = (DashboardPage)(Parameter.requestData);
            
            this.PrinterInformation = results.PrinterInformation;
            // The laminator flag comes from m_Caps rather than from the reply. It is stamped on
            // the laminator and media objects before they are assigned.
            results.LaminatorInformation.LaminatorPresent = m_Caps.laminatorPresent;
            this.SensorInformation = results.SensorInformation;
            results.MediaInformation.LaminatorPresent = m_Caps.laminatorPresent;
            this.MediaInformation = results.MediaInformation;
            this.NetworkInformation = results.NetworkInformation;
            this.LaminatorInformation = results.LaminatorInformation;
            // Written onto the object already assigned, replacing whatever the reply carried.
            if (devmode.bestPrintQuality == true)
                _PrinterInformation.PerformanceOption = "Fine";
            else
                _PrinterInformation.PerformanceOption = "Standard";
            // Update_App reads PrinterInformation when the dispatcher runs it, so it shows the
            // value current at that time.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(Update_App),null);
            DashboardCompleted = true;
        }

        public void GetDashboardInformation()
        {            
            CommError commerror = new CommError();
            try
            {
                // All reads are skipped once a stop is requested or when there is no communication
                // object. The five calls share one CommError, which this method never inspects.
                if (ExitThread == false && ((App)System.Windows.Application.Current).Communication != null)
                {
                    ((App)System.Windows.Application.Current).Communication.GetDashboardPrinterInformation(ref _PrinterInformation,ref commerror);

                    ((App)System.Windows.Application.Current).Communication.GetDashboard_SensorInformation(ref _SensorInformation,ref commerror);

                    ((App)System.Windows.Application.Current).Communication.GetDashboard_MediaInformation(ref _MediaInformation, ref commerror);

                    ((App)System.Windows.Application.Current).Communication.GetDashboard_WirelessNetworkInformation(ref _NetworkInformation, ref commerror);

                    ((App)System.Windows.Application.Current).Communication.GetLaminatorInformation(ref _LaminatorInformation, ref commerror);
                    _LaminatorInformation.LaminatorPresent = m_Caps.laminatorPresent;
                    _MediaInformation.LaminatorPresent = m_Caps.laminatorPresent;
                    ZMMediaInfo cards= new ZMMediaInfo();
                    cards = ((App)System.Windows.Application.Current).Communication.GetCardDetails();
                    // The description is picked by position using devmode.cardType. With three
                    // cards and cardType 3, ElementAt throws. The empty catch then swallows it,
                    // skipping the performance text, the UI update and the notifications.
                    if (cards.cards != null)
                            _PrinterInformation.CardType = cards.cards.ElementAt((int)devmode.cardType).description;
                    if (devmode.bestPrintQuality == true)
                        _PrinterInformation.PerformanceOption = "Fine";
                    else
                        _PrinterInformation.PerformanceOption = "Standard";
                    // BeginInvoke queues the update and returns, so the background thread never
                    // waits on the UI thread.
                    Dispatcher dp=System.Windows.Application.Current.Dispatcher;
                    dp.BeginInvoke(new Action(Update_App),null);
                    // Raised together after all five fields were replaced by ref, because the
                    // property setters were not used.
                    OnPropertyChanged("PrinterInformation");
                    OnPropertyChanged("SensorInformation");
                    OnPropertyChanged("NetworkInformation");
                    OnPropertyChanged("LaminatorInformation");
                    OnPropertyChanged("MediaInformation");
                }
            }
            catch (Exception)
            {
                
            }
        }

       

        public ICommand cmdDashboardRefresh
        {
            get
            {
                // Each read of the property builds a new PageCommand bound to Refresh.
                return new PageCommand(Refresh);
            }
        }

        public void Refresh(object parameter)
        {
            // The completion handler applies the read and sets DashboardCompleted, which ends the
            // page's spinner.
            CommRequest request = new CommRequest();
            request.requestType = CommRequestType.GetDashboardInformation;
            request.callBackFunction = GetDashboardInformation_Completed;
            App.SendRequest(request);
            while (ExitThread)
            {
                Thread.Sleep(1000);
                GetDashboardInformation();                
            }
                
        }

        /// <summary>
        /// Polled by RefreshThreadFn before each read, so the loop stops within about one sleep
        /// period after the flag becomes true.
        /// </summary>
        public bool ExitThread;
        public Thread RefreshThread;

        public void RefreshThreadFn()
        {
            while (ExitThread == false)
            {
                Thread.Sleep(1000);
                GetDashboardInformation();
            }
            // Clearing the reference on exit lets a later RefreshDashboard start a new thread.
            RefreshThread = null;

        }
        #endregion

        public void SavePrinterSettings()
        {
            DevModeParser devmodeparser = new DevModeParser();
            // With ALLUSERSPROFILE as C:\ProgramData and printer P1, the path becomes
            // C:\ProgramData\ZXP Series 9\Config\P1.xml.
            String dirName = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\Config\\";
            dirName += ((App)System.Windows.Application.Current).SelectedPrinterName + ".xml";
            devmodeparser.SaveDevmodeXML(dirName, ref devmode);
            
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher. It casts the application's main window to
        /// MainWindow, which throws if the window is of another type.
        /// </summary>
        void Update_App()
        {
           ((MainWindow)Application.Current.MainWindow).FWVersion = PrinterInformation.FWVersion;
          
        }
     
    }
}
