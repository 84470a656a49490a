/*
 * Tests call the contact-card classes of SmartCardOps directly: ZMotifOpsContactACR38 through its
 * test, context, connect and disconnect calls, ZMotifOpsContactSCM through its ContactTest
 * overloads, and WinSCard's error-text lookup. The ACR38 tests and checks return a bool or an int
 * with errMsg. The SCM checks use int codes where 0 means success and -1 or a library code means
 * failure. Some tests make several calls on one instance, so their order is part of what they
 * check.
 */
using SmartCardOps;
using Xunit;

namespace ZXPToolbox.Tests
{
    // The contact tests of SmartCardOps on the stand-in reader (stubs/native/winscard.c, MCSCM.c): an SLE4442-like card
    // (PIN FF FF FF, 3 tries) in "ACS CCID USB Reader 0" and an SLE4428-like card (PIN FF FF, 8 tries) in "ACS ACR38U 0".
    // Every wrong PIN is followed by the right one, which refills the card's error counter.
    [Collection("Smart card reader")]
    public class SmartCardOpsTests
    {
        /// <summary>
        /// Each test pairs a reader name with the PIN array that matches the card type it uses.
        /// </summary>
        const string Ccid = "ACS CCID USB Reader 0", Acr38u = "ACS ACR38U 0";
        /// <summary>
        /// PINs are raw bytes. The same three-byte WrongPin is used for both card types.
        /// </summary>
        static readonly byte[] Pin4442 = { 0xFF, 0xFF, 0xFF }, Pin4428 = { 0xFF, 0xFF }, WrongPin = { 0x12, 0x34, 0x56 };

        /// <summary>
        /// The constructor's errMsg is discarded; callers dispose the instance through using.
        /// </summary>
        static ZMotifOpsContactSCM Scm()
        {
            string errMsg;
            return new ZMotifOpsContactSCM(out errMsg);
        }

        [Theory]
        [InlineData(Ccid, "SLE4442", "ACS: Verification incorrect termination bytes")]
        [InlineData(Acr38u, "SLE4428", "ACR38: Verification incorrect verification byte")]
        public void Acr38ContactTestWritesReadsBackAndRefusesWrongPin(string reader, string cardType, string wrongPinMessage)
        {
            // The PIN is chosen from the card type string passed by each InlineData row.
            byte[] pin = cardType == "SLE4442" ? Pin4442 : Pin4428;
            string atr, errMsg;
            ZMotifOpsContactACR38 ops = new ZMotifOpsContactACR38();
            // The wrong PIN comes first and returns false with a reader-specific message. The
            // right PIN then succeeds and atr holds "90 00 ", with a trailing space. The last call
            // uses the overload that also takes data, "4A".
            Assert.False(ops.ContactTest(cardType, reader, WrongPin, out atr, true, out errMsg));
            Assert.Equal(wrongPinMessage, errMsg);
            Assert.True(ops.ContactTest(cardType, reader, pin, out atr, true, out errMsg), errMsg);
            Assert.Equal("90 00 ", atr);
            Assert.True(ops.ContactTest(cardType, reader, pin, out atr, true, "4A", out errMsg), errMsg);
        }

        [Fact]
        public void Acr38CalibrationChecksThePinOnly()
        {
            string errMsg;
            // The calibration check passes with only the right PIN. A reader name outside the two
            // known ones gives "Invalid smart card reader".
            Assert.True(new ZMotifOpsContactACR38().ContactCalibrationTest("SLE4442", Ccid, Pin4442, out errMsg), errMsg);
            Assert.False(new ZMotifOpsContactACR38().ContactTest("SLE4442", "Other Reader 0", Pin4442, out string atr, true, out errMsg));
            Assert.Equal("Invalid smart card reader", errMsg);
        }

        // Data that is not hex fails the test; a reader that isn't there leaves a context the next test can use.
        [Fact]
        public void Acr38CcidTestFailsOnBadDataAndRecoversFromAMissingReader()
        {
            // All three calls share one instance, so the final success shows the two failures left
            // it usable.
            ZMotifOpsContactACR38 ops = new ZMotifOpsContactACR38();
            string atr, errMsg;
            Assert.False(ops.ContactTest("SLE4442", Ccid, Pin4442, out atr, false, "ZZ", out errMsg));
            Assert.False(ops.ContactTest("SLE4442", "ACS CCID USB Reader 9", Pin4442, out atr, false, out errMsg));
            Assert.True(ops.ContactTest("SLE4442", Ccid, Pin4442, out atr, false, out errMsg), errMsg);
        }

