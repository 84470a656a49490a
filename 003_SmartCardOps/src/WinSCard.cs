/*
 * Wraps the PC/SC functions of winscard.dll for the contact tests and the printer communicator,
 * plus two helpers built on them. GetPCSCReaders shows the context lifecycle the other calls need:
 * establish a user-scope context, use it, then release it. GetSCardErrMsg turns the int result
 * codes every import returns into text. The wide (W) entry points take reader names as UTF-16.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SmartCardOps
{
    /// <summary>
    /// P/Invoke layer over the PC/SC resource manager (winscard.dll) used by the contact tests here and by
    /// PrinterCommunicator. Every function returns the PC/SC result code as an int (0 = SCARD_S_SUCCESS).
    /// </summary>
    public static class WinSCard
    {
        /// <summary>
        /// The user scope passed to SCardEstablishContext by GetPCSCReaders.
        /// </summary>
        public const uint SCARD_SCOPE_USER = 0;

        /// <summary>
        /// Shared lets other applications use the card at the same time, while Direct connects to
        /// the reader even without a card.
        /// </summary>
        public enum SCARD_SHARE : uint
        {
            Shared = 2,
            Direct = 3
        }

        /// <summary>
        /// T0 is the only protocol offered, as the preferred-protocols bit mask for SCardConnect.
        /// </summary>
        public enum SCARD_PROTOCOL : uint
        {
            T0 = 1
        }

        /// <summary>
        /// Unpower cuts power to the card on disconnect, so the next connect starts with a fresh
        /// power-up.
        /// </summary>
        public enum SCARD_DISCONNECT
        {
            Unpower = 2
        }

        public enum SCARD_DISPOSITION
        {
            Leave = 0
        }

        /// <summary>
        /// The layout must match the native SCARD_IO_REQUEST: the protocol first, then the byte
        /// size of the header (8 for these two 4-byte fields).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SCARD_IO_REQUEST
        {
            public uint dwProtocol;
            public int cbPciLength;
        }

        [DllImport("winscard.dll")]
        public static extern int SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, ref IntPtr phContext);

        [DllImport("winscard.dll")]
        public static extern int SCardReleaseContext(IntPtr hContext);

        /// <summary>
        /// Entry point W with Unicode marshalling keeps the reader name in UTF-16, matching the
        /// names returned by SCardListReaders.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardConnectW", CharSet = CharSet.Unicode)]
        public static extern int SCardConnect(IntPtr hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref IntPtr phCard, ref uint pdwActiveProtocol);

        [DllImport("winscard.dll")]
        public static extern int SCardDisconnect(IntPtr hCard, int dwDisposition);

        [DllImport("winscard.dll")]
        public static extern int SCardBeginTransaction(IntPtr hCard);

        [DllImport("winscard.dll")]
        public static extern int SCardEndTransaction(IntPtr hCard, int dwDisposition);

        /// <summary>
        /// An IntPtr receive PCI lets callers pass IntPtr.Zero when they do not need the protocol
        /// header back. pcbRecvLength goes in as the buffer size and comes out as the count of
        /// bytes received.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern int SCardTransmit(IntPtr hCard, ref SCARD_IO_REQUEST pioSendPci, byte[] pbSendBuffer, int cbSendLength, IntPtr pioRecvPci, [In, Out] byte[] pbRecvBuffer, ref int pcbRecvLength);

        /// <summary>
        /// This is the same native function as SCardTransmit, but it takes a struct by ref to
        /// receive the protocol header.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardTransmit")]
        public static extern int SCardTransmitEx(IntPtr hCard, ref SCARD_IO_REQUEST pioSendPci, byte[] pbSendBuffer, int cbSendLength, ref SCARD_IO_REQUEST pioRecvPci, [In, Out] byte[] pbRecvBuffer, ref int pcbRecvLength);

        [DllImport("winscard.dll")]
        private static extern int SCardControl(IntPtr hCard, uint dwControlCode, byte[] lpInBuffer, int nInBufferSize, [In, Out] byte[] lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned);

        /// <summary>
        /// pcchReaders counts UTF-16 characters, not bytes. The result is a multi-string: names
        /// separated by '\0' and ended by an extra '\0'.
        /// </summary>
        [DllImport("winscard.dll", EntryPoint = "SCardListReadersW", CharSet = CharSet.Unicode)]
        private static extern int SCardListReaders(IntPtr hContext, string mszGroups, [In, Out] byte[] mszReaders, ref int pcchReaders);

        /// <summary>
        /// The ref arrays are only passed on. The native call fills outBuffer in place, and
        /// bytesReturned reports how much of it holds data.
        /// </summary>
        public static int SCardControlEx(IntPtr hCard, uint dwControlCode, ref byte[] inBuffer, int inBufferSize, ref byte[] outBuffer, int outBufferSize, ref int bytesReturned)
        {
            return SCardControl(hCard, dwControlCode, inBuffer, inBufferSize, outBuffer, outBufferSize, ref bytesReturned);
        }

        /// <summary>
        /// Names of the first two PC/SC readers; errMsg stays "" on success.
        /// </summary>
        public static int GetPCSCReaders(ref string reader1, ref string reader2, ref string errMsg)
        {
            IntPtr context = IntPtr.Zero;
            int rc = SCardEstablishContext(SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, ref context);
            if (rc == 0)
            {
                byte[] names = new byte[2048];
                // The count is in characters: 2048 bytes hold 1024 UTF-16 characters.
                int length = names.Length / 2;
                // A null group list asks for readers in every group.
                rc = SCardListReaders(context, null, names, ref length);
                // The context is released before the result is checked, so it is freed on both
                // success and failure.
                SCardReleaseContext(context);
                if (rc == 0)
                {
                    // length includes the terminators. For example, "A\0B\0\0" has length 5,
                    // decodes to that text, and splits into ["A","B"] once the empty entries are
                    // dropped.
                    string[] readers = Encoding.Unicode.GetString(names, 0, length * 2).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                    // With no readers both names become "". A third reader or any beyond it is
                    // ignored.
                    reader1 = readers.Length > 0 ? readers[0] : string.Empty;
                    reader2 = readers.Length > 1 ? readers[1] : string.Empty;
                }
            }
            // Failures of both the context call and the list call arrive here. On failure, errMsg
            // is set and reader1 and reader2 are left as they came in.
            if (rc != 0)
            {
                errMsg = GetSCardErrMsg(rc);
            }
            return rc;
        }

        /// <summary>
        /// Text for a PC/SC result code.
        /// </summary>
        public static string GetSCardErrMsg(int code)
        {
            // The uint cast lets the 0x8010xxxx codes, which are negative as int, match their hex
            // case labels.
            switch ((uint)code)
            {
                case 0x00000000: return "The operation completed successfully.";
                case 0x80100001: return "An internal consistency check failed.";
                case 0x80100002: return "The action was cancelled by an SCardCancel request.";
                case 0x80100003: return "The supplied handle was invalid.";
                case 0x80100004: return "One or more of the supplied parameters could not be properly interpreted.";
                case 0x80100006: return "Not enough memory available to complete this command.";
                case 0x80100008: return "The data buffer to receive returned data is too small for the returned data.";
                case 0x80100009: return "The specified reader name is not recognized.";
                case 0x8010000A: return "The user-specified timeout value has expired.";
                case 0x8010000B: return "The smart card cannot be accessed because of other connections outstanding.";
                case 0x8010000C: return "The operation requires a smart card, but no smart card is currently in the device.";
                case 0x8010000D: return "The specified smart card name is not recognized.";
                case 0x8010000F: return "The requested protocols are incompatible with the protocol currently in use with the smart card.";
                case 0x80100010: return "The reader or smart card is not ready to accept commands.";
                case 0x80100011: return "One or more of the supplied parameter values could not be properly interpreted.";
                case 0x80100013: return "An internal communications error has been detected.";
                case 0x80100016: return "An attempt was made to end a non-existent transaction.";
                case 0x80100017: return "The specified reader is not currently available for use.";
                case 0x8010001D: return "The smart card resource manager is not running.";
                case 0x80100022: return "This smart card does not support the requested feature.";
                case 0x8010002E: return "Cannot find a smart card reader.";
                case 0x80100066: return "The smart card is not responding to a reset.";
                case 0x80100067: return "Power has been removed from the smart card, so that further communication is not possible.";
                case 0x80100068: return "The smart card has been reset, so any shared state information is invalid.";
                case 0x80100069: return "The smart card has been removed, so that further communication is not possible.";
                // X8 prints a negative int as its 8-digit two's-complement form, so an unlisted
                // code such as 0x80100005 reads back in the same hex form.
                default: return "Unknown smart card error 0x" + code.ToString("X8") + ".";
            }
        }
    }
}
