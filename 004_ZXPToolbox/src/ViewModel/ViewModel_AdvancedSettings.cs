/*
 * Backs the advanced-settings page. It exposes the power, mechanical and laminator adjustment
 * objects for binding, and each bound command forwards them to the App's shared Communication
 * object, then reports the outcome in a message box. Fill_AdvancedSettings loads all three
 * adjustment sets from the printer; most laminator handlers read or write fields of
 * _LaminatorAdjustments, which stays null until that method assigns it. A second group of commands
 * drives a request/response exchange through native calls: a request XML is saved for the selected
 * ConfigurationRequest, a response XML is loaded and sent back, and for some requests a new value
 * is then written. SelectedRequest and EnableNewValue carry state between those three steps.
 */
using System;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.IO;
using ZXPToolbox.Helper;
using Zebra.Printing.Communication;
using System.Windows;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Derives from viewModel_Page, whose OnPropertyChanged, DialogTitle, GetOpenFileName,
    /// SaveFileName, strConfigpath and m_Caps members are used throughout.
    /// </summary>
    public class ViewModel_AdvancedSettings : viewModel_Page
    {
        #region Variable Member

        /// <summary>
        /// Backing fields for the three adjustment sets. Fill_AdvancedSettings replaces them with
        /// fresh objects read from the printer. The laminator set is also passed by ref to the
        /// communication layer, so the callee may update or replace the field itself.
        /// </summary>
        private AdvancedSettings_PowerAdjustments _PowerAdjustments;
        private AdvancedSettings_MechanicalAdjustments _MechanicalAdjustments;
        private AdvancedSettings_LaminatorAdjustments _LaminatorAdjustments;
        /// <summary>
        /// Mirrors the capability flag copied in Fill_AdvancedSettings, which writes the field
        /// directly and so raises the notification by hand.
        /// </summary>
        private bool _LaminatorPresent = false;
        /// <summary>
        /// Public gates for the send handlers: PowerAdjustment gates the power apply, MechanicalAdj
        /// gates the mechanical apply, and LaminatorAdj gates the roller-temperature, speed and
        /// margin sends. While a flag is false its handler does nothing at all, with no message.
        /// This class never sets them.
        /// </summary>
        public bool PowerAdjustment = false;
        public bool MechanicalAdj = false;
        public bool LaminatorAdj = false;
        /// <summary>
        /// Speed offset as the view edits it. Before sending, it is cast to int into
        /// LaminatorSpeedOffset.val, which truncates toward zero: 2.7 becomes 2 and -2.7 becomes
        /// -2.
        /// </summary>
        private double _LaminatorSpeedOffset = 0;
        #endregion
        #region WRAPPER FOR DLL (PINVOKE)

        /// <summary>
        /// Native entry points. Each returns an int, and the handlers that check the result treat 1
        /// as success. String arguments are marshalled as UTF-16 wide strings. ZMWSendResponse
        /// receives the response XML text itself, not a path.
        /// </summary>
        [DllImport("ZXPS9Secure.dll", EntryPoint = "ZMWSendResponse")]
        public static extern int ZMWSendResponse([MarshalAs(UnmanagedType.LPWStr)] string szPrinterName, [MarshalAs(UnmanagedType.LPWStr)] string szXML, int dwLevel);

        [DllImport("ZXPS9Secure.dll", EntryPoint = "KeepPrinterHandleOpen")]
        public static extern int KeepPrinterHandleOpen([MarshalAs(UnmanagedType.LPWStr)] string wszPrintername);

        [DllImport("ZXPS9Secure.dll", EntryPoint = "KeepPrinterHandleClose")]
        public static extern int KeepPrinterHandleClose([MarshalAs(UnmanagedType.LPWStr)] string wszPrintername);

        /// <summary>
        /// Receives a field index chosen by btnSetNewValue_Click, plus the new value as text.
        /// </summary>
        [DllImport("ZXPS9Secure.dll", EntryPoint = "ZMWSetPrinterID")]
        public static extern int ZMWSetPrinterID([MarshalAs(UnmanagedType.LPWStr)] string szPrinterName, int nField, [MarshalAs(UnmanagedType.LPWStr)] string szValue);

        /// <summary>
        /// The second argument is SelectedRequest passed straight through, so reordering
        /// _ConfigurationRequest changes which action is requested. On success,
        /// btnSendRequest_Click picks up the output from temp.bin under ALLUSERSPROFILE.
        /// </summary>
        [DllImport("ZXPS9Secure.dll", EntryPoint = "GetCustomerSupportXML")]
        public static extern int GetCustomerSupportXML([MarshalAs(UnmanagedType.LPWStr)] string szPrintername, int secureAction);

        #endregion
        public AdvancedSettings_PowerAdjustments PowerAdjustments
        {
            get { return _PowerAdjustments; }
            set
            {
                _PowerAdjustments = value;
                OnPropertyChanged("PowerAdjustments");
            }
        }

        /// <summary>
        /// Each read builds a new PageCommand around the handler. The handlers receive the command
        /// parameter but never use it.
        /// </summary>
        public ICommand cmdPowerAdjApply { get { return new PageCommand(PowerAdjustmentsApply_Click); } }

        public bool LaminatorPresent
        {
            get { return _LaminatorPresent; }
            set
            {
                _LaminatorPresent = value;
                OnPropertyChanged("LaminatorPresent");
            }
        }

        /// <summary>
        /// Sends PowerAdjustments only when PowerAdjustment is true. Success is judged by
        /// Comm_Error.description being empty after the call, not by a return value. An exception
        /// from the call is shown as its own message.
        /// </summary>
        private void PowerAdjustmentsApply_Click(object Parameter)
        {
            if (PowerAdjustment == true)
            {
                CommError Comm_Error = new CommError();
                try
                {

                    ((App)System.Windows.Application.Current).Communication.SetPowerAdjustments(PowerAdjustments, ref Comm_Error);
                    if (Comm_Error.description.Length == 0)
                    {
                        MessageBox.Show("Power adjustments have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("Failed to save power adjustments", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }

            }

        }
        public AdvancedSettings_MechanicalAdjustments MechanicalAdjustments
        {
            get { return _MechanicalAdjustments; }
            set
            {
                _MechanicalAdjustments = value;
                OnPropertyChanged("MechanicalAdjustments");
            }
        }
        public ICommand cmdRestoreNVM { get { return new PageCommand(RestoreNVM_Click); } }
        /// <summary>
        /// Lets the user pick an XML backup, starting in strConfigpath. The file is opened, read to
        /// the end with the text discarded, and closed. Only after that is SetNVMXML called with
        /// the path, not the contents. Its boolean result chooses the message, and a power cycle is
        /// requested on success.
        /// </summary>
        public void RestoreNVM_Click(object parameter)
        {
            DialogTitle = "Select a NVM backup file";
            string strFilter = "NVM files (*.xml)|*.xml";
            string filename = GetOpenFileName(DialogTitle, strFilter, strConfigpath);
            // Only a non-empty file name proceeds; with an empty one the handler does nothing.
            if (filename.Length > 0)
            {
                CommError Comm_Error = new CommError();

                StreamReader Reader = new StreamReader(filename);
                try
                {
                    Reader.ReadToEnd();
                    Reader.Close();
                    if (((App)System.Windows.Application.Current).Communication.SetNVMXML(filename, ref Comm_Error))
                        MessageBox.Show("NVM backup file has been restored successfully. Please power cycle the printer.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    else
                        MessageBox.Show("Failed to restore NVM backup file.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
                catch (Exception)
                {
                    MessageBox.Show("Failed to restore NVM backup file.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }

        }
       public ICommand cmdPowerRestoreDefaults { get { return new PageCommand(PowerRestoreDefaults_Click); } }
        /// <summary>
        /// Restores factory defaults through the communication layer. On success it re-reads the
        /// printer config and then refills the page, so the bindings pick up the restored
        /// adjustment objects. Comm_Error is created here but is not passed to any call.
        /// </summary>
        public void PowerRestoreDefaults_Click(object Parameter)
        {
            CommError Comm_Error = new CommError();
            Comm_Error.description = "";
            try
            {

                // Builds a per-printer path under ALLUSERSPROFILE ending in the selected printer
                // name plus _config.xml. For example, a printer named P1 gives
                // ...\Config\P1_config.xml.
                string filename = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\Config\\" + ((App)System.Windows.Application.Current).SelectedPrinterName + "_config.xml";
                if (((App)System.Windows.Application.Current).Communication.RestoreFactoryDefault(filename) == true)
                {
                    ((App)System.Windows.Application.Current).Communication.ReadPrinterConfig();
                    Fill_AdvancedSettings();
                    MessageBox.Show("Factory settings have been restored successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to restore factory settings.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }


            }
            catch (Exception)
            {
                MessageBox.Show("Failed to save factory settings.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }
        public ICommand cmdMechAdjApply { get { return new PageCommand(MechanicalAdjustmentsApply_Click); } }
        /// <summary>
        /// Unlike the power handler, this one uses the boolean result of SetMechanicalAdjustments.
        /// On failure it shows Comm_Error.description itself as the message text.
        /// </summary>
        private void MechanicalAdjustmentsApply_Click(object Parameter)
        {
            if (MechanicalAdj == true)
            {
                CommError Comm_Error = new CommError();
                try
                {

                    if (((App)System.Windows.Application.Current).Communication.SetMechanicalAdjustments(MechanicalAdjustments, ref Comm_Error) == true)
                    {
                        MessageBox.Show("Mechanical adjustments settings have been saved successfully.", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(Comm_Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }

            }
        }
        public AdvancedSettings_LaminatorAdjustments LaminatorAdjustments
        {
            get { return _LaminatorAdjustments; }
            set
            {
                _LaminatorAdjustments = value;
                OnPropertyChanged("LaminatorAdjustments");
            }
        }
        public ICommand cmdRollerTempSend { get { return new PageCommand(RollerTemprature_Click); } }
        /// <summary>
        /// Sends the whole _LaminatorAdjustments object by ref with the roller-temperature request
        /// type. The speed and margin handlers send the same object and differ only in
        /// CommRequestType. Success again means an empty Comm_Error.description. No PropertyChanged
        /// is raised, even if the callee replaced the object.
        /// </summary>
        private void RollerTemprature_Click(object Parameter)
        {
            if (LaminatorAdj == true)
            {
                CommError Comm_Error = new CommError();
                try
                {
                    ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments, CommRequestType.MP422_SET_ROLLER_TEMP_ADJUSMENTS, ref Comm_Error);
                    if (Comm_Error.description.Length == 0)
                    {
                        MessageBox.Show("Roller temperature adjustments have been sent successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("Failed to send roller temperature adjustments.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }
        public ICommand cmdLamSpeedSend { get { return new PageCommand(LaminatorSpeedSend_Click); } }
        /// <summary>
        /// Sends the laminator adjustments with the speed request type, gated by LaminatorAdj.
        /// </summary>
        private void LaminatorSpeedSend_Click(object Parameter)
        {
            if (LaminatorAdj == true)
            {
                CommError Comm_Error = new CommError();
                try
                {
                    // The view edits _LaminatorSpeedOffset, not LaminatorSpeedOffset.val. Without
                    // this copy, the .val left from the last read would be sent instead of the
                    // edited value.
                    LaminatorAdjustments.LaminatorSpeedOffset.val = (int)_LaminatorSpeedOffset;
                    ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments, CommRequestType.MP422_SET_LAMINATOR_SPEED_ADJUSTMENTS, ref Comm_Error);
                    if (Comm_Error.description.Length == 0)
                    {
                        MessageBox.Show("Speed adjustment has been sent successfully.", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show(Comm_Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }
        public ICommand cmdSaveAndSend { get { return new PageCommand(SaveAndSend_Click); } }
        /// <summary>
        /// Sends the laminator object with the margin and patch placement request type. The three
        /// margins and the patch adjustment are edited directly on the bound object, so no copy
        /// step is needed first.
        /// </summary>
        private void SaveAndSend_Click(object Parameter)
        {
            if (LaminatorAdj == true)
            {
                CommError Comm_Error = new CommError();
                try
                {
                    ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments, CommRequestType.MP422_SET_MARGIN_PATCH_PLACEMENT, ref Comm_Error);
                    if (Comm_Error.description.Length == 0)
                    {
                        MessageBox.Show("Margins and patch placement values have been sent successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("Failed to send margins and patch placement.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }
        public ICommand cmdLamRestoreFactoryDefaults { get { return new PageCommand(LaminatorRestoreFactoryDefaults_Click); } }
        /// <summary>
        /// Zeroes all seven laminator values locally and refreshes the bindings. It then sends the
        /// object three times, once per request type (speed, margins and patch, roller
        /// temperature), so each group on the printer receives the zeros. Unlike the other send
        /// handlers it is not gated by LaminatorAdj, and it shows no message.
        /// </summary>
        public void LaminatorRestoreFactoryDefaults_Click(object Parameter)
        {
            CommError Comm_Error = new CommError();
            _LaminatorAdjustments.BottomLeadingEdgeMargin.val = 0;
            _LaminatorAdjustments.BottomRollerTempOffset.val = 0;
            _LaminatorAdjustments.LaminatorSpeedOffset.val = 0;
            _LaminatorAdjustments.PatchPlacementAdjust.val = 0;
            _LaminatorAdjustments.TopLeadingEdgeMargin.val = 0;
            _LaminatorAdjustments.TopRollerTempOffset.val = 0;
            _LaminatorAdjustments.TrailingEdgeMargin.val = 0;
            OnPropertyChanged("LaminatorAdjustments");

            // Also zeroes the bound double so the view's speed offset agrees with the zeroed .val.
            _LaminatorSpeedOffset = 0;
            OnPropertyChanged("LaminatorSpeedOffset");

            ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments,CommRequestType.MP422_SET_LAMINATOR_SPEED_ADJUSTMENTS,ref Comm_Error);
            ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments,CommRequestType.MP422_SET_MARGIN_PATCH_PLACEMENT,ref Comm_Error);
            ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments,CommRequestType.MP422_SET_ROLLER_TEMP_ADJUSMENTS,ref Comm_Error);
        }
        public ICommand cmdLamRead { get { return new PageCommand(LaminatorRead_Click); } }
        /// <summary>
        /// Asks the communication layer to read the laminator settings. On success it opens a modal
        /// DiagnosticPage with a read command of type LAMINATOR_SETTINGS_CONFIG for the selected
        /// printer. After that dialog closes, it re-reads the config, pulls the laminator
        /// adjustments into _LaminatorAdjustments by ref, and copies the speed offset back into the
        /// double the view edits.
        /// </summary>
        public void LaminatorRead_Click(object Parameter)
        {
            CommError Comm_Error = new CommError();
            try
            {


                if (((App)System.Windows.Application.Current).Communication.ReadLaminatorSettings(ref Comm_Error) == true)
                {
                    DiagnoticsData readData = new DiagnoticsData();
                    readData.Command = "read";
                    readData.Printername = ((App)System.Windows.Application.Current).SelectedPrinterName;
                    readData.Type = DiagnosticType.LAMINATOR_SETTINGS_CONFIG;
                    DiagnosticPage diagnosticwindow = new DiagnosticPage(readData);
                    // ShowDialog blocks, so the config re-read below runs only after the dialog is
                    // closed.
                    diagnosticwindow.ShowDialog();
                    ((App)System.Windows.Application.Current).Communication.ReadPrinterConfig();
                    ((App)System.Windows.Application.Current).Communication.AdvancedSettings_GetLaminatorAdjustments(ref _LaminatorAdjustments, ref Comm_Error);
                    _LaminatorSpeedOffset = _LaminatorAdjustments.LaminatorSpeedOffset.val;
                    OnPropertyChanged("LaminatorSpeedOffset");
                }
                else
                {
                    MessageBox.Show("Failed to read laminator values.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
                

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            // Raised on every path, including failure and exceptions, so the view rebinds to
            // whatever object _LaminatorAdjustments now holds.
            OnPropertyChanged("LaminatorAdjustments");
 
        }
        public ICommand cmdSaveSettings { get { return new PageCommand(LaminatorSaveSettings_Click); } }
        /// <summary>
        /// Saves with the MP422_SET_SAVE_SETTINGS request type, after the same speed-offset copy as
        /// LaminatorSpeedSend_Click. It is not gated by LaminatorAdj, and it judges success by an
        /// empty description.
        /// </summary>
        public void LaminatorSaveSettings_Click(object Parameter)
        {
            CommError Comm_Error = new CommError();
            try
            {
                LaminatorAdjustments.LaminatorSpeedOffset.val = (int)_LaminatorSpeedOffset;
                ((App)System.Windows.Application.Current).Communication.SetLaminatorAdjustments(ref _LaminatorAdjustments, CommRequestType.MP422_SET_SAVE_SETTINGS, ref Comm_Error);
                if (Comm_Error.description.Length == 0)
                {
                    MessageBox.Show("Laminator values have been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to save laminator values.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Labels for the Command list; SelectedCommand holds the chosen index.
        /// </summary>
        private string[] _Command = new string[] { "ribbon damping", "tricolor", "mag position" };
        /// <summary>
        /// The zero-based position of each label is the action number sent to
        /// GetCustomerSupportXML. For example, 3 is reset physical address, 4 is reset oem, 5 is
        /// reset printer serial number, 12 is reset media auth cfg, and 13 is reset laminator
        /// serial number.
        /// </summary>
        private string[] _ConfigurationRequest = new string[] { 

                            "cancel printer passkey",
                            "set single sided", 
                            "set double sided",
                            "reset physical address", 
                            "reset oem", 
                            "reset printer serial number", 
                            "clear card cleaning log", 
                            "clear service log", 
                            "reset card count", 
                            "reset impression count", 
                            "clear error log", 
                            "reset system defaults",
                            "reset media auth cfg", 
                            "reset laminator serial number",
                            "reset cards laminated",
                            "lock printer",
                            "unlock printer",
                            "clear i2c error stats"};
        /// <summary>
        /// Starts with all three adjustment objects null until Fill_AdvancedSettings runs.
        /// </summary>
        public ViewModel_AdvancedSettings()
        {
        }
        /// <summary>
        /// Setting this changes only the double. The value reaches the laminator object only when a
        /// speed send or a save copies it over.
        /// </summary>
        public double LaminatorSpeedOffset
        {
            set
            {
                _LaminatorSpeedOffset = value;
                OnPropertyChanged("LaminatorSpeedOffset");
            }
            get
            {
                return _LaminatorSpeedOffset;
            }
        }
        /// <summary>
        /// Copies the laminator capability flag, then fills three fresh adjustment objects through
        /// the communication getters, sharing one Comm_Error. Each result is assigned to its
        /// backing field with a notification. It also clears EnableNewValue, so refreshing the page
        /// closes any pending new-value step.
        /// </summary>
        public void Fill_AdvancedSettings()
        {
            _LaminatorPresent = viewModel_Page.m_Caps.laminatorPresent;
            OnPropertyChanged("LaminatorPresent");
            // The getters take their targets by ref, so the holder's members must be fields; fresh
            // objects are assigned first for the getters to fill.
            AdvancedSettingsPage AdvSettings = new AdvancedSettingsPage();
            AdvSettings.LaminatorAdjustments = new AdvancedSettings_LaminatorAdjustments();
            AdvSettings.MechanicalAdjustments = new AdvancedSettings_MechanicalAdjustments();
            AdvSettings.PowerAdjustments = new AdvancedSettings_PowerAdjustments();
            CommError Comm_Error = new CommError();
            ((App)System.Windows.Application.Current).Communication.AdvancedSettings_GetPowerAdjustments(ref AdvSettings.PowerAdjustments, ref Comm_Error);
            ((App)System.Windows.Application.Current).Communication.AdvancedSettings_GetMechanicalAdjustments(ref AdvSettings.MechanicalAdjustments, ref Comm_Error);
            ((App)System.Windows.Application.Current).Communication.AdvancedSettings_GetLaminatorAdjustments(ref AdvSettings.LaminatorAdjustments, ref Comm_Error);

            _LaminatorAdjustments = AdvSettings.LaminatorAdjustments;
            OnPropertyChanged("LaminatorAdjustments");
            _PowerAdjustments = AdvSettings.PowerAdjustments;
            OnPropertyChanged("PowerAdjustments");
            _MechanicalAdjustments = AdvSettings.MechanicalAdjustments;
            OnPropertyChanged("MechanicalAdjustments");
            _EnableNewValue = false;
            OnPropertyChanged("EnableNewValue");
            // Without a laminator, the speed-offset double keeps its previous value.
            if (_LaminatorPresent == true)
            {
                _LaminatorSpeedOffset = LaminatorAdjustments.LaminatorSpeedOffset.val;
                OnPropertyChanged("LaminatorSpeedOffset");
            }
                
        }
        
        private void GetAdvancedSettings_Completed(ref CommRequest Request)
        {
        }

        public string[] Command { get { return _Command; } }

        private int _SelectedCommand = 0;
        public int SelectedCommand
        {
            get { return _SelectedCommand; }
            set
            {
                _SelectedCommand = value;
                OnPropertyChanged("SelectedCommand");
            }
        }


        public string[] ConfigurationRequest { get { return _ConfigurationRequest; } }

        private int _SelectedRequest = 0;
        public int SelectedRequest
        {
            get { return _SelectedRequest; }
            set
            {
                _SelectedRequest = value;
                OnPropertyChanged("SelectedRequest");
            }
        }
        /// <summary>
        /// Set to true only after a response is sent while request 3, 4, 5, 12 or 13 is selected.
        /// It is cleared by btnSetNewValue_Click and by Fill_AdvancedSettings.
        /// </summary>
        private bool _EnableNewValue = false;
        public bool EnableNewValue
        {
            get { return _EnableNewValue; }
            set
            {
                _EnableNewValue = value;
                OnPropertyChanged("EnableNewValue");
            }
        }

        /// <summary>
        /// Null at first. After every send attempt it is reset to an empty string, not to null.
        /// </summary>
        private string _NewActionValue = null;
        public string NewActionValue
        {
            get { return _NewActionValue; }
            set
            {
                _NewActionValue = value;
                OnPropertyChanged("NewActionValue");
            }
        }

        /// <summary>
        /// The request/response flow runs in this order: send request, load response, then set new
        /// value when it is enabled.
        /// </summary>
        public ICommand cmdSetNewValue { get { return new PageCommand(btnSetNewValue_Click); } }
        public ICommand cmdSendRequest { get { return new PageCommand(btnSendRequest_Click); } }
        public ICommand cmdLoadResponse { get { return new PageCommand(btnLoadResponse_Click); } }


        /// <summary>
        /// Reads the chosen file's full text and passes it to ZMWSendResponse for the selected
        /// printer with level 1; a return of 1 counts as success. An empty file name does nothing.
        /// Failure is reported with an Information icon, like success.
        /// </summary>
        private void btnLoadResponse_Click(object Parameter)
        {
            DialogTitle = "Select a response xml file";
            string filter = "Response xml files (*.xml)|*.xml|All files (*.*)|*.*";
            string filename = GetOpenFileName(DialogTitle, filter, "");

            if (filename.Length > 0)
            {
                StreamReader Reader = new StreamReader(filename);
                string data = Reader.ReadToEnd();

                if (ZMWSendResponse(((App)System.Windows.Application.Current).SelectedPrinterName, data, 1) == 1)
                {
                    MessageBox.Show("Response xml has been sent to printer successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    //Enable new value
                    if (_SelectedRequest == 4 || _SelectedRequest == 3 || _SelectedRequest == 5 || _SelectedRequest == 13 || _SelectedRequest == 12)
                    {
                        _EnableNewValue = true;
                        OnPropertyChanged("EnableNewValue");
                    }

                }
                else
                {
                    MessageBox.Show("Failed to send response xml to printer.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }

            }
        }

        /// <summary>
        /// Maps SelectedRequest to the field index for ZMWSetPrinterID: 3 to 2, 4 to 4, 5 to 1, 12
        /// to 6, 13 to 5. Any other request leaves index 0. For 5 and 13, the typed text is
        /// converted with StringToPrinterID, and the resulting unsigned number replaces it in
        /// decimal, so the library receives digits.
        /// </summary>
        private void btnSetNewValue_Click(object Parameter)
        {
            int index = 0;

            switch (_SelectedRequest)
            {

                case 3:
                    index = 2;
                    break;
                case 4:
                    index = 4;
                    break;
                case 5:
                    // Only null is rejected here. An empty string passes and is handed to
                    // StringToPrinterID.
                    if (_NewActionValue != null)
                    {
                        uint id = ((App)System.Windows.Application.Current).Communication.StringToPrinterID(_NewActionValue);
                        _NewActionValue = id.ToString();
                        index = 1;
                    }
                    else
                    {
                        MessageBox.Show("The new value field is empty", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    break;

                case 12:
                    index = 6;
                    break;
                case 13:
                    if (_NewActionValue != null)
                    {
                        uint id = ((App)System.Windows.Application.Current).Communication.StringToPrinterID(_NewActionValue);
                        _NewActionValue = id.ToString();
                        index = 5;
                    }
                    else
                    {
                        MessageBox.Show("The new value field is empty", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    break;
            }
            try
            {
                // This is the only null guard for requests 3, 4 and 12, and for any other index,
                // since those cases have no check of their own.
                if (_NewActionValue == null)
                {
                    MessageBox.Show("The new value field is empty", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                if (ZMWSetPrinterID(((App)System.Windows.Application.Current).SelectedPrinterName, index, _NewActionValue) == 1)
                {
                    MessageBox.Show("New value has been sent to printer successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to send new value to printer", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
                // Runs after both success and failure. The input is disabled and emptied, so
                // another attempt needs a new response load.
                _EnableNewValue = false;
                _NewActionValue = "";
                OnPropertyChanged("NewActionValue");
                OnPropertyChanged("EnableNewValue");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
            }


        }

        /// <summary>
        /// Asks the library for the request XML of the selected index. When it returns 1, the user
        /// picks a save path and the output is moved there. Any other result ends without a
        /// message.
        /// </summary>
        private void btnSendRequest_Click(object Parameter)
        {
            int result = GetCustomerSupportXML(((App)System.Windows.Application.Current).SelectedPrinterName, _SelectedRequest);
            if (result == 1)
            {
                DialogTitle = "Enter a filename to save request";
                string filter = "Request files (*.xml)|*.xml|All files (*.*)|*.*";
                // Only a non-empty name is saved; otherwise temp.bin is left where it is.
                string filename = SaveFileName(DialogTitle, filter, "");
                if (filename.Length > 0)
                {
                    string src = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\temp.bin";

                    try
                    {
                        // The copy overwrites an existing target. Deleting after copying means a
                        // failed copy leaves the source in place. A failure in either step shows
                        // the same message.
                        File.Copy(src, filename, true);
                        File.Delete(src);
                        MessageBox.Show("Request xml has been saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Failed to save request xml.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }
                }

            }
        }



    }

}
