/*
 * Backs a settings page with three groups of controls: a stored password for the tool, per-user
 * access to seven numbered features, and printer security options. The constructor gathers the
 * starting state. It reads the printer's passphrase flag and registry options, asks the
 * communication layer for the security settings, lists local Windows accounts and loads the role
 * file into the collection it shares with MainWindow. Selecting a user, or opening the page,
 * rebuilds the available and restricted feature lists from that user's page flags; the move
 * commands shuffle labels between the lists, and the save command maps the labels back to flags
 * and rewrites the role file. The passphrase, host-auth and data-encryption handlers all go
 * through the one localKeys field, so keys set by one call carry into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Collections;
using System.IO.Ports;
using System.Runtime.InteropServices;
using ZXPToolbox.Helper;
using ZXPToolbox.Properties;
using Zebra.Printing.ZMJXML;
using Zebra.Printing;
using Zebra.Printing.Communication;

namespace ZXPToolbox.ViewModel
{
    public class viewModel_ToolboxSettings : viewModel_Page
    {
        private ToolSettings_PrinterSecurity _PrinterSecurity = new ToolSettings_PrinterSecurity();
        /// <summary>
        /// Shared by the passphrase, host-auth and data-encryption handlers. The passphrase handler
        /// stores the new passphrase in curPassKey after a success, so later key changes reuse it
        /// without it being typed again.
        /// </summary>
        private Zebra.Printing.Communication.PrinterKeys localKeys;
        private ObservableCollection<String> _Users = new ObservableCollection<String>();
        private ToolboxSettings_SecurityOptions _SecurityOptions = new ToolboxSettings_SecurityOptions();
        private ToolboxSettings_ToolboxPassword _ToolboxPassword = new ToolboxSettings_ToolboxPassword();
        private ToolboxSettings_SecurityRole _SecurityRole = new ToolboxSettings_SecurityRole();
        /// <summary>
        /// After the constructor runs, this is the same collection instance MainWindow holds, so
        /// entries added or changed here are seen there too.
        /// </summary>
        public ObservableCollection<_SecurityRoleStruct> SecurityRoles;
        private bool _EnablePassword = false;
        /// <summary>
        /// When true, the passphrase handler also requires the new and confirm passphrases to be at
        /// least 20 characters before it reaches the comparison checks.
        /// </summary>
        public bool ActivePassKey = false;

        /// <summary>
        /// Finds the first role whose UserName equals SecurityRole.User and rebuilds both lists
        /// from its page1 through page7 flags. A true flag puts the label in AvailableFeature and a
        /// false one puts it in RestrictedFeature, so each of the seven labels lands in exactly one
        /// list. If no role matches, the old lists stay as they were. page8 to page15 never appear
        /// in these lists. The labels must match the case strings in SaveSecurityRole_Click
        /// exactly, or saving will ignore them.
        /// </summary>
        private void Fill_AvailAndRestrictedfeatures()
        {
            foreach(_SecurityRoleStruct SecRole in SecurityRoles)
            {
                if (SecRole.UserName.CompareTo(SecurityRole.User) == 0)
                {
                    // New collections replace the old ones rather than being cleared. That is why
                    // SecurityRole is re-announced below, so that bindings pick up the new
                    // instances.
                    _SecurityRole.AvailableFeature = new ObservableCollection<string>();
                    _SecurityRole.RestrictedFeature = new ObservableCollection<string>();
                    if (SecRole.page1)
                    { _SecurityRole.AvailableFeature.Add("Job Log(Printer Configuration)"); }
                    else
                    { _SecurityRole.RestrictedFeature.Add("Job Log(Printer Configuration)"); }
                    if (SecRole.page2)
                    { _SecurityRole.AvailableFeature.Add("Firmware and settings(Printer Configuration)"); }
                    else
                    { _SecurityRole.RestrictedFeature.Add("Firmware and settings(Printer Configuration)"); }
                    if (SecRole.page3)
                    { _SecurityRole.AvailableFeature.Add("Lookup Table(Calibrate)"); }
                    else
                    { _SecurityRole.RestrictedFeature.Add("Lookup Table(Calibrate)"); }
                    if (SecRole.page4)
                    { _SecurityRole.AvailableFeature.Add("Print Head(Calibrate)");}
                    else
                    { _SecurityRole.RestrictedFeature.Add("Print Head(Calibrate)"); }
                    if (SecRole.page5)
                    { _SecurityRole.AvailableFeature.Add("Mag Read(Encoding Settings)");}
                    else
                    { _SecurityRole.RestrictedFeature.Add("Mag Read(Encoding Settings)"); }
                    if (SecRole.page6)
                    { _SecurityRole.AvailableFeature.Add("Mag Write(Encoding Settings)"); }
                    else
                    { _SecurityRole.RestrictedFeature.Add("Mag Write(Encoding Settings)"); }
                    if (SecRole.page7)
                    { _SecurityRole.AvailableFeature.Add("Wireless Settings(Printer Configuration)");}
                    else
                    { _SecurityRole.RestrictedFeature.Add("Wireless Settings(Printer Configuration)"); }


                    OnPropertyChanged("SecurityRole");
                    break;
                }
            }
        }

        public Boolean _EnableButton;
        public Boolean EnableButton
        {
            get { return _EnableButton; }
            set
            {
                _EnableButton = value;
                OnPropertyChanged("EnableButton");
            }
        }

        public ObservableCollection<String> Users
        {
            get { return _Users; }
            set
            {
                _Users = value;
                OnPropertyChanged("Users");
            }
        }

        string _SelectedUser;
        /// <summary>
        /// Setting a user pushes the name into SecurityRole.User, reports it to MainWindow.SelUser
        /// and then rebuilds the feature lists. The order matters: User must be set before
        /// Fill_AvailAndRestrictedfeatures, because that method matches on it.
        /// </summary>
        public string SelectedUser
        {
            get { return _SelectedUser; }
            set
            {
                _SelectedUser = value;
                OnPropertyChanged("SelectedUser");
                _SecurityRole.User = _SelectedUser;
                OnPropertyChanged("SecurityRole");
                ((MainWindow)Application.Current.MainWindow).SelUser = _SelectedUser;
                Fill_AvailAndRestrictedfeatures();

            }
        }

        public bool EnablePassword
        {
            get { return _EnablePassword; }
            set
            {
                _EnablePassword = value;
                OnPropertyChanged("EnablePassword");
            }
        }
        public ToolSettings_PrinterSecurity PrinterSecurity
        {
            get { return _PrinterSecurity; }
            set
            {
                _PrinterSecurity = value;
                OnPropertyChanged("PrinterSecurity");
            }
        }
        public ToolboxSettings_SecurityOptions SecurityOptions
        {
            get { return _SecurityOptions; }
            set
            {
                _SecurityOptions = value;
                OnPropertyChanged("SecurityOptions");
            }
        }

        public ToolboxSettings_ToolboxPassword ToolboxPassword
        {
            get { return _ToolboxPassword; }
            set
            {
                _ToolboxPassword = value;
                OnPropertyChanged("ToolboxPassword");
            }
        }

        public ToolboxSettings_SecurityRole SecurityRole
        {
            get { return _SecurityRole; }
            set
            {
                _SecurityRole = value;
                OnPropertyChanged("SecurityRole");
            }
        }

        public void GetToolSettings_Completed(ref CommRequest Request)
        {

        }

        /// <summary>
        /// Each read builds a new PageCommand around the handler; the other cmd properties below do
        /// the same.
        /// </summary>
        public ICommand cmdSecurityOptionsSave
        {
            get { return new PageCommand(SecurityOptionsSave_Click); }
        }

        /// <summary>
        /// Saves the erase and suppress-message options in two places. The erase flag and the
        /// suppress value are written straight to the driver and the printer registry. The devmode
        /// copy is then saved, either through SavePrinterSetting when running standalone or to an
        /// XML file named after the printer under ALLUSERSPROFILE\ZXP Series 9\Config. Only the
        /// outcome of the devmode save decides which message is shown.
        /// </summary>
        void SecurityOptionsSave_Click(object Parameter)
        {
            // Convert.ToByte turns a boolean into 1 for true and 0 for false. The constructor
            // reads this field back with Convert.ToBoolean.
            devmode.eraseCardImmediately = Convert.ToByte(SecurityOptions.EraseJobData);

            SetEraseCard(((App)System.Windows.Application.Current).SelectedPrinterName, Convert.ToByte(SecurityOptions.EraseJobData));
            SetSuppressErrorMsg(((App)System.Windows.Application.Current).SelectedPrinterName,SecurityOptions.SuppressErrorMessage);

            if (((App)Application.Current).Standalone)
            {
                if (SavePrinterSetting(devmode))
                    MessageBox.Show("Security options  have been saved successfully",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("Failed to save Security options",
                             "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                DevModeParser parser = new DevModeParser();
                string devmodexmlFile = Environment.GetEnvironmentVariable("ALLUSERSPROFILE")
                + @"\ZXP Series 9\Config\" + ((App)System.Windows.Application.Current).SelectedPrinterName + ".xml";

                if (parser.SaveDevmodeXML(devmodexmlFile, ref devmode))
                    MessageBox.Show("Security options  have been saved successfully",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("Failed to save Security options",
                         "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }                
        }

        /// <summary>
        /// Lists user accounts on a server; a null server name means the local machine. The buffer
        /// it returns is allocated by the API and must be released with NetApiBufferFree.
        /// </summary>
        [DllImport("Netapi32.dll")]
        public static extern int NetUserEnum(string servername, int level,
           int filter, out IntPtr bufptr, int prefmaxlen, out int entriesread,
           out int totalentries, out int resume_handle);


        [DllImport("Netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr bufptr);

        /// <summary>
        /// Takes the printer name and the erase setting as 0 or 1, as the save handler passes them.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", EntryPoint = "SetEraseCard")]
        public static extern int SetEraseCard([MarshalAs(UnmanagedType.LPWStr)] string printerName, int eraseCard);

        [DllImport("ZXPS9Secure.dll", EntryPoint = "SaveKeys")]
        public static extern int SaveKeys([MarshalAs(UnmanagedType.LPWStr)] string PrinterName, [MarshalAs(UnmanagedType.LPWStr)] string AuthenticationKey, [MarshalAs(UnmanagedType.LPWStr)] string EncryptionKey, [MarshalAs(UnmanagedType.LPWStr)] string LockKey);

        /// <summary>
        /// Field order and types must match the native USER_INFO_1 layout exactly. The constructor
        /// reads each record with PtrToStructure and steps to the next one by Marshal.SizeOf of
        /// this struct, so any change here would misread every entry after the first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_INFO_1
        {
            public string usri1_name;
            public string usri1_password;
            public int usri1_password_age;
            public int usri1_priv;
            public string usri1_home_dir;
            public string comment;
            public int usri1_flags;
            public string usri1_script_path;
        }

       

        /// <summary>
        /// Opens the printer with PRINTER_ALL_ACCESS and reads the KillPopup value from the
        /// ZMOTIF_SETTING key into a 4-byte buffer. Only the first byte is copied to bSuppressMsg,
        /// so a stored 1 gives 1 and a stored 256 would give 0. An exception is shown in a message
        /// box and the caller's value is left unchanged. The method returns true in every case.
        /// </summary>
        public bool GetSuppressErrorMsg(string PrinterName, ref int bSuppressMsg)
        {
            try
            {
                IntPtr hPrinter;
                PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();

                defaults.pDatatype = 0;
                defaults.pDevMode = 0;
                defaults.DesiredAccess = PRINTER_ALL_ACCESS;

                Convert.ToInt32(OpenPrinter(PrinterName, out hPrinter, ref defaults));


                byte[] data = new byte[4];
                UInt32 size = 4;
                UInt32 nNeeded = 0;

                // The buffer starts as zeros, so if the read fills nothing the first byte stays 0.
                GetPrinterDataEx(hPrinter, "ZMOTIF_SETTING", "KillPopup", out size, data, 4, out nNeeded);
                bSuppressMsg = data[0];

                ClosePrinter(hPrinter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return true;
        }

        /// <summary>
        /// Writes the low byte of bSuppressMsg into a 4-byte buffer and stores it as KillPopup with
        /// type 4, the registry DWORD type. For example, 1 becomes the bytes 01 00 00 00, which
        /// GetSuppressErrorMsg reads back as 1. The (byte) cast keeps only the low 8 bits, so 257
        /// would be stored as 1. Exceptions are shown to the user and the method still returns
        /// true.
        /// </summary>
        public bool SetSuppressErrorMsg(string PrinterName, Int32 bSuppressMsg)
        {
            try
            {
                IntPtr hPrinter;
                PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();

                defaults.pDatatype = 0;
                defaults.pDevMode = 0;
                defaults.DesiredAccess = PRINTER_ALL_ACCESS;

                Convert.ToInt32(OpenPrinter(PrinterName, out hPrinter, ref defaults));


                byte[] data = new byte[4];

                data[0] = (byte)bSuppressMsg;
                SetPrinterDataEx(hPrinter, "ZMOTIF_SETTING", "KillPopup", 4, data, 4);

                ClosePrinter(hPrinter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return true;
        }

        /// <summary>
        /// Writes a zeroed 4-byte value named GetPassKey with type 3 (registry binary), then reads
        /// the same name back into the same buffer. The result is true only when the first byte
        /// returned is exactly 1. If the read leaves the buffer untouched it still holds the zeros
        /// that were written, so the answer is false. An exception is shown to the user and false
        /// is returned.
        /// </summary>
        public bool GetPrinterPassKey()  // The method returns the current passkey setting of the printer. Enabled or disabled.
        {
            bool passkey = false;
            try
            {
                IntPtr hPrinter;
                PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();

                defaults.pDatatype = 0;
                defaults.pDevMode = 0;
                defaults.DesiredAccess = PRINTER_ALL_ACCESS;

                Convert.ToInt32(OpenPrinter(((App)System.Windows.Application.Current).SelectedPrinterName, out hPrinter, ref defaults));

                byte[] data = new byte[4];
 
                UInt32 Type = 3;
                UInt32 nNeeded = 0;
                SetPrinterData(hPrinter, "GetPassKey", Type, data, 4);
                GetPrinterData(hPrinter, "GetPassKey", out Type, data, 4, out nNeeded);
                passkey = (data[0] == 1) ? true : false;

                ClosePrinter(hPrinter);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return passkey;
        }

        /// <summary>
        /// Prepares every part of the page in a fixed order. Nulls in the printer security strings
        /// become empty strings, so later Length and CompareTo calls on them do not throw. Admin
        /// users get the enabled buttons. The printer's passphrase state and security settings are
        /// loaded. Saved keys are restored only while a passphrase is active. The erase and
        /// suppress options are read, the user list is built, the current Windows user is selected,
        /// and roles are read and mapped into the feature lists. Finally the password flag is taken
        /// from the stored tool password.
        /// </summary>
        public viewModel_ToolboxSettings()
        {
            
            if (_PrinterSecurity.ConfirmPasskey == null)
            {
                _PrinterSecurity.ConfirmPasskey = "";
            }
            if (_PrinterSecurity.CurrentDataEncKey == null)
            {
                _PrinterSecurity.CurrentDataEncKey = "";
            }
            if (_PrinterSecurity.CurrentHostAuthKey == null)
            {
                _PrinterSecurity.CurrentHostAuthKey = "";
            }
            if (_PrinterSecurity.CurrentPasskey == null)
            {
                _PrinterSecurity.CurrentPasskey = "";
            }
            if (_PrinterSecurity.NewDataEncKey == null)
            {
                _PrinterSecurity.NewDataEncKey = "";
            }
            if (_PrinterSecurity.NewHostAuthKey == null)
            {
                _PrinterSecurity.NewHostAuthKey = "";
            }
            if (_PrinterSecurity.NewPasskey == null)
            {
                _PrinterSecurity.NewPasskey = "";
            }
            if (((App)Application.Current).AdminUser)
            {
                _EnableButton = true;
            }
            else
            {
                _EnableButton = false;
            }

            OnPropertyChanged("EnableButton");

            // Set before AdvancedSettings_GetPrinterSecurity, which receives _PrinterSecurity by
            // reference and fills it in.
            _PrinterSecurity.EnablePasskey = GetPrinterPassKey();

            CommError commError = new CommError();
            ((App)System.Windows.Application.Current).Communication.AdvancedSettings_GetPrinterSecurity(ref _PrinterSecurity, ref commError);
          
            

            OnPropertyChanged("PrinterSecurity");

     
            // The saved host-auth and data-encryption keys come back from application settings
            // only when a passphrase is enabled and the matching key is enabled. Without a
            // passphrase both current keys are blanked.
            if(_PrinterSecurity.EnablePasskey)
            {
              

                if (_PrinterSecurity.EnableHostAuthkey)
                {
                    _PrinterSecurity.CurrentHostAuthKey = Settings.Default.HostAuthKey;
                }
                if (_PrinterSecurity.EnableDataEnckey)
                {
                    _PrinterSecurity.CurrentDataEncKey = Settings.Default.DataEncKey; 
                }
            }
            else
            {
                _PrinterSecurity.CurrentHostAuthKey = "";
                _PrinterSecurity.CurrentDataEncKey = "";
            }
            // Must be assigned before ReadSecurityRoles and Fill_AvailAndRestrictedfeatures below,
            // since both work on this collection.
            SecurityRoles = ((MainWindow)System.Windows.Application.Current.MainWindow).SecurityRoles;
            
            SecurityOptions.EraseJobData = Convert.ToBoolean(devmode.eraseCardImmediately);

            int bSuppressErrorMsg = 0;
            GetSuppressErrorMsg(((App)System.Windows.Application.Current).SelectedPrinterName,ref bSuppressErrorMsg);
            SecurityOptions.SuppressErrorMessage = bSuppressErrorMsg;

            ToolboxPassword.DisplayCharacters = false;
            ToolboxPassword.OldPassword = "";
            // The chained assignment sets Newpassword, OldPassword and ConfirmPassword all to the
            // empty string.
            ToolboxPassword.ConfirmPassword = ToolboxPassword.OldPassword = ToolboxPassword.Newpassword = "";
            
            int entriesread = 0;
            int position = 0, totalentries = 0;
            int nStatus;
            IntPtr BufPtr;
            // Level 1 asks for USER_INFO_1 records. A maximum length of -1 lets the API allocate a
            // buffer large enough for the whole list in one call.
            nStatus = NetUserEnum(null, 1, 2, out BufPtr, -1, out entriesread, out totalentries, out position);

            if (entriesread > 0)
            {
                USER_INFO_1 user;


                // Walks the buffer one record at a time: record i starts at BufPtr plus i times
                // the struct size. Each account name is copied into Users while the buffer is
                // still valid, before it is freed below.
                var iter = BufPtr;
                for (int i = 0; i < entriesread; i++)
                {
                    user = (USER_INFO_1)Marshal.PtrToStructure(iter, typeof(USER_INFO_1));


                    iter += Marshal.SizeOf(typeof(USER_INFO_1));

                    Users.Add(user.usri1_name);

                    
                }
                if (((App)System.Windows.Application.Current)._DomainUser)
                {
                    string userName = System.Environment.UserName;
                    string domain = System.Environment.UserDomainName;
                    Users.Add(domain + @"\" + userName);

                }
                NetApiBufferFree(BufPtr);

            }
            // Assigns the backing field instead of the SelectedUser property. This skips the
            // MainWindow.SelUser update and the list refill that the setter does; the list refill
            // is run explicitly just below.
            if (((App)System.Windows.Application.Current)._DomainUser)
            {
                string userName = System.Environment.UserName;
                string domain = System.Environment.UserDomainName;
                _SelectedUser = domain + @"\" + userName;
                _SecurityRole.User = _SelectedUser;

            }
            else
            {
                _SecurityRole.User = System.Environment.UserName;
                _SelectedUser = _SecurityRole.User;
            }
            ReadSecurityRoles(SecurityRoles);
            Fill_AvailAndRestrictedfeatures();

            // A missing or empty stored password means no tool password is set. Any non-empty
            // stored value, which ApplyPassword_Click writes as a hash, turns the flag on.
            string pass = "";
            pass = Settings.Default.ToolboxPassword;

            if (pass == null || pass.Length==0)
            {
                _EnablePassword = false;
            }
            else
            {
                _EnablePassword = true;
            }
        }

        /// <summary>
        /// Reads Config\security.txt into the roles; MainWindow reads them at start.
        /// </summary>
        public static void ReadSecurityRoles(ObservableCollection<_SecurityRoleStruct> SecurityRoles)
        {
            // The file holds one block of 16 lines per user: the user name, then page1 to page15
            // as booleans. This is the layout WriteSecurityRoles produces.
            string filetoread = Environment.GetEnvironmentVariable("ALLUSERSPROFILE")
                    + @"\ZXP Series 9\Config\security.txt";

            try
            {
                StreamReader str = new StreamReader(filetoread);
                if (str != null)
                {
                    while (!str.EndOfStream)
                    {
                        _SecurityRoleStruct roles = new _SecurityRoleStruct();
                        string UserName = str.ReadLine();

                        // Looks for a role already loaded under this name. When one is found,
                        // roles refers to that entry, so the flags parsed below update it in place
                        // rather than creating a copy.
                        foreach (_SecurityRoleStruct Secrole in SecurityRoles)
                        {
                            if (Secrole.UserName.CompareTo(UserName) == 0)
                            {
                                roles = Secrole;
                                break;
                            }
                        }
                        // A user not in the list yet gets the role entry read here.
                        if (!SecurityRoles.Contains(roles))
                        {
                            roles.UserName = UserName;
                            SecurityRoles.Add(roles);
                        }
                        // bool.TryParse sets its out value to false when a line is not True or
                        // False in any casing, or is null at end of file. A short or damaged block
                        // therefore turns its remaining flags off instead of keeping the old
                        // values. For example, the lines "alice", "True", "false" give page1 true
                        // and page2 false.
                        bool.TryParse(str.ReadLine(), out roles.page1);
                        bool.TryParse(str.ReadLine(), out roles.page2);
                        bool.TryParse(str.ReadLine(), out roles.page3);
                        bool.TryParse(str.ReadLine(), out roles.page4);
                        bool.TryParse(str.ReadLine(), out roles.page5);
                        bool.TryParse(str.ReadLine(), out roles.page6);
                        bool.TryParse(str.ReadLine(), out roles.page7);
                        bool.TryParse(str.ReadLine(), out roles.page8);
                        bool.TryParse(str.ReadLine(), out roles.page9);
                        bool.TryParse(str.ReadLine(), out roles.page10);
                        bool.TryParse(str.ReadLine(), out roles.page11);
                        bool.TryParse(str.ReadLine(), out roles.page12);
                        bool.TryParse(str.ReadLine(), out roles.page13);
                        bool.TryParse(str.ReadLine(), out roles.page14);
                        bool.TryParse(str.ReadLine(), out roles.page15);

                    }

                    str.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }

        public ICommand cmdSaveSecurityRole
        {
            get { return new PageCommand(SaveSecurityRole_Click); }
        }

        /// <summary>
        /// For the role whose name matches the selected user, every label in AvailableFeature sets
        /// its flag true and every label in RestrictedFeature sets it false. Labels that match no
        /// case are ignored. page8 to page15 are never touched here, so they keep the values read
        /// from the file. The whole collection is then written out, even if no role matched.
        /// </summary>
        void SaveSecurityRole_Click(object Parameter)
        {
            foreach (_SecurityRoleStruct Secrole in SecurityRoles)
            {
                if (_SecurityRole.User.CompareTo(Secrole.UserName) == 0)
                {
                    foreach (string pages in _SecurityRole.AvailableFeature)
                    {
                        switch (pages)
                        {
                            case "Job Log(Printer Configuration)":
                                Secrole.page1 = true;
                                break;
                            // Both this label and the Firmware and settings label set page2;
                            // Fill_AvailAndRestrictedfeatures only ever produces the latter.
                            case "Printer Configuration":
                                Secrole.page2 = true;
                                break;
                            case "Firmware and settings(Printer Configuration)":
                                Secrole.page2 = true;
                                break;
                            case "Lookup Table(Calibrate)":
                                Secrole.page3 = true;
                                break;
                            case "Print Head(Calibrate)":
                                Secrole.page4 = true;
                                break;
                            case "Mag Read(Encoding Settings)":
                                Secrole.page5 = true;
                                break;
                            case "Mag Write(Encoding Settings)":
                                Secrole.page6 = true;
                                break;
                            case "Wireless Settings(Printer Configuration)":
                                Secrole.page7 = true;
                                break;
                        }

                    }
                    foreach (string pages in _SecurityRole.RestrictedFeature)
                    {
                        switch (pages)
                        {
                            case "Job Log(Printer Configuration)":
                                Secrole.page1 = false;
                                break;
                            case "Printer Configuration":
                                Secrole.page2 = false;
                                break;
                            case "Firmware and settings(Printer Configuration)":
                                Secrole.page2 = false;
                                break;
                            case "Lookup Table(Calibrate)":
                                Secrole.page3 = false;
                                break;
                            case "Print Head(Calibrate)":
                                Secrole.page4 = false;
                                break;
                            case "Mag Read(Encoding Settings)":
                                Secrole.page5 = false;
                                break;
                            case "Mag Write(Encoding Settings)":
                                Secrole.page6 = false;
                                break;
                            case "Wireless Settings(Printer Configuration)":
                                Secrole.page7 = false;
                                break;
                        }

                    }
                }
            }
            WriteSecurityRoles();
        }

        /// <summary>
        /// Overwrites the role file, writing each role as its name followed by page1 to page15.
        /// bool.ToString writes True or False, which bool.TryParse in ReadSecurityRoles reads back.
        /// The line order here and in the reader must stay the same, or every flag after the change
        /// would shift to the wrong page.
        /// </summary>
        void WriteSecurityRoles()
        {
            string file = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + @"\ZXP Series 9\Config\security.txt";
            StreamWriter str = new StreamWriter(file);

            foreach (_SecurityRoleStruct Secrole in SecurityRoles)
            {
                str.WriteLine(Secrole.UserName);
                str.WriteLine(Secrole.page1);
                str.WriteLine(Secrole.page2);
                str.WriteLine(Secrole.page3);
                str.WriteLine(Secrole.page4);
                str.WriteLine(Secrole.page5);
                str.WriteLine(Secrole.page6);
                str.WriteLine(Secrole.page7);
                str.WriteLine(Secrole.page8);
                str.WriteLine(Secrole.page9);
                str.WriteLine(Secrole.page10);
                str.WriteLine(Secrole.page11);
                str.WriteLine(Secrole.page12);
                str.WriteLine(Secrole.page13);
                str.WriteLine(Secrole.page14);
                str.WriteLine(Secrole.page15);


            }
            str.Close();

            MessageBox.Show("Security roles have been saved successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public ICommand cmdApply
        {
            get { return new PageCommand(ApplyPassword_Click); }
        }

        /// <summary>
        /// Works in one of two modes, depending on whether a tool password is already stored. With
        /// no stored password, the new and confirm entries must be equal and at least 8 characters.
        /// With a stored password, the old entry must first match the stored hash; then an empty
        /// new password is accepted and switches the password flag off, while a non-empty one must
        /// have 8 or more characters. For example, 7 characters is rejected and 0 or 8 is accepted.
        /// Each success saves the hash, announces the flag and clears all three entry fields.
        /// </summary>
        void ApplyPassword_Click(object Parameter)
        {
            string pass = "";
            pass = Settings.Default.ToolboxPassword;
            if (pass == null || pass.Length == 0)
            {
                // CompareTo returns 0 only when the two strings compare equal, so any difference
                // gives the mismatch message below.
                if (_ToolboxPassword.Newpassword.CompareTo(_ToolboxPassword.ConfirmPassword) == 0)
                {
                    if (_ToolboxPassword.ConfirmPassword.Length < 8)
                    {
                        MessageBox.Show("New password should be minimum 8 characters",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    Settings.Default.ToolboxPassword = Settings.HashPassword(ToolboxPassword.Newpassword);
                    Settings.Default.Save();
                    MessageBox.Show("Toolbox password has been saved successfully",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                    _EnablePassword = true;
                    OnPropertyChanged("EnablePassword");
                    _ToolboxPassword.Newpassword = "";
                    _ToolboxPassword.ConfirmPassword = "";
                    _ToolboxPassword.OldPassword = "";
                    OnPropertyChanged("ToolboxPassword");
                }
                else
                {
                    MessageBox.Show("New password and confirm password should be same.",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                if ((pass != null) && Settings.PasswordMatches(pass, _ToolboxPassword.OldPassword))
                {
                    if (_ToolboxPassword.Newpassword.CompareTo(_ToolboxPassword.ConfirmPassword) == 0)
                    {
                        if (_ToolboxPassword.ConfirmPassword.Length == 0 || _ToolboxPassword.ConfirmPassword.Length >= 8)
                        {
                            Settings.Default.ToolboxPassword = Settings.HashPassword(ToolboxPassword.Newpassword);
                            Settings.Default.Save();
                            MessageBox.Show("Toolbox password has been saved successfully",
                                    "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                            if (_ToolboxPassword.ConfirmPassword.Length == 0)
                                _EnablePassword = false;
                            else
                                _EnablePassword = true;
                            OnPropertyChanged("EnablePassword");
                            _ToolboxPassword.Newpassword = "";
                            _ToolboxPassword.ConfirmPassword = "";
                            _ToolboxPassword.OldPassword = "";
                            OnPropertyChanged("ToolboxPassword");
                        }
                        else
                        {
                            MessageBox.Show("New password should be minimum 8 characters",
                                "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                    }
                    else
                    {
                        MessageBox.Show("New password and confirm password should be same.",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    // A failed match with any field filled in reports a wrong password. If all
                    // three fields are empty, the user is asked to enter one instead.
                    if (((_ToolboxPassword.OldPassword.Length != 0) || (_ToolboxPassword.Newpassword.Length != 0)) ||
                        (_ToolboxPassword.ConfirmPassword.Length != 0))
                    {

                        MessageBox.Show("Password is incorrect",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show("Please enter a password",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }

            
        }

        public ICommand cmdMoveLeft
        {
            get { return new PageCommand(MoveLeft_Click); }
        }

        public ICommand cmdMoveRightAll
        {
            get { return new PageCommand(MoveRightAll_Click); }
        }

        public ICommand cmdMoveRight
        {
            get { return new PageCommand(MoveRight_Click); }
        }

        public ICommand cmdMoveLeftAll
        {
            get { return new PageCommand(MoveLeftAll_Click); }
        }

        /// <summary>
        /// Parameter is expected to be an IList of selected strings. The items are copied into a
        /// separate list first, because the selection the list came from can shrink as items leave
        /// the restricted list. The copy lets every item move while the loop runs.
        /// </summary>
        void MoveLeft_Click(object Parameter)
        {
            IList items = (IList)Parameter;
            var selected = new List<string>();

            foreach (string item in items)
                selected.Add(item);
            foreach (string item in selected)
            {
                _SecurityRole.AvailableFeature.Add(item);
                _SecurityRole.RestrictedFeature.Remove(item);
            }

            OnPropertyChanged("SecurityRole");
        }

        void MoveRight_Click(object Parameter)
        {
            IList items = (IList)Parameter;
            var selected = new List<string>();

            foreach (string item in items)
                selected.Add(item);
            foreach (string item in selected)
            {
                _SecurityRole.RestrictedFeature.Add(item);
                _SecurityRole.AvailableFeature.Remove(item);
            }

            OnPropertyChanged("SecurityRole");
        }

        /// <summary>
        /// Copies AvailableFeature before moving, since removing items from an ObservableCollection
        /// while a foreach enumerates it throws InvalidOperationException.
        /// </summary>
        void MoveRightAll_Click(object Parameter)
        {
            var selected = new List<string>();

            foreach (string item in _SecurityRole.AvailableFeature)
                selected.Add(item);
            foreach (string item in selected)
            {
                _SecurityRole.RestrictedFeature.Add(item);
                _SecurityRole.AvailableFeature.Remove(item);
            }

            OnPropertyChanged("SecurityRole");
        }

        void MoveLeftAll_Click(object Parameter)
        {
            var selected = new List<string>();

            foreach (string item in _SecurityRole.RestrictedFeature)
                selected.Add(item);
            foreach (string item in selected)
            {
                _SecurityRole.RestrictedFeature.Remove(item);
                _SecurityRole.AvailableFeature.Add(item);
            }

            OnPropertyChanged("SecurityRole");
        }




        public ICommand cmdPasskeyApply
        {
            get { return new PageCommand(btnPasskeyApply_Clicked); }
        }


        /// <summary>
        /// Checks the passphrase entries before any printer call. When a passphrase is enabled, the
        /// current one must have at least 20 characters. When ActivePassKey is set, the new and
        /// confirm ones must too. After that, the new and confirm entries must have equal length
        /// and be identical at 20 or more. Different lengths are reported as a mismatch, and an
        /// equal length between 1 and 19 is reported as too short. Two empty entries pass every
        /// check; the call then sends an empty new passphrase, and EnablePasskey becomes false on
        /// success.
        /// </summary>
        void btnPasskeyApply_Clicked(object Parameter)
        {
            if (_PrinterSecurity.EnablePasskey)
            {
                if (_PrinterSecurity.CurrentPasskey.Length < 20)
                {
                    MessageBox.Show("Enter a valid current pass phrase",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

            }
            if (ActivePassKey) 
            {
                if (_PrinterSecurity.NewPasskey.Length < 20)
                {
                    MessageBox.Show("Enter a valid new pass phrase",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (_PrinterSecurity.ConfirmPasskey.Length < 20)
                {
                    MessageBox.Show("Enter a valid confirm pass phrase", 
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            // Example: a 25-character new passphrase with a 24-character confirmation fails the
            // length test here and gets the mismatch message from the next branch.
            if ((_PrinterSecurity.NewPasskey.Length == _PrinterSecurity.ConfirmPasskey.Length) &&
                 (_PrinterSecurity.NewPasskey.Length >= 20))
            {
                if (_PrinterSecurity.NewPasskey.CompareTo(_PrinterSecurity.ConfirmPasskey) != 0)
                {
                    MessageBox.Show("New password and confirm password should be same",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else if (_PrinterSecurity.NewPasskey.Length != _PrinterSecurity.ConfirmPasskey.Length)
            {
                MessageBox.Show("New password and confirm password should be same",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            else if ((_PrinterSecurity.NewPasskey.Length < 20) && (_PrinterSecurity.NewPasskey.Length != 0))
            {
                MessageBox.Show("New pass-phrase should have at least 20 characters",
                    "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (_PrinterSecurity.CurrentPasskey == null)
                _PrinterSecurity.CurrentPasskey = "";

            localKeys.curPassKey = _PrinterSecurity.CurrentPasskey;

            if (_PrinterSecurity.NewPasskey == null)
                _PrinterSecurity.NewPasskey = "";

            localKeys.newPassKey = _PrinterSecurity.NewPasskey;

            // Only the passKey flag is set, so SetNewKey is asked to change the passphrase and not
            // the other keys.
            localKeys.passKey = true;
            localKeys.hostAuthKey = false;
            localKeys.encryptionKey = false;
            CommError commError = new CommError();
            try
            {


                if (((App)System.Windows.Application.Current).Communication.SetNewKey(localKeys, ref commError))
                {
                    _PrinterSecurity.EnablePasskey = (_PrinterSecurity.NewPasskey.Length == 0) ? false : true;
                    // The new passphrase becomes the current one in the shared keys, so later
                    // host-auth or data-encryption changes send it without it being retyped.
                    localKeys.curPassKey = _PrinterSecurity.NewPasskey;
                    MessageBox.Show("Printer pass-phrase has been updated successfully",
                         "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to update printer pass-phrase",
                             "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    // On failure the method returns before the entry fields are cleared, so the
                    // user can correct them and try again.
                    return;
                }
                _PrinterSecurity.NewPasskey = "";
                _PrinterSecurity.ConfirmPasskey = "";
                _PrinterSecurity.CurrentPasskey = "";
                OnPropertyChanged("PrinterSecurity");


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Changes the host authentication key through the shared localKeys. Null current keys
        /// become empty strings, and the new key comes from the keys argument. If no passphrase is
        /// held yet from an earlier call, the one typed on the page is used. Success is judged by
        /// an empty commError description rather than by SetNewKey's return value. On success the
        /// enable flag and saved setting come from _PrinterSecurity.NewHostAuthKey, which the
        /// constructor restores from settings next time. The typed passphrase is cleared whether
        /// the change worked or not.
        /// </summary>
        public void btnHostAuth_Click(ToolSettings_PrinterSecurity keys)
        {
            localKeys.passKey = false;
            localKeys.hostAuthKey = true;
            localKeys.encryptionKey = false;

            if (localKeys.curHostAuthKey == null)
                localKeys.curHostAuthKey = "";

            if (localKeys.curEncKey == null)
                localKeys.curEncKey = "";

            if (localKeys.curLockKey == null)
                localKeys.curLockKey = "";

            localKeys.newHostAuthKey = keys.NewHostAuthKey;

            if (localKeys.curPassKey == null || localKeys.curPassKey.Length == 0)
                localKeys.curPassKey = PrinterSecurity.CurrentPasskey;
            CommError commError = new CommError();
            try
            {

                ((App)System.Windows.Application.Current).Communication.SetNewKey(localKeys, ref commError);
                if (commError.description.Length == 0)
                {
                    _PrinterSecurity.EnableHostAuthkey = (_PrinterSecurity.NewHostAuthKey.Length == 0) ? false : true;
                    // Stored so the constructor can refill CurrentHostAuthKey the next time the
                    // page opens while a passphrase is enabled.
                    Settings.Default.HostAuthKey = _PrinterSecurity.NewHostAuthKey;
                    Settings.Default.Save();
                    localKeys.curHostAuthKey = _PrinterSecurity.NewHostAuthKey;
                    MessageBox.Show("Host authentication has been changed successfully",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);

                }
                else
                {
                    MessageBox.Show("Failed to update host authentication key",
                             "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                _PrinterSecurity.CurrentPasskey = "";
                OnPropertyChanged("PrinterSecurity");


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Checks a passphrase by asking the printer to replace it with itself, with the current
        /// and new passphrase both set to the given text. The result of SetNewKey is returned, and
        /// any exception gives false. A fresh keys object is used, so the shared localKeys are not
        /// changed by the check.
        /// </summary>
        public bool VerifyPasskey(string Passkey)
        {
            bool ret = false;
            Zebra.Printing.Communication.PrinterKeys keys = new Zebra.Printing.Communication.PrinterKeys();

            keys.curPassKey = Passkey;
            keys.newPassKey = Passkey;

            keys.passKey = true;
            keys.hostAuthKey = false;
            keys.encryptionKey = false;
            CommError commError = new CommError();

            try
            {
                ret = ((App)System.Windows.Application.Current).Communication.SetNewKey(keys, ref commError);
            }
            catch (Exception ex)
            {

            }
            return ret;
        }

        /// <summary>
        /// Follows the same steps as btnHostAuth_Click but with only the encryptionKey flag set.
        /// The new key comes from NewDataEncKey, and on success it is saved to DataEncKey in
        /// settings and kept as curEncKey. The typed passphrase is cleared whatever the outcome.
        /// </summary>
        public void btnDataEnc_Click(ToolSettings_PrinterSecurity keys)
        {
            localKeys.passKey = false;
            localKeys.hostAuthKey = false;
            localKeys.encryptionKey = true;

            if (localKeys.curHostAuthKey == null)
                localKeys.curHostAuthKey = "";

            if (localKeys.curEncKey == null)
                localKeys.curEncKey = "";

            if (localKeys.curLockKey == null)
                localKeys.curLockKey = "";

            localKeys.newEncKey = keys.NewDataEncKey;

            if (localKeys.curPassKey == null || localKeys.curPassKey.Length == 0)
                localKeys.curPassKey = PrinterSecurity.CurrentPasskey;
            CommError commError = new CommError();
            try
            {

                ((App)System.Windows.Application.Current).Communication.SetNewKey(localKeys, ref commError);
                if (commError.description.Length == 0)
                {
                    _PrinterSecurity.EnableDataEnckey = (_PrinterSecurity.NewDataEncKey.Length == 0) ? false : true;
                    Settings.Default.DataEncKey = _PrinterSecurity.NewDataEncKey;
                    Settings.Default.Save();
                    localKeys.curEncKey = _PrinterSecurity.NewDataEncKey;
                    MessageBox.Show("Data encryption has been changed successfully",
                         "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to update data encryption key",
                            "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                _PrinterSecurity.CurrentPasskey = "";
                OnPropertyChanged("PrinterSecurity");


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Does the same success handling as btnDataEnc_Click, but for a finished request whose
        /// responseData must be a CommError; any other type makes the cast throw. Unlike
        /// btnDataEnc_Click, it clears NewDataEncKey afterwards and leaves CurrentPasskey as it is.
        /// </summary>
        public void btnDataEnc_Completed(ref CommRequest request)
        {
            if (((CommError)request.responseData).description.Length == 0)
            {
                _PrinterSecurity.EnableDataEnckey = (_PrinterSecurity.NewDataEncKey.Length == 0) ? false : true;
                Settings.Default.DataEncKey = _PrinterSecurity.NewDataEncKey;
                Settings.Default.Save();
                localKeys.curEncKey = _PrinterSecurity.NewDataEncKey;
                MessageBox.Show("Data encryption has been changed successfully",
                        "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Failed to update data encryption key",
                         "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            _PrinterSecurity.NewDataEncKey = "";
            OnPropertyChanged("PrinterSecurity");
        }
    }

}
