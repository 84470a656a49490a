/*
 * Declares P/Invoke entry points into the native ZXPS9DrvUtils.dll printer utility library. The
 * class holds no logic or state: every method takes the printer name first as a UTF-16 string,
 * uses the StdCall convention and returns a 32-bit status code from the native side. ExactSpelling
 * means the runtime looks up each export under its exact method name, without trying A or W
 * suffixed variants. Integer arguments such as panel, component, motor or transport are passed
 * through unchanged, so their meanings are set by the native library. Managed bool arguments are
 * marshaled as 4-byte Win32 BOOL values by default.
 */
using System;
using System.Runtime.InteropServices;


namespace Zebra.Printing.Communication
{
    /// <summary>
    /// Static extern declarations only; calls fail at run time with DllNotFoundException or
    /// EntryPointNotFoundException if the library or export cannot be found.
    /// </summary>
    class ZXPS9Invoke
    {
        //Security Commands
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetPasskey([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            [MarshalAs(UnmanagedType.LPWStr)] String oldPassKey, 
            [MarshalAs(UnmanagedType.LPWStr)] String newPassKey);

        
        /// <summary>
        /// The radio state is a single BOOL after the printer name.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetWirelessRadioState([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            bool radioState);

        //System Commands
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 AdvanceMedia([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            Int32 panel);
             
               

        /// <summary>
        /// The integer path argument is passed to the native cleaning routine unchanged.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 CleanPrinter([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                                                 Int32 printerPath);

        /// <summary>
        /// Same shape as CleanPrinter, with a laminator path code instead of a printer path code.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true, 
                      CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 CleanLaminator([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                                                 Int32 laminatorPath);

        /// <summary>
        /// Takes a component code and a BOOL telling the native side whether to engage or release
        /// it.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true, 
                      CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 EngageComponent([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                  Int32 component, bool engage);

        /// <summary>
        /// The system code selects what the native routine initializes.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true, 
                      CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 InitializeSystem([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                                                    Int32 system);

        /// <summary>
        /// Takes seven arguments after the name, in order: motor, motorState, direction as BOOL,
        /// speed as an integer, rpm as an 8-byte double, and duration. The order must match the
        /// native signature exactly, because StdCall does not check argument types.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true, 
                      CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 MotorControl([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
          Int32 motor, Int32 motorState, bool direction, Int32 speed, double rpm, Int32 duration);

        /// <summary>
        /// nType is passed unchanged to select which backup configuration is restored.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true, 
                      CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 RestoreBackupConfiguration([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                                                       Int32 nType); 
        
        
        /// <summary>
        /// The operation and type codes are integers; speed and torque are passed as 8-byte
        /// doubles.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 Calibrate([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            Int32 calibrationOperation, 
            Int32 calibrationType, 
            double speed, 
            double torque);


        /// <summary>
        /// A single BOOL state after the printer name.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetClutchState([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            bool state); 
        
        
       /// <summary>
       /// Both key strings are marshaled as null-terminated UTF-16 pointers, and the current
       /// passkey goes before the new encryption key.
       /// </summary>
       [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetEncryptionKey([MarshalAs(UnmanagedType.LPWStr)] String printerName,                                                
            [MarshalAs(UnmanagedType.LPWStr)] String curPassKey, 
            [MarshalAs(UnmanagedType.LPWStr)] String newEncKey);
 
        
        /// <summary>
        /// Same argument order as SetEncryptionKey: current passkey first, then the new host key.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetHostAuthenticationKey([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            [MarshalAs(UnmanagedType.LPWStr)] String curPassKey, 
            [MarshalAs(UnmanagedType.LPWStr)] String newHostKey);


        /// <summary>
        /// Takes three UTF-16 strings after the name, in order: current passkey, current lock key,
        /// new lock key.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetPrinterLockKey([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            [MarshalAs(UnmanagedType.LPWStr)] String curPassKey, 
            [MarshalAs(UnmanagedType.LPWStr)] String curLockKey, 
            [MarshalAs(UnmanagedType.LPWStr)] String newLockKey);
       
        
        /// <summary>
        /// Takes a fan code and a BOOL enabled flag.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetFanState([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            Int32 fan,
            bool enabled);

        /// <summary>
        /// The configuration code is passed as a plain 32-bit integer.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true,
                     CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SetMediaAuthConfiguration([MarshalAs(UnmanagedType.LPWStr)] String printerName,
            Int32 config);

        //RF TEST
        
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetRFState([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            Int32 radio, bool enable, bool module);

        //Transport commands
        
        
        
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SendTransportCommand([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            Int32 transport);
 

        /// <summary>
        /// A single BOOL enable flag after the printer name.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 EnableDoorSensor([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            bool enable);

        /// <summary>
        /// The eraseCard argument is a C# int, the same 32-bit width as the Int32 used elsewhere.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetEraseCard([MarshalAs(UnmanagedType.LPWStr)] String printerName,
                                                               int eraseCard);

        
        /// <summary>
        /// Two BOOL flags come first, then three UTF-16 strings in the order file name, format,
        /// separator.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet=CharSet.Unicode, ExactSpelling=true, 
                     CallingConvention=CallingConvention.StdCall)]
        public static extern Int32 SetJobLogSettings([MarshalAs(UnmanagedType.LPWStr)] String printerName, 
            bool logEnabled, 
            bool createEachDay, 
            [MarshalAs(UnmanagedType.LPWStr)] String logFileName, 
            [MarshalAs(UnmanagedType.LPWStr)] String logFormat, 
            [MarshalAs(UnmanagedType.LPWStr)] String separator);

        /// <summary>
        /// A single BOOL enable flag after the printer name.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true,
                    CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 EnableCardFeed([MarshalAs(UnmanagedType.LPWStr)] String printerName, bool enable);
        //Card Eject

        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true,
                     CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 EjectCard([MarshalAs(UnmanagedType.LPWStr)] string printerName, Int32 nAction);

        /// <summary>
        /// Passes the front and back image strings as UTF-16 pointers after the printer name, in
        /// that order.
        /// </summary>
        [DllImport("ZXPS9DrvUtils.dll", CharSet = CharSet.Unicode, ExactSpelling = true,
                     CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 PrintCard([MarshalAs(UnmanagedType.LPWStr)] string wszPrinterName,
                                                         [MarshalAs(UnmanagedType.LPWStr)] string wszFrontImage,
                                                         [MarshalAs(UnmanagedType.LPWStr)] string wszBackImage);

    }

}
