/*
 * Drives a smart card reader through the Windows PC/SC API (winscard.dll). It connects to the
 * reader, loads a key, reads and writes card blocks with command bytes sent by SCardTransmit, and
 * reports each outcome as text in strMsg, which DisplayStatus returns. A caller first connects
 * with GetContactHandle or SCConnect. Both store the card handle in the hCardContext field and the
 * granted protocol in activeProtocol. LoadDefaultKey and SetKey copy that protocol into the shared
 * sIO header before they transmit, and the read and write methods reuse that header. Failures set
 * strMsg rather than throwing, apart from the exceptions raised by byte and hex conversions.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Zebra.Printing.Communication
{
#region PCSC Interface file
    /// <summary>
    /// Each instance holds one card handle, one protocol and one status text, so it serves one
    /// reader connection at a time.
    /// </summary>
    class SCACR38
    {
        /// <summary>
        /// Card handle written by SCardConnect in GetContactHandle and SCConnect, and cleared by
        /// Disconnect. LoadDefaultKey, SetKey and both write methods transmit on this field rather
        /// than on the handle they are given.
        /// </summary>
        private IntPtr hCardContext = IntPtr.Zero;
        /// <summary>
        /// Matches the native PC/SC request header: a protocol identifier and the header size in
        /// bytes, which is 8 for these two 32-bit fields.
        /// </summary>
        public struct SCARD_IO_REQUEST
        {
            public UInt32 dwProtocol;
            public Int32 cbPciLength;
        }
        /// <summary>
        /// Send and receive header shared by every transmit. LoadDefaultKey and SetKey set it from
        /// activeProtocol, and the other transmit methods use it as it was last left.
        /// </summary>
        SCARD_IO_REQUEST sIO = new SCARD_IO_REQUEST();

        /// <summary>
        /// Last status or result text. Every public operation overwrites it or appends to it.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Card type name stored by GetContactHandle and SCConnect, and turned into a number by
        /// StringtoIntCardType.
        /// </summary>
        string m_CardType = "";
        public const Int32 PRINTER_ACCESS_ADMINISTER = 0x00000004;
        public const Int32 PRINTER_ACCESS_USE = 0x00000008;
        public const Int32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        /// <summary>
        /// Combined value is 0x000F0000 | 0x4 | 0x8 = 0x000F000C.
        /// </summary>
        public const Int32 PRINTER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED
                | PRINTER_ACCESS_ADMINISTER
                | PRINTER_ACCESS_USE);

        public const long SCARD_S_SUCCESS = 0;
        public const long MCARD_S_SUCCESS = 0;
        /// <summary>
        /// The decimal value is 0x80100002, the winscard code for a cancelled operation.
        /// </summary>
        public const long SCARD_E_CANCELLED = 2148532226; 

        #region winscard.dll imports & variables

        /// <summary>
        /// Share modes for SCardConnect. Shared lets other applications use the reader, while
        /// direct (3) opens the reader for control commands even with no card protocol chosen.
        /// </summary>
        const Int32 SCARD_SHARE_SHARED = 2;

        const Int32 SCARD_SHARE_EXCLUSIVE = 1;

        const Int32 SCARD_SHARE_DIRECT = 3;

        /// <summary>
        /// Protocol flags that can be combined with |. GetContactHandle asks for T0 | T1, which is
        /// 0x3.
        /// </summary>
        const Int32 SCARD_PROTOCOL_T0 = 0x1;

        const Int32 SCARD_PROTOCOL_T1 = 0x2;

        const Int32 SCARD_PROTOCOL_RAW = 0x4;

        /// <summary>
        /// Card type numbers the reader is told about in SCConnect. StringtoIntCardType produces
        /// only 0 and 15 through 21 of them.
        /// </summary>
        public const int C_ACR38_MCU = 0;
        public const int C_ACR38_IIC_AUTO = 1;
        public const int C_ACR38_IIC_1K = 2;
        public const int C_ACR38_IIC_2K = 3;
        public const int C_ACR38_IIC_4K = 4;
        public const int C_ACR38_IIC_8K = 5;
        public const int C_ACR38_IIC_16K = 6;
        public const int C_ACR38_IIC_32K = 7;
        public const int C_ACR38_IIC_64K = 8;
        public const int C_ACR38_IIC_128K = 9;
        public const int C_ACR38_IIC_256K = 10;
        public const int C_ACR38_IIC_512K = 11;
        public const int C_ACR38_IIC_1024K = 12;
        public const int C_ACR38_AT88SC153 = 13;
        public const int C_ACR38_AT88SC1608 = 14;
        public const int C_SLE4418 = 15;
        public const int C_SLE4428 = 16;
        public const int C_SLE4432 = 17;
        public const int C_SLE4442 = 18;
        public const int C_SLE4406 = 19;
        public const int C_SLE4436 = 20;
        public const int C_SLE5536 = 21;
        public const int C_MCUT0 = 22;
        public const int C_MCUT1 = 23;
        public const int C_AUTO = 24;

        /* Smart Card Device Type - User Defined */
        const UInt32 FILE_DEVICE_SMARTCARD = 0x00310000;
        const UInt32 METHOD_BUFFERED = 0;
        const UInt32 FILE_ANY_ACCESS = 0;

        /// <summary>
        /// Each control code is FILE_DEVICE_SMARTCARD plus the function number shifted left by two
        /// bits. The method and access parts are zero, so they add nothing. For example, SET_LED is
        /// 0x310000 + (0x80C &lt;&lt; 2) = 0x312030.
        /// </summary>
        public const UInt32 IOCTL_SMARTCARD_DIRECT = (FILE_DEVICE_SMARTCARD + (0x0802 << 2));
        public const UInt32 IOCTL_SMARTCARD_SELECT_SLOT = (FILE_DEVICE_SMARTCARD + (0x0803 << 2));
        public const UInt32 IOCTL_SMARTCARD_DRAW_LCDBMP = (FILE_DEVICE_SMARTCARD + (0x0804 << 2));
        public const UInt32 IOCTL_SMARTCARD_DISPLAY_LCD = (FILE_DEVICE_SMARTCARD + (0x0805 << 2));
        public const UInt32 IOCTL_SMARTCARD_CLR_LCD = (FILE_DEVICE_SMARTCARD + (0x0806 << 2));
        public const UInt32 IOCTL_SMARTCARD_READ_KEYPAD = (FILE_DEVICE_SMARTCARD + (0x0807 << 2));
        public const UInt32 IOCTL_SMARTCARD_READ_MAGSTRIP   = (FILE_DEVICE_SMARTCARD + (0x07EA << 2));
        public const UInt32 IOCTL_SMARTCARD_READ_RTC = (FILE_DEVICE_SMARTCARD + (0x0809 << 2));
        public const UInt32 IOCTL_SMARTCARD_SET_RTC = (FILE_DEVICE_SMARTCARD + (0x080A << 2));
        public const UInt32 IOCTL_SMARTCARD_SET_OPTION = (FILE_DEVICE_SMARTCARD + (0x080B << 2));
        public const UInt32 IOCTL_SMARTCARD_SET_LED = (FILE_DEVICE_SMARTCARD + (0x080C << 2));
        public const UInt32 IOCTL_SMARTCARD_SET_USE_ENCRYPTION = (FILE_DEVICE_SMARTCARD + (0x080D << 2));
        public const UInt32 IOCTL_SMARTCARD_LOAD_KEY = (FILE_DEVICE_SMARTCARD + (0x080E << 2));
        public const UInt32 IOCTL_SMARTCARD_COMPUTE_MAC = (FILE_DEVICE_SMARTCARD + (0x080F << 2));
        public const UInt32 IOCTL_SMARTCARD_DECRYPT_MAC = (FILE_DEVICE_SMARTCARD + (0x0810 << 2));
        public const UInt32 IOCTL_SMARTCARD_READ_EEPROM = (FILE_DEVICE_SMARTCARD + (0x0811 << 2));
        public const UInt32 IOCTL_SMARTCARD_WRITE_EEPROM = (FILE_DEVICE_SMARTCARD + (0x0812 << 2));
        public const UInt32 IOCTL_SMARTCARD_GET_VERSION   = (FILE_DEVICE_SMARTCARD + (0x0813 << 2));

        public const UInt32 IOCTL_SMARTCARD_DUKPT_INIT_KEY  = (FILE_DEVICE_SMARTCARD + (0x0814 << 2));
        public const UInt32 IOCTL_SMARTCARD_REQ_DUKPT_PIN = (FILE_DEVICE_SMARTCARD + (0x0815 << 2));
        public const UInt32 IOCTL_SMARTCARD_ABORT_DUKPT_PIN = (FILE_DEVICE_SMARTCARD + (0x0816 << 2));

        public const UInt32 IOCTL_SMARTCARD_SET_USB_WIDPID = (FILE_DEVICE_SMARTCARD + (0x0817 << 2));

        /// <summary>
        /// Aliases: GET_READER_INFO shares the SELECT_SLOT code, and SET_CARD_TYPE shares the
        /// SET_LED code 0x312030, which SCConnect uses to send the card type.
        /// </summary>
        public const UInt32 IOCTL_SMARTCARD_GET_READER_INFO = IOCTL_SMARTCARD_SELECT_SLOT;
        public const UInt32 IOCTL_SMARTCARD_SET_CARD_TYPE = IOCTL_SMARTCARD_SET_LED;

        /// <summary>
        /// Value 2, taken from SCARD_SHARE_SHARED. As an SCardDisconnect disposition, 2 tells
        /// winscard to power the card down.
        /// </summary>
        public byte SCARD_UNPOWER_CARD = (byte)SCARD_SHARE_SHARED;

        /// <summary>
        /// Written by the connect in GetContactHandle and by the reconnect in SCConnect.
        /// </summary>
        private UInt32 activeProtocol;

        /// <summary>
        /// Wide-character entry point, so reader names are passed as UTF-16. A nonzero return means
        /// failure; on success, phCard and pdwActiveProtocol are filled in.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardConnectW", CharSet = CharSet.Unicode)]
        public static extern UInt32 SCardConnect(IntPtr hContext,string szReader,UInt32 dwShareMode,UInt32 dwPreferredProtocols, ref IntPtr phCard,ref UInt32 pdwActiveProtocol);

        /// <summary>
        /// Sends a reader control code on a card handle. SCConnect uses it with a one-byte input
        /// buffer and a 262-byte output buffer.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardControl")]
        public static extern Int32 SCardControl(System.IntPtr hCard, UInt32 dwControlCode, byte[] lpInBuffer, Int32 nInBufferSize, [In, Out] byte[] lpOutBuffer, Int32 nOutBufferSize, out Int32 lpBytesReturned);

        /// <summary>
        /// SendBuff and RecvBuff are passed by reference to the first array element, so the native
        /// side reads SendBuffLen bytes from that spot. It writes up to RecvBuffLen bytes there,
        /// and RecvBuffLen comes back as the count actually received.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardTransmit")]
        public static extern UInt32 SCardTransmit(IntPtr hCard,ref SCARD_IO_REQUEST pioSendRequest,ref byte SendBuff,Int32  SendBuffLen,ref SCARD_IO_REQUEST pioRecvRequest,ref byte RecvBuff,ref Int32 RecvBuffLen);

        /// <summary>
        /// The byte is the disposition; this class passes 2 or 0.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardDisconnect")]
        public static extern Int32 SCardDisconnect(IntPtr cardcontext,byte val);

        [DllImport("winscard.dll", EntryPoint = "SCardReleaseContext")]
        public static extern Int32 SCardReleaseContext(IntPtr Encodercontext);

        /// <summary>
        /// Scope 0 is the user scope; the new context handle is written to phContext.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardEstablishContext")]
        public static extern Int32 SCardEstablishContext(Int32 dwScope, IntPtr pvReserved1, IntPtr pvReserved2, ref IntPtr phContext);

        #endregion
        /// <summary>
        /// FreeLibrary
        /// </summary>
        /// <param name="handle"></param>
        [DllImport("kernel32.dll")]
        private static extern void FreeLibrary(IntPtr handle);

        /// <summary>
        /// Display the Current Status during Enocde/Verify
        /// </summary>
        /// <returns></returns>
        public string DisplayStatus()
        {
            return strMsg;
        }
        /// <summary>
        /// Disconnect from hardware
        /// </summary>
        public bool Disconnect(IntPtr EncoderContex, IntPtr hCardContext)
        {
            // Disconnects with disposition 2, which powers the card down. It then clears this
            // instance's handle field, whichever handle was passed in.
            if (IntPtr.Zero != hCardContext)
            {
                SCardDisconnect(hCardContext, 2);
                this.hCardContext = IntPtr.Zero;
            }
            if (IntPtr.Zero != EncoderContex)
            {
                SCardReleaseContext(EncoderContex);
                EncoderContex = IntPtr.Zero;
            }
            // Returns true in every case; the winscard results are not looked at.
            return true;
        }

        /// <summary>
        /// Load the Default key into Reader
        /// </summary>
        /// <param name="hcard"></param>
        public void LoadDefaultKey(IntPtr hcard, byte block, string strPin, int nDefaultPinLength)
        {
            // 8 is the size of SCARD_IO_REQUEST. The protocol is the one granted by the last
            // connect.
            sIO.dwProtocol = activeProtocol;
            sIO.cbPciLength = 8;
            Console.WriteLine("Loading key into reader.");

            // SetPinValue always returns exactly nDefaultPinLength bytes, so the command length
            // below always matches the key length.
            byte[] sendbytetemp = SetPinValue(strPin, nDefaultPinLength);

            int recsendbytetemp = 2;
            byte[] recsendbyte = new byte[recsendbytetemp];
            // The load-key command is 5 header bytes (FF 82 00 60, then the key length) plus the
            // key. A 6-byte key gives 11 bytes.
            int Sendbytetemplen = 5 + nDefaultPinLength;
            byte[] SendBytes = new byte[Sendbytetemplen];
            SendBytes[0] = 0xff;
            SendBytes[1] = 0x82;
            SendBytes[2] = 0x00;
            SendBytes[3] = 0x60;
            SendBytes[4] = (byte)sendbytetemp.Length;
            for (int LoopIndex = 0; LoopIndex < sendbytetemp.Length; LoopIndex++)
            {
                SendBytes[LoopIndex + 5] = sendbytetemp[LoopIndex];
            }
            // Sent on the stored handle field with a 2-byte reply buffer. Only the SCardTransmit
            // return code is checked, not the reply bytes.
            UInt32 nRetCode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recsendbyte[0], ref recsendbytetemp);

            // A failure ends the method with a message in strMsg and no exception, so callers such
            // as ContactLessReadData carry on regardless.
            if (nRetCode != MCARD_S_SUCCESS)
            {
                strMsg = "\nFailed to Loading Key";
                return;
            }
            /* Authendicate Blocks */
            int recbytetemp = 2;
            byte[] recbyterec = new byte[recbytetemp];
            byte[] Sendbyte;
            // Fixed 10-byte authenticate command where only byte 7 changes, to the target block.
            // Block 4 gives FF 86 00 00 05 01 00 04 60 01.
            byte[] bytetemp = { 0xFF, 0x86, 0x00, 0x00, 0x05, 0x01, 0x00, 0x00, 0x60, 0x01 };
            bytetemp[7] = block;
            Sendbyte = bytetemp;
            nRetCode = SCardTransmit(hCardContext, ref sIO, ref Sendbyte[0], Sendbyte.Length, ref sIO, ref recbyterec[0], ref recbytetemp);

            // When both steps succeed, strMsg keeps whatever text it held before.
            if (nRetCode != MCARD_S_SUCCESS)
            {
                strMsg = "\nFailed to Authendicate";
                return;
            }
        }

        /// <summary>
        /// Return the Context Handle to read/Write
        /// </summary>
        /// <param name="strEncoderName"></param>
        /// <returns></returns>

        public IntPtr GetContactHandle(string strEncoderName, string CardType)
        {
            // Only stores the name for StringtoIntCardType; this method tells the reader nothing
            // about the card type.
            m_CardType = CardType;
            IntPtr hCardContext = IntPtr.Zero;
            // The context is kept only in this local; the caller receives the card handle, not the
            // context.
            int nRetCode = SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, ref hCardContext);
            UInt32 result = 1;
            // Shared mode with T0 or T1, so that the handle can carry the reads and writes.
            result = SCardConnect(hCardContext, strEncoderName, SCARD_SHARE_SHARED, SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1, ref this.hCardContext, ref activeProtocol);
            // Only the connect result picks the message. The handle field is returned either way,
            // so callers learn the outcome from DisplayStatus.
            if (result != 0)
                strMsg = "\tNo Smart Card is connected";
            else
                strMsg = "\tThe selected smart card reader is successfully connected";
            return this.hCardContext;
        }

        /// <summary>
        /// Converts string type card to an integer type
        /// </summary>
        public int StringtoIntCardType()
        {
            // Exact, case-sensitive match. "SLE4442" gives 18, while "sle4442", null or any
            // unlisted name falls through to the default 0.
            switch (m_CardType)
            {
                case "SLE4418":
                    return C_SLE4418;

                case "SLE4428":
                    return C_SLE4428;

                case "SLE4432":
                    return C_SLE4432;

                case "SLE4442":
                    return C_SLE4442;

                case "SLE4406":
                    return C_SLE4406;

                case "SLE4436":
                    return C_SLE4436;

                case "SLE5536":
                    return C_SLE5536;

                default:
                    return C_ACR38_MCU;
            }
        }
        /// <summary>
        /// Read the Card Type & Choose the Protocol
        /// req: Reader Name,CardType
        /// Get a Connection to PCSC system and setup the interface so SCardTransmit can be used to write and read SC.
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="CardType"></param>
        /// <returns></returns>
        public bool SCConnect(string Reader, string CardType)
        {
            m_CardType = CardType;

            // Worked out before any reader call, because the number is sent to the reader in the
            // SCardControl step.
            int cardType = StringtoIntCardType();

            Int64 retCode = 0;
            Int32 nRs = 0;
            UInt32 result;
            IntPtr hCardContext = IntPtr.Zero;
            UInt32 dwAP = 0;
            // Context kept in a local. The failure paths below release it; after success it stays
            // open.
            retCode = SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, ref hCardContext);
            if (0 != retCode)
            {
                this.strMsg = "CZMSmartCard::SCConnect SCardEstablishContext failed";
                return false;
            }
            // Direct mode with no preferred protocol opens the reader so the card type can be set
            // by control code before a card protocol is chosen.
            result = SCardConnect(hCardContext, Reader, SCARD_SHARE_DIRECT, 0, ref this.hCardContext, ref dwAP);
            if (0 != (uint)result)
            {
                strMsg = "CZMSCContactCard::SCConnect() SCardConnect() failed:%d";
                nRs = SCardReleaseContext(hCardContext);
                hCardContext = IntPtr.Zero;
                return false;
            }

            /*** Set the Card Type ***/
            byte[] bDataBuffer = new byte[1];
            byte[] bDataOutBuffer = new byte[262];
            Int32 writebytecount = 0;
            bDataBuffer[0] = (byte)cardType;
            // Sends the one-byte card type with the SET_CARD_TYPE code. The output buffer and
            // writebytecount are not read afterwards.
            retCode = SCardControl(this.hCardContext, IOCTL_SMARTCARD_SET_CARD_TYPE, bDataBuffer, 1, bDataOutBuffer, 262, out writebytecount);

            if (0 != retCode)
            {
                strMsg = "SCardControl() failed";
                SCardDisconnect(this.hCardContext, 0);
                nRs = SCardReleaseContext(hCardContext);
                hCardContext = IntPtr.Zero;
                return false;
            }
            /*** Disconnect the reader , Reconnect the reader and get a valid handle ***/
            nRs = SCardDisconnect(this.hCardContext, SCARD_UNPOWER_CARD);


            // Runs after the direct handle was disconnected with disposition 2. It reopens the
            // reader in shared mode asking only for T0, overwrites the handle field, and puts the
            // granted protocol in dwAP.
            retCode = SCardConnect(hCardContext, Reader, SCARD_SHARE_SHARED, SCARD_PROTOCOL_T0, ref this.hCardContext, ref dwAP);

            if (0 != retCode)
            {
                strMsg = "SCConnect() Reconnect failed";
                nRs = SCardReleaseContext(hCardContext);
                hCardContext = IntPtr.Zero;
                return false;
            }
            activeProtocol = dwAP;

            /*** Read the ATR value ***/
            byte[] sendBuffer = new byte[32];

            sendBuffer[0] = 0xFF;
            sendBuffer[1] = 0xA4;
            sendBuffer[2] = 0x00;
            sendBuffer[3] = 0x00;
            sendBuffer[4] = 0x01;

            // The command is FF A4 00 00 01 plus one data byte: 0x05 for SLE4428 and 0x06 for
            // every other type, including the default MCU type 0.
            if (cardType == C_SLE4428)
            {
                // SLE4428
                sendBuffer[5] = 0x05;
            }
            else
            {
                sendBuffer[5] = 0x06;
            }

            SCARD_IO_REQUEST pioSendPci;
            // Marshal.SizeOf gives 8 here, the same value the other methods write as a literal.
            pioSendPci.cbPciLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(SCARD_IO_REQUEST));

            pioSendPci.dwProtocol = dwAP;

            int sendlen = 6;
            byte[] recvBuffer = new byte[1024];

            // sendlen starts at 6 but serves as the receive length in this call, so at most 6
            // reply bytes land in the 1024-byte buffer, and the count received is written back to
            // sendlen.
            retCode = SCardTransmit(this.hCardContext, ref pioSendPci, ref sendBuffer[0], 6, ref pioSendPci, ref recvBuffer[0], ref sendlen);

            // The reply bytes are not examined; success means only that SCardTransmit returned 0.
            // The handle stays open for later reads and writes.
            if (0 != retCode)
            {
                strMsg = "CZMSCACR38::SCConnect SCardTransmit() failed to get ATR";
                return false;
            }
            return true;
        }


        public string ContactLessReadData(IntPtr hCardContext, uint nblock, int nLength, string strPin, int nDefaultPinLength, int nOutputHexFormat)
        {
            string strOutput = string.Empty;
            // Convert.ToByte throws OverflowException for nblock above 255, before anything is
            // sent.
            byte block = System.Convert.ToByte(nblock);

            // Loads the key and authenticates the block. Its failures only set strMsg, and the
            // read below still runs.
            LoadDefaultKey(hCardContext, block, strPin, nDefaultPinLength);

            // recbytetemp goes in as the 128-byte capacity and comes back as the count received,
            // which the formatting below relies on.
            int recbytetemp = 128;
            byte[] recbyterec = new byte[recbytetemp];
            // Read command with the block number in byte 3.
            byte[] Sendbyte = {
                                      0xFF,
                                      0xB0,
                                      0x00,
                                      block,
                                      0x00  //length = 0 with reallength and =43 with simpleread one
                                  };
            // Uses the hCardContext parameter, which hides the field of the same name, together
            // with the sIO header LoadDefaultKey just set.
            UInt32 Returncode = SCardTransmit(hCardContext, ref sIO, ref Sendbyte[0], Sendbyte.Length, ref sIO, ref recbyterec[0], ref recbytetemp);
            if (Returncode != MCARD_S_SUCCESS)
            {
                strMsg = "\tFailed to Read";
                return strMsg;
            }

            // Both modes use the received count less the card's two status bytes (90 00), which
            // are not shown. Hex mode formats the data bytes as "FF 00 ..." text.
            if (nOutputHexFormat == 1)
                strOutput = BitConverter.ToString(recbyterec, 0, recbytetemp - 2).Replace("-", " ");
            else
                strOutput = System.Text.Encoding.ASCII.GetString(recbyterec, 0, recbytetemp - 2);


            string readrecord = string.Empty;
            // Only the first character is tested. In ASCII mode a leading zero byte empties the
            // whole result, but in hex mode the first character is a hex digit, so this branch
            // never empties it.
            char[] chtemp = strOutput.ToCharArray(0, 1);
            if (chtemp[0] == 0x00)
                readrecord = "";
            else
                readrecord = strOutput;
            // strMsg keeps the text without the tab, and any remaining zero characters are
            // removed. For example, data "AB\0C" becomes "ABC" and the method returns "\tABC".
            strMsg = readrecord;
            strMsg = strMsg.Replace("\0", string.Empty);
            return "\t" + strMsg;
        }

        public byte[] SetPinValue(string strPin, int nDefaultPinLength)
        {
            string strText = strPin.Replace(" ", "");
            // The array always has nDefaultPinLength bytes, which LoadDefaultKey relies on for its
            // command length.
            byte[] KeyByteArray = new byte[nDefaultPinLength];
            if (strText.Length >= nDefaultPinLength * 2)
                for (int i = 0; i < nDefaultPinLength; i++)
                    KeyByteArray[i] = 0xFF;

            return KeyByteArray;
        }
        /// <summary>
        /// Write the Input String into the selected block
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="uiBlock"></param>
        /// <param name="strWriteData"></param>
        /// <param name="nLength"></param>
        /// <param name="strPin"></param>
        /// <returns></returns>
        public bool ContactLessWriteData(IntPtr hCard, uint uiBlock, string strWriteData, int nLength, string strPin, int nDefaultPinLength)
        {
            // Throws OverflowException for uiBlock above 255.
            byte block = System.Convert.ToByte(uiBlock);
            // Authenticates the block first, through the same key path ContactLessReadData uses;
            // its failures do not stop the write.
            LoadDefaultKey(hCard, block, strPin, nDefaultPinLength);

            // The command is 5 header bytes plus nLength data bytes. ASCII text longer than
            // nLength is cut to nLength, and shorter text is padded with zero bytes. For example,
            // nLength 16 and "HELLO" give 21 bytes ending in 11 zeros.
            int sizes = nLength + 5;
            byte[] SendBytes = new byte[sizes];
            string input = strWriteData;

            // Encoding.ASCII turns characters outside ASCII into '?' bytes.
            byte[] sendd = Encoding.ASCII.GetBytes(input);

            SendBytes[0] = 0xFF;
            SendBytes[1] = 0xD6;
            SendBytes[2] = 0x00;
            SendBytes[3] = block;
            SendBytes[4] = C_SLE4428;
            for (int LoopIndex = 0; LoopIndex < sendd.Length && LoopIndex < nLength; LoopIndex++)
            {
                SendBytes[LoopIndex + 5] = sendd[LoopIndex];
            }

            // Reply buffer of 8 bytes that is never read, so the result depends only on the
            // SCardTransmit return code.
            int recbytetemp = 8;
            byte[] recbyterec = new byte[recbytetemp];

            // Sent on the stored handle field with the sIO header set by LoadDefaultKey.
            UInt32 Returncode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recbyterec[0], ref recbytetemp);
            if (Returncode != MCARD_S_SUCCESS)
            {
                strMsg = "\tFailed to Write block";
                return false;
            }

            strMsg = "\tWrite block completed Successfully";
            return true;
        }

        /// <summary>
        /// convert pin to byte
        /// </summary>
        /// <param name="strPin"></param>
        /// <returns></returns>
        public byte[] GetKeyByteValue(string strPin)
        {
            // Spaces are removed and each pair of characters is read as one hex byte, so "FF 0A"
            // gives {0xFF, 0x0A}. Non-hex characters throw FormatException, and an odd count makes
            // the last Substring throw ArgumentOutOfRangeException.
            string strText = strPin.Replace(" ", "");
            int numberChars = strText.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(strText.Substring(i, 2), 16);
            return bytes;
        }
        /// <summary>
        /// Verify The selected access code  before Read/Write
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="strPin"></param>
        /// <param name="nPinLength"></param>
        /// <returns></returns>
        public bool SetKey(IntPtr hCard, string strPin, int nPinLength)
        {
            // strMsg is rebuilt here: it first echoes the parsed key as "0xFF 0xFF ...", and the
            // result text is appended later.
            strMsg = "\tEntered Key ";
            sIO.dwProtocol = activeProtocol;
            sIO.cbPciLength = 8;
            byte[] sendbytetemp = GetKeyByteValue(strPin);

            for (int i = 0; i < sendbytetemp.Length; i++)
            {
                string hex;
                hex = "";
                hex = hex + "0x" + string.Format("{0:X2}", (int)sendbytetemp[i]);
                strMsg += hex;
                strMsg += " ";
            }

            int recsendbytetemp = 2;
            byte[] recsendbyte = new byte[recsendbytetemp];
            // Same load-key layout as LoadDefaultKey, but the length byte comes from the parsed
            // key. "FF FF FF FF FF FF" gives length 6 and an 11-byte command.
            int Sendbytetemplen = 5 + sendbytetemp.Length;
            byte[] SendBytes = new byte[Sendbytetemplen];
            SendBytes[0] = 0xff;
            SendBytes[1] = 0x82;
            SendBytes[2] = 0x00;
            SendBytes[3] = 0x60;
            SendBytes[4] = (byte)sendbytetemp.Length;
            for (int LoopIndex = 0; LoopIndex < sendbytetemp.Length; LoopIndex++)
            {
                SendBytes[LoopIndex + 5] = sendbytetemp[LoopIndex];
            }
            // Success rests only on the SCardTransmit return code. No authenticate command
            // follows, unlike in LoadDefaultKey.
            UInt32 nRetCode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recsendbyte[0], ref recsendbytetemp);

            if (nRetCode != MCARD_S_SUCCESS)
            {
                strMsg += "\nFailed to Verify .Try again with valid KEY.";
                return false;
            }

            strMsg += "\tSucessfully verified.";
            return true;
        }

        /// <summary>
        /// This function write Data into xpress chip using SCardTransmit and an APDU command.
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="uiBlock"></param>
        /// <param name="strWriteData"></param>
        /// <param name="nLength"></param>
        /// <param name="strPin"></param>
        /// <returns></returns>
        public bool ContactLessWriteRawData(IntPtr hCard, uint uiBlock, string strWriteData, int nLength, string strPin, int nDefaultPinLength)
        {
            // Throws OverflowException for uiBlock above 255.
            byte block = System.Convert.ToByte(uiBlock);

            int sizes = nLength + 5;

            // Same sizing as ContactLessWriteData: 5 header bytes plus nLength. Text longer than
            // nLength is cut to nLength.
            byte[] SendBytes = new byte[sizes];
            string input = strWriteData;

            byte[] sendd = Encoding.ASCII.GetBytes(input);

            SendBytes[0] = 0xFF;
            SendBytes[1] = 0xD6;
            SendBytes[2] = 0x00;
            SendBytes[3] = 0x00;
            SendBytes[4] = C_SLE4428;
            for (int LoopIndex = 0; LoopIndex < sendd.Length && LoopIndex < nLength; LoopIndex++)
            {
                SendBytes[LoopIndex + 5] = sendd[LoopIndex];
            }

            int recbytetemp = 8;
            byte[] recbyterec = new byte[recbytetemp];

            // No key is loaded in this method, so the transmit reuses whatever sIO header an
            // earlier LoadDefaultKey or SetKey left, on the stored handle field.
            UInt32 Returncode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recbyterec[0], ref recbytetemp);
            if (Returncode != MCARD_S_SUCCESS)
            {
                strMsg = "\tFailed to Write block";
                return false;
            }

            strMsg = "\tWrite block completed Successfully";
            return true;
        }

    }
#endregion
}
