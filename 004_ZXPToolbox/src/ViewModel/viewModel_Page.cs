using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox.ViewModel
{
    /// <summary>
    /// Base of the page view models: change notification, the driver settings (devmode) and
    /// capabilities of the open printer shared by every page, the file dialogs and the winspool
    /// calls the pages share.
    /// </summary>
    public class viewModel_Page : Zebra.Printing.Communication.NotifyPropertyChanged
    {
        protected const int PRINTER_ACCESS_ADMINISTER = 0x00000004;
        protected const int PRINTER_ACCESS_USE = 0x00000008;

        protected const int STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        protected const int PRINTER_ALL_ACCESS = STANDARD_RIGHTS_REQUIRED | PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE;

        const int DM_OUT_BUFFER = 2;
        const int IDOK = 1;

        public static ZMotifDevMode devmode;
        public static ZMCaps m_Caps;

        public string DialogTitle;
        // Every page's view model derives from this one, so the folders the pages save into exist before any save.
        public string strConfigpath = Directory.CreateDirectory(Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\Config").FullName + "\\";
        public string strLUTPath = Directory.CreateDirectory(Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\LUTs").FullName + "\\";

        [StructLayout(LayoutKind.Sequential)]
        public struct PRINTER_DEFAULTS
        {
            public int pDatatype;
            public int pDevMode;
            public int DesiredAccess;
        }

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        protected static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, ref PRINTER_DEFAULTS pd);

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        protected static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Auto)]
        protected static extern UInt32 SetPrinterDataEx(IntPtr hPrinter, string pKey, string pValueName, UInt32 Type, byte[] pData, UInt32 cbData);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        protected static extern UInt32 GetPrinterDataEx(IntPtr hPrinter, string pKey, string pValueName, out UInt32 pType, byte[] pData, UInt32 nSize, out UInt32 pcbNeeded);

        [DllImport("winspool.drv", CharSet = CharSet.Auto)]
        protected static extern UInt32 SetPrinterData(IntPtr hPrinter, string pValueName, UInt32 Type, byte[] pData, UInt32 cbData);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        protected static extern UInt32 GetPrinterData(IntPtr hPrinter, string pValueName, out UInt32 pType, byte[] pData, UInt32 nSize, out UInt32 pcbNeeded);

        // ZMotifDevMode is the driver's DEVMODE (ANSI public part, then the driver's own fields).
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesA", CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        // Level 9: PRINTER_INFO_9, which holds only the pointer to the user's default devmode.
        [DllImport("winspool.Drv", EntryPoint = "SetPrinterA", SetLastError = true, ExactSpelling = true)]
        static extern bool SetPrinter(IntPtr hPrinter, int Level, ref IntPtr pPrinterInfo, int Command);

        public string GetOpenFileName(string title, string filter, string initialDir)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.InitialDirectory = initialDir;
            return dlg.ShowDialog() == true ? dlg.FileName : "";
        }

        public string SaveFileName(string title, string filter, string initialDir)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.InitialDirectory = initialDir;
            return dlg.ShowDialog() == true ? dlg.FileName : "";
        }

        /// <summary>
        /// Writes devmode to the driver when standalone, else to the printer's XML file, and
        /// reports the result.
        /// </summary>
        protected void SaveDevmode(string strWhat)
        {
            bool bSaved;
            if ((Application.Current as App).Standalone)
                bSaved = SavePrinterSetting(devmode);
            else
                bSaved = new DevModeParser().SaveDevmodeXML(strConfigpath + (Application.Current as App).SelectedPrinterName + ".xml", ref devmode);
            if (bSaved)
                MessageBox.Show(strWhat + " have been saved successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save " + strWhat, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Writes the devmode to the driver as the user's default settings of the selected printer.
        /// </summary>
        public bool SavePrinterSetting(ZMotifDevMode dm)
        {
            IntPtr hPrinter;
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
            defaults.DesiredAccess = PRINTER_ALL_ACCESS;
            if (!OpenPrinter(((App)Application.Current).SelectedPrinterName, out hPrinter, ref defaults))
                return false;
            IntPtr pDevMode = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ZMotifDevMode)));
            Marshal.StructureToPtr(dm, pDevMode, false);
            bool bRet = SetPrinter(hPrinter, 9, ref pDevMode, 0);
            Marshal.FreeHGlobal(pDevMode);
            ClosePrinter(hPrinter);
            return bRet;
        }

        /// <summary>
        /// Loads devmode for the printer queue: from the XML file the pages save to when not
        /// standalone (if there is one), else from the driver.
        /// </summary>
        public static bool ReadPrinterSetting(string printerName, bool standalone)
        {
            string xmlFile = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + @"\ZXP Series 9\Config\" + printerName + ".xml";
            if (!standalone && File.Exists(xmlFile))
            {
                string xml = File.ReadAllText(xmlFile);
                return new DevModeParser().ParseDevmodeXML(ref xml, ref devmode);
            }
            IntPtr hPrinter;
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
            defaults.DesiredAccess = PRINTER_ACCESS_USE;
            if (!OpenPrinter(printerName, out hPrinter, ref defaults))
                return false;
            int size = Math.Max(DocumentProperties(IntPtr.Zero, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0), Marshal.SizeOf(typeof(ZMotifDevMode)));
            IntPtr pDevMode = Marshal.AllocHGlobal(size);
            bool bRet = DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, IntPtr.Zero, DM_OUT_BUFFER) == IDOK;
            if (bRet)
                devmode = (ZMotifDevMode)Marshal.PtrToStructure(pDevMode, typeof(ZMotifDevMode));
            Marshal.FreeHGlobal(pDevMode);
            ClosePrinter(hPrinter);
            return bRet;
        }
    }
}
