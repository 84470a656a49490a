/*
 * Tests run PrinterCommunicator's smart-card jobs end to end. Each test builds SmartCardInfo
 * requests with Card, usually connects first through Connected, then runs write, read, PIN, ATR,
 * disconnect or feed and eject calls. The checks look at the bCardConnect flag and the text in
 * strCardStatusMessage. Several calls share one communicator, so order matters: a connect comes
 * before the card jobs, and a PIN change is undone within its own test. Reads take a format
 * argument where 0 returns the bytes as text and 1 as space-separated hex.
 */
using System.Collections;
using Xunit;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;

namespace ZXPToolbox.Tests
{
    // PrinterCommunicator's smart-card jobs on the stand-in readers (stubs/native/winscard.c, MCSCM.c): contact jobs go through
    // MCSCM on "ACS ACR38U 0" (SLE4428-like card, PIN FF FF), "ACS CCID USB Reader" names through the ACR38 class, contactless
    // jobs through PC/SC on "Contactless Reader 0" (keys FF FF FF FF FF FF). A wrong PIN is always followed by the right one.
    [Collection("Smart card reader")]
    public class SmartCardJobsTests
    {
        /// <summary>
        /// ReaderListHasTheTwoReaders expects exactly these two names, in this order, from the
        /// reader list.
        /// </summary>
        const string Contact = "ACS ACR38U 0", Contactless = "Contactless Reader 0";

        /// <summary>
        /// Contact requests use the given pin, "FFFF" by default. Contactless requests always get
        /// the six-byte key string, whatever pin is passed. The address, data and length arguments
        /// become nAddress, strWriteData and nDataLength.
        /// </summary>
        static SmartCardInfo Card(bool contact, uint address = 0, string data = "", string pin = "FFFF", int length = 0)
        {
            SmartCardInfo info = new SmartCardInfo { strReaderName = contact ? Contact : Contactless, strCardType = "SLE4428", bContact = contact, nAddress = address,
                strWriteData = data, strPin = contact ? pin : "FF FF FF FF FF FF", nDataLength = length };
            // Spaces are removed before counting hex digits, so "FFFF" gives 4 / 2 = 2 bytes and
            // "FF FF FF FF FF FF" gives 12 / 2 = 6.
            info.nPinLength = info.strPin.Replace(" ", "").Length / 2; // as the encoding page does
            return info;
        }

        /// <summary>
        /// Fails the test at once, with the status message as its text, when the connect does not
        /// succeed; the card jobs below rely on a card already being connected.
        /// </summary>
        static PrinterCommunicator Connected(bool contact)
        {
            PrinterCommunicator comm = new PrinterCommunicator();
            SmartCardConnectStatus status = comm.ConnectCard(Card(contact));
            Assert.True(status.bCardConnect, status.strCardStatusMessage);
            return comm;
        }

        [Fact]
        public void ReaderListHasTheTwoReaders()
        {
            // The list comes back as an ArrayList and is compared as an object array, so both
            // count and order must match.
            ArrayList readers = new PrinterCommunicator().GetSmartcardReaderList();
            Assert.Equal(new object[] { Contact, Contactless }, readers.ToArray());
        }

        [Fact]
        public void ContactConnectReportsCardTypeAndProtocol()
        {
            SmartCardConnectStatus status = new PrinterCommunicator().ConnectCard(Card(true));
            Assert.True(status.bCardConnect);
            Assert.Contains("Card Type : SLE 4428", status.strCardStatusMessage);
            Assert.Contains("Protocol :3 WIRE", status.strCardStatusMessage);
        }

        [Fact]
        public void Acr38ConnectReportsItsResult()
        {
            // One request object is reused and only the reader name changes between the two
            // connects, so the second failure comes from the reader name alone.
            SmartCardInfo card = Card(true);
            card.strReaderName = "ACS CCID USB Reader 0";
            card.strCardType = "SLE4442";
            Assert.True(new PrinterCommunicator().ConnectCard(card).bCardConnect);
            card.strReaderName = "ACS CCID USB Reader 9";
            SmartCardConnectStatus status = new PrinterCommunicator().ConnectCard(card);
            Assert.False(status.bCardConnect);
            Assert.Contains("SCardConnect() failed", status.strCardStatusMessage);
        }

