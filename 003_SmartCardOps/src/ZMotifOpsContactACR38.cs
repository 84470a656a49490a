/*
 * Runs contact memory-card checks through PC/SC (WinSCard) readers for the card type strings
 * "SLE4428"/"SLE5528" and "SLE4442"/"SLE5542". ContactTest and ContactCalibrationTest pick a path
 * from a substring of the reader name. Each path establishes a context if none is held, connects
 * and powers the card, presents the key, optionally runs a write-then-read memory test, and
 * disconnects. The "acs acr38u" path first sets the card type through a control call on a direct
 * connection. The "acs ccid" path pauses between steps and wraps its memory test in a PC/SC
 * transaction. The generic "acs" path addresses SLExx42 blocks with a single byte. Every step
 * shares the context handle, card handle and active protocol fields, and Disconnect clears the
 * context, so the next run after a Disconnect establishes a new one.
 */
using System;
using System.Threading;

namespace SmartCardOps
{
    /// <summary>
    /// One instance holds one PC/SC context and one card handle at a time. Every entry point and
    /// helper below reads and rewrites those same fields, so overlapping calls on one instance
    /// would share and overwrite them.
    /// </summary>
    public class ZMotifOpsContactACR38
    {
        public ZMotifOpsContactACR38()
        {

        }

        //
        // Contact Smart Card Types
        //
        public const int CT_MCU = 0;        // mcu card - not supported
        /// <summary>
        /// These are card type codes. ConnectACR sends CT_SLE4428 (16) or CT_SLE4442 (18) to the
        /// reader, or 0 for any other type string. Three of the constants are also reused below as
        /// plain numbers: CT_SLE4428 as a 16-byte block size and as the hex radix, CT_SLE4436 (20)
        /// as a scratch buffer size, and CT_AT88SC153 (13) as the byte count of the last SLExx28
        /// block.
        /// </summary>
        public const int CT_IIC_Auto = 1;
        public const int CT_IIC_1K = 2;
        public const int CT_IIC_2K = 3;
        public const int CT_IIC_4K = 4;
        public const int CT_IIC_8K = 5;
        public const int CT_IIC_16K = 6;
        public const int CT_IIC_32K = 7;
        public const int CT_IIC_64K = 8;
        public const int CT_IIC_128K = 9;
        public const int CT_IIC_256K = 10;
        public const int CT_IIC_512K = 11;
        public const int CT_IIC_1024K = 12;
        public const int CT_AT88SC153 = 13;
        public const int CT_AT88SC1608 = 14;
        public const int CT_SLE4418 = 15;
        public const int CT_SLE4428 = 16;   // SLE4428/SLE5528
        public const int CT_SLE4432 = 17;
        public const int CT_SLE4442 = 18;   // SLE4442/SLE5542
        public const int CT_SLE4406 = 19;   // SLE4406/SLE5606 
        public const int CT_SLE4436 = 20; 
        public const int CT_SLE5536 = 21; 
        public const int CT_MCUT0 = 22; 
        public const int CT_MCUT1 = 23; 
        public const int CT_MCU_Auto = 24; 

        /// <summary>
        /// Device type 0x31 already shifted into bits 16 and up, as the CTL_CODE macro does it; the
        /// same value is ORed into each IOCTL code below.
        /// </summary>
        public const long FILE_DEVICE_SMARTCARD = 0x00310000;

