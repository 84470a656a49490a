/*
 * Reads and writes blocks of a contactless card through the Windows PC/SC API (winscard.dll), over
 * one connection held in the hCardContext field. GetContactLessHandle connects in shared mode with
 * T1 and records the granted protocol. Each read or write then calls LoadDefaultKey, which fills
 * the shared sIO header, loads the key and authenticates the block before the read or update
 * command is sent. Outcomes are reported as text in strMsg, which DisplayStatus returns.
 * ContactLessWriteRawData parses hex text and hands the bytes to ContactLessWriteData, so both
 * kinds of write share one send path.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Zebra.Printing.Communication
{
    class SCContactLess
    {

        /// <summary>
        /// Card handle written by GetContactLessHandle and cleared by Disconnect. LoadDefaultKey,
        /// SetKey and ContactLessWriteData transmit on this field, not on the handle they are
        /// given.
        /// </summary>
        private IntPtr hCardContext = IntPtr.Zero;
        public struct SCARD_IO_REQUEST
        {
            public UInt32 dwProtocol;
            public Int32 cbPciLength;
        }
        /// <summary>
        /// Header shared by every transmit. LoadDefaultKey and SetKey fill it from activeProtocol,
        /// and the read and write that follow reuse it.
        /// </summary>
        SCARD_IO_REQUEST sIO = new SCARD_IO_REQUEST();

        /// <summary>
        /// Last status or result text, returned by DisplayStatus.
        /// </summary>
        string strMsg = string.Empty;
        public const Int32 PRINTER_ACCESS_ADMINISTER = 0x00000004;
        public const Int32 PRINTER_ACCESS_USE = 0x00000008;
        public const Int32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        public const Int32 PRINTER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED
                | PRINTER_ACCESS_ADMINISTER
                | PRINTER_ACCESS_USE);

        public const long SCARD_S_SUCCESS = 0;
        public const long MCARD_S_SUCCESS = 0;
        public const long SCARD_E_CANCELLED = 2148532226; 

        #region winscard.dll imports & variables

        const Int32 SCARD_SHARE_SHARED = 2;

        const Int32 SCARD_SHARE_EXCLUSIVE = 1;

        const Int32 SCARD_SHARE_DIRECT = 3;

        const Int32 SCARD_PROTOCOL_T0 = 0x1;

        const Int32 SCARD_PROTOCOL_T1 = 0x2;

        const Int32 SCARD_PROTOCOL_RAW = 0x4;

        /// <summary>
        /// Protocol granted by the connect in GetContactLessHandle.
        /// </summary>
        private UInt32 activeProtocol;

        /// <summary>
        /// Wide-character entry point, so reader names are passed as UTF-16; a nonzero return means
        /// failure.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardConnectW", CharSet = CharSet.Unicode)]
        private static extern UInt32 SCardConnect(IntPtr hContext,string szReader,UInt32 dwShareMode,UInt32 dwPreferredProtocols, ref IntPtr phCard,ref UInt32 pdwActiveProtocol);

        [DllImport("winscard.dll", EntryPoint = "SCardTransmit")]
        public static extern UInt32 SCardTransmit(IntPtr hCard,ref SCARD_IO_REQUEST pioSendRequest,ref byte SendBuff,Int32  SendBuffLen,ref SCARD_IO_REQUEST pioRecvRequest,ref byte RecvBuff,ref Int32 RecvBuffLen);


        [DllImport("winscard.dll", EntryPoint = "SCardDisconnect")]
        public static extern Int32 SCardDisconnect(IntPtr cardcontext,byte val);

        [DllImport("winscard.dll", EntryPoint = "SCardReleaseContext")]
        public static extern Int32 SCardReleaseContext(IntPtr Encodercontext);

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
            // Disconnects with disposition 2, powering the card down, and always returns true
            // without checking the winscard results.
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
            return true;
        }

        /// <summary>
        /// Load the Default key into Reader
        /// </summary>
        /// <param name="hcard"></param>
        public void LoadDefaultKey(IntPtr hcard, byte block, string strPin, int nDefaultPinLength)
        {
            // 8 is the size of SCARD_IO_REQUEST, and the protocol is the one the connect granted.
            sIO.dwProtocol = activeProtocol;
            sIO.cbPciLength = 8;
            Console.WriteLine("Loading key into reader.");

            byte[] sendbytetemp = SetPinValue(strPin, nDefaultPinLength);

            int recsendbytetemp = 2;
            byte[] recsendbyte = new byte[recsendbytetemp];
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
            // Load-key command of 5 header bytes plus the key, sent on the stored handle field.
            // Only the SCardTransmit return code is checked.
            UInt32 nRetCode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recsendbyte[0], ref recsendbytetemp);

            if (nRetCode != MCARD_S_SUCCESS)
            {
                // Failures only set strMsg and return, so callers go on to their read or write
                // anyway.
                strMsg = "\nFailed to Loading Key";
                return;
            }
            /* Authendicate Blocks */
            int recbytetemp = 2;
            byte[] recbyterec = new byte[recbytetemp];
            byte[] Sendbyte;
            // Only byte 7 changes, to the block number; block 4 gives FF 86 00 00 05 01 00 04 60
            // 01.
            byte[] bytetemp = { 0xFF, 0x86, 0x00, 0x00, 0x05, 0x01, 0x00, 0x00, 0x60, 0x01 };
            bytetemp[7] = block;
            Sendbyte = bytetemp;
            nRetCode = SCardTransmit(hCardContext, ref sIO, ref Sendbyte[0], Sendbyte.Length, ref sIO, ref recbyterec[0], ref recbytetemp);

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

        public IntPtr GetContactLessHandle(string strEncoderName)
        {
            // The context stays in this local; only the card handle is returned.
            IntPtr hCardContext = IntPtr.Zero;
            int nRetCode = SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, ref hCardContext);
            UInt32 result = 1;
            // Asks for T1 alone. A card or reader that cannot use T1 makes the connect fail and
            // sets the not-connected message.
            result = SCardConnect(hCardContext, strEncoderName, SCARD_SHARE_SHARED, SCARD_PROTOCOL_T1, ref this.hCardContext, ref activeProtocol);
            if (result != 0)
                strMsg = "\tNo Smart Card is connected";
            else
                strMsg = "\tThe selected smart card reader is successfully connected";
            return this.hCardContext;
        }

        public string ContactLessReadData(IntPtr hCardContext, uint nblock, int nLength, string strPin, int nDefaultPinLength, int nOutputHexFormat)
        {
            string strOutput = string.Empty;
            // Throws OverflowException above 255.
            byte block = System.Convert.ToByte(nblock);

            // Authenticates the block and sets sIO before the read; its failures only change
            // strMsg.
            LoadDefaultKey(hCardContext, block, strPin, nDefaultPinLength);

            // Goes in as the 128-byte capacity and comes back as the count received.
            int recbytetemp = 128;
            byte[] recbyterec = new byte[recbytetemp];
            byte[] Sendbyte = {
               0xFF,
               0xB0,
               0x00,
               block,
               0x00  //length = 0 with reallength and =43 with simpleread one
            };
            // Sent on the hCardContext parameter, which hides the field of the same name.
            UInt32 Returncode = SCardTransmit(hCardContext, ref sIO, ref Sendbyte[0], Sendbyte.Length, ref sIO, ref recbyterec[0], ref recbytetemp);
            // The answer ends in the card's two status bytes, 90 00 on success; they are not shown.
            if (Returncode != MCARD_S_SUCCESS || recbyterec[recbytetemp - 2] != 0x90)
            {
                strMsg = "\tFailed to Read";
                return strMsg;
            }

            if (nOutputHexFormat == 1)
                strOutput = BitConverter.ToString(recbyterec, 0, recbytetemp - 2).Replace("-", " ");
            else
                strOutput = System.Text.Encoding.ASCII.GetString(recbyterec, 0, recbytetemp - 2);


            string readrecord = string.Empty;
            // In ASCII mode a leading zero byte empties the result; in hex mode the first
            // character is a hex digit, so this never empties it.
            char[] chtemp = strOutput.ToCharArray(0, 1);
            if (chtemp[0] == 0x00)
                readrecord = "";
            else
                readrecord = strOutput;
            // strMsg keeps the text without the tab, with all zero characters removed, so data
            // "AB\0C" returns "\tABC".
            strMsg = readrecord;
            strMsg = strMsg.Replace("\0", string.Empty);
            return "\t" + strMsg;
        }

        public byte[] SetPinValue(string strPin, int nDefaultPinLength)
        {
            string strText = strPin.Replace(" ", "");
            byte[] KeyByteArray = new byte[nDefaultPinLength];
            // The key is typed as hex pairs, e.g. "FF FF FF FF FF FF" with nDefaultPinLength 6; a
            // shorter key gives zero bytes.
            if (strText.Length >= nDefaultPinLength * 2)
                for (int i = 0; i < nDefaultPinLength; i++)
                    KeyByteArray[i] = Convert.ToByte(strText.Substring(i * 2, 2), 16);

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
        public bool ContactLessWriteData(IntPtr hCard, uint uiBlock, string strWriteData, int nLength, string strPin, int nDefaultPinLength, byte[] sendd = null)
        {
            // Throws OverflowException for uiBlock above 255.
            byte block = System.Convert.ToByte(uiBlock);

            LoadDefaultKey(hCard, block, strPin, nDefaultPinLength);

            // 5 header bytes plus nLength. Longer data is cut to nLength, and shorter data is
            // padded with zeros. Without sendd the text is written as ASCII.
            int sizes = nLength + 5;

            byte[] SendBytes = new byte[sizes];
            string input = strWriteData;
            // A caller-supplied array takes priority. Otherwise the text is ASCII-encoded, so
            // strWriteData is ignored whenever sendd is given.
            sendd = sendd ?? Encoding.ASCII.GetBytes(input);

            SendBytes[0] = 0xFF;
            SendBytes[1] = 0xD6;
            SendBytes[2] = 0x00;
            SendBytes[3] = block;
            // The length byte is nLength cast to a byte. nLength 16 gives FF D6 00 block 10
            // followed by 16 data bytes.
            SendBytes[4] = (byte)nLength;
            for (int LoopIndex = 0; LoopIndex < sendd.Length && LoopIndex < nLength; LoopIndex++)
            {
                SendBytes[LoopIndex + 5] = sendd[LoopIndex];
            }

            int recbytetemp = 8;
            byte[] recbyterec = new byte[recbytetemp];

            // Sent on the stored handle field. Success also needs 0x90 as the first reply byte,
            // the first status byte, because an update returns no data before its status.
            UInt32 Returncode = SCardTransmit(hCardContext, ref sIO, ref SendBytes[0], SendBytes.Length, ref sIO, ref recbyterec[0], ref recbytetemp);
            if (Returncode != MCARD_S_SUCCESS || recbyterec[0] != 0x90)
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
            // Spaces are removed and each pair of characters becomes one hex byte, so "FF 0A"
            // gives {0xFF, 0x0A}. An odd count or a non-hex character throws.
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
            // strMsg is rebuilt to echo the key as "0xFF 0xFF ...", and the result text is
            // appended after the transmit.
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
            // Load-key command whose length byte is the parsed key length. Success rests only on
            // the SCardTransmit return code, and no authenticate step follows.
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
        /// To convert Hexstring to ByteArray
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static byte[] StringToByteArray(string hex)
        {
            // No spaces are removed here, unlike GetKeyByteValue. "0A1B" gives {0x0A, 0x1B}; an
            // odd length or a non-hex character throws.
            int numberChars = hex.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Writes data given in hex into the selected block, as ContactLessWriteData does with text.
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="uiBlock"></param>
        /// <param name="strWriteData"></param>
        /// <param name="nLength"></param>
        /// <param name="strPin"></param>
        /// <returns></returns>
        public bool ContactLessWriteRawData(IntPtr hCard, uint uiBlock, string strWriteData, int nLength, string strPin, int nDefaultPinLength)
        {
            string input = strWriteData;
            byte[] sendd;

            try
            {
                sendd = StringToByteArray(input);

            }
            catch (Exception)
            {
                // Any parse failure becomes a false result with the write-failure message, before
                // any key is loaded or command is sent.
                strMsg = "\tFailed to Write block";
                return false;
            }

            // Because sendd is non-null after a successful parse, ContactLessWriteData writes
            // these bytes, and strWriteData only travels along.
            return ContactLessWriteData(hCard, uiBlock, strWriteData, nLength, strPin, nDefaultPinLength, sendd);
        }
    }
}
