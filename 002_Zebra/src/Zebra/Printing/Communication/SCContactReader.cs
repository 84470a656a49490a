/*
 * Drives a contact smart-card reader through the native MCSCM library, with a few direct winscard
 * calls. GetReaderHandle sets up the connection: it establishes a PC/SC context, initializes the
 * MCard layer into the hCardContext field and connects a card, returning the card handle. The
 * other operations take that handle. Reads, writes and PIN changes each verify a hex-encoded PIN
 * first, then act on memory zone 0 at a given address. Most operations reset or append to the
 * shared strMsg text, which DisplayStatus returns, so a caller reads it after each call.
 * CardReaderDisconnect disconnects the card and shuts down the MCard context that GetReaderHandle
 * created.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Zebra.Printing.Communication
{
    /// <summary>
    /// Holds the MCard context and last status text as instance state, so one instance should serve
    /// one reader session from GetReaderHandle through CardReaderDisconnect.
    /// </summary>
    internal class SCContactReader
    {
        /// <summary>
        /// Card-type names indexed by the byte that GetCardType reads for MCARD_ATTR_TYPE; its 20
        /// entries match MAX_CARDNAMES, and indices 1, 3 and 6 line up with the MCARDTYPE_
        /// constants.
        /// </summary>
        private string[] g_tszCardNames = {"UNKNOWN",		
"SLE 4406",		
"SLE 4418",		
"SLE 4428",		
"SLE 4432",		
"SLE 4436/SLE 5536",		
"SLE 4442",		
"SLE 4436/5536",		
"AT24C01ASC",	
"AT24C02SC",		
"AT24C04SC",		
"AT24C08SC",		
"AT24C16SC",		
"AT24C32SC",		
"AT24C64SC",		
"AT24C128SC",	
"AT24C256SC",	
"AT24C512SC",	
"AT88SC153",		
"AT88SC1608"};		
        
        /// <summary>
        /// Protocol names indexed directly by the byte that GetProtocol reads for
        /// MCARD_ATTR_PROTOCOL; its 7 entries match MAX_PROTOCOLS, so valid indices are 0 through
        /// 6.
        /// </summary>
        private string[] g_tszProtocolNames={ "UNKNOWN", // 0
                                    "2 WIRE",	//1	1	
                                    "3 WIRE",	//1	2
                                    "IIC",		//1	4
                                    "EXT_IIC",//1	8
                                    "AT88_IIC",//1	0x10
                                    "SLE4406" }; // 1 0x20
        
        /// <summary>
        /// Card-type codes passed to MCardConnect; each equals the index of the same card's name in
        /// g_tszCardNames, for example 6 selects "SLE 4442".
        /// </summary>
        private const int MCARDTYPE_SLE4406 = 1;
        private const int MCARDTYPE_SLE4428 = 3;
        private const int MCARDTYPE_SLE4442 = 6;
        /// <summary>
        /// Attribute IDs passed to MCardGetAttrib to choose which card property the library
        /// returns.
        /// </summary>
        private const uint MCARD_ATTR_TYPE = 0;
        private const uint MCARD_ATTR_PROTOCOL = 1;
        private const int MCARD_ATTR_FEATURES = 2;
        private const int MCARD_ATTR_MEMORY = 3;
        private const int MCARD_ATTR_PIN = 4;
        private const int MCARD_ATTR_CR = 5;
        private const int MCARD_ATTR_COUNTERS = 6;
        private const int MCARD_ATTR_CLOCK = 7;
        private const int MCARD_ATTR_BIT_ORDER = 8;
        private const int MCARD_ATTR_CONFIGURATION = 9;
        private  const int SCARD_ATTR_CURRENT_PROTOCOL_TYPE  =0x00080201;
        /// <summary>
        /// Standard PC/SC attribute ID for the card's answer-to-reset bytes, read by GetATR through
        /// SCardGetAttrib.
        /// </summary>
        private const uint SCARD_ATTR_ATR_STRING = 0x00090303;
        /// <summary>
        /// Upper bounds for indexing the two name tables; a returned byte at or above these yields
        /// an empty name instead of an out-of-range index.
        /// </summary>
        private const int MAX_CARDNAMES = 20;
        private const int MAX_PROTOCOLS = 7;
        /// <summary>
        /// MCard library context, set by MCardInitialize in GetReaderHandle and released and zeroed
        /// by CardReaderDisconnect.
        /// </summary>
        private IntPtr hCardContext = IntPtr.Zero;
        /// <summary>
        /// Every MCard and SCard return code in this class is compared against zero to decide
        /// success.
        /// </summary>
        public const uint MCARD_S_SUCCESS = 0;
        /// <summary>
        /// Cached card type and protocol names, filled by ReadSmartCardConfig and shown in the
        /// message built by ContactCardConnect.
        /// </summary>
        private string m_strCardType = string.Empty;
        private string m_strProtocolName = string.Empty;
        
        #region " API Calls"
        /// <summary>
        /// ReadBuffer is passed by reference to the first array element so the native code fills
        /// the managed array in place; ReadLen reports how many bytes were read.
        /// </summary>
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardReadMemory(IntPtr MCard, byte MemZone, uint Offset, ref byte ReadBuffer, out Int32 ReadLen);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardWriteMemory(IntPtr MCard, byte MemZone, uint Offset, byte[] WriteBuffer, out Int32 WriteLen);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardVerifyPIN(IntPtr m_hCard, byte m_nPinNumber, byte[] m_bPin, Int32 m_nPinLength);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardInitialize(IntPtr hSCardContext, string scReaderName, ref IntPtr phMCardContext, ref Int64 pdwDLLVersion);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardConnect(IntPtr hSCardContext, int ConnectionMode, int cardType, ref IntPtr CardHandle);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardGetAttrib(IntPtr m_hCard, uint ArrtibuteID, ref byte nVal, ref IntPtr dwLen);
        [DllImport(@"winscard.dll")]
        private static extern uint SCardGetAttrib(IntPtr hCard, uint dwAttrId, byte[] pbAttr, ref IntPtr pcbAttrLen);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardShutdown(IntPtr m_hMCardContext);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardDisconnect(IntPtr MCard, uint Disposition);
        [DllImport(@"MCSCM.dll")]
        public static extern uint MCardChangePIN(IntPtr MCard,
        byte bPinNumber, byte[] pbBufferWithOldPIN, int cbOldLen, byte[] pbBufferWithNewPIN, int cbNewLen);
        [DllImport(@"kernel32.dll")]
        private static extern void FreeLibrary(IntPtr handle);

        [DllImport(@"winscard.dll")]
        public static extern int SCardEstablishContext(int dwScope,
        IntPtr pvReserved1,
        IntPtr pvReserved2,
        out IntPtr phContext);
        [DllImport(@"winscard.dll")]
        public static extern uint SCardTransmit(IntPtr hCard, ref SCARD_IO_REQUEST pioSendRequest,
           ref byte SendBuff, Int32 SendBuffLen, ref SCARD_IO_REQUEST pioRecvRequest, ref byte RecvBuff,
           ref Int32 RecvBuffLen);
        const int SCARD_SCOPE_SYSTEM = 2;
        /// <summary>
        /// Binds explicitly to the wide-character entry point, so the reader name is marshaled as
        /// UTF-16.
        /// </summary>
        [DllImport("WINSCARD.DLL",EntryPoint="SCardConnectW",  CharSet = CharSet.Unicode)]
        private static extern UInt32 SCardConnect(IntPtr hContext, string szReader, UInt32 dwShareMode, UInt32 dwPreferredProtocols, ref IntPtr phCard, ref UInt32 pdwActiveProtocol);
        #endregion
        
        #region "Method(s)"

        /// <summary>
        /// Returns the text left by the last operation; it is empty until an operation writes to
        /// it.
        /// </summary>
        public string DisplayStatus()
        {
            return strMsg;
        }
        /// <summary>
        /// Reads the card-type attribute and maps its first byte to a name; a failed call or a byte
        /// of 20 or more gives an empty string. The local m_strCardType hides the field, so this
        /// method does not change the cached field itself.
        /// </summary>
        public String GetCardType(IntPtr hCard)
        {
            String m_strCardType = string.Empty;
            uint retCode = MCARD_S_SUCCESS;
            uint cardType = MCARD_ATTR_TYPE;
           
            byte[] cardArray=new byte[128];
            byte[] pcLen = new byte[255];
            IntPtr len = new IntPtr(pcLen.Length);
            retCode = MCardGetAttrib(hCard, cardType, ref cardArray[0], ref len);
            if (retCode != MCARD_S_SUCCESS)
            {
                m_strCardType = "";
                return m_strCardType;
            }
            
            // For example, a returned byte of 3 yields "SLE 4428", and a byte of 25 leaves the
            // result empty.
            if (cardArray[0] < MAX_CARDNAMES)
            {
                m_strCardType = g_tszCardNames[cardArray[0]];
            }
            else
                return m_strCardType;
            return m_strCardType;
        }
        /// <summary>
        /// Same pattern as GetCardType for the protocol attribute; a failed call or a byte of 7 or
        /// more gives an empty string.
        /// </summary>
        public String GetProtocol(IntPtr hCard)
        {
            String m_strProtocolType = string.Empty;
            uint retCode = 1;
            uint cardType = MCARD_ATTR_PROTOCOL;
            
            byte[] cardArray = new byte[128];
            byte[] pcLen = new byte[255];
            IntPtr len = new IntPtr(pcLen.Length);
            retCode = MCardGetAttrib(hCard, cardType, ref cardArray[0], ref len);
            if (retCode != MCARD_S_SUCCESS)
            {
                m_strProtocolType = "";
                return m_strProtocolType;
            }
            // For example, a returned byte of 3 yields "IIC".
            if (cardArray[0] < MAX_PROTOCOLS)
            {
                m_strProtocolType = g_tszProtocolNames[cardArray[0]];
            }
            else
                return m_strProtocolType;
            return m_strProtocolType;
        }
        
        //read the card type and protocol of the card
        public void ReadSmartCardConfig(IntPtr hCard)
        {
            m_strCardType = GetCardType(hCard);
            m_strProtocolName = GetProtocol(hCard);
        }
         
         //get the connection handle
        public IntPtr GetReaderHandle(string strEncoderName,String strCardType)
        {
            // Establish a context before using any mcard calls.
            IntPtr hSCardContext = IntPtr.Zero;
            // Scope 0 is the PC/SC user scope; the resulting context is what MCardInitialize binds
            // to the named reader.
            SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, out hSCardContext);
            UInt32 retCode = MCARD_S_SUCCESS;
            Int64 dwDLLVersion = 0;
            try
            {
                // Writes the new MCard context into the hCardContext field that MCardConnect and
                // CardReaderDisconnect use.
                retCode = MCardInitialize(hSCardContext, strEncoderName, ref hCardContext, ref dwDLLVersion);


                if (retCode != MCARD_S_SUCCESS)
                {
                    strMsg = "\t GetReaderHandle\t"+"No Smart card connected"; return IntPtr.Zero;
                }

            }
            catch (Exception ename)
            {
                strMsg ="\t GetReaderHandle \t" + ename.Message; return IntPtr.Zero;
            }
            
            // The card type is matched exactly and without a space ("SLE4442", "SLE4428"); any
            // other text connects with type code 0, the UNKNOWN slot in g_tszCardNames.
            if (strCardType == "SLE4442")
            {
                // The connected handle is written into the hCard field and then returned.
                retCode = MCardConnect(hCardContext, 1, MCARDTYPE_SLE4442, ref hCard);
            }
            else if (strCardType == "SLE4428")
            {
                retCode = MCardConnect(hCardContext, 1, MCARDTYPE_SLE4428, ref hCard);
            }
            else
            {
                retCode = MCardConnect(hCardContext, 1, 0, ref hCard);
            }


            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg = "\tNo Smart card connected"; return IntPtr.Zero;
            }
            return hCard;

        }

        //function for connecting contact card reader
        public UInt32 ContactCardConnect(IntPtr hCard,string strEncoderName)
        {
            strMsg = "";
            UInt32 retCode = 1;
            byte[] ptyc = new byte[255];

            IntPtr pcLen = new IntPtr(ptyc.Length);
            byte[] btCard = new byte[128];
            byte[] ptCard = new byte[255];
            IntPtr len2 = new IntPtr(ptCard.Length);
            // The protocol query doubles as a presence check; a failure stops here with "No Smart
            // Card connected".
            retCode = MCardGetAttrib(hCard, MCARD_ATTR_PROTOCOL, ref btCard[0], ref len2);
            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg  = "\tNo Smart Card connected";
                return retCode;
            }
            string protName = System.Text.Encoding.UTF8.GetString(btCard,0,btCard.Length);
            // A second query, for the PIN attribute, must also succeed before the reader is
            // reported as connected.
            retCode = MCardGetAttrib(hCard, MCARD_ATTR_PIN, ref ptyc[0], ref pcLen);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg = "\tNo Smart Card connected";
                return retCode;
            }
          
            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg += "\tNo Smart Card is connected ";
            }
            else
                strMsg = "\tThe selected smart card reader is successfully connected \n";
            ReadSmartCardConfig(hCard);
            // An empty name, from a failed query or an out-of-range index, is left out of the
            // message.
            if(m_strCardType!="")
                strMsg = strMsg + "\t\t\tCard Type : " + m_strCardType;
            if(m_strProtocolName!="")
                strMsg = strMsg + "\n\t\t\tProtocol :" + m_strProtocolName;
            return retCode;
        }

        //read smart card according to the input beginning position, lenght, pin, pin length, output format
        public string SCReadData(IntPtr hCard, UInt32 nAddress, Int32 nLength, String strPin, int nDefaultPinLength,int nOutputHexFormat)
        {
            UInt32 retCode = 1;
            
            string strErrMsg = string.Empty;
            Int32 nBufferMemory = nLength;
            strMsg ="";
            string strOuterReadData = string.Empty;
            
            
            if (hCard == IntPtr.Zero)
            
                return "";
            // Converts the hex PIN text to bytes. If it is shorter than nDefaultPinLength bytes,
            // the result is a zero-filled array.
            byte[] bResult = SetPinValue(strPin, nDefaultPinLength);

            //Active card handle and Insert card handle for same type of card can only have one pin verification.
            //if we want to verify pin again, we need to disconnect and reconnect to smart card
            retCode = MCardVerifyPIN(hCard, 0x00, bResult, bResult.Length);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg +="\tPin Verification  Failed :(";
                return strMsg;
            }

            // The buffer holds exactly nLength bytes; the native call then replaces nBufferMemory
            // with the count actually read.
            byte[] readResult = new byte[nBufferMemory];
            retCode = MCardReadMemory(hCard,0,nAddress,
                                            ref readResult[0], out nBufferMemory);
            if(retCode !=MCARD_S_SUCCESS)
            {
                strMsg ="\tNo Smart card is  connected";
                return strMsg;
            }

            // Format 1 gives space-separated hex pairs, for example bytes 0x48 0x49 become "48
            // 49"; any other value decodes the bytes read as ASCII.
            if (nOutputHexFormat == 1)
                strOuterReadData = BitConverter.ToString(readResult).Replace("-", " ");
            else
                strOuterReadData = System.Text.Encoding.ASCII.GetString(readResult, 0, nBufferMemory);
            
            string goodResult=string.Empty;
            // Only ASCII output can start with a NUL character, since hex text always begins with
            // a digit or letter. In that case the whole result becomes empty.
            char[] readResultArrayChar = strOuterReadData.ToCharArray(0,1);
         
            if (readResultArrayChar[0] == '\x0000')
            {
                goodResult = "";
            
            }
            else
                goodResult = strOuterReadData;
            strMsg = goodResult;
            // Removes any embedded NULs left in ASCII output, for example "AB\0\0" becomes "AB".
            strMsg = strMsg.Replace("\0", string.Empty);
            return "\t"+strMsg;

        }


        /// <summary>
        /// Strips spaces and parses each pair of hex digits into one byte. The array is always
        /// pinLength/2 long, but it is filled only when there are at least 2 × nDefaultPinLength
        /// hex digits. For example, "FF FF FF" with length 3 gives {0xFF, 0xFF, 0xFF}, while "FFFF"
        /// with length 3 gives {0x00, 0x00}.
        /// </summary>
        public byte[] SetPinValue(String strPin,int nDefaultPinLength)
        {

            string strPinNew = strPin.Replace(" ", "");
            int pinLength = strPinNew.Length;
            
            byte[] bPinValue = new byte[pinLength/2];
            // When the check passes, an odd digit count makes the last Substring(i, 2) throw, and
            // non-hex text makes Convert.ToByte throw; neither exception is caught here.
            if (strPinNew.Length >= nDefaultPinLength * 2)
            {
                for (int i = 0; i < pinLength; i += 2)
                {
                    bPinValue[i / 2] = Convert.ToByte(strPinNew.Substring(i, 2), 16);

                }
            }
            return bPinValue;
        
        }

        /// <summary>
        /// Same hex parsing as SetPinValue with no length check; used to echo the PIN and for SCWriteRawData.
        /// </summary>
        public byte[] GetPinByteValue(String strPin)
        {

            string strPinNew = strPin.Replace(" ", "");
            int pinLength = strPinNew.Length;

            byte[] bPinValue = new byte[pinLength / 2];
            
                // Unlike SetPinValue, parsing always runs: an empty string gives an empty array,
                // and odd-length or non-hex text throws.
                for (int i = 0; i < pinLength; i += 2)
                {
                    bPinValue[i / 2] = Convert.ToByte(strPinNew.Substring(i, 2), 16);

                }
            
            return bPinValue;

        }
        //write smart card according to the input beginning position, lenght, pin, pin length, output format
        public Boolean SCWriteData(IntPtr hCard, UInt32 nAddress,
                                   String strWriteData, String strPin, int nDefaultPinLength)
        {
            strMsg ="";
            UInt32 retCode = 1;
            
            string strErrMsg = string.Empty;
            // ASCII encoding gives one byte per character, so the string length equals the byte
            // count; characters outside ASCII become '?'.
            Int32 nBufferMemory = strWriteData.Length;
            byte[] writeData = new byte[nBufferMemory];
            writeData = System.Text.Encoding.ASCII.GetBytes(strWriteData);
            
            
            // Copies the encoded bytes into a buffer of the same length, which is what
            // MCardWriteMemory receives.
            byte[] WriteResult = new byte[nBufferMemory];
            for(int i = 0; i < writeData.Length;i++)
            {
                WriteResult[i]=writeData[i];
            }

            

            byte[] bPinValue = SetPinValue(strPin, nDefaultPinLength);
            
            //Active card handle and Insert card handle for same type of card can only have one pin verification.
            //if we want to verify pin again, we need to disconnect and reconnect to smart card
            retCode = MCardVerifyPIN(hCard, 0x00, bPinValue, bPinValue.Length);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg +="\tPin Verification  Failed :(";
                return false;
            }

            // The library overwrites nBufferMemory with the number of bytes it wrote.
            retCode = MCardWriteMemory(hCard, 0, nAddress, WriteResult, out nBufferMemory);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg += "\tWrite Data Failed :(";
                return false;
            }
            strMsg +=" \t Write Data Successfully Completed";
            return true;
           
        }

     
       
        /// <summary>
        /// Reads the card's answer-to-reset through winscard and puts it in strMsg as tab-prefixed,
        /// space-separated hex. For example, returned bytes 0x3B 0x02 become "3B 02". On failure it
        /// returns false and leaves strMsg empty.
        /// </summary>
        public bool GetATR(IntPtr hCard)
        {
            strMsg = "";
            string strErrMsg = string.Empty;
            UInt32 retCode = 1;
            UInt32 dwAttrId = SCARD_ATTR_ATR_STRING;
          
            byte[] pbAttr = new byte[128];
            IntPtr pcbAttrLen = new IntPtr(pbAttr.Length);
            retCode = SCardGetAttrib(hCard, dwAttrId, pbAttr, ref pcbAttrLen);

            if (retCode != MCARD_S_SUCCESS)
                return false;

            // Formats only the byte count reported by SCardGetAttrib, not the whole 128-byte
            // buffer.
            string strATR = BitConverter.ToString(pbAttr, 0, (Int32)pcbAttrLen);
            strMsg = "\t"+strATR.Replace("-", " ");
            return true;


        }

        /// <summary>
        /// Disconnects the given card handle if it is non-zero, then shuts down the MCard context
        /// held in the hCardContext field. It always returns true, whether or not either call
        /// succeeded.
        /// </summary>
        public bool CardReaderDisconnect(IntPtr hcard,IntPtr hMCardContext)
        {
          
                if (IntPtr.Zero != hcard)
                {
                    MCardDisconnect(hcard, 0);
                    hcard = IntPtr.Zero;

                }
                if (IntPtr.Zero != hCardContext)
                {
                    // Zeroing the field after shutdown means a repeated call skips MCardShutdown,
                    // and a new session must go through GetReaderHandle again.
                    MCardShutdown(hCardContext);
                    hCardContext = IntPtr.Zero;

                }

            return true;


        }
        //method to change old ming key to new one
        public Boolean SetNewPin(IntPtr hCard, UInt32 nAddress, int nLength, 
            string strOldPin, int nOldDefaultPinLength, string strNewPin, int nNewDefaultPin)
        {
            
            UInt32 retCode = 1;
            
            string strErrMsg = string.Empty;            
            strMsg ="";
            
            if (hCard == IntPtr.Zero)
            
                return false;
           
            // Both PINs are parsed before anything is sent to the card, so a malformed PIN that
            // throws stops the call without touching the card.
            byte[] bOldPinValue = SetPinValue(strOldPin, nOldDefaultPinLength);
            byte[] bNewPinValue = SetPinValue(strNewPin, nNewDefaultPin);


            //Active card handle and Insert card handle for same type of card can only have one pin verification.
            //if we want to verify pin again, we need to disconnect and reconnect to smart card
            retCode = MCardVerifyPIN(hCard, 0x00, bOldPinValue, bOldPinValue.Length);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg +="\tPin Verification  Failed :(";
                return false;
            }
            retCode = MCardChangePIN(hCard, 0x00, bOldPinValue,
                nOldDefaultPinLength, bNewPinValue, nNewDefaultPin);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg +="\tPin Change  Failed :(";
                return false;
            }
            
            strMsg +="\t Pin changed successfully";
            return true;
        }



        /// <summary>
        /// Echoes the PIN bytes into strMsg, then verifies them against the card. For example, "12
        /// 34" is echoed as "0x12 0x34 ".
        /// </summary>
        public Boolean SetPin(IntPtr hCard, String strPin,int nPinLength)
        {
            UInt32 retCode = 1;
           
            string strErrMsg = string.Empty;
            strMsg ="\tEntered PIN ";
            if (hCard == IntPtr.Zero)
                return false;

            // Parsing here has no length check, so odd-length or non-hex PIN text throws before
            // any verification, and the exception reaches the caller.
            byte[] bpin = GetPinByteValue(strPin);
           for (int i = 0; i < bpin.Length; i++)
            {
                string test="";
                test +="0x" + string.Format("{0:X2}", bpin[i]);
                strMsg += test;
                strMsg += " ";
            }


            // Verification uses the length-checked conversion, so a PIN shorter than nPinLength
            // bytes is sent as zero bytes.
            byte[] bPinValue = SetPinValue(strPin, nPinLength);
            //Active card handle and Insert card handle for same type of card can only have one pin verification.
            //if we want to verify pin again, we need to disconnect and reconnect to smart card
            retCode = MCardVerifyPIN(hCard, 0x00, bPinValue, bPinValue.Length);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg += "\tFailed to verify. Try again with valid PIN.";
                return false;
            }
          

            strMsg += "\tSucessfully verified.";
            
            return true;
        }
        //write smart card from the input beginning position, the data given in hex (spaces ignored), e.g. "48 49" writes "HI"
        public Boolean SCWriteRawData(IntPtr hCard, UInt32 nAddress,
                                   String strWriteData, String strPin, int nDefaultPinLength)
        {
            strMsg = "";
            UInt32 retCode = 1;       
            
            byte[] WriteResult;
            try
            {
                WriteResult = GetPinByteValue(strWriteData);
            }
            catch (Exception)
            {
                // Odd-length or non-hex text is reported as a failed write; the card is not touched.
                strMsg += "\tWrite Data Failed :(";
                return false;
            }
            // Starts as the parsed byte count; MCardWriteMemory later overwrites it with the
            // number of bytes written.
            Int32 nBufferMemory = WriteResult.Length;


            // The PIN is verified only after the data parses, so bad data never reaches the card.
            byte[] bPinValue = SetPinValue(strPin, nDefaultPinLength);

            //Active card handle and Insert card handle for same type of card can only have one pin verification.
            //if we want to verify pin again, we need to disconnect and reconnect to smart card
            retCode = MCardVerifyPIN(hCard, 0x00, bPinValue, bPinValue.Length);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg += "\tPin Verification  Failed :(";
                return false;
            }

            retCode = MCardWriteMemory(hCard, 0, nAddress, WriteResult, out nBufferMemory);

            if (retCode != MCARD_S_SUCCESS)
            {
                strMsg += "\tWrite Data Failed :(";
                return false;
            }
            strMsg += " \t Write Data Successfully Completed";
            return true;

        }
        
        #endregion
        

         #region "Structure(s)"
      
           /// <summary>
           /// Sequential layout matching the PC/SC request header, a protocol identifier followed
           /// by the header length, as taken by the SCardTransmit declaration.
           /// </summary>
           [StructLayout(LayoutKind.Sequential)]
        public struct SCARD_IO_REQUEST
        {
            public UInt32 dwProtocol;
            public Int32 cbPciLength;
        }
   
        #endregion
        /// <summary>
        /// Receives the handle from MCardConnect in GetReaderHandle.
        /// </summary>
        private IntPtr hCard = IntPtr.Zero;
        /// <summary>
        /// Shared status text. Most operations reset it at their start and add outcome text, and
        /// DisplayStatus returns it.
        /// </summary>
        private string strMsg=string.Empty;
    }
}