        // The CTL_CODE macro creates an I/O control code from the device type, function code, control method, and funcion access.
        public const long IOCTL_SMARTCARD_DIRECT = (0x00310000 | ((0x802) << 2) | 0 | (0 << 14));
        /// <summary>
        /// Each code is 0x00310000 | (function &lt;&lt; 2), with method and access both 0. For
        /// example, function 0x803 gives 0x803 &lt;&lt; 2 = 0x200C, so the code is 0x0031200C. The
        /// values are long and are cast to uint when passed to SCardControlEx.
        /// </summary>
        public const long IOCTL_SMARTCARD_SELECT_SLOT = (0x00310000 | ((0x803) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_DRAW_LCDBMP = (0x00310000 | ((0x804) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_DISPLAY_LCD = (0x00310000 | ((0x805) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_CLR_LCD = (0x00310000 | ((0x806) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_READ_KEYPAD = (0x00310000 | ((0x807) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_READ_RTC = (0x00310000 | ((0x809) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_SET_RTC = (0x00310000 | ((0x80A) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_SET_OPTION = (0x00310000 | ((0x80B) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_SET_LED = (0x00310000 | ((0x80C) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_LOAD_KEY = (0x00310000 | ((0x80E) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_READ_EEPROM = (0x00310000 | ((0x811) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_WRITE_EEPROM = (0x00310000 | ((0x812) << 2) | 0 | (0 << 14));
        public const long IOCTL_SMARTCARD_GET_VERSION = (0x00310000 | ((0x813) << 2) | 0 | (0 << 14));
        /// <summary>
        /// Built from function 0x803, the same as IOCTL_SMARTCARD_SELECT_SLOT, so both constants
        /// hold 0x0031200C.
        /// </summary>
        public const long IOCTL_SMARTCARD_GET_READER_INFO = (0x00310000 | ((0x803) << 2) | 0 | (0 << 14));
        /// <summary>
        /// Function 0x80C gives 0x00312030, the same number as IOCTL_SMARTCARD_SET_LED. ConnectACR
        /// sends this code to set the card type before powering the card.
        /// </summary>
        public const long IOCTL_SMARTCARD_SET_CARD_TYPE = (0x00310000 | ((0x80C) << 2) | 0 | (0 << 14));

        #region Private Members
        /// <summary>
        /// Protocol chosen by SCardConnect. It is put into each SCARD_IO_REQUEST so that every
        /// transmit uses the protocol the connection agreed on.
        /// </summary>
        private uint _activeProtocol = 0;
        /// <summary>
        /// PC/SC resource manager context, where zero means none is held. Each test path checks it
        /// before calling EstablishContext, and Disconnect sets it back to zero on every exit.
        /// </summary>
        private IntPtr _context = IntPtr.Zero;
        /// <summary>
        /// Card handle from the latest SCardConnect; every transmit, control and transaction call
        /// goes through it. No method here sets it back to zero, so Disconnect's zero check only
        /// short-circuits before the first connect on an instance.
        /// </summary>
        private IntPtr _hCard = IntPtr.Zero;
        #endregion

        #region ZMotif OPS Methods

        /// <summary>
        /// Picks a path from the lowercased reader name. The checks run from most to least specific
        /// because "acs" also matches the other two names; a name containing "acs ccid" would
        /// otherwise fall into the generic branch. A name with none of the substrings returns false
        /// with a message and never touches the reader. A null name throws from ToLower.
        /// </summary>
        public bool ContactTest(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("ContactTest");
            // Both outs are set first so the no-match return below leaves atr empty rather than
            // unassigned.
            errMsg = String.Empty;
            atr = String.Empty;
            if (readerName.ToLower().Contains("acs acr38u"))
                return ContactTestACR(smartCardType, readerName, key, out atr, fullTest, out errMsg);
            else if (readerName.ToLower().Contains("acs ccid"))
                return ContactTestACS_CCID(smartCardType, readerName, key, out atr, fullTest, out errMsg);
            else if (readerName.ToLower().Contains("acs"))
                return ContactTestACS(smartCardType, readerName, key, out atr, fullTest, out errMsg);

            errMsg = "Invalid smart card reader";
            return false;
        }

        /// <summary>
        /// Same dispatch as the overload above, but passes dataToEncode along. The memory test then
        /// writes that one hex byte to every tested address instead of the rising letter pattern.
        /// errMsg is not preset here: each callee assigns it, and the fall-through assigns it
        /// below.
        /// </summary>
        public bool ContactTest(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("ContactTest");
            atr = String.Empty;
            if (readerName.ToLower().Contains("acs acr38u"))
                return ContactTestACR(smartCardType, readerName, key, out atr, fullTest, dataToEncode, out errMsg);
            else if (readerName.ToLower().Contains("acs ccid"))
                return ContactTestACS_CCID(smartCardType, readerName, key, out atr, fullTest, dataToEncode, out errMsg);
            else if (readerName.ToLower().Contains("acs"))
                return ContactTestACS(smartCardType, readerName, key, out atr, fullTest, dataToEncode, out errMsg);

            errMsg = "Invalid smart card reader";
            return false;
        }

        /// <summary>
        /// Calibration only connects and presents the key, with no memory test. It also sends names
        /// containing "acr30" to the ACS path. The "acs acr38u" check must stay first, because the
        /// plain "acs" test would otherwise capture those readers too.
        /// </summary>
        public bool ContactCalibrationTest(string smartCardType, string readerName, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("ContactCalibrationTest");
            errMsg = String.Empty;
            if (readerName.ToLower().Contains("acs acr38u"))
                return ContactCalibrationTestACR(smartCardType, readerName, key, out errMsg);
            else if (readerName.ToLower().Contains("acs") || readerName.ToLower().Contains("acr30"))
                return ContactCalibrationTestACS(smartCardType, readerName, key, out errMsg);

            errMsg = "Invalid smart card reader";
            return false;
        }

        /// <summary>
        /// Runs the context check, ConnectACR, Authenticate and MemoryTestACR in that order. The
        /// memory test runs only after the key is accepted. The finally block calls Disconnect on
        /// every exit, including the early returns and any exception. An exception still propagates
        /// to the caller, since there is no catch.
        /// </summary>
        private bool ContactTestACR(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACR");
            atr = String.Empty;
            errMsg = String.Empty;
            // Starts true and is only cleared by a failed key check or memory test. Context and
            // connect failures return false directly instead of going through this flag.
            bool result = true;    
            try
            {
                int rv = 0;
                // After a previous Disconnect this is zero, because Disconnect clears the field,
                // so a fresh context is established here.
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38: Establish Context Failed";
                        return false;
                    }
                }

                // A non-zero value is a PC/SC error code, and ConnectACR has already filled errMsg
                // from it. The return still passes through the finally block below.
                if (ConnectACR(smartCardType, readerName, out atr, out errMsg) != 0)
                {
                    return false;
                }

                // A rejected key leaves the memory untouched, so a card with the wrong key is
                // never written.
                if (!Authenticate(smartCardType, key, out errMsg))
                {
                    result = false;
                }
                else
                {
                    if (!MemoryTestACR(smartCardType, fullTest, out errMsg))
                    {
                        result = false;
                    }
                }
                
            }
            finally
            {
                // Disconnect(false) still releases the context in its own finally block, so the
                // next run starts without one.
                Disconnect(false);
            }
            return result;
        }

        /// <summary>
        /// Same connect and key check as ContactTestACR, without the memory test. Unlike that
        /// method it catches exceptions and turns them into false with the exception message; the
        /// finally block still disconnects. The ATR read during connect stays in a local and is
        /// discarded.
        /// </summary>
        private bool ContactCalibrationTestACR(string smartCardType, string readerName, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("ContactCalibrationTestACR");
            String atr_response = String.Empty;
            // Starts false, so only an accepted key sets success.
            bool result = false;

            try
            {
                int rv = 0;
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38: Establish Context Failed";
                        return result;
                    }
                }

                if (ConnectACR(smartCardType, readerName, out atr_response, out errMsg) != 0)
                {
                    return false;
                }

                // A rejected key is not an exception: result stays false and errMsg carries
                // Authenticate's message.
                if (Authenticate(smartCardType, key, out errMsg))
                    result = true;
            }
            catch (Exception ex)
            {
                // An exception replaces any message set by an earlier step with the exception
                // text.
                result = false;
                errMsg = ex.Message;
            }
            finally
            {
                Disconnect(false);
            }
 
           
            return result;
        }

        /// <summary>
        /// Differs from the other ContactTestACR only in handing dataToEncode to MemoryTestACR,
        /// where it is parsed as hex. A FormatException or OverflowException from that parse
        /// propagates out after the finally block disconnects.
        /// </summary>
        private bool ContactTestACR(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACR");
            atr = String.Empty;
            errMsg = String.Empty;
            bool result = true;
            try
            {
                int rv = 0;
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38: Establish Context Failed";
                        return false;
                    }
                }

                if (ConnectACR(smartCardType, readerName, out atr, out errMsg) != 0)
                {
                    return false;
                }

                if (!Authenticate(smartCardType, key, out errMsg))
                {
                    result = false;
                }
                else
                {
                    if (!MemoryTestACR(smartCardType, fullTest, dataToEncode, out errMsg))
                    {
                        result = false;
                    }
                }

                               
            }
            finally
            {
                Disconnect(false);
            }
            return result;
        }

        /// <summary>
        /// Generic ACS path: ConnectACS, AuthenticateACS, MemoryTestACS, then Disconnect. There is
        /// no try block, so an exception in any step propagates without reaching the Disconnect
        /// call. A connect failure also returns before Disconnect, but ConnectACS has by then
        /// released and cleared the context itself.
        /// </summary>
        private bool ContactTestACS(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACS");
            atr = String.Empty;
            errMsg = String.Empty;
            bool result = true;
            
            int rv = 0;
            if (_context == IntPtr.Zero)
            {
                rv = EstablishContext();
                if (rv != 0)
                {
                    errMsg = "ACR38: Establish Context Failed";
                    return false;
                }
            }

            if (ConnectACS(smartCardType, readerName, out atr, out errMsg) != 0)
            {
                return false;
            }

            // AuthenticateACS reads the card's answer from the last reply byte, unlike
            // Authenticate, which the ACR path uses.
            if (!AuthenticateACS(smartCardType, key, out errMsg))
            {
                result = false;
            }
            else
            {
                // MemoryTestACS checks each block right after writing it, so a failure stops at
                // the first bad block without writing the rest.
                if (!MemoryTestACS(smartCardType, fullTest, out errMsg))
                {
                    result = false;
                }
            }

            // Power off smart card
            // disconnect   
            Disconnect(false);
            
            return result;
        }

        /// <summary>
        /// Same step order as ContactTestACS, with 250 ms pauses before connecting, before
        /// presenting the key and before the memory test. It uses the CCID helpers that go through
        /// SCardTransmitEx. Exceptions are caught into errMsg. Disconnect sits inside the try, so
        /// it is skipped when a step throws and when connect fails.
        /// </summary>
        private bool ContactTestACS_CCID(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACS_CCID");
            atr = String.Empty;
            errMsg = String.Empty;
            bool result = true;
            
            try
            {
                int rv = 0;
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38 CCID: Establish Context Failed";
                        return false;
                    }
                }
               
                // Each pause adds 250 ms. A passing run waits 750 ms here plus at least 500 ms
                // inside Disconnect, whose retry loop sleeps after every attempt.
                Thread.Sleep(250);
                if (ConnectACS(smartCardType, readerName, out atr, out errMsg) != 0)
                {
                    return false;
                }

                Thread.Sleep(250);
                if (!AuthenticateACS_CCID(smartCardType, key, out errMsg))
                {
                    result = false;
                }
                else
                {
                    Thread.Sleep(250);
                    // The memory test opens a PC/SC transaction on _hCard, so it relies on the
                    // handle ConnectACS just stored.
                    if (!MemoryTestACS_CCID(smartCardType, fullTest, out errMsg))
                    {
                        result = false;
                    }
                }

                // disconnect   
                Disconnect(false);
            }
            catch (Exception ex)
            {
                result = false;
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Same as the other ContactTestACS_CCID, passing dataToEncode on. A bad hex string makes
        /// MemoryTestACS_CCID throw before it opens its transaction, and the catch below reports
        /// the exception message.
        /// </summary>
        private bool ContactTestACS_CCID(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACS_CCID");
            atr = String.Empty;
            errMsg = String.Empty;
            bool result = true;

            try
            {
                int rv = 0;
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38 CCID: Establish Context Failed";
                        return false;
                    }
                }

                Thread.Sleep(250);
                if (ConnectACS(smartCardType, readerName, out atr, out errMsg) != 0)
                {
                    return false;
                }

                Thread.Sleep(250);
                if (!AuthenticateACS_CCID(smartCardType, key, out errMsg))
                {
                    result = false;
                }
                else
                {
                    Thread.Sleep(250);
                    if (!MemoryTestACS_CCID(smartCardType, fullTest, dataToEncode, out errMsg))
                    {
                        result = false;
                    }
                }

                // disconnect   
                Disconnect(false);
            }
            catch (Exception ex)
            {
                result = false;
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Mirrors the other ContactTestACS, with dataToEncode handed to MemoryTestACS. As there,
        /// nothing catches exceptions, so malformed hex text propagates to the caller before
        /// Disconnect is reached.
        /// </summary>
        private bool ContactTestACS(string smartCardType, string readerName, byte[] key, out string atr, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("ContactTestACS");
            atr = String.Empty;
            errMsg = String.Empty;
            bool result = true;

            int rv = 0;
            if (_context == IntPtr.Zero)
            {
                rv = EstablishContext();
                if (rv != 0)
                {
                    errMsg = "ACR38: Establish Context Failed";
                    return false;
                }
            }

            if (ConnectACS(smartCardType, readerName, out atr, out errMsg) != 0)
            {
                return false;
            }

            if (!AuthenticateACS(smartCardType, key, out errMsg))
            {
                result = false;
            }
            else
            {
                if (!MemoryTestACS(smartCardType, fullTest, dataToEncode, out errMsg))
                {
                    result = false;
                }
            }

            // Power off smart card
            // disconnect   
            Disconnect(false);

            return result;
        }    

        /// <summary>
        /// Connects through ConnectACS and checks the key with AuthenticateACS only. Exceptions
        /// become false with their message, and the finally block disconnects on every path,
        /// including the early returns.
        /// </summary>
        private bool ContactCalibrationTestACS(string smartCardType, string readerName, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("ContactCalibrationTestACS");
            errMsg = String.Empty;
            bool result = false;
            String atr_response = String.Empty;

            try
            {
                int rv = 0;
                if (_context == IntPtr.Zero)
                {
                    rv = EstablishContext();
                    if (rv != 0)
                    {
                        errMsg = "ACR38: Establish Context Failed";
                        return result;
                    }
                }

                if (ConnectACS(smartCardType, readerName, out atr_response, out errMsg) != 0)
                {
                    return false;
                }

                // Only an accepted key sets result. A locked password or an unexpected reply
                // leaves it false, with AuthenticateACS's message in errMsg.
                if (AuthenticateACS(smartCardType, key, out errMsg))
                {
                    result = true;
                }  

            }
            catch (Exception ex)
            {
                result = false;
                errMsg = ex.Message;
            }
            finally
            {
                // Power off smart card
                // disconnect   
                Disconnect(false);
            }

            return result;
        }
        #endregion

        #region ACR38 Methods

        /// <summary>
        /// Creates a user-scope PC/SC context and writes it straight into _context through the ref
        /// argument. It returns the PC/SC code, 0 on success; each caller shown compares the result
        /// against 0.
        /// </summary>
        public int EstablishContext()
        {
            LogEntries.LogAppend("EstablishContext");
            return WinSCard.SCardEstablishContext(WinSCard.SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, ref _context);
        }

        /// <summary>
        /// Releases _context but leaves the field holding the old handle value. Disconnect is the
        /// method that both releases the context and zeroes the field.
        /// </summary>
        public int ReleaseContext()
        {
            LogEntries.LogAppend("ReleaseContext");
            return WinSCard.SCardReleaseContext(_context);
        }

        /// <summary>
        /// Sets the reader's card type and then powers the card, in four stages. First a direct
        /// connection that needs no card, then an SCardControlEx call with
        /// IOCTL_SMARTCARD_SET_CARD_TYPE, then an unpowering disconnect, and last a shared T0
        /// connection and a power-on command whose reply bytes become atr. The result is 0 or a
        /// PC/SC code, with errMsg from GetSCardErrMsg. The first three failure branches unpower
        /// and release the context but leave _context non-zero, and the caller's finally then runs
        /// Disconnect too.
        /// </summary>
        public int ConnectACR(string cardType, string readerName, out string atr, out string errMsg)
        {
            LogEntries.LogAppend("ConnectACR");
            atr = String.Empty;
            errMsg = String.Empty;

            //
            // Direct card connection
            //
            int rv = WinSCard.SCardConnect(_context, readerName, (uint)WinSCard.SCARD_SHARE.Direct, 0, ref _hCard, ref _activeProtocol);
            if (rv != 0)
            {
                errMsg = WinSCard.GetSCardErrMsg(rv);
                WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
                WinSCard.SCardReleaseContext(_context);
                return rv;
            }

            
            //
            // Select Contact Smart Card Type
            //

            int sendLength = 4;
            // 262 is the size of every buffer here. Only sendLength bytes are sent, and
            // receiveLength tells PC/SC how much room the reply has.
            int receiveLength = 262;
            int bytesReturned = 0;

            byte[] sendBuffer = new byte[262];
            Array.Clear(sendBuffer, 0, 262);

            byte[] receiveBuffer = new byte[262];
            Array.Clear(receiveBuffer, 0, 262);

            // Byte 0 of the 4-byte control payload carries the type code: 16 for the SLExx28
            // strings and 18 for the SLExx42 strings. For any other string it stays 0 from
            // Array.Clear. Bytes 1 to 3 always stay 0.
            if(cardType == "SLE4428" || cardType == "SLE5528")
            {
                sendBuffer[0] = CT_SLE4428;
            }
            else if (cardType == "SLE4442" || cardType == "SLE5542")
            {
                sendBuffer[0] = CT_SLE4442;
            }

            // The direct connection above is what allows this control call before any card
            // protocol is active. A reply may land in receiveBuffer, but only rv is checked.
            rv = WinSCard.SCardControlEx(_hCard, (uint)IOCTL_SMARTCARD_SET_CARD_TYPE, ref sendBuffer, sendLength, ref receiveBuffer, receiveLength, ref bytesReturned);
            if (rv != 0)
            {
                WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
                WinSCard.SCardReleaseContext(_context);
                errMsg = WinSCard.GetSCardErrMsg(rv);
                return rv;
            }

            // Reset card reader to enforce select contact smart card type change

            rv = WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
            if (rv != 0)
            {
                WinSCard.SCardReleaseContext(_context);
                errMsg = WinSCard.GetSCardErrMsg(rv);
                return rv;
            }
        
            //
            // Shared card connection
            //
            rv = WinSCard.SCardConnect(_context, readerName, (uint)WinSCard.SCARD_SHARE.Shared, (uint)WinSCard.SCARD_PROTOCOL.T0, ref _hCard, ref _activeProtocol);
            // On failure errMsg is set but the method carries on to the power-on transmit. That
            // transmit's return code replaces rv and becomes the result.
            if (rv != 0)
            {
                WinSCard.SCardReleaseContext(_context);
                WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
                errMsg = WinSCard.GetSCardErrMsg(rv);
            }

            //
            // Power On Card
            //

            sendBuffer[0] = 0xFF;
            sendBuffer[1] = 0xA4;
            sendBuffer[2] = 0x00;
            sendBuffer[3] = 0x00;
            sendBuffer[4] = 0x01;

            // The command's last byte is 0x05 for the SLExx28 strings and 0x06 for every other
            // string, including unrecognised ones. These bytes overwrite the first six of the
            // buffer used by the control call; later bytes are not sent, since sendLength is 6.
            if (cardType == "SLE4428" || cardType == "SLE5528")
            {
                sendBuffer[5] = 0x05;
            }
            else
            {
                sendBuffer[5] = 0x06;
            }
            
            sendLength =6;  // 255 - 1 - 0 - 0 - 1 - [05|06]
            // 6 is the reply capacity PC/SC may fill. On return it holds the count actually
            // received, which bounds the ATR loop below.
            receiveLength = 6;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            // 8 is the byte size of SCARD_IO_REQUEST, made of two 32-bit fields: protocol and PCI
            // length. Every transmit in this class builds the request this way.
            pioSendRequest.cbPciLength = 8;

            rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, sendBuffer, sendLength, IntPtr.Zero, receiveBuffer, ref receiveLength);
            if (rv == 0)
            {
                // Each received byte becomes two lowercase hex digits plus a space, so a reply of
                // 0x90 0x00 yields "90 00 " with a trailing space.
                for (int j = 0; j < receiveLength; j++)
                {
                    atr += receiveBuffer[j].ToString("x2") + " ";
                }
            }
            else
            {
                errMsg = WinSCard.GetSCardErrMsg(rv);
            }            

           return rv;
        }

        /// <summary>
        /// Powers the card for the ACS and CCID paths without a card-type control step. It opens a
        /// shared T0 connection, then sends the same power-on command as ConnectACR through
        /// SCardTransmitEx and hex-formats the reply into atr. A connect failure releases the
        /// context and zeroes _context, so the next call establishes a fresh one.
        /// </summary>
        public int ConnectACS(string cardType, string readerName, out string atr, out string errMsg)
        {
            LogEntries.LogAppend("ConnectACS");
            atr = String.Empty;
            errMsg = String.Empty;
            
            // These starting values are replaced before the power-on transmit uses them.
            int sendLength = 4;
            int receiveLength = 262;

            byte[] sendBuffer = new byte[262];
            Array.Clear(sendBuffer, 0, 262);

            byte[] receiveBuffer = new byte[262];
            Array.Clear(receiveBuffer, 0, 262);

            //
            // Shared card connection
            //
            int rv = WinSCard.SCardConnect(_context, readerName, (uint)WinSCard.SCARD_SHARE.Shared, (uint)WinSCard.SCARD_PROTOCOL.T0, ref _hCard, ref _activeProtocol);
            // The method does not return here. The power-on transmit still runs, and the rv2 merge
            // below keeps this connect code as the result.
            if (rv != 0)
            {
                WinSCard.SCardReleaseContext(_context);
                _context = IntPtr.Zero;
                WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
                errMsg = WinSCard.GetSCardErrMsg(rv);
            }

            //
            // Power Up Contact SLE4442 or SLE4428 Smart Card for Code Plug Reading, Writing and Memory Test
            //

            sendBuffer[0] = 0xFF;
            sendBuffer[1] = 0xA4;
            sendBuffer[2] = 0x00;
            sendBuffer[3] = 0x00;
            sendBuffer[4] = 0x01;

            // The same 0x05 / 0x06 choice as in ConnectACR, so any type string other than the
            // SLExx28 pair gets 0x06.
            if (cardType == "SLE4428" || cardType == "SLE5528")
            {
                sendBuffer[5] = 0x05;
            }
            else
            {
                sendBuffer[5] = 0x06;
            }

            sendLength = 6;  // 255 - 1 - 0 - 0 - 1 - [05|06]
            // Up to 262 reply bytes are accepted here, where ConnectACR allows 6, so atr can be
            // longer on this path.
            receiveLength = 262;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            // The same request struct is passed as both the send and the receive protocol
            // information.
            int rv2 = WinSCard.SCardTransmitEx(_hCard, ref pioSendRequest, sendBuffer, sendLength, ref pioSendRequest, receiveBuffer, ref receiveLength);
            // rv2 only replaces rv when the connect succeeded, so a connect failure is reported
            // even if the transmit returns 0.
            if (rv == 0) rv = rv2;
            if (rv == 0)
            {
                for (int j = 0; j < receiveLength; j++)
                {
                    atr += receiveBuffer[j].ToString("x2") + " ";
                }
            }
            else
            {
                errMsg = WinSCard.GetSCardErrMsg(rv);
            }    

            return rv;
        }

        /// <summary>
        /// Unpowers and disconnects the card, retrying up to five times, and handles the context.
        /// The finally block releases and zeroes any remaining context on every exit, so
        /// releaseContext only changes which call's code is returned. With true, the result is the
        /// release made in the try; with false, the finally's release code becomes the value
        /// returned on the normal path. Early returns give -1 for no card handle, -2 for no
        /// context, or the last disconnect error, and keep that value even though the finally then
        /// assigns rv.
        /// </summary>
        public int Disconnect(bool releaseContext)
        {
            LogEntries.LogAppend("Card Disconnect");
            int rv = 0;
            try
            {
                // _hCard is never zeroed after a disconnect, so this only returns -1 before the
                // first connect on this instance.
                if (_hCard == IntPtr.Zero)
                {
                    return -1;
                }

                // The sleep comes before the success check. A disconnect that succeeds first time
                // still costs 500 ms; five failures cost 2.5 seconds and return the fifth error
                // code.
                for (int i = 0; i < 5; i++)
                {
                    rv = WinSCard.SCardDisconnect(_hCard, (int)WinSCard.SCARD_DISCONNECT.Unpower);
                    Thread.Sleep(500);
                    if (rv == 0)
                    {
                        break;
                    }
                }

                if (rv != 0)
                {
                    return rv;
                }

                // Reached only after a successful unpower. A zero context returns -2, and the
                // finally then has nothing to release.
                if (_context == IntPtr.Zero)
                {
                    return -2;
                }
                
                if (releaseContext)
                {
                    // With true, the context is released and cleared here, so the finally block
                    // finds zero and skips its own release.
                    rv = WinSCard.SCardReleaseContext(_context);
                    _context = IntPtr.Zero;
                }
            }
            finally
            {
                // Runs after every return above. An assignment to rv here only reaches the caller
                // through the final return below, because the earlier returns have already fixed
                // their value.
                if (_context != IntPtr.Zero)
                {
                    rv = WinSCard.SCardReleaseContext(_context);
                }
                _context = IntPtr.Zero;
            }

            return rv;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Presents the card key with the verify command FF 20 00 00, then a length byte and the
        /// key. SLExx28 strings send 2 key bytes; every other string sends 3, so key must hold at
        /// least that many bytes or an IndexOutOfRangeException follows. The reply is then checked
        /// per card type: enough bytes, a closing 90 00 and an expected first byte. Strings other
        /// than the four known types still send a command but return false with an empty errMsg.
        /// </summary>
        private bool Authenticate(string cardType, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("Authenticate");
            errMsg = String.Empty;
            bool result = false;

            byte[] cardResponse;
            int responseSize = 0;
            int sendLength;

            byte[] GET_DATA_Command = new byte[128];
            Array.Clear(GET_DATA_Command, 0, GET_DATA_Command.Length);

            //  Verify / Present Password [  Bytes 1-3: Header / Instruction Class, Instruction Number, Reply Expected
            //                               Byte 4: P1 
            //                               Byte 5: P2 
            //                               Bytes 6-11:  Data]

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0x20;
            GET_DATA_Command[2] = 0x00;
            GET_DATA_Command[3] = 0x00;

            // sendLength counts header plus key: 5 + 2 = 7 here and 5 + 3 = 8 below. responseSize
            // starts as the receive capacity, and SCardTransmit rewrites it with the number of
            // bytes received.
            if (cardType == "SLE4428" || cardType == "SLE5528")  // SLE5528 treated as an SLE4428 Smart Card
            {
                GET_DATA_Command[4] = 0x02;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                sendLength = 7;
                responseSize = 5;
            }
            else
            {
                GET_DATA_Command[4] = 0x03;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                GET_DATA_Command[7] = key[2];
                sendLength = 8;
                responseSize = 6;
            }

            // Two spare bytes beyond responseSize, giving 7 bytes for SLExx28 and 8 for SLExx42;
            // the transmit is only told about responseSize of them.
            cardResponse = new byte[responseSize + 2];
            Array.Clear(cardResponse, 0, responseSize + 2);

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            int rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, GET_DATA_Command, sendLength, IntPtr.Zero, cardResponse, ref responseSize);
            if (rv != 0)
            {
                // The raw PC/SC code is put in the message here, not the text from GetSCardErrMsg.
                errMsg = "ACR38: Authenticate Error: " + rv.ToString();
                return false;
            }

            switch (cardType)
            {
                case "SLE4428":
                case "SLE5528":
                    // An SLExx28 reply passes with at least 5 bytes, a closing 90 00 and 0xFF in
                    // byte 0. For example, a 5-byte reply FF xx xx 90 00 is accepted, and a 2-byte
                    // reply 90 00 fails the length check.
                    if (responseSize < 5)
                    {
                        errMsg = "ACR38: Verification incorrect receive buffer length";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 2] != 0x90 || cardResponse[responseSize - 1] != 0)
                    {
                        errMsg = "ACR38: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[0] != 0xFF)
                    {
                        errMsg = "ACR38: Verification incorrect verification byte";
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                    break;

                case "SLE4442":
                case "SLE5542":
                    // An SLExx42 reply needs at least 6 bytes, a closing 90 00 and byte 0 equal to
                    // 7. Any other first byte gives the verification-byte message even when the
                    // status is 90 00.
                    if (responseSize < 6)
                    {
                        errMsg = "ACR38: Verification incorrect receive buffer length";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 2] != 0x90 || cardResponse[responseSize - 1] != 0)
                    {
                        errMsg = "ACR38: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[0] != 7)
                    {
                        errMsg = "ACR38: Verification incorrect verification byte";
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                    break;

                default:
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// Sends the same verify command as Authenticate but judges the reply by its last two
        /// received bytes only. The second-to-last must be 0x90, and the last carries the card's
        /// answer: 0xFF for SLExx28 or 0x07 for SLExx42 means accepted, and 0x00 means locked. For
        /// example, an SLExx42 reply 90 07 passes and 90 00 reports the lock. There is no length
        /// check, so a reply shorter than two bytes makes the index negative and throws.
        /// </summary>
        private bool AuthenticateACS(string cardType, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("AuthenticateACS");
            errMsg = String.Empty;
            bool result = false;

            byte[] cardResponse;
            int responseSize = 0;
            int sendLength;

            byte[] GET_DATA_Command = new byte[128];
            Array.Clear(GET_DATA_Command, 0, GET_DATA_Command.Length);

            //  Verify / Present Password [  Bytes 1-3: Header / Instruction Class, Instruction Number, Reply Expected
            //                               Byte 4: P1 
            //                               Byte 5: P2 
            //                               Bytes 6-11:  Data]

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0x20;
            GET_DATA_Command[2] = 0x00;
            GET_DATA_Command[3] = 0x00;

            if (cardType == "SLE4428" || cardType == "SLE5528")  // SLE5528 treated as an SLE4428 Smart Card
            {
                GET_DATA_Command[4] = 0x02;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                sendLength = 7;
                responseSize = 5;
            }
            else
            {
                GET_DATA_Command[4] = 0x03;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                GET_DATA_Command[7] = key[2];
                sendLength = 8;
                responseSize = 6;
            }

            cardResponse = new byte[responseSize + 2];
            Array.Clear(cardResponse, 0, responseSize + 2);

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            int rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, GET_DATA_Command, sendLength, IntPtr.Zero, cardResponse, ref responseSize);
            if (rv != 0)
            {
                errMsg = "ACS: Authenticate Error: " + rv.ToString();
                return false;
            }

            switch (cardType)
            {
                case "SLE4428":
                case "SLE5528":
                    // responseSize is the received count, so these indexes point at the last two
                    // bytes received, not at the end of the buffer.
                    if (cardResponse[responseSize - 2] != 0x90)
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 1] == 0xFF)
                    {
                        result = true;
                    }
                    else if (cardResponse[responseSize - 1] == 0x00)
                    {
                        errMsg = "ACS: Password locked: max number of retries exceeded";
                        result = false;
                    }
                    else
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    break;

                case "SLE4442":
                case "SLE5542":
                    // Any last byte other than 0x07 or 0x00, such as a partial retry count, lands
                    // in the final else with the termination-bytes message.
                    if (cardResponse[responseSize - 2] != 0x90)
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 1] == 0x07)
                    {
                        result = true;
                    }
                    else if (cardResponse[responseSize - 1] == 0x00)
                    {
                        errMsg = "ACS: Password locked: max number of retries exceeded";
                        result = false;
                    }
                    else
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Same command, key length needs and reply rules as AuthenticateACS. It is the key check
        /// used by the CCID path, which calls it after a 250 ms pause.
        /// </summary>
        private bool AuthenticateACS_CCID(string cardType, byte[] key, out string errMsg)
        {
            LogEntries.LogAppend("AuthenticateACS_CCID");
            errMsg = String.Empty;
            bool result = false;

            byte[] cardResponse;
            int responseSize = 0;
            int sendLength;

            byte[] GET_DATA_Command = new byte[128];
            Array.Clear(GET_DATA_Command, 0, GET_DATA_Command.Length);

            //  Verify / Present Password [  Bytes 1-3: Header / Instruction Class, Instruction Number, Reply Expected
            //                               Byte 4: P1 
            //                               Byte 5: P2 
            //                               Bytes 6-11:  Data]

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0x20;
            GET_DATA_Command[2] = 0x00;
            GET_DATA_Command[3] = 0x00;

            if (cardType == "SLE4428" || cardType == "SLE5528")  // SLE5528 treated as an SLE4428 Smart Card
            {
                GET_DATA_Command[4] = 0x02;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                sendLength = 7;
                responseSize = 5;
            }
            else
            {
                GET_DATA_Command[4] = 0x03;
                GET_DATA_Command[5] = key[0];
                GET_DATA_Command[6] = key[1];
                GET_DATA_Command[7] = key[2];
                sendLength = 8;
                responseSize = 6;
            }

            cardResponse = new byte[responseSize + 2];
            Array.Clear(cardResponse, 0, responseSize + 2);

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            int rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, GET_DATA_Command, sendLength, IntPtr.Zero, cardResponse, ref responseSize);
            if (rv != 0)
            {
                errMsg = "ACS: Authenticate Error: " + rv.ToString();
                return false;
            }

            switch (cardType)
            {
                case "SLE4428":
                case "SLE5528":
                    // As in AuthenticateACS, 0xFF in the last byte is the only accepted SLExx28
                    // answer and 0x00 reports the lock.
                    if (cardResponse[responseSize - 2] != 0x90)
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 1] == 0xFF)
                    {
                        result = true;
                    }
                    else if (cardResponse[responseSize - 1] == 0x00)
                    {
                        errMsg = "ACS: Password locked: max number of retries exceeded";
                        result = false;
                    }
                    else
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    break;

                case "SLE4442":
                case "SLE5542":
                    if (cardResponse[responseSize - 2] != 0x90)
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    else if (cardResponse[responseSize - 1] == 0x07)
                    {
                        result = true;
                    }
                    else if (cardResponse[responseSize - 1] == 0x00)
                    {
                        errMsg = "ACS: Password locked: max number of retries exceeded";
                        result = false;
                    }
                    else
                    {
                        errMsg = "ACS: Verification incorrect termination bytes";
                        result = false;
                    }
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reads length bytes from a two-byte address with the read command FF B0 MSB LSB length,
        /// through SCardTransmit. The reply lands at the start of data after the whole array is
        /// cleared. Only the PC/SC return code is checked; any status bytes after the data are left
        /// in the buffer, and callers compare just the first length bytes. For address 1007 the
        /// caller passes MSB 0x03 and LSB 0xEF.
        /// </summary>
        private bool MemoryReadACR(string cardType, byte msb, byte lsb, byte length, ref byte[] data)
        {
            // Clearing first means bytes the reply does not reach read as 0 in the caller's
            // compare.
            Array.Clear(data, 0, data.Length);

            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] GET_DATA_Command = new byte[5];

            // Read Data [  Header / Instruction Class: 0xFF
            //              Instruction Code: 176 (0xB0) 
            //              P1: addr MSB
            //              P2: addr LSB
            //              Lc: 
            // ]

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0xB0;
            GET_DATA_Command[2] = msb;
            GET_DATA_Command[3] = lsb;
            GET_DATA_Command[4] = length;

            sendBuffer = GET_DATA_Command;
            sendLength = 5;
            receiveLength = length + 6;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;


            // The received count written back into receiveLength is not passed to the caller, so a
            // short reply shows up only as zeros in the compare.
            int rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, sendBuffer, sendLength, IntPtr.Zero, data, ref receiveLength );
            if (rv != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same read command and same handling as MemoryReadACR, but sent with SCardTransmitEx
        /// using one request struct for both directions. The CCID memory tests and the SLExx28
        /// branch of MemoryTestACS read through it.
        /// </summary>
        private bool MemoryReadACS_CCID(string cardType, byte msb, byte lsb, byte length, ref byte[] data)
        {
            Array.Clear(data, 0, data.Length);

            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] GET_DATA_Command = new byte[5];

            // Read Data [  Header / Instruction Class: 0xFF
            //              Instruction Code: 176 (0xB0) 
            //              P1: addr MSB
            //              P2: addr LSB
            //              Lc: 
            // ]

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0xB0;
            GET_DATA_Command[2] = msb;
            GET_DATA_Command[3] = lsb;
            GET_DATA_Command[4] = length;

            sendBuffer = GET_DATA_Command;
            sendLength = 5;
            receiveLength = length + 6;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;


            int rv = WinSCard.SCardTransmitEx(_hCard, ref pioSendRequest, sendBuffer, sendLength, ref pioSendRequest, data, ref receiveLength);
            if (rv != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads length bytes from a single-byte address. data is reallocated to length + 6 bytes
        /// when it is null or a different size, so the caller's array may be replaced; this is why
        /// it is passed by ref. Success needs the PC/SC call to pass, exactly length + 2 bytes to
        /// arrive, and the two bytes after the data to be 90 00. For a 16-byte read that means 18
        /// bytes, with the status at indexes 16 and 17.
        /// </summary>
        private bool MemoryReadACS(string cardType, byte addr, byte length, ref byte[] data)
        {
            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] GET_DATA_Command = new byte[5];

            // Read Data [  Header / Instruction Class: 0xFF
            //              Instruction Code: 176 (0xB0) 
            //              P1: 0 
            //              P2: addr 
            //              Lc: length 
            // 
            // Note: Read response return size is dynamic
            //       dynamically large enough to accommodate returned values

            GET_DATA_Command[0] = 0xFF;
            GET_DATA_Command[1] = 0xB0;
            // Index 2 is never assigned, so P1 stays 0 from the new array and only addresses 0 to
            // 255 can be reached.
            GET_DATA_Command[3] = addr;
            GET_DATA_Command[4] = length;

            sendBuffer = GET_DATA_Command;
            sendLength = 5;
            receiveLength = length + 6;


            // The first call with a null array allocates 22 bytes for a 16-byte read; later calls
            // reuse that array while the length stays 16.
            if (data == null)
            {
                data = new byte[receiveLength];
            }
            else if (data.Length != receiveLength)
            {
                data = null;
                data = new byte[receiveLength];
            }
            Array.Clear(data, 0, data.Length);



            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

           int rv = WinSCard.SCardTransmitEx(_hCard, ref pioSendRequest, sendBuffer, sendLength, ref pioSendRequest, data, ref receiveLength);
            if (rv != 0)
            {
                return false;
            }
            // An exact count is required: 18 bytes for a 16-byte read. A longer or shorter reply
            // fails even if its status is 90 00.
            if (receiveLength != (int)length + 2)
            {
                return false;
            }

            // 90 00 means OK
            if (data[(int)length] == 0x90 && data[length + 1] == 0)
            {
                return true;
            }
            
         

            return false;
        }

        /// <summary>
        /// Writes a rising byte pattern into blocks starting at address 31, 16 bytes apart, then
        /// reads every block back with MemoryReadACR and compares. Each block starts one value
        /// higher than the last: block 31 holds 65 to 80 ('A' to 'P') and block 47 holds 66 to 81.
        /// The read pass rebuilds the same values from 65. Any write, read or compare failure stops
        /// with a message naming the address. An unknown card type string returns false with an
        /// empty errMsg.
        /// </summary>
        private bool MemoryTestACR(string smartCardType, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACR");
            errMsg = String.Empty;
            bool result = false;
            byte MSB;
            byte LSB;

            // CT_SLE4436 is 20, so both scratch buffers hold 20 bytes, enough for a 16-byte block.
            byte[] testData = new byte[CT_SLE4436];
            byte[] returnData = new byte[CT_SLE4436];

            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;
                        byte fillByte = (byte)65;

                        int memoryEndPos;
                        // The full test covers 31, 47, ... 239, which is (239 - 31) / 16 + 1 = 14
                        // blocks; the quick test covers block 31 only.
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToWrite = 16;
                            for(int i = 0; i < bytesToWrite; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            // Splits the address into two bytes. For example, 239 is 0x00EF,
                            // giving MSB 0 and LSB 0xEF.
                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACR(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }

                            // Advancing dataByte and restarting fillByte from it is what makes
                            // each block start one value higher.
                            fillByte = ++dataByte;
                        }
                        // A failed write returns here, so the read pass runs only after every
                        // block was written.
                        if (!result) return result;

                        // Reset to 65 so the read pass rebuilds exactly the bytes written to each
                        // block.
                        dataByte = (byte)65 /*ord('A')*/;
                        fillByte = (byte)65;

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToRead = 16;
                            Array.Clear(testData, 0, CT_SLE4436);
                            Array.Clear(returnData, 0, CT_SLE4436);

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            // Blocks are read in the same order they were written, so block n is
                            // compared against the pattern starting at 65 + n.
                            result = MemoryReadACR(smartCardType, MSB, LSB, (byte)bytesToRead, ref returnData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                break;
                            }

                            if (bytesToRead <= 0)
                            {
                                errMsg = "ACR: Read Error.";
                                result = false;
                                break;
                            }
                            else
                            {
                                if (result)
                                {
                                    for (int i = 0; i < bytesToRead; ++i)
                                    {
                                        // One differing byte fails the whole block. Only the first
                                        // bytesToRead bytes are compared, so any status bytes
                                        // after the data are ignored.
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }

                                }
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLExx42: Address [" + addr +" ] Written vs. Read Failed";
                                    break;
                                }
                            }
                            fillByte = ++dataByte;
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;
                        byte fillByte = (byte)65;

                        int bytesToWrite;
                        int memoryEndPos;
                        if (fullTest)
                        {
                            // The full test covers 31 to 1007 in 16-byte steps: (1007 - 31) / 16 +
                            // 1 = 62 blocks.
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            // The last block, at 1007, writes 13 bytes (CT_AT88SC153) instead of
                            // 16 (CT_SLE4428), so the test ends at address 1019; every other block
                            // writes 16.
                            if (addr == 1007)
                            {
                                bytesToWrite = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = CT_SLE4428;
                            }

                            for (int i = 0; i < bytesToWrite; ++i)
                            {
                                // Across 62 blocks the highest byte written is 140 (block 991
                                // holds 125 to 140), so the byte counters never wrap.
                                testData[i] = fillByte++;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACR(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }

                            fillByte = ++dataByte;
                        }

                        // The read pass runs only when all writes succeeded. Otherwise result is
                        // already false and errMsg names the address that failed.
                        if (result)
                        {
                            dataByte = (byte)65 /*ord('A')*/;
                            fillByte = (byte)65;

                            for (int addr = 31; addr <= memoryEndPos; addr += 16)
                            {
                                if (addr == 1007)
                                {
                                    bytesToWrite = CT_AT88SC153;
                                }
                                else
                                {
                                    bytesToWrite = CT_SLE4428;
                                }

                                Array.Clear(testData, 0, CT_SLE4436);
                                Array.Clear(returnData, 0, CT_SLE4436);

                                for (int i = 0; i < bytesToWrite; ++i)
                                {
                                    testData[i] = fillByte++;
                                }

                                MSB = (byte)((addr & 0xFF00) >> 8);
                                LSB = (byte)(addr & 0x00FF);

                                // bytesToWrite doubles as the read length, so block 1007 is read
                                // back as 13 bytes too.
                                result = MemoryReadACR(smartCardType, MSB, LSB, (byte)bytesToWrite, ref returnData);
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }

                                if (bytesToWrite <= 0)
                                {
                                    errMsg = "ACR: Read Error.";
                                    result = false;
                                    break;
                                }
                                else
                                {
                                    if (result == false)
                                    {
                                        break;
                                    }

                                    for (int i = 0; i < bytesToWrite; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }
                                }

                                if(result == false)
                                {
                                    // The message names the block's start address, not the byte
                                    // that differed.
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }


                                fillByte = ++dataByte;
                            }

                        }
                    }
                    break;

                default:
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// Same rising-pattern write and read-back test as MemoryTestACR, using the CCID write and
        /// read helpers, all inside one PC/SC transaction on _hCard. Failures leave the switch with
        /// break rather than return, so SCardEndTransaction with Leave still runs. A failed
        /// SCardBeginTransaction returns early, with errMsg empty.
        /// </summary>
        private bool MemoryTestACS_CCID(string smartCardType, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACS_CCID");
            errMsg = String.Empty;
            bool result = false;
            byte MSB;
            byte LSB;

            byte[] testData = new byte[CT_SLE4436];
            byte[] returnData = new byte[CT_SLE4436];

           int transResult = WinSCard.SCardBeginTransaction(_hCard);
           // Any failure aborts. The transaction keeps other PC/SC clients off the
           // card for the whole write-and-read cycle.
           if (transResult != 0)
           {
               return false;
           }
         
            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;
                        byte fillByte = (byte)65;

                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToWrite = 16;
                            for(int i = 0; i < bytesToWrite; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACS_CCID(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }

                            fillByte = ++dataByte;
                        }
                        // This break leaves the switch, not a loop. A failed write therefore skips
                        // the read pass and still reaches the end of the transaction.
                        if (!result) break;

                        dataByte = (byte)65 /*ord('A')*/;
                        fillByte = (byte)65;

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToRead = 16;
                            Array.Clear(testData, 0, CT_SLE4436);
                            Array.Clear(returnData, 0, CT_SLE4436);

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            // Reads go through SCardTransmitEx inside the same transaction as the
                            // writes, so no other PC/SC client can change the block in between.
                            result = MemoryReadACS_CCID(smartCardType, MSB, LSB, (byte)bytesToRead, ref returnData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                break;
                            }

                            if (bytesToRead <= 0)
                            {
                                errMsg = "ACR: Read Error.";
                                result = false;
                                break;
                            }
                            else
                            {
                                if (result)
                                {
                                    for (int i = 0; i < bytesToRead; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }

                                }
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLExx42: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }
                            }
                            fillByte = ++dataByte;
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;
                        byte fillByte = (byte)65;

                        int bytesToWrite;
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            if (addr == 1007)
                            {
                                bytesToWrite = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = CT_SLE4428;
                            }

                            for (int i = 0; i < bytesToWrite; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACS_CCID(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }

                            fillByte = ++dataByte;
                        }

                        if (result)
                        {
                            dataByte = (byte)65 /*ord('A')*/;
                            fillByte = (byte)65;

                            for (int addr = 31; addr <= memoryEndPos; addr += 16)
                            {
                                if (addr == 1007)
                                {
                                    bytesToWrite = CT_AT88SC153;
                                }
                                else
                                {
                                    bytesToWrite = CT_SLE4428;
                                }

                                Array.Clear(testData, 0, CT_SLE4436);
                                Array.Clear(returnData, 0, CT_SLE4436);

                                for (int i = 0; i < bytesToWrite; ++i)
                                {
                                    testData[i] = fillByte++;
                                }

                                MSB = (byte)((addr & 0xFF00) >> 8);
                                LSB = (byte)(addr & 0x00FF);

                                // As in MemoryTestACR, block 1007 is read back as the same 13
                                // bytes it was given.
                                result = MemoryReadACS_CCID(smartCardType, MSB, LSB, (byte)bytesToWrite, ref returnData);
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }

                                if (bytesToWrite <= 0)
                                {
                                    errMsg = "ACR: Read Error.";
                                    result = false;
                                    break;
                                }
                                else
                                {
                                    if (result == false)
                                    {
                                        break;
                                    }

                                    for (int i = 0; i < bytesToWrite; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }
                                }

                                if (result == false)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }


                                fillByte = ++dataByte;
                            }

                        }
                    }
                    break;

                default:
                    break;
            }

            // The value returned is the test result; the end-transaction code does not change it.
            transResult = WinSCard.SCardEndTransaction(_hCard, (int)WinSCard.SCARD_DISPOSITION.Leave);
            return result;
        }

        /// <summary>
        /// Fills every tested byte with one value parsed from dataToEncode as hexadecimal, then
        /// writes and reads back the same blocks as the pattern test, inside one transaction. The
        /// radix comes from CT_SLE4428, which is 16: "41" gives 65. "1FF" gives 511 and
        /// Convert.ToByte throws OverflowException, and non-hex text throws FormatException; both
        /// happen before the transaction starts.
        /// </summary>
        private bool MemoryTestACS_CCID(string smartCardType, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACS_CCID");
            errMsg = String.Empty;
            bool result = false;
            byte MSB;
            byte LSB;

            byte[] testData = new byte[CT_SLE4436];
            byte[] returnData = new byte[CT_SLE4436];

            int value = Convert.ToInt32(dataToEncode, CT_SLE4428);
            byte dataEncoded = Convert.ToByte(value);

            // The transaction holds the card exclusively for the whole write-and-read cycle. Any
            // failure stops the test. SCardEndTransaction with Leave releases the
            // card at the end without resetting it.
            int transResult = WinSCard.SCardBeginTransaction(_hCard);
            if (transResult != 0)
            {
                return false;
            }

            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        // testData is filled once before the write loop, since every block gets
                        // identical bytes.
                        int bytesToWrite = 16;
                        for (int i = 0; i < bytesToWrite; ++i)
                        {
                            testData[i] = dataEncoded;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACS_CCID(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }
                        }
                        // Leaves the switch, so a failed write skips the reads but still ends the
                        // transaction below.
                        if (!result) break;

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToRead = 16;
                            // The read pass clears and refills testData with the same value for
                            // each block, so a mismatch at any index fails the block.
                            Array.Clear(testData, 0, CT_SLE4436);
                            Array.Clear(returnData, 0, CT_SLE4436);

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = dataEncoded;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryReadACS_CCID(smartCardType, MSB, LSB, (byte)bytesToRead, ref returnData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                break;
                            }

                            if (bytesToRead <= 0)
                            {
                                errMsg = "ACR: Read Error.";
                                result = false;
                                break;
                            }
                            else
                            {
                                if (result)
                                {
                                    for (int i = 0; i < bytesToRead; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }

                                }
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLExx42: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        int bytesToWrite;
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        // As in the pattern test, block 1007 uses 13 bytes and the rest use 16;
                        // here every byte is dataEncoded.
                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            if (addr == 1007)
                            {
                                bytesToWrite = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = CT_SLE4428;
                            }

                            for (int i = 0; i < bytesToWrite; ++i)
                            {
                                testData[i] = dataEncoded;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACS_CCID(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }
                        }

                        if (result)
                        {
                            for (int addr = 31; addr <= memoryEndPos; addr += 16)
                            {
                                if (addr == 1007)
                                {
                                    bytesToWrite = CT_AT88SC153;
                                }
                                else
                                {
                                    bytesToWrite = CT_SLE4428;
                                }

                                Array.Clear(testData, 0, CT_SLE4436);
                                Array.Clear(returnData, 0, CT_SLE4436);

                                for (int i = 0; i < bytesToWrite; ++i)
                                {
                                    testData[i] = dataEncoded;
                                }

                                MSB = (byte)((addr & 0xFF00) >> 8);
                                LSB = (byte)(addr & 0x00FF);

                                result = MemoryReadACS_CCID(smartCardType, MSB, LSB, (byte)bytesToWrite, ref returnData);
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }

                                if (bytesToWrite <= 0)
                                {
                                    errMsg = "ACR: Read Error.";
                                    result = false;
                                    break;
                                }
                                else
                                {
                                    if (result == false)
                                    {
                                        break;
                                    }

                                    for (int i = 0; i < bytesToWrite; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }
                                }

                                if (result == false)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            transResult = WinSCard.SCardEndTransaction(_hCard, (int)WinSCard.SCARD_DISPOSITION.Leave);
            return result;
        }

        /// <summary>
        /// Single-value variant of MemoryTestACR, without a transaction. dataToEncode is parsed
        /// with radix 16, so "7E" writes 126 to every byte, and text that is not hex or exceeds FF
        /// throws before any card traffic. Block layout, message texts and the
        /// stop-at-first-failure rule match the pattern version.
        /// </summary>
        private bool MemoryTestACR(string smartCardType, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACR");
            errMsg = String.Empty;
            bool result = false;
            byte MSB;
            byte LSB;

            byte[] testData = new byte[CT_SLE4436];
            byte[] returnData = new byte[CT_SLE4436];

            int value = Convert.ToInt32(dataToEncode, 16);
            byte dataEncoded = Convert.ToByte(value);

            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        int bytesToWrite = 16;
                        for (int i = 0; i < bytesToWrite; ++i)
                        {
                            testData[i] = dataEncoded;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACR(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }
                        }
                        // A failed write returns at once, so the read pass only ever sees a fully
                        // written range.
                        if (!result) return result;

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            int bytesToRead = 16;
                            Array.Clear(testData, 0, CT_SLE4436);
                            Array.Clear(returnData, 0, CT_SLE4436);

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = dataEncoded;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryReadACR(smartCardType, MSB, LSB, (byte)bytesToRead, ref returnData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                break;
                            }

                            if (bytesToRead <= 0)
                            {
                                errMsg = "ACR: Read Error.";
                                result = false;
                                break;
                            }
                            else
                            {
                                if (result)
                                {
                                    for (int i = 0; i < bytesToRead; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }

                                }
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLExx42: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        int bytesToWrite;
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 31;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {
                            if (addr == 1007)
                            {
                                bytesToWrite = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = CT_SLE4428;
                            }

                            // Bytes past the block length stay zero and are not sent, because
                            // MemoryWriteACR copies only length bytes from testData.
                            Array.Clear(testData, 0, CT_SLE4436);
                    
                            for (int i = 0; i < bytesToWrite; ++i)
                            {
                                testData[i] = dataEncoded;
                            }

                            MSB = (byte)((addr & 0xFF00) >> 8);
                            LSB = (byte)(addr & 0x00FF);
                            result = MemoryWriteACR(MSB, LSB, (byte)bytesToWrite, testData);
                            if (!result)
                            {
                                errMsg = "ACR: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }

                        }

                        if (result)
                        {
                            for (int addr = 31; addr <= memoryEndPos; addr += 16)
                            {
                                if (addr == 1007)
                                {
                                    bytesToWrite = CT_AT88SC153;
                                }
                                else
                                {
                                    bytesToWrite = CT_SLE4428;
                                }

                                Array.Clear(testData, 0, CT_SLE4436);
                                Array.Clear(returnData, 0, CT_SLE4436);

                                for (int i = 0; i < bytesToWrite; ++i)
                                {
                                    testData[i] = dataEncoded;
                                }

                                MSB = (byte)((addr & 0xFF00) >> 8);
                                LSB = (byte)(addr & 0x00FF);

                                // block 1007 is read back with the 13 it was written with,
                                // matching the write loop's choice of length.
                                result = MemoryReadACR(smartCardType, MSB, LSB, (byte)bytesToWrite, ref returnData);
                                if (!result)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }

                                if (result == false)
                                {
                                    break;
                                }
                                else
                                {                  
                                    for (int i = 0; i < bytesToWrite; ++i)
                                    {
                                        if (testData[i] != returnData[i])
                                        {
                                            result = false;
                                            break;
                                        }
                                    }
                                }

                                if (result == false)
                                {
                                    errMsg = "ACR: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                    break;
                                }
                            }

                        }
                    }
                    break;

                default:
                    break;
            }

            return result;
        }
       
        /// <summary>
        /// Checks each block right after writing it, instead of writing every block first: write,
        /// read back, compare, then move on. SLExx42 blocks go through MemoryWriteACS and
        /// MemoryReadACS with single-byte addresses. SLExx28 blocks use the CCID helpers with a
        /// two-byte address. A mismatch returns at once with the address in errMsg; a write or read
        /// failure breaks out and returns false.
        /// </summary>
        private bool MemoryTestACS(string smartCardType, bool fullTest, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACS");
            errMsg = String.Empty;
            bool result = false;

            int bytesToWrite;
            int bytesToRead;

            // Memory block addresses outside the internal memory range behave as follows:
            // in case of a “Read Memory” command a buffer with “FF” values is received, in case of
            // a “Write Memory” and a “Compare Verification Data” command the answer is “No Data
            // Present”.

            // Buffer size on input (counters pcbSendLen) and output (counters pcbRecvLen) MUST be explicitly correct, dynamically large enough to accommodate returned values (5 or 6 etc. bytes)

            

            byte[] testData = new byte[CT_SLE4428];
            // Starts null. MemoryReadACS allocates it at 22 bytes on the first SLExx42 read, and
            // the SLExx28 branch allocates it itself, so it is only cleared once it exists.
            byte[] returnData = null;

            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;  // 65 equals A in ascii
                        byte fillByte = (byte)65;

                        bytesToWrite = CT_SLE4428;
                        bytesToRead = CT_SLE4428;

                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            // The quick end of 32 still covers only address 31, since the next
                            // block, 47, is past it. The full test covers 31 to 239, 14 blocks,
                            // every address fitting the single address byte.
                            memoryEndPos = 32;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {

                            Array.Clear(testData, 0, bytesToRead);
                            if (returnData != null)
                            {
                                Array.Clear(returnData, 0, returnData.Length);
                            }

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            // addr is cast to byte, which holds every address up to 255, so this
                            // branch stays within its 31 to 239 range.
                            result = MemoryWriteACS((byte)addr, (byte)bytesToRead, testData);
                            if (result)
                            {
                                // MemoryReadACS may replace returnData, so the compare below reads
                                // whichever array it left behind.
                                result = MemoryReadACS(smartCardType, (byte)addr, (byte)bytesToWrite, ref returnData);
                                if (result)
                                {
                                    if (bytesToWrite <= 0)
                                    {
                                        errMsg = "ACS: Read Error.";
                                        return false;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < bytesToWrite; ++i)
                                        {
                                            if (testData[i] != returnData[i])
                                            {
                                                result = false;
                                                errMsg = "ACS: Contact Smart Card SLExx42: Address [" + addr + " ] Written vs. Read Failed";
                                                return result;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    errMsg = "ACS: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                    break;
                                }

                            }
                            else
                            {
                                errMsg = "ACS: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }
                            // Same rising pattern as MemoryTestACR: block 31 gets 65 to 80, block
                            // 47 gets 66 to 81.
                            fillByte = ++dataByte;
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        byte dataByte = (byte)65 /*ord('A')*/;
                        byte fillByte = (byte)65;

                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 32;
                        }

                        // This loop stops before memoryEndPos. With 32 it runs for 31 only; with
                        // 1007 the last block is 991, giving 61 blocks of 16 bytes.
                        for (int addr = 31; addr < memoryEndPos; addr += 16)
                        {
                            if (addr == 1007)
                            {
                                bytesToWrite = bytesToRead = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = bytesToRead = CT_SLE4428;
                            }

                            Array.Clear(testData, 0, bytesToRead);
                            if (returnData != null)
                            {
                                Array.Clear(returnData, 0, returnData.Length);
                            }

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = fillByte++;
                            }

                            // Splits addr into MSB and LSB. For example, 991 is 0x03DF, so MSB is
                            // 0x03 and LSB is 0xDF.
                            result = MemoryWriteACS_CCID((byte)((addr & 0xFF00) >> 8), (byte)(addr & 0x00FF), (byte)bytesToRead, testData);
                            if (result)
                            {
                                // Sized bytesToWrite + 6 = 22 bytes. MemoryReadACS_CCID clears it
                                // but never resizes it.
                                if (returnData == null) returnData = new byte[bytesToWrite + 6];
                                result = MemoryReadACS_CCID(smartCardType, (byte)((addr & 0xFF00) >> 8), (byte)(addr & 0x00FF), (byte)bytesToWrite, ref returnData);
                                if (result)
                                {
                                    if (bytesToWrite <= 0)
                                    {
                                        errMsg = "ACS: Read Error.";
                                        return false;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < bytesToWrite; ++i)
                                        {
                                            if (testData[i] != returnData[i])
                                            {
                                                result = false;
                                                errMsg = "ACS: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                                return result;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    errMsg = "ACS: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }
                            }
                            else
                            {
                                errMsg = "ACS: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }
                            fillByte = ++dataByte;
                        }
                    }
                    break;

                default:
                    break;
            }

            return result;

            
        }

        /// <summary>
        /// Block-by-block write, read and compare like MemoryTestACS, with every byte set to the
        /// hex value parsed from dataToEncode (radix 16 through CT_SLE4428), so "A5" writes 165
        /// everywhere. Parsing happens first, so malformed text throws before any write.
        /// </summary>
        private bool MemoryTestACS(string smartCardType, bool fullTest, string dataToEncode, out string errMsg)
        {
            LogEntries.LogAppend("MemoryTestACS");
            errMsg = String.Empty;
            bool result = false;

            int bytesToWrite;
            int bytesToRead;

            int value = Convert.ToInt32(dataToEncode, CT_SLE4428);
            byte dataEncoded = Convert.ToByte(value);

            // Memory block addresses outside the internal memory range behave as follows:
            // in case of a “Read Memory” command a buffer with “FF” values is received, in case of
            // a “Write Memory” and a “Compare Verification Data” command the answer is “No Data
            // Present”.

            // Buffer size on input (counters pcbSendLen) and output (counters pcbRecvLen) MUST be explicitly correct, dynamically large enough to accommodate returned values (5 or 6 etc. bytes)

            byte[] testData = new byte[CT_SLE4428];
            byte[] returnData = null;

            switch (smartCardType)
            {
                case "SLE4442":
                case "SLE5542":
                    {
                        bytesToWrite = CT_SLE4428;
                        bytesToRead = CT_SLE4428;

                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 239;
                        }
                        else
                        {
                            memoryEndPos = 32;
                        }


                        // Filled once, because MemoryWriteACS only reads from testData and every
                        // SLExx42 block uses the same 16 bytes.
                        for (int i = 0; i < bytesToRead; ++i)
                        {
                            testData[i] = dataEncoded;
                        }

                        for (int addr = 31; addr <= memoryEndPos; addr += 16)
                        {

                            if (returnData != null)
                            {
                                Array.Clear(returnData, 0, returnData.Length);
                            }

                            result = MemoryWriteACS((byte)addr, (byte)bytesToRead, testData);
                            if (result)
                            {
                                // The same returnData array is reused across blocks once
                                // MemoryReadACS has sized it, and it is cleared at the top of each
                                // pass.
                                result = MemoryReadACS(smartCardType, (byte)addr, (byte)bytesToWrite, ref returnData);
                                if (result)
                                {
                                    if (bytesToWrite <= 0)
                                    {
                                        errMsg = "ACS: Read Error.";
                                        return false;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < bytesToWrite; ++i)
                                        {
                                            if (testData[i] != returnData[i])
                                            {
                                                result = false;
                                                errMsg = "ACS: Contact Smart Card SLExx42: Address [" + addr + " ] Written vs. Read Failed";
                                                return result;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    errMsg = "ACS: Contact Smart Card SLExx42: Read Memory Address [" + addr + "]";
                                    break;
                                }

                            }
                            else
                            {
                                errMsg = "ACS: Contact Smart Card SLExx42: Write Memory Address [" + addr + "]";
                                break;
                            }
                        }
                    }
                    break;

                case "SLE4428":
                case "SLE5528":
                    {
                        int memoryEndPos;
                        if (fullTest)
                        {
                            memoryEndPos = 1007;
                        }
                        else
                        {
                            memoryEndPos = 32;
                        }

                        // Exclusive bound again: address 31 only for the quick test, and 31 to 991
                        // for the full one.
                        for (int addr = 31; addr < memoryEndPos; addr += 16)
                        {
                            if (addr == 1007)
                            {
                                bytesToWrite = bytesToRead = CT_AT88SC153;
                            }
                            else
                            {
                                bytesToWrite = bytesToRead = CT_SLE4428;
                            }

                            Array.Clear(testData, 0, bytesToRead);
                            if (returnData != null)
                            {
                                Array.Clear(returnData, 0, returnData.Length);
                            }

                            for (int i = 0; i < bytesToRead; ++i)
                            {
                                testData[i] = dataEncoded;
                            }

                            result = MemoryWriteACS_CCID((byte)((addr & 0xFF00) >> 8), (byte)(addr & 0x00FF), (byte)bytesToRead, testData);
                            if (result)
                            {
                                if (returnData == null) returnData = new byte[bytesToWrite + 6];
                                result = MemoryReadACS_CCID(smartCardType, (byte)((addr & 0xFF00) >> 8), (byte)(addr & 0x00FF), (byte)bytesToWrite, ref returnData);
                                if (result)
                                {
                                    if (bytesToWrite <= 0)
                                    {
                                        errMsg = "ACS: Read Error.";
                                        return false;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < bytesToWrite; ++i)
                                        {
                                            if (testData[i] != returnData[i])
                                            {
                                                result = false;
                                                errMsg = "ACS: Contact Smart Card SLE44xx: Address [" + addr + " ] Written vs. Read Failed";
                                                return result;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    errMsg = "ACS: Contact Smart Card SLE44xx: Read Memory Address [" + addr + "]";
                                    break;
                                }
                            }
                            else
                            {
                                errMsg = "ACS: Contact Smart Card SLExx28: Write Memory Address [" + addr + "]";
                                break;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            return result;


        }

        /// <summary>
        /// Writes length bytes from the start of data to a two-byte address with FF D0 MSB LSB
        /// length followed by the data; 16 bytes give a 21-byte command. Success needs the PC/SC
        /// call to return 0 and a reply of exactly the two status bytes 90 00. data must hold at
        /// least length bytes.
        /// </summary>
        private bool MemoryWriteACR(byte msb, byte lsb, byte length, byte[] data) // private member function
        {
            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] PUT_DATA_Command = new byte[length+5];  

            // Write Data [   Header / Instruction Class: 0xFF
            //                Instruction Code: 208 (0xD0) 
            //                P1: addr MSB
            //                P2: addr LSB
            //                Lc: Data Size 
            //                --------
            //                Bytes [6 to N] :  Data
            //                
            // ]
            PUT_DATA_Command[0] = 0xFF;
            PUT_DATA_Command[1] = 0xD0;
            PUT_DATA_Command[2] = msb;
            PUT_DATA_Command[3] = lsb;
            PUT_DATA_Command[4] = length;
            for (int i = 0; i < length; i++)
                PUT_DATA_Command[i + 5] = data[i];

            // The capacity given to the transmit is 2, matching the only accepted reply length,
            // although 8 bytes are allocated.
            byte[] cardResponse = new byte[8];
            Array.Clear(cardResponse, 0, cardResponse.Length);

            sendBuffer = PUT_DATA_Command;
            sendLength = length + 5;
            receiveLength = 2;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            int rv = WinSCard.SCardTransmit(_hCard, ref pioSendRequest, sendBuffer, sendLength, IntPtr.Zero, cardResponse, ref receiveLength);
            if (rv != 0)
            {
                return false;
            }
            // A reply of any length other than two bytes fails, even if it begins with 90 00.
            if (receiveLength != 2)
            {
                return false;
            }
            if (cardResponse[0] == 0x90 && cardResponse[1] == 0)
            {
                return true;  // 90 00 means OK
            }

            return false;
        }

        /// <summary>
        /// Same command and checks as MemoryWriteACR, sent through SCardTransmitEx with one request
        /// struct for both directions. The CCID memory tests and the SLExx28 branch of
        /// MemoryTestACS write through it.
        /// </summary>
        private bool MemoryWriteACS_CCID(byte msb, byte lsb, byte length, byte[] data) // private member function
        {
            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] PUT_DATA_Command = new byte[length + 5];

            // Write Data [   Header / Instruction Class: 0xFF
            //                Instruction Code: 208 (0xD0) 
            //                P1: addr MSB
            //                P2: addr LSB
            //                Lc: Data Size 
            //                --------
            //                Bytes [6 to N] :  Data
            //                
            // ]
            PUT_DATA_Command[0] = 0xFF;
            PUT_DATA_Command[1] = 0xD0;
            PUT_DATA_Command[2] = msb;
            PUT_DATA_Command[3] = lsb;
            PUT_DATA_Command[4] = length;
            for (int i = 0; i < length; i++)
                PUT_DATA_Command[i + 5] = data[i];

            byte[] cardResponse = new byte[8];
            Array.Clear(cardResponse, 0, cardResponse.Length);

            sendBuffer = PUT_DATA_Command;
            sendLength = length + 5;
            receiveLength = 2;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            int rv = WinSCard.SCardTransmitEx(_hCard, ref pioSendRequest, sendBuffer, sendLength, ref pioSendRequest, cardResponse, ref receiveLength);
            if (rv != 0)
            {
                return false;
            }
            if (receiveLength != 2)
            {
                return false;
            }
            if (cardResponse[0] == 0x90 && cardResponse[1] == 0)
            {
                return true;  // 90 00 means OK
            }

            return false;
        }

        /// <summary>
        /// Same write command and reply checks as MemoryWriteACS_CCID, but P2 carries the whole
        /// address. MemoryTestACS uses it for SLExx42 blocks 31 to 239.
        /// </summary>
        private bool MemoryWriteACS(byte addr, byte length, byte[] data) // private member function
        {
            byte[] sendBuffer;
            int sendLength;
            int receiveLength;

            byte[] PUT_DATA_Command = new byte[length + 5];

            // Write Data [   Header / Instruction Class: 0xFF
            //                Instruction Code: 208 (0xD0) for 4428 & 4442 Card types
            //                P1: 0
            //                P2: addr 
            //                Lc: Data Size 
            //                --------
            //                Bytes [6 to N] :  Data
            // 
            //  can address up to 254 bytes in length           
            // ]
            PUT_DATA_Command[0] = 0xFF;
            PUT_DATA_Command[1] = 0xD0;
            PUT_DATA_Command[2] = 0;
            // This is a single address byte with P1 fixed at 0, so blocks start at 255 or lower.
            // The SLExx28 test on this path sends MSB and LSB through MemoryWriteACS_CCID instead.
            PUT_DATA_Command[3] = addr;
            PUT_DATA_Command[4] = length;
            for (int i = 0; i < length; i++)
                PUT_DATA_Command[i + 5] = data[i];

            byte[] cardResponse = new byte[8];
            Array.Clear(cardResponse, 0, cardResponse.Length);

            sendBuffer = PUT_DATA_Command;
            sendLength = length + 5;
            receiveLength = 2;

            WinSCard.SCARD_IO_REQUEST pioSendRequest = new WinSCard.SCARD_IO_REQUEST();
            pioSendRequest.dwProtocol = _activeProtocol;
            pioSendRequest.cbPciLength = 8;

            // Sent with SCardTransmitEx like the CCID writer, so only the command header differs
            // from MemoryWriteACS_CCID.
            int rv = WinSCard.SCardTransmitEx(_hCard, ref pioSendRequest, sendBuffer, sendLength, ref pioSendRequest, cardResponse, ref receiveLength);
            if (rv != 0)
            {
                return false;
            }
            if (receiveLength != 2)
            {
                return false;
            }
            if (cardResponse[0] == 0x90 && cardResponse[1] == 0)
            {
                return true;  // 90 00 means OK
            }

            return false;
        }
        #endregion
    }
}
