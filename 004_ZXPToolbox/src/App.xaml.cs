using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Zebra.Printing.Communication;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged, Microsoft.Shell.ISingleInstanceApp
    {
        #region Member Variables
        // System Variables
	    private string _SelectedPrinterName;
        private string _SelectedIPAddress;
        private string _SelectedSerialNumber;
        private bool _Standalone;   // was a command line paramater used to set the printer info
        private bool _AdminUser;
        private bool _PasskeyEnabled;
        public string Passkey; //this must be public b/c it is accessed from the programming page
        public int _UpdateProgress;
        /// <summary>
        /// Static and shared by every page through the Communication property. Main creates it
        /// before any window exists.
        /// </summary>
        public static PrinterCommunicator _Communication;
        /// <summary>
        /// Request thread of the open printer, created by MainWindow.OpenPrinter.
        /// </summary>
        public static PrinterCommunicationWorker Worker;
        public bool _DomainUser;
		public string _Currentpage;

        #endregion
        /// <summary>
        /// SingleInstance checks this name, so every build must use the same string for a second
        /// launch to be detected.
        /// </summary>
        const string Unique = "Global\\ZXP9 Toolbox Event"; 

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion        

        #region Startup and Clean up
        public App()
        {
            // The InitializeComponent() call is required to initialize
            // the application resources. Visual Studio maintains the file Application.g.cs
            // as you add XAML resources via the designer.
            this.InitializeComponent();

            // In a WPF application, you must call your application window from
            // inside the Startup event handler, not in the constructor!
        }

        [STAThread]
        public static void Main()
        {
            // Only the first instance runs. A later launch returns from Main here without showing
            // a window.
            if (Microsoft.Shell.SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                App app = new App();

                // start comm
                _Communication = new PrinterCommunicator();

                // Element 0 is the program path. The arguments after it are expected as printer
                // name, serial number and IP address. All three must be present once any argument
                // is given.
                string[] cmdLine = Environment.GetCommandLineArgs();
                if (cmdLine.Count() > 1) // was there a command line?
                {
                    // yes command line, set main() in properties page
                    app._SelectedPrinterName = cmdLine[1];
                    app._SelectedSerialNumber = cmdLine[2];
                    app._SelectedIPAddress = cmdLine[3];

                    // A literal "null" or empty IP means the printer is reached by serial number.
                    // The IP is stored as "" so pages can test its Length.
                    if (app._SelectedIPAddress.CompareTo("null") == 0 || app._SelectedIPAddress.Length == 0)
                    {
                        app._SelectedIPAddress = "";
                        _Communication.strPrintername = app._SelectedSerialNumber;
                    }
                    else
                        _Communication.strPrintername = app._SelectedIPAddress;


                    // This reads back the _SelectedPrinterName value set just above.
                    _Communication.strPrinterDrivername = app.SelectedPrinterName;  // used by toolbox.reset()
                    app._Standalone = false;
                    app.InitializeComponent();
                    app.Run();
                }

                // This is reached both after the window closes and when no arguments were given.
                // In that second case the app never runs.
                Microsoft.Shell.SingleInstance<App>.Cleanup();
            }
        }

        private static System.Threading.Mutex hMutex = new System.Threading.Mutex(true, "{8F6F0AC4-B9A1-45fd-A8CF-72F04E6BDE81}");

        /// <summary>
        /// Arguments from a later launch are accepted and ignored, so the running instance keeps
        /// its printer.
        /// </summary>
        public  bool SignalExternalCommandLineArgs(IList<string> args)
        {
            return true;
        }



        #region Properties
        public string CurrentPage
        {
             get { return _Currentpage; }
             set { _Currentpage = value; OnPropertyChanged("CurrentPage"); }
        }

        public bool DomainUser
        {
            get { return _DomainUser; }
        }
        public PrinterCommunicator Communication
        {
            get { return _Communication; }
        }

        /// <summary>
        /// Queues a request on the worker; its completion handler runs on the UI thread, as the
        /// handlers show dialogs and fill bound lists.
        /// </summary>
        public static void SendRequest(CommRequest request)
        {
            // No printer has been opened yet (printer selection): there is no worker to ask.
            if (Worker == null)
                return;
            completionCallBack callBack = request.callBackFunction;
            request.callBackFunction = delegate (ref CommRequest done)
            {
                CommRequest result = done;
                Current.Dispatcher.Invoke(new Action(() => callBack(ref result)));
            };
            // The worker's native calls address the open printer's driver queue.
            if (request.strPrintername == null)
                request.strPrintername = _Communication.strPrinterDrivername;
            Worker.SendRequest(ref request);
        }
        public int UpdateProgress
        {
            get { return _UpdateProgress; }
            set
            {
                // Raises PropertyChanged only when the value actually changes. Standalone,
                // AdminUser and PasskeyEnabled raise it on every set.
                if (value != _UpdateProgress)
                {

                    _UpdateProgress = value;

                    OnPropertyChanged("UpdateProgress");  // alert binded objects
                }
            }
        }
        public string SelectedPrinterName
        {
            get { return _SelectedPrinterName; }
            set
            {
                if (value != _SelectedPrinterName)
                {

                    _SelectedPrinterName = value;

                    OnPropertyChanged("SelectedPrinterName");  // alert binded objects
                }
            }
        }
        public string SelectedIPAddress
        {
            get { return _SelectedIPAddress; }
            set
            {
                if (value != _SelectedIPAddress)
                {
                    _SelectedIPAddress = value;
                    OnPropertyChanged("SelectedIPAddress");  // alert binded objects
                }
            }
        }
        public string SelectedSerialNumber
        {
            get { return _SelectedSerialNumber; }
            set
            {
                if (value != _SelectedSerialNumber)
                {
                    _SelectedSerialNumber = value;
                    OnPropertyChanged("SelectedSerialNumber");  // alert binded objects
                }
            }
        }
        public bool Standalone
        {
            get { return _Standalone; }
            set
            {
                _Standalone = value;
                OnPropertyChanged("Standalone");  // alert binded objects
            }
        }
        public bool AdminUser
        {
            get { return _AdminUser; }
            set
            {
                _AdminUser = value;
                OnPropertyChanged("AdminUser");  // alert binded objects
            }
        }
        public bool PasskeyEnabled
        {
            get { return _PasskeyEnabled; }
            set
            {
                _PasskeyEnabled = value;
                OnPropertyChanged("PasskeyEnabled");  // alert binded objects
            }
        }
        #endregion Properties

        protected void OnPropertyChanged(string name)
        {
            // The local copy keeps a handler removed between the null check and the call from
            // causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

  

        #endregion
        #region Event Handlers

        private void Application_Startup(object sender, StartupEventArgs e)
        {
           if (e.Args.Count() > 0)
           {
               // if command line used, use that printer name
               _SelectedPrinterName = e.Args[0];
               _SelectedIPAddress = e.Args[1];
           }
        }


        #endregion
    }
}