        [Fact]
        public void ContactWriteThenReadBackNeedsThePin()
        {
            PrinterCommunicator comm = Connected(true);
            // The write and both reads use address 40, and length 5 matches the five characters
            // written. The expected text is exact, including the double space in the failure
            // message. Format 1 shows "HELLO" as "48 45 4C 4C 4F".
            Assert.Contains("Write Data Successfully Completed", comm.WriteData(Card(true, 40, "HELLO")).strCardStatusMessage);
            Assert.Contains("Pin Verification  Failed", comm.ReadData(Card(true, 40, "", "1234", 5), 0).strCardStatusMessage);
            Assert.EndsWith("\tHELLO\r\n", comm.ReadData(Card(true, 40, "", "FFFF", 5), 0).strCardStatusMessage);
            Assert.EndsWith("\t48 45 4C 4C 4F\r\n", comm.ReadData(Card(true, 40, "", "FFFF", 5), 1).strCardStatusMessage);
        }

        [Fact]
        public void ContactRawDataIsWrittenFromHex()
        {
            PrinterCommunicator comm = Connected(true);
            // WriteRawData reads strWriteData as hex digit pairs, so "524157" writes three bytes
            // that read back as "52 41 57". The odd-length "ABC" and the comma-separated "4F,4B"
            // both fail. The final read shows the three bytes at address 60 are unchanged by those
            // failed writes.
            Assert.Contains("Write Data Successfully Completed", comm.WriteRawData(Card(true, 60, "524157")).strCardStatusMessage);
            Assert.EndsWith("\t52 41 57\r\n", comm.ReadData(Card(true, 60, "", "FFFF", 3), 1).strCardStatusMessage);
            Assert.Contains("Write Data Failed", comm.WriteRawData(Card(true, 60, "ABC")).strCardStatusMessage);
            Assert.Contains("Write Data Failed", comm.WriteRawData(Card(true, 60, "4F,4B")).strCardStatusMessage);
            Assert.EndsWith("\t52 41 57\r\n", comm.ReadData(Card(true, 60, "", "FFFF", 3), 1).strCardStatusMessage);
        }

        [Fact]
        public void ContactPinIsCheckedAndChanged()
        {
            PrinterCommunicator comm = Connected(true);
            // SetPin only verifies the PIN in the request. After SetNewPin moves the card to
            // "1234", the default "FFFF" no longer verifies, so the change back must present
            // "1234" as the current PIN. The last verify confirms the card is at "FFFF" again.
            Assert.Contains("Failed to verify", comm.SetPin(Card(true, 0, "", "1234")).strCardStatusMessage);
            Assert.Contains("Sucessfully verified.", comm.SetPin(Card(true)).strCardStatusMessage);
            Assert.Contains("Pin changed successfully", comm.SetNewPin(Card(true), "1234", 2).strCardStatusMessage);
            Assert.Contains("Failed to verify", comm.SetPin(Card(true)).strCardStatusMessage);
            Assert.Contains("Pin changed successfully", comm.SetNewPin(Card(true, 0, "", "1234"), "FFFF", 2).strCardStatusMessage);
            Assert.Contains("Sucessfully verified.", comm.SetPin(Card(true)).strCardStatusMessage);
        }

