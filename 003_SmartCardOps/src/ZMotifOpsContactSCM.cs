/*
 * Runs write, read-back and compare tests on contact memory smart cards through the native
 * MCSCM.dll library on top of a PC/SC context. Each test method sets up a PC/SC context,
 * initializes the library for one reader, connects to the card with retries, settles the card
 * type, presents a PIN, and then writes a byte pattern to memory zone 0 in rows 16 offsets apart
 * starting at offset 31. It then reads every row back and compares it with the pattern it expects.
 * The four handle fields carry state from one step to the next, so the steps must run in that
 * order. Teardown in each finally block reverses the setup. Results are int codes, 0 for success,
 * with text in errMsg.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Attributes = SmartCardOps.ATTRIB_TYPE;
using CardType = SmartCardOps.SMART_CARD_TYPE;
using Scope = SmartCardOps.WinSCard;

namespace SmartCardOps
{
    /// <summary>
    /// The handle fields are plain instance fields with no locking, and every test method
    /// overwrites them, so calls on one instance must not overlap. Dispose releases only the loaded
    /// library handle; card handles and contexts are released by each test's own teardown.
    /// </summary>
    public class ZMotifOpsContactSCM: IDisposable
    {
        //*********************************************************************
        // MCardError.h
        //*********************************************************************
        public const uint SCARD_CODE_BASE = 0x80100000;
        public const int COSTOMER_CODE_FLAG = 0x20000000;
        public const int MCARD_OFFSET = 0x00000800;
        public const int MCARD_E_OFFSET = 0x00000000;
        public const int MCARD_W_OFFSET = 0x00000065;
        /// <summary>
        /// Worked value: 0x80100000 + 0x20000000 + 0x00000800 = 0xA0100800.
        /// </summary>
        public const uint MCARD_CODE_BASE = (SCARD_CODE_BASE + COSTOMER_CODE_FLAG + MCARD_OFFSET);
        /// <summary>
        /// Error codes share the base 0xA0100800 because the error offset adds 0.
        /// </summary>
        public const uint MCARD_E_CODE_BASE = (MCARD_CODE_BASE + MCARD_E_OFFSET);        // Error status
        /// <summary>
        /// Warning codes start at 0xA0100800 + 0x65 = 0xA0100865, so no error code below offset
        /// 0x65 can collide with a warning.
        /// </summary>
        public const uint MCARD_W_CODE_BASE = (MCARD_CODE_BASE + MCARD_W_OFFSET);        // Warning status

        /// <summary>
        /// Only this value means success; every test treats any other return as a failure.
        /// </summary>
        public const int MCARD_S_SUCCESS = 0x00000000;        // SUCCESS
        public const uint MCARD_E_INTERNAL_ERROR = (MCARD_E_CODE_BASE + 0x00000001);
        public const uint MCARD_E_NOT_IMPLEMENTED = (MCARD_E_CODE_BASE + 0x00000002);
        public const uint MCARD_E_NOT_INITIALIZED = (MCARD_E_CODE_BASE + 0x00000003);
        public const uint MCARD_E_INCOMPATIBLE_READER = (MCARD_E_CODE_BASE + 0x00000004);
        public const uint MCARD_E_UNKNOWN_CARD = (MCARD_E_CODE_BASE + 0x00000005);
        public const uint MCARD_E_BUFFER_TOO_SMALL = (MCARD_E_CODE_BASE + 0x00000011);
        public const uint MCARD_E_INVALID_PARAMETER = (MCARD_E_CODE_BASE + 0x00000012);
        public const uint MCARD_E_PROTO_MISMATCH = (MCARD_E_CODE_BASE + 0x00000021);
        public const uint MCARD_E_PROTOCOL_ERROR = (MCARD_E_CODE_BASE + 0x00000022);
        /// <summary>
        /// Worked value: 0xA0100800 + 0x23 = 0xA0100823.
        /// </summary>
        public const uint MCARD_E_CHAL_RESP_FAILED = (MCARD_E_CODE_BASE + 0x00000023);
        public const uint MCARD_E_INVALID_MEMORY_RANGE = (MCARD_E_CODE_BASE + 0x00000024);
        public const uint MCARD_E_INVALID_MEMORY_ZONE_ID = (MCARD_E_CODE_BASE + 0x00000031);
        public const uint MCARD_E_INVALID_PIN_ID = (MCARD_E_CODE_BASE + 0x00000032);
        public const uint MCARD_E_INVALID_CHAL_RESP_ID = (MCARD_E_CODE_BASE + 0x00000033);
        /// <summary>
        /// Warnings still count as failures in this class, because the callers check only rc != 0.
        /// </summary>
        public const uint MCARD_W_NOT_ALL_DATA_READ = (MCARD_W_CODE_BASE + 0x00000001);
        public const uint MCARD_W_NOT_ALL_DATA_WRITTEN = (MCARD_W_CODE_BASE + 0x00000002);
        public const uint MCARD_W_PIN_VERIFY_NEEDED = (MCARD_W_CODE_BASE + 0x00000011);
        /// <summary>
        /// Worked value: 0xA0100865 + 0x12 = 0xA0100877. The high bit is set, so as an int this is
        /// negative, which is why Authenticate compares against it with an unchecked cast.
        /// </summary>
        public const uint MCARD_W_PIN_VERIFY_FAILED = (MCARD_W_CODE_BASE + 0x00000012);
        public const uint MCARD_W_NO_PIN_ATTEMPTS_LEFT = (MCARD_W_CODE_BASE + 0x00000013);
        public const uint MCARD_W_NO_UNITS_TO_DECREMENT = (MCARD_W_CODE_BASE + 0x00000014);
        public const uint MCARD_W_REMOVED_CARD = (MCARD_W_CODE_BASE + 0x00000021);

        //*********************************************************************
        // MCardInterface.h
        //*********************************************************************
        public static string GetMCardErrMsg(uint ReturnCode)
        {
            // Callers pass (uint)rc, which turns the negative int codes back into these uint
            // constants. Any value without a case falls to the default text, and that includes 0
            // and the -1 this class sets itself, which becomes 0xFFFFFFFF.
            switch (ReturnCode)
            {
                case MCARD_E_INTERNAL_ERROR:
                    return "Internal error.";
                case MCARD_E_NOT_IMPLEMENTED:
                    return "Not implemented.";
                case MCARD_E_NOT_INITIALIZED:
                    return "Not initialized";
                case MCARD_E_INCOMPATIBLE_READER:
                    return "Incompatible reader.";
                case MCARD_E_UNKNOWN_CARD:
                    return "Unknown card.";
                case MCARD_E_BUFFER_TOO_SMALL:
                    return "Buffer is too small.";
                case MCARD_E_INVALID_PARAMETER:
                    return "Invalid parameter.";
                case MCARD_E_PROTOCOL_ERROR:
                    return "Protocol Error.";
                case MCARD_E_CHAL_RESP_FAILED:
                    return "Challenge response failed.";
                case MCARD_E_INVALID_MEMORY_RANGE:
                    return "Invalid memory range.";
                case MCARD_E_INVALID_MEMORY_ZONE_ID:
                    return "Invalid memory zone ID.";
                case MCARD_E_INVALID_PIN_ID:
                    return "Invalide PIN ID.";
                case MCARD_E_INVALID_CHAL_RESP_ID:
                    return "Invalid challenge response ID.";
                case MCARD_W_NOT_ALL_DATA_READ:
                    return "Could not read all the data.";
                case MCARD_W_NOT_ALL_DATA_WRITTEN:
                    return "Could not write all the data.";
                case MCARD_W_PIN_VERIFY_NEEDED:
                    return "PIN verification required.";
                case MCARD_W_PIN_VERIFY_FAILED:
                    return "PIN verification failed.";
                case MCARD_W_NO_PIN_ATTEMPTS_LEFT:
                    return "No PIN verification attempts remain.";
                case MCARD_W_NO_UNITS_TO_DECREMENT:
                    return "No units to decrement.";
                // The order of the cases does not matter, because each constant has a distinct
                // value.
                case MCARD_E_PROTO_MISMATCH:
                    return "The requested protocols are incompatible with the protocol currently in use with the card.";
                case MCARD_W_REMOVED_CARD:
                    return "The smart card has been removed.";
                default:
                    return "?";
            }
        }
        //*********************************************************************
        // Library Definitions
        //*********************************************************************
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// Used only by Dispose, to release the handle that LoadMCSCMDLL got.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern void FreeLibrary(IntPtr handle);

        /// <summary>
        /// Each MCSCM.dll import returns an int status code, and the calling code treats 0 as
        /// success and anything else as failure.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardConnect(IntPtr cardContext, int connectMode, byte cardType, out IntPtr cardHandle);

        [DllImport("MCSCM.dll")]
        private static extern int MCardDisconnect(IntPtr cardHandle, int disposition);

        /// <summary>
        /// Fills attrib and reports how many bytes it used through attribSize; GetCardType accepts
        /// only a one-byte result.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardGetAttrib(IntPtr cardHandle, int attribType, byte[] attrib, out int attribSize);

        /// <summary>
        /// Takes the PC/SC context from SCardEstablishContext plus a reader name, and returns the
        /// library's card context that Connect and Shutdown use.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardInitialize(IntPtr context, string readerName, out IntPtr cardContext, out int version);

        /// <summary>
        /// readLen goes in as the byte count wanted, and the tests then check it as the count
        /// reported back.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardReadMemory(IntPtr cardHandle, byte memZone, int offset, byte[] readBuffer, ref int readLen);

        [DllImport("MCSCM.dll")]
        private static extern int MCardShutdown(IntPtr cardContext);

        /// <summary>
        /// pinLen is passed separately from the array, so the tests choose how many key bytes to
        /// present: 2 for SLE4428 and 3 for the other types.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardVerifyPIN(IntPtr cardHandle, byte pinNumb, byte[] pinBuf, byte pinLen);

        /// <summary>
        /// writeLen is passed by ref, so its value after the call can differ from the value passed
        /// in; the loops that reuse it depend on this.
        /// </summary>
        [DllImport("MCSCM.dll")]
        private static extern int MCardWriteMemory(IntPtr cardHandle, byte memZone, int offset, byte[] writeBuffer, ref int writeLen);

        /// <summary>
        /// The library card context, set by Initialize and used by Connect and Shutdown.
        /// </summary>
        private IntPtr _cardContext = IntPtr.Zero;
        /// <summary>
        /// The card handle, set by Connect and used by every card operation up to Disconnect.
        /// </summary>
        private IntPtr _cardHandle = IntPtr.Zero;
        /// <summary>
        /// The PC/SC context, set by EstablishContext and used by Initialize and ReleaseContext.
        /// </summary>
        private IntPtr _context = IntPtr.Zero;
        private IntPtr _MCSCMDLLHandle = IntPtr.Zero;
        /// <summary>
        /// The card type code stays set between calls. The next test on the same object passes it
        /// to Connect before it is read from the card again.
        /// </summary>
        private byte _smartCardType;

        /// <summary>
        /// The bool that LoadMCSCMDLL returns is not kept, so errMsg is the only result the caller
        /// sees.
        /// </summary>
        public ZMotifOpsContactSCM(out string errMsg)
        {
            errMsg = string.Empty;

            LoadMCSCMDLL(out errMsg);
        }

        /// <summary>
        /// Returns true whenever LoadLibrary returns, whatever handle value it gives; it returns
        /// false only when an exception was caught.
        /// </summary>
        private bool LoadMCSCMDLL(out string errMsg)
        {
            errMsg = string.Empty;
            try
            {
                // The DllImport calls bind MCSCM.dll by name on their own. This handle is kept
                // only so that Dispose can release it.
                _MCSCMDLLHandle = LoadLibrary("MCSCM.dll");
                return true;
            }
            catch (Exception ex)
            {
                _MCSCMDLLHandle = IntPtr.Zero;
                errMsg = ex.Message;
            }

            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path frees the library. The finalizer passes false, so nothing
        /// is freed from the finalizer thread.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing)
        {
            // A zero handle means nothing was loaded, and FreeLibrary is skipped.
            if ((IsDisposing) && (_MCSCMDLLHandle != IntPtr.Zero))
            {
                FreeLibrary(_MCSCMDLLHandle);
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~ZMotifOpsContactSCM()
        {
            Dispose(false);
        }

        /// <summary>
        /// Reads the card type from the card, and sets the caller's smartCardType to a family label
        /// such as "SLExx28". fullTest chooses between the whole test range and the single row at
        /// offset 31. Error texts carry the raw numeric code instead of the library message.
        /// Returns 0 when every row matched; otherwise it returns the failing library code or -1.
        /// </summary>
        public int ContactTest(ref string smartCardType, string readerName, byte[] key, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("ContactTest");
            errMsg = string.Empty;

            // i is the first pattern byte of the current row, and j is the next byte to put into
            // it.
            byte j = 0, i = 0;

            // aW holds the expected pattern and r receives what was read. Both hold 20 bytes,
            // enough for a 16-byte row.
            byte[] aW = null;
            byte[] r = null;
            bool unequal = false;
            int connectMode = (int)CONNECTION_MODE.INTELLIGENT;

            int rc = 0;

            // tn is the first pattern byte, 65, and n is the memory offset of the current row.
            int tn = 65, n;
            int count = 0;
            int number_of_rows = 0;
            int y = 0;
            int version = 0;

            try
            {
                aW = new byte[20];
                r = new byte[20];

                //*********************************************************************
                // Establish Context
                //*********************************************************************
                rc = EstablishContext();
                // Nothing has been opened yet, but the finally block still calls Disconnect,
                // Shutdown and ReleaseContext on whatever the fields hold.
                if (rc != 0)
                {
                    errMsg = "SCM: Establish Context Failed";
                    return rc;
                }

                //*********************************************************************
                // Initialize context
                //*********************************************************************
                rc = Initialize(readerName, out version);
                // Initialize has already retried up to 5 times, so this is the code from its last
                // try.
                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Initialization Error: " + rc.ToString();
                    return rc;
                }

                //*********************************************************************
                // Connect to the card
                //*********************************************************************
                DateTime start = DateTime.Now;

                // Each pass calls Connect, which itself tries up to 3 times. If that fails
                // quickly, the loop sleeps 500 ms and rebuilds the context. Passes at roughly 0,
                // 0.5, 1.0 s and onward keep going until the elapsed time reaches 4 whole seconds.
                do
                {
                    // _smartCardType here is the type from this object's previous run, or 0 on a
                    // new instance.
                    rc = Connect(_smartCardType, connectMode);

                    if (rc == 0)
                        break;

                    DateTime end = DateTime.Now;

                    TimeSpan duration = end - start;

                    // Seconds is the whole-second part of the span, so 3.9 s gives 3 and the loop
                    // goes on, while 4.0 s gives 4 and the loop stops.
                    if (duration.Seconds > 3)
                    {
                        // -1 replaces the last Connect code, so the error text reports -1 and not
                        // the library's status.
                        rc = -1;
                        break;
                    }

                    // Between attempts the card connection, library context and PC/SC context are
                    // all closed and opened again, so the next Connect uses fresh _context and
                    // _cardContext values.
                    Thread.Sleep(500);
                    if (!DisconnectSmartCardConnection())
                    {
                        rc = -1;
                        break;
                    }
                    if (!ReconnectSmartCardConnection(readerName))
                    {
                        rc = -1;
                        break;
                    }
                }
                while (true);

                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Connection Error: " + rc.ToString();
                    return rc;
                }


                // Cleared before the read from the card. If GetCardType fails, the field stays 0,
                // and the next test on this object connects with type 0.
                _smartCardType = 0;

                rc = GetCardType();
                if (rc != 0)
                {
                    errMsg = "Contact Smart Card Get Card Type Error: " + rc.ToString();
                    return rc;
                }

                // From here on, the type code read from the card decides the PIN length, the test
                // range and the row lengths.
                switch (_smartCardType)
                {
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE4428:
                        smartCardType = "SLExx28";
                        // Presents key number 0 with a length of 2, taken from the caller's key.
                        rc = Authenticate(0, key, 2);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx28: Verify Pin Error: " + rc.ToString();
                            // This break leaves rc at the Authenticate code. That has the same
                            // effect as returning it, because the finally block tears down and rc
                            // is returned after it.
                            break;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        if (fullTest)
                        {
                            // Rows start at 31 and step by 16: 31, 47, up to 1007, which makes 62
                            // rows. The short test stops after the single row at 31.
                            number_of_rows = 1007;
                        }
                        else
                        {
                            number_of_rows = 31;
                        }
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            // The last row writes 13 bytes, covering offsets 1007 to 1019. Every
                            // other row writes 16.
                            if (n == 1007)
                            {
                                count = 13;
                            }
                            else
                            {
                                count = 16;
                            }

                            for (y = 0; y < count; y++)
                            {
                                // Row k holds the bytes 65+k, 66+k and onward. For example, the
                                // row at 31 gets 65 to 80 and the row at 47 gets 66 to 81. The
                                // largest byte, in the 1007 row, is 126+12 = 138, so the byte
                                // counter never wraps.
                                aW[y] = j++;
                            }

                            // count goes in by ref, but the next pass sets it again before any
                            // use, so a changed value does not carry over.
                            rc = MemoryWrite(0, n, aW, ref count);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx28: Write Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }
                            else
                                j = ++i;
                        }

                        // The read pass builds the same expected pattern again from 65, so the
                        // written rows don't need to be kept.
                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            if (n == 1007)
                            {
                                count = 13;
                            }
                            else
                            {
                                count = 16;
                            }

                            for (y = 0; y < count; y++)
                            {
                                aW[y] = j++;
                            }
                            // count goes in as the requested length and comes back as the length
                            // the library reports, and the check below uses that value.
                            rc = MemoryRead(0, n, r, ref count);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }
                            else
                            {
                                // A short or long read fails with -1 before any byte is compared.
                                // The 1007 row must report 13 bytes, and every other row must
                                // report 16.
                                if (n == 1007 && count != 13)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + count.ToString();
                                    rc = -1;
                                    return rc;
                                }
                                else
                                    if (n != 1007 && count != 16)
                                    {
                                        errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + count.ToString();
                                        rc = -1;
                                        return rc;
                                    }
                            }
                            // unequal stays true only when every one of the count bytes matches;
                            // the first mismatch sets it false and stops the loop.
                            unequal = true;
                            for (y = 0; y < count; y++)
                            {
                                if (aW[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                rc = -1;
                                // Same outcome as returning, because the finally block and the
                                // return after it still run.
                                break;
                            }
                            j = ++i;
                        }
                        break;

                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE42X2:
                        smartCardType = "SLExx42";
                        // Type SLE42X2 presents 3 bytes of the caller's key as key number 0.
                        rc = Authenticate(0, key, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx42: Verify Pin Error: " + rc.ToString();
                            return rc;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        if (fullTest)
                        {
                            // 239 gives the rows 31, 47, up to 239, which makes 14 rows of 16
                            // bytes each. None of them is shortened.
                            number_of_rows = 239;
                        }
                        else
                        {
                            number_of_rows = 31;
                        }
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                aW[y] = j++;
                            }
                            // Set again for every row because MemoryWrite takes it by ref.
                            count = 16;

                            rc = MemoryWrite(0, n, aW, ref count);

                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Write Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }
                            else
                                j = ++i;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                aW[y] = j++;
                            }
                            count = 16;
                            // Unlike the SLE4428 branch, this branch does not check the length
                            // that comes back.
                            rc = MemoryRead(0, n, r, ref count);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Read Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }

                            unequal = true;
                            for (y = 0; y < aW.Length; y++)
                            {
                                if (aW[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                rc = -1;
                                return rc;
                            }
                            j = ++i;
                        }
                        break;

                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE6636:
                        smartCardType = "SLE6636";
                        // The caller's key is not used for this type. A fixed 3-byte key1 is
                        // presented in its place.
                        byte[] key1 = { 0x00, 0x00, 0x00 };
                        rc = Authenticate(0, key1, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLE6636: Verify Pin Error: " + rc.ToString();
                            return rc;
                        }

                        tn = 65;
                        // The write and read passes match the SLE4428 branch: 62 rows in the full
                        // test, with a 13-byte last row at 1007.
                        j = i = (byte)tn;
                        if (fullTest)
                        {
                            number_of_rows = 1007;
                        }
                        else
                        {
                            number_of_rows = 31;
                        }
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            if (n == 1007)
                            {
                                count = 13;
                            }
                            else
                            {
                                count = 16;
                            }
                            for (y = 0; y < count; y++)
                            {
                                aW[y] = j++;
                            }
                            rc = MemoryWrite(0, n, aW, ref count);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Write Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }
                            else
                                j = ++i;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            if (n == 1007)
                            {
                                count = 13;
                            }
                            else
                            {
                                count = 16;
                            }

                            for (y = 0; y < count; y++)
                            {
                                aW[y] = j++;
                            }

                            rc = MemoryRead(0, n, r, ref count);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + n.ToString() + "] Error: " + rc.ToString();
                                return rc;
                            }
                            else
                            {
                                if (n == 1007 && count != 13)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + count.ToString();
                                    rc = -1;
                                    return rc;
                                }
                                else
                                    if (n != 1007 && count != 16)
                                    {
                                        errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + count.ToString();
                                        rc = -1;
                                        return rc;
                                    }
                            }
                            unequal = true;
                            for (y = 0; y < count; y++)
                            {
                                if (aW[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                rc = -1;
                                return rc;
                            }
                            j = ++i;
                        }
                        break;

                    //-----------------------------------------------------------------------
                    default:
                        // A type code with no case, including the 0 left by a failed read, ends
                        // the test with -1 before any PIN is presented.
                        rc = -1;
                        errMsg = "SCM: Contact Smart Card: Unknown Card";
                        unequal = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes -1 with its message, and teardown still runs in the
                // finally block.
                errMsg = "ContactTest Exception: " + ex.Message;
                rc = -1;
            }
            finally
            {
                // Runs on every exit, including the early returns, and tears down in the reverse
                // order of setup. The three return codes are ignored.
                Disconnect();
                Shutdown();
                ReleaseContext();
            }

            return rc;
        }

        /// <summary>
        /// Returns true whenever the three calls return, whatever status codes they give. An
        /// exception is rethrown to the caller's catch.
        /// </summary>
        private bool DisconnectSmartCardConnection()
        {
            try
            {
                Disconnect();
                Shutdown();
                ReleaseContext();

                return true;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Repeats only the first two setup steps, EstablishContext and Initialize. The caller's
        /// loop does the Connect.
        /// </summary>
        private bool ReconnectSmartCardConnection(string readerName)
        {
            try
            {
                LogEntries.LogAppend("ReconnectSmartCardConnection");

                int version = 0;
                int rc = EstablishContext();
                if (rc != 0)
                {
                    // false makes the caller's connect loop stop with -1.
                    return false;
                }

                rc = Initialize(readerName, out version);
                if (rc != 0)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Always runs the full range, with the card type taken from the smartCardType text instead
        /// of read from the card. Codes are turned into errMsg text through GetMCardErrMsg
        /// and logged.
        /// </summary>
        public int ContactTest( string smartCardType, string readerName, byte[] key, out string errMsg)
        {
            // errMsg is assigned first because it is an out parameter that the early returns must
            // leave set.
            errMsg = string.Empty;
            LogEntries.LogAppend("ContactTest");

            byte j = 0, i = 0;

            byte[] data = null;
            byte[] r = null;
            bool unequal = false;
            // rc holds each call's return code and is the method's result.
            int rc = 0;

            try
            {
                int number_of_rows = 0;
                int connectMode = (int)CONNECTION_MODE.INTELLIGENT;
                // somelength is the write length and readlength the read length. Both go by ref to
                // the library.
                int somelength = 0;
                int readlength = 0;
                int tn = 65, n, y;
                int count = 0;

                int version = 0;

                // data holds the expected pattern and r the bytes read back, both 20 bytes.
                data = new byte[20];
                r = new byte[20];

                //*********************************************************************
                // Establish Context
                //*********************************************************************
                rc = EstablishContext();
                if (rc != 0)
                {
                    errMsg = "SCM: Establish Context Failed";
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Initialize context
                //*********************************************************************
                rc = Initialize(readerName, out version);
                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Initialization Error: ";
                    // The library code is turned into text here, unlike the first overload, which
                    // prints the number.
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Connect to the card
                //*********************************************************************
                DateTime start = DateTime.Now;
                // The type comes from substrings of the caller's text. For example, "SLE5542"
                // contains "5542" and maps to SLE42X2. Text matching neither pair leaves the field
                // as it was, which is 0 on a new instance and leads to the unknown-card branch. A
                // null smartCardType throws at Contains, and the catch rethrows it.
                if (smartCardType.Contains("4442") ||
                    smartCardType.Contains("5542"))
                {
                    _smartCardType = (byte)CardType.SLE42X2;
                }
                else if (smartCardType.Contains("4428") ||
                    smartCardType.Contains("5528"))
                {
                    _smartCardType = (byte)CardType.SLE4428;
                }

                // Unlike the first overload, failed attempts do not rebuild the context. Once 4
                // whole seconds have passed, the loop leaves rc at the last Connect code.
                do
                {
                    rc = Connect(_smartCardType, connectMode);

                    if (rc == 0)
                        break;

                    DateTime end = DateTime.Now;

                    TimeSpan duration = end - start;

                    if (duration.Seconds > 3)
                    {
                        break;
                    }

                    Thread.Sleep(500);
                }
                while (true);


                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Connection Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                // No GetCardType call is made, so the SLE6636 branch is reached only when the
                // field already held that code from an earlier call on this object.
                switch (_smartCardType)
                {
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE4428:
                        smartCardType = "SLExx28";
                        rc = Authenticate(0, key, 2);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx28: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                            // The break returns the Authenticate code after teardown.
                            break;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        // Always the full range: 62 rows from 31 to 1007.
                        number_of_rows = 1007;
                        // In this branch every row, and not only the last, is written as 13 bytes.
                        somelength = 13;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            for (count = 0; count < somelength; count++)
                            {
                                data[count] = j++;
                            }
                            // somelength goes by ref and is not set again in this loop, so the
                            // value the library leaves is the length used to fill and write the
                            // next row.
                            rc = MemoryWrite(0, n, data, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx28: Write Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            j = ++i;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            // Set again for every row because MemoryRead takes it by ref.
                            readlength = 13;
                            for (y = 0; y < readlength; y++)
                            {
                                data[y] = j++;
                            }
                            rc = MemoryRead(0, n, r, ref readlength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            // Only the 1007 row has its length checked. Other rows are compared
                            // over whatever length came back.
                            if (n == 1007 && readlength != 13)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + readlength.ToString();
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            unequal = true;
                            for (y = 0; y < readlength; y++)
                            {
                                if (data[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            j = ++i;
                        }
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE42X2:
                        smartCardType = "SLExx42";
                        rc = Authenticate(0, key, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx42: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                            break;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        // Always the full range: 14 rows of 16 bytes, from 31 to 239.
                        number_of_rows = 239;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                data[y] = j++;
                            }
                            // Set again for every row because MemoryWrite takes it by ref.
                            somelength = 16;

                            rc = MemoryWrite(0, n, data, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Write Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            j = ++i;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                data[y] = j++;
                            }

                            readlength = 16;
                            rc = MemoryRead(0, n, r, ref readlength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Read Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            unequal = true;
                            for (y = 0; y < data.Length; y++)
                            {
                                if (data[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            j = ++i;
                        }
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE6636:
                        smartCardType = "SLE6636";
                        // The caller's key is not used for this type. A fixed 3-byte key1 is
                        // presented in its place.
                        byte[] key1 = { 0x00, 0x00, 0x00 };
                        rc = Authenticate(0, key1, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLE6636: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                            break;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        // 62 rows of 13 bytes each; somelength is set again for every row below.
                        number_of_rows = 1007;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            somelength = 13;
                            for (y = 0; y < somelength; y++)
                            {
                                data[y] = j++;
                            }
                            rc = MemoryWrite(0, n, data, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Write Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            j = ++i;
                        }

                        tn = 65;
                        j = i = (byte)tn;
                        for (n = 31; n <= number_of_rows; n = n + 16)
                        {
                            readlength = 13;
                            for (y = 0; y < readlength; y++)
                            {
                                data[y] = j++;
                            }
                            rc = MemoryRead(0, n, r, ref readlength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + n.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            if (n == 1007 && readlength != 13)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + n.ToString() + "] Length is " + readlength.ToString();
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            unequal = true;
                            for (y = 0; y < readlength; y++)
                            {
                                if (data[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Address [" + n.ToString() + " ] Written vs. Read Failed";
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            j = ++i;
                        }
                        break;
                    //-----------------------------------------------------------------------
                    default:
                        // Reached when the text mapped to no known type and no earlier call left
                        // one in the field.
                        rc = -1;
                        errMsg = "SCM: Contact Smart Card: Unknown Card";
                        LogEntries.LogAppend(errMsg);
                        unequal = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Passes the exception on to the caller. errMsg keeps whatever text was set before
                // it, and the finally block still runs first.
                throw ex;
            }
            finally
            {
                // Clearing the locals has no effect on the caller. The teardown calls that follow
                // are the part that matters.
                data = null;
                r = null;
                Disconnect();
                Shutdown();
                ReleaseContext();
            }

            return rc;
        }

        /// <summary>
        /// Checks only that the card connects, reports a known type and accepts the PIN. No memory
        /// is read or written. Returns the last library code, or -1 on an unknown card or an error.
        /// </summary>
        public int ContactCalibrationTest(string readerName, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("ContactCalibrationTest");

            errMsg = string.Empty;
            int rc = 0;

            try
            {
                int connectMode = (int)CONNECTION_MODE.INTELLIGENT;
                int version = 0;

                //*********************************************************************
                // Establish Context
                //*********************************************************************
                rc = EstablishContext();
                if (rc != 0)
                {
                    errMsg = "SCM: Establish Context Failed";
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Initialize context
                //*********************************************************************
                rc = Initialize(readerName, out version);
                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Initialization Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Connect to the card
                //*********************************************************************
                DateTime start = DateTime.Now;

                do
                {
                    // Connects with the type left by the last call on this object, or 0 on a new
                    // instance. The real type is read from the card after the connection succeeds.
                    rc = Connect(_smartCardType, connectMode);

                    if (rc == 0)
                        break;

                    DateTime end = DateTime.Now;

                    TimeSpan duration = end - start;

                    if (duration.Seconds > 3)
                    {
                        break;
                    }

                    Thread.Sleep(500);
                }
                while (true);

                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Connection Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                // Cleared so that a failed read leaves no stale type for the next call.
                _smartCardType = 0;

                rc = GetCardType();
                if (rc != 0)
                {
                    errMsg = "Contact Smart Card Get Card Type Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                switch (_smartCardType)
                {
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE4428:
                        // The Authenticate code becomes the result: 0 means the PIN was accepted.
                        rc = Authenticate(0, key, 2);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx28: Verify Pin Error: ";
                        }
                        errMsg += GetMCardErrMsg((uint)rc);
                        LogEntries.LogAppend(errMsg);
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE42X2:
                        rc = Authenticate(0, key, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx42: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                        }
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE6636:
                        byte[] key1 = { 0x00, 0x00, 0x00 };
                        // The caller's key is not used for this type. The fixed 3-byte key1 is
                        // presented.
                        rc = Authenticate(0, key1, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLE6636: Verify Pin Error: " + rc.ToString();
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                        }
                        break;
                    //-----------------------------------------------------------------------
                    default:
                        // A type code with no case fails with -1 after the connection succeeded.
                        rc = -1;
                        errMsg = "SCM: Contact Smart Card: Unknown Card";
                        LogEntries.LogAppend(errMsg);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are turned into -1 with a message and are not rethrown, unlike the
                // text-typed overload.
                rc = -1;
                errMsg = "ContactCalibrationTest exception: " + ex.Message;
                LogEntries.LogAppend(errMsg);
            }
            finally
            {
                Disconnect();
                Shutdown();
                ReleaseContext();
            }

            return rc;
        }


        /// <summary>
        /// Fills every byte of every row with one value parsed from dataToEncode, in place of a
        /// rising pattern. The card type is read from the card, and fullTest chooses the range as
        /// in the first overload. Error texts carry library messages. Returns 0 when every row
        /// reads back as written; otherwise it returns the failing code or -1.
        /// </summary>
        public int ContactTest(ref string smartCardType, string readerName, byte[] key, bool fullTest, string dataToEncode, out string errMsg)
        {
            errMsg = string.Empty;
            LogEntries.LogAppend("ContactTest");

            byte[] data = null;
            byte[] r = null;
            int rc = 0;

            try
            {
                data = new byte[20];
                r = new byte[20];
                // Parsed as base 10 before any card access. "200" gives the byte 200, "300" makes
                // ToByte throw an OverflowException, and "abc" makes ToInt32 throw a
                // FormatException. Either exception ends in the catch with -1, and teardown still
                // runs on the current field values.
                int intDataToEncode = Convert.ToInt32(dataToEncode, 10);
                byte user_data = Convert.ToByte(intDataToEncode);

                bool unequal = false;
                int y = 0;
                int number_of_rows = 0;
                int rownumber;
                int connectMode = (int)CONNECTION_MODE.INTELLIGENT;
                int somelength;

                int version = 0;

                //*********************************************************************
                // Establish Context
                //*********************************************************************
                rc = EstablishContext();
                if (rc != 0)
                {
                    errMsg = "SCM: Establish Context Failed";
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Initialize context
                //*********************************************************************
                rc = Initialize(readerName, out version);
                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Initialization Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                //*********************************************************************
                // Connect to the card
                //*********************************************************************
                DateTime start = DateTime.Now;

                // Retried for up to 4 whole seconds without rebuilding the context, as in the
                // calibration test.
                do
                {
                    rc = Connect(_smartCardType, connectMode);

                    if (rc == 0)
                        break;

                    DateTime end = DateTime.Now;

                    TimeSpan duration = end - start;

                    if (duration.Seconds > 3)
                    {
                        break;
                    }

                    Thread.Sleep(500);
                }
                while (true);

                if (rc != 0)
                {
                    errMsg = "SCM: Contact Smart Card Connection Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                // Cleared before the read from the card, so a failed read leaves 0 for the next
                // call.
                _smartCardType = 0;

                rc = GetCardType();
                if (rc != 0)
                {
                    errMsg = "Contact Smart Card Get Card Type Error: ";
                    errMsg += GetMCardErrMsg((uint)rc);
                    LogEntries.LogAppend(errMsg);
                    return rc;
                }

                switch (_smartCardType)
                {
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE4428:
                        smartCardType = "SLExx28";
                        rc = Authenticate(0, key, 2);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx28: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                        }
                        else
                        {
                            // The tests sit in the else branch, so a refused PIN skips all memory
                            // access and returns its code after teardown.
                            if (fullTest)
                            {
                                // 62 rows from 31 to 1007 in the full test; the short test writes
                                // only the row at 31.
                                number_of_rows = 1007;
                            }
                            else
                            {
                                number_of_rows = 31;
                            }
                            for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                            {
                                if (rownumber == 1007)
                                {
                                    somelength = 13;
                                }
                                else
                                {
                                    somelength = 16;
                                }
                                for (y = 0; y < somelength; y++)
                                {
                                    // Every byte is the same value, so each row's expected content
                                    // is the same, and the read pass only has to fill data again.
                                    data[y] = user_data;
                                }
                                // somelength is set again at the top of every row, so a value
                                // changed by the library does not carry over.
                                rc = MemoryWrite(0, rownumber, data, ref somelength);
                                if (rc != 0)
                                {
                                    errMsg = "SCM: Contact Smart Card SLExx28: Write Memory Address [" + rownumber.ToString() + "] Error: ";
                                    errMsg += GetMCardErrMsg((uint)rc);
                                    LogEntries.LogAppend(errMsg);
                                    return rc;
                                }
                            }

                            for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                            {
                                if (rownumber == 1007)
                                {
                                    somelength = 13;
                                }
                                else
                                {
                                    somelength = 16;
                                }
                                for (y = 0; y < somelength; y++)
                                {
                                    data[y] = user_data;
                                }
                                // somelength comes back as the length the library reports, and the
                                // two checks below require 13 for the 1007 row and 16 for every
                                // other row.
                                rc = MemoryRead(0, rownumber, r, ref somelength);
                                if (rc != 0)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + rownumber.ToString() + "] Error: ";
                                    errMsg += GetMCardErrMsg((uint)rc);
                                    LogEntries.LogAppend(errMsg);
                                    return rc;
                                }
                                if (rownumber == 1007 && somelength != 13)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + rownumber.ToString() + "] Length is " + somelength.ToString();
                                    LogEntries.LogAppend(errMsg);
                                    return -1;
                                }
                                if (rownumber != 1007 && somelength != 16)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + rownumber.ToString() + "] Length is " + somelength.ToString();
                                    LogEntries.LogAppend(errMsg);
                                    return -1;
                                }
                                unequal = true;
                                // The comparison covers only the reported length, which the checks
                                // above have already confirmed.
                                for (y = 0; y < somelength; y++)
                                {
                                    if (data[y] != r[y])
                                    {
                                        unequal = false;
                                        break;
                                    }
                                }
                                if (!unequal)
                                {
                                    errMsg = "SCM: Contact Smart Card SLE44xx: Address [" + rownumber.ToString() + " ] Written vs. Read Failed";
                                    LogEntries.LogAppend(errMsg);
                                    return -1;
                                }
                            }
                        }
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE42X2:
                        smartCardType = "SLExx42";
                        rc = Authenticate(0, key, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLExx42: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                            // Unlike the SLE4428 branch, a refused PIN returns at once. Teardown
                            // still runs in the finally block.
                            return rc;
                        }
                        if (fullTest) {
                            // 239 gives 14 rows of 16 bytes; the short test writes only the row at
                            // 31.
                            number_of_rows = 239;
                        } else {
                            number_of_rows = 31;
                        }
                        for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                data[y] = user_data;
                            }
                            somelength = 16;

                            rc = MemoryWrite(0, rownumber, data, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Write Memory Address [" + rownumber.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                        }

                        for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                        {
                            for (y = 0; y < 16; y++)
                            {
                                data[y] = user_data;
                            }

                            // Set again before the read because MemoryRead takes it by ref.
                            somelength = 16;
                            rc = MemoryRead(0, rownumber, r, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Read Memory Address [" + rownumber.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            unequal = true;
                            for (y = 0; y < data.Length; y++)
                            {
                                if (data[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLExx42: Address [" + rownumber.ToString() + " ] Written vs. Read Failed";
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                        }
                        break;
                    //-----------------------------------------------------------------------
                    case (byte)CardType.SLE6636:
                        smartCardType = "SLE6636";
                        // The caller's key is not used for this type; the fixed 3-byte key1 is
                        // presented.
                        byte[] key1 = { 0x00, 0x00, 0x00 };
                        rc = Authenticate(0, key1, 3);
                        if (rc != 0)
                        {
                            errMsg = "SCM: Contact Smart Card SLE6636: Verify Pin Error: ";
                            errMsg += GetMCardErrMsg((uint)rc);
                            LogEntries.LogAppend(errMsg);
                            return rc;
                        }
                        if (fullTest)
                        {
                            // Same range as SLE4428: 62 rows in the full test, with a 13-byte last
                            // row at 1007.
                            number_of_rows = 1007;
                        }
                        else
                        {
                            number_of_rows = 31;
                        }
                        for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                        {
                            if (rownumber == 1007)
                            {
                                somelength = 13;
                            }
                            else
                            {
                                somelength = 16;
                            }
                            for (y = 0; y < somelength; y++)
                            {
                                data[y] = user_data;
                            }
                            rc = MemoryWrite(0, rownumber, data, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Write Memory Address [" + rownumber.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                        }

                        for (rownumber = 31; rownumber <= number_of_rows; rownumber = rownumber + 16)
                        {
                            if (rownumber == 1007)
                            {
                                somelength = 13;
                            }
                            else
                            {
                                somelength = 16;
                            }
                            for (y = 0; y < somelength; y++)
                            {
                                data[y] = user_data;
                            }
                            rc = MemoryRead(0, rownumber, r, ref somelength);
                            if (rc != 0)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Read Memory Address [" + rownumber.ToString() + "] Error: ";
                                errMsg += GetMCardErrMsg((uint)rc);
                                LogEntries.LogAppend(errMsg);
                                return rc;
                            }
                            if (rownumber == 1007 && somelength != 13)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + rownumber.ToString() + "] Length is " + somelength.ToString();
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            if (rownumber != 1007 && somelength != 16)
                            {
                                errMsg = "SCM: Contact Smart Card SLE44xx: Incorrect data out length for Address [" + rownumber.ToString() + "] Length is " + somelength.ToString();
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                            unequal = true;
                            for (y = 0; y < somelength; y++)
                            {
                                if (data[y] != r[y])
                                {
                                    unequal = false;
                                    break;
                                }
                            }
                            if (!unequal)
                            {
                                errMsg = "SCM: Contact Smart Card SLE6636: Address [" + rownumber.ToString() + " ] Written vs. Read Failed";
                                LogEntries.LogAppend(errMsg);
                                return -1;
                            }
                        }
                        break;
                    //-----------------------------------------------------------------------
                    default:
                        // A type code with no case fails with -1 and no memory access.
                        errMsg = "SCM: Contact Smart Card: Unknown Card";
                        LogEntries.LogAppend(errMsg);
                        unequal = false;
                        rc = -1;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception's message is kept, with no prefix naming the method.
                errMsg = ex.Message;
                rc = -1;
            }
            finally
            {
                data = null;
                r = null;
                Disconnect();
                Shutdown();
                ReleaseContext();
            }

            return rc;
        }

        /// <summary>
        /// Opens a user-scope PC/SC context into _context; that value is needed by Initialize and
        /// by ReleaseContext. Returns the PC/SC status code, where 0 means success.
        /// </summary>
        private int EstablishContext()
        {
            LogEntries.LogAppend("EstablishContext");
            return WinSCard.SCardEstablishContext((uint)Scope.SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, ref _context);
        }

        /// <summary>
        /// Releases whatever _context holds; the field is not cleared afterwards.
        /// </summary>
        private int ReleaseContext()
        {
            LogEntries.LogAppend("ReleaseContext");
            return WinSCard.SCardReleaseContext(_context);
        }

        /// <summary>
        /// Tries up to 5 times with no pause and stops at the first 0. Each try overwrites
        /// _cardContext and version, and the last code is returned.
        /// </summary>
        public int Initialize(string readerName, out int version)
        {
            int rc = 0;
            version = 0;

            LogEntries.LogAppend("Initialize");
            for (int i = 0; i < 5; i++)
            {
                rc = MCardInitialize(_context, readerName, out _cardContext, out version);
                if (rc == 0)
                {
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Tries up to 5 times with no pause and returns the last code. Callers in this class
        /// ignore it.
        /// </summary>
        public int Shutdown()
        {
            LogEntries.LogAppend("Shutdown");
            int rc = 0;

            for (int i = 0; i < 5; ++i)
            {
                rc = MCardShutdown(_cardContext);
                if (rc == 0)
                {
                    break;
                }

            }

            return rc;
        }

        /// <summary>
        /// Tries up to 3 times with no pause and overwrites _cardHandle on each try. The test
        /// methods wrap this in their own timed loop, so one timed pass can mean 3 library calls.
        /// </summary>
        public int Connect(byte cardType, int connectionMode)
        {
            LogEntries.LogAppend("Connect");
            int rc = 0;

            for (int i = 0; i < 3; i++)
            {
                rc = MCardConnect(_cardContext, connectionMode, cardType, out _cardHandle);
                if (rc == 0)
                {
                    break;
                }
            }
            return rc;
        }

        /// <summary>
        /// Tries up to 5 times with no pause, passing 0 as the disposition, and returns the last
        /// code. It also runs during teardown when Connect never succeeded.
        /// </summary>
        public int Disconnect()
        {
            LogEntries.LogAppend("Disconnect");
            int rc = 0;

            for (int i = 0; i < 5; i++)
            {
                rc = MCardDisconnect(_cardHandle, 0);
                if (rc == 0)
                {
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// A nonzero result is retried for up to 5 calls, but a PIN the card refused is not
        /// presented again: each refusal uses up one of the card's few tries. The last code is
        /// returned.
        /// </summary>
        public int Authenticate(byte keyNumber, byte[] key, byte keyLength)
        {
            LogEntries.LogAppend("Authenticate");
            int rc = 0;

            for (int i = 0; i < 5; i++)
            {
                rc = MCardVerifyPIN(_cardHandle, keyNumber, key, keyLength);
                // The unchecked cast turns 0xA0100877 into the negative int that the library
                // returns, so this refusal can be matched and the loop stops without presenting
                // the PIN again.
                if (rc == 0 || rc == unchecked((int)MCARD_W_PIN_VERIFY_FAILED))
                {
                    break;
                }
            }

            return rc;
        }
        /// <summary>
        /// On success it stores the card's type code in _smartCardType and returns 0. A library
        /// failure returns the library code and leaves the field at 0. A reply that is not exactly
        /// one byte long returns 1.
        /// </summary>
        public int GetCardType()
        {
            byte[] attrib = null;

            try
            {
                // 128 bytes is the buffer passed to the library; only the first byte is used.
                attrib = new byte[128];

                int attribSize = 0;
                _smartCardType = 0;

                int rc = 0;
                // Tries up to 5 times with no pause; attribSize is overwritten by each try.
                for (int i = 0; i < 5; i++)
                {
                    rc = MCardGetAttrib(_cardHandle, (int)Attributes.CARD_TYPE, attrib, out attribSize);
                    if (rc == 0)
                    {
                        break;
                    }
                }

                if (rc != 0)
                {
                    return rc;
                }

                // Anything other than a single byte is rejected with 1, so a longer attribute is
                // never cut down to its first byte.
                if (attribSize != 1)
                {
                    return 1;
                }
                _smartCardType = attrib[0];
            }
            catch (Exception ex)
            {
                // Passes the exception on; the finally block only clears the local buffer.
                throw ex;
            }
            finally
            {
                attrib = null;
            }
            return 0;
        }

        /// <summary>
        /// Tries up to 5 times with no pause. readLen is not reset between tries, so each retry
        /// passes whatever value the failed call left in it.
        /// </summary>
        public int MemoryRead(byte memZone, int offset, byte[] readBuffer, ref int readLen)
        {
            int rc = 0;

            for (int i = 0; i < 5; i++)
            {
                rc = MCardReadMemory(_cardHandle, memZone, offset, readBuffer, ref readLen);
                if (rc == 0)
                {
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Tries up to 5 times with no pause. writeLen is not reset between tries, so each retry
        /// sends whatever length the failed call left in it.
        /// </summary>
        public int MemoryWrite(byte memZone, int offset, byte[] writeBuffer, ref int writeLen)
        {
            int rc = 0;

            for (int i = 0; i < 5; i++)
            {
                rc = MCardWriteMemory(_cardHandle, memZone, offset, writeBuffer, ref writeLen);
                if (rc == 0)
                {
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Values for MCardConnect's connectMode. Callers pass INTELLIGENT cast to int.
        /// </summary>
        private enum CONNECTION_MODE : int
        {
            FORCED = 0,
            /// <summary>
            /// The value 1 is what every test passes to Connect.
            /// </summary>
            INTELLIGENT = 1,
        }
    }
}