        [Fact]
        public void Acr38ConnectAndDisconnect()
        {
            ZMotifOpsContactACR38 ops = new ZMotifOpsContactACR38();
            string atr, errMsg;
            // Disconnect returns -1 before EstablishContext. After the context is set up and
            // ConnectACS succeeds, both calls return 0.
            Assert.Equal(-1, ops.Disconnect(true));
            Assert.Equal(0, ops.EstablishContext());
            Assert.Equal(0, ops.ConnectACS("SLE4442", Ccid, out atr, out errMsg));
            Assert.Equal("90 00 ", atr);
            Assert.Equal(0, ops.Disconnect(true));
        }

        [Fact]
        public void Acr38ConnectReturnsTheConnectError()
        {
            ZMotifOpsContactACR38 ops = new ZMotifOpsContactACR38();
            string atr, errMsg;
            // EstablishContext's result is ignored. ConnectACR returns the raw PC/SC code, which
            // needs unchecked because 0x80100009 is above int.MaxValue, and errMsg gets the same
            // text that SCardErrorText expects for that code.
            ops.EstablishContext();
            Assert.Equal(unchecked((int)0x80100009), ops.ConnectACR("SLE4442", "Missing Reader 0", out atr, out errMsg));
            Assert.Equal("The specified reader name is not recognized.", errMsg);
        }

        [Theory]
        [InlineData(Ccid, "SLExx42")]
        [InlineData(Acr38u, "SLExx28")]
        public void ScmContactTestReadsTheCardType(string reader, string detected)
        {
            // cardType starts empty, and the ref overload fills it with the detected family name.
            // The data and calibration calls that follow then run on that same reader and PIN.
            string cardType = "", errMsg;
            using (ZMotifOpsContactSCM scm = Scm())
            {
                Assert.Equal(0, scm.ContactTest(ref cardType, reader, detected == "SLExx42" ? Pin4442 : Pin4428, true, out errMsg));
                Assert.Equal(detected, cardType);
                Assert.Equal(0, scm.ContactTest(ref cardType, reader, detected == "SLExx42" ? Pin4442 : Pin4428, false, "170", out errMsg));
                Assert.Equal(0, scm.ContactCalibrationTest(reader, detected == "SLExx42" ? Pin4442 : Pin4428, out errMsg));
            }
        }

        [Fact]
        public void ScmContactTestRefusesWrongPinWithTheLibraryText()
        {
            string errMsg;
            using (ZMotifOpsContactSCM scm = Scm())
            {
                // A wrong PIN is presented once, so the right one still finds tries left, even on the 3-try SLE4442.
                Assert.Equal(unchecked((int)ZMotifOpsContactSCM.MCARD_W_PIN_VERIFY_FAILED), scm.ContactTest("SLE4428", Acr38u, WrongPin, out errMsg));
                Assert.Equal("SCM: Contact Smart Card SLExx28: Verify Pin Error: PIN verification failed.", errMsg);
                Assert.Equal(0, scm.ContactTest("SLE4428", Acr38u, Pin4428, out errMsg));
                Assert.Equal("", errMsg);
                Assert.Equal(unchecked((int)ZMotifOpsContactSCM.MCARD_W_PIN_VERIFY_FAILED), scm.ContactTest("SLE4442", Ccid, WrongPin, out errMsg));
                Assert.Equal(0, scm.ContactTest("SLE4442", Ccid, Pin4442, out errMsg));
            }
        }

        [Fact]
        public void ScmContactTestFailsOnUnknownCardAndBadData()
        {
            string errMsg, cardType = "";
            using (ZMotifOpsContactSCM scm = Scm())
            {
                // A card type string not in the known set gives -1 with the "Unknown Card"
                // message. The ref overload with data "4A" and the flag set to false also returns
                // -1 on this reader.
                Assert.Equal(-1, scm.ContactTest("SLE9999", Ccid, Pin4442, out errMsg));
                Assert.Equal("SCM: Contact Smart Card: Unknown Card", errMsg);
                Assert.Equal(-1, scm.ContactTest(ref cardType, Ccid, Pin4442, false, "4A", out errMsg));
            }
        }

        [Theory]
        [InlineData(0x80100009u, "The specified reader name is not recognized.")]
        [InlineData(0x80100069u, "The smart card has been removed, so that further communication is not possible.")]
        [InlineData(0x12345678u, "Unknown smart card error 0x12345678.")]
        public void SCardErrorText(uint code, string text)
        {
            // Known codes map to fixed texts. Any other code gives "Unknown smart card error 0x"
            // plus eight uppercase hex digits. The codes are passed as uint and cast unchecked,
            // since values above 0x7FFFFFFF do not fit an int.
            Assert.Equal(text, WinSCard.GetSCardErrMsg(unchecked((int)code)));
        }
    }
}