        [Fact]
        public void ContactlessWriteThenReadBackTheRequestedBlock()
        {
            // The key is verified with SetPin before any block is written or read; every request
            // in this test asks for 16 bytes.
            PrinterCommunicator comm = Connected(false);
            Assert.Contains("Sucessfully verified.", comm.SetPin(Card(false)).strCardStatusMessage);
            Assert.Contains("Write block completed Successfully", comm.WriteData(Card(false, 4, "HELLO CARD", "", 16)).strCardStatusMessage);
            Assert.Contains("\tHELLO CARD", comm.ReadData(Card(false, 4, "", "", 16), 0).strCardStatusMessage);
            // A write longer than nDataLength is cut: "SIXTEEN CHARS + MORE" at block 6 reads back
            // as its first 16 characters.
            Assert.Contains("Write block completed Successfully", comm.WriteData(Card(false, 6, "SIXTEEN CHARS + MORE", "", 16)).strCardStatusMessage);
            Assert.EndsWith("\tSIXTEEN CHARS + \r\n", comm.ReadData(Card(false, 6, "", "", 16), 0).strCardStatusMessage);
            Assert.Contains("Write block completed Successfully", comm.WriteRawData(Card(false, 5, "524157", "", 16)).strCardStatusMessage);
            // A three-byte raw write to block 5 reads back as those bytes followed by thirteen 00
            // bytes, filling the 16 requested.
            Assert.EndsWith("\t52 41 57 00 00 00 00 00 00 00 00 00 00 00 00 00\r\n", comm.ReadData(Card(false, 5, "", "", 16), 1).strCardStatusMessage);
            // Only strPin differs from the request that just read block 5, so the failed read
            // comes from the key alone.
            SmartCardInfo wrongKey = Card(false, 5, "", "", 16);
            wrongKey.strPin = "00 00 00 00 00 00";
            Assert.Contains("Failed to Read", comm.ReadData(wrongKey, 0).strCardStatusMessage);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConnectedCardIsDisconnected(bool contact)
        {
            // A successful disconnect reports bCardConnect false; a failed one, as in
            // JobsWithoutAConnectedCardSaySo, leaves it true.
            SmartCardConnectStatus status = Connected(contact).Disconnect(Card(contact));
            Assert.False(status.bCardConnect);
            Assert.Contains("Smart card is successfully disconnected", status.strCardStatusMessage);
        }

        [Fact]
        public void ContactlessAtrIsShown()
        {
            // Only the ATR's leading bytes, after a tab, are checked.
            Assert.Contains("\t3B 8F 80 01 80 4F", Connected(false).GetATR(Card(false)).strCardStatusMessage);
        }

        [Fact]
        public void JobsWithoutAConnectedCardSaySo()
        {
            // No card is connected and no printer is open, and each job answers with its own
            // refusal. The contactless read reports the zero nDataLength from Card's default.
            PrinterCommunicator comm = new PrinterCommunicator();
            Assert.Contains("Card should be moved to the contact position", comm.WriteData(Card(true, 0, "X")).strCardStatusMessage);
            Assert.Contains("Length should be more than zero", comm.ReadData(Card(false), 0).strCardStatusMessage);
            SmartCardConnectStatus status = comm.Disconnect(Card(false));
            Assert.True(status.bCardConnect);
            Assert.Contains("Reader Could not be disconnected", status.strCardStatusMessage);
            Assert.Contains("Printer is not connected", comm.FeedCard(new ZMotifDevMode(), Card(false), "").strCardStatusMessage);
        }

        [Fact]
        public void FeedCardConnectsAndEjectCardDisconnects()
        {
            // Open must succeed on the named printer before FeedCard can connect a card.
            PrinterCommunicator comm = new PrinterCommunicator { strPrintername = "06C214800123", strPrinterDrivername = "ZXP Series 9 USB Card Printer" };
            CommError error = new CommError();
            Assert.True(comm.Open(ref error), error.description);
            Assert.True(comm.FeedCard(new ZMotifDevMode(), Card(false), "").bCardConnect);
            Assert.False(comm.EjectCard(Card(false)).bCardConnect);
            // A separate Job on the same printer turns the contactless encoder off, so the next
            // feed ends with "cancelled_by_error". The setting is put back before the asserts, so
            // a failing assert does not leave the printer changed.
            Job printer = new Job();
            printer.Open("06C214800123");
            printer.Device.SetConfiguration("<configuration><internal_encoder><contactless_encoder>none</contactless_encoder></internal_encoder></configuration>");
            SmartCardConnectStatus cancelled = comm.FeedCard(new ZMotifDevMode(), Card(false), "");
            printer.Device.SetConfiguration("<configuration><internal_encoder><contactless_encoder>mifare</contactless_encoder></internal_encoder></configuration>");
            Assert.False(cancelled.bCardConnect);
            Assert.Contains("cancelled_by_error", cancelled.strCardStatusMessage);
        }
    }
}
