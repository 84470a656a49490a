/*
 * Most tests find the first printer that discovery lists. They then either call a freshly opened
 * PrinterCommunicator directly or push one request through a new worker thread and block until its
 * callback runs. Several tests change the printer's settings and read them back through another
 * newly opened communicator. Those changes go into state that PrinterState holds statically, so
 * they remain visible to later tests in the same run. Values a test must compare against later are
 * copied into locals before the change is sent.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox.Tests
{
    // PrinterCommunicationWorker and the PrinterCommunicator rules it rests on, on the stand-in printer.
    public class WorkerTests
    {
        // The stand-in printer's serial number, as discovery reports it.
        static string Serial()
        {
            List<PrinterDiscoveryInformation> printers = new List<PrinterDiscoveryInformation>();
            CommError error = new CommError();
            // The assertion message is the error description, so a failed discovery shows why;
            // printers[0] throws if the list comes back empty.
            Assert.True(new PrinterCommunicator().GetPrinterList(ref printers, ref error), error.description);
            return printers[0].serialNumber;
        }

        static PrinterCommunicator Open()
        {
            PrinterCommunicator comm = new PrinterCommunicator();
            // The printer is chosen only through strPrintername, which has to be set before Open
            // because Open takes nothing but the error.
            comm.strPrintername = Serial();
            CommError error = new CommError();
            Assert.True(comm.Open(ref error), error.description);
            return comm;
        }

        // Sends one request through an opened worker and returns it as its callback got it.
        static CommRequest Send(CommRequestType type, object data)
        {
            PrinterCommunicationWorker worker;
            // Each Send builds, opens and terminates its own worker, so no two requests share a
            // worker or its thread.
            PrinterCommunicationWorker.CreateThread(Serial(), out worker);
            CommError error = new CommError();
            Assert.True(worker.Open(ref error), error.description);
            CommRequest done = new CommRequest();
            // The event lets the test thread wait for the worker thread; WaitOne gives up after
            // 10000 ms and fails the assertion instead of hanging.
            ManualResetEvent handled = new ManualResetEvent(false);
            CommRequest request = new CommRequest() { requestType = type, requestData = data };
            // The callback gets the request by ref, and copying it into done keeps whatever the
            // worker filled in: responseData, and for some requests requestData.
            request.callBackFunction = (ref CommRequest r) => { done = r; handled.Set(); };
            Assert.True(worker.SendRequest(ref request));
            Assert.True(handled.WaitOne(10000));
            // The worker is terminated only after the callback has run, so the reply is already in
            // done.
            worker.TerminateWorker();
            return done;
        }

        [Fact]
        public void WorkerAnswersDashboardRequest()
        {
            CommRequest done = Send(CommRequestType.GetDashboardInformation, null);
            // For this request the response data is a CommError, while the filled DashboardPage
            // comes back in requestData.
            Assert.Equal(CommErrorCodes.eNoError, ((CommError)done.responseData).errorCode);
            Assert.Equal(Serial(), ((DashboardPage)done.requestData).PrinterInformation.Serialno);
        }

        [Fact]
        public void WorkerFillsMediaPageCardListFromThePrinter()
        {
            // Card and an empty Cards collection are created here, because the assertions expect
            // the handler to fill this same page object.
            PrinterSettingsPage page = new PrinterSettingsPage() { Card = new PrinterSettings_Card() };
            page.Card.Cards = new System.Collections.ObjectModel.ObservableCollection<CustomCardInfo>();
            Send(CommRequestType.PREF_MF_REQUEST_CURRENT_SETTINGS, page);
            int media = Open().GetCardDetails().cards.Count;
            // The expected list is the printer's media cards followed by the two custom cards.
            // With 3 media cards, Custom 1 and Custom 2 sit at indices 3 and 4, for a count of 5.
            Assert.Equal(media + 2, page.Card.Cards.Count);
            Assert.Equal("Custom 1", page.Card.Cards[media].partNumber);
            Assert.Equal("Custom 2", page.Card.Cards[media + 1].partNumber);
            // Besides the part numbers, the custom entries carry their settings, checked here on
            // Custom 2's top single transfer temperature.
            Assert.Equal(175, page.Card.Cards[media + 1].transferTemp.topSingle.val);
        }

        [Fact]
        public void WorkerCardSettingsRoundTripInResponseData()
        {
            ZMConfiguration config = new ZMConfiguration();
            config.custom1 = new CustomCardInfo() { type = 0, partNumber = "Custom 1", description = "test card" };
            // topSingle is replaced by a new MinMaxVal, while outputDouble is set in place, so a
            // new CustomCardInfo must already hold transferTemp and transferSpeed for these lines
            // to run.
            config.custom1.transferTemp.topSingle = new MinMaxVal() { val = 170 };
            config.custom1.transferSpeed.outputDouble.val = 1.5f;
            // Two requests make the round trip: the first turns the configuration into an XML
            // string, and the second parses that string back into a new ZMConfiguration.
            string xml = (string)Send(CommRequestType.PREF_MF_PRODUCE_CARD_SETTINGS_XML, config).responseData;
            ZMConfiguration back = (ZMConfiguration)Send(CommRequestType.PREF_MF_INJECT_CARD_SETTINGS, xml).responseData;
            Assert.Equal("test card", back.custom1.description);
            Assert.Equal(170, back.custom1.transferTemp.topSingle.val);
            // The exact float comparison works because 1.5 is exactly representable and survives
            // the trip through text.
            Assert.Equal(1.5f, back.custom1.transferSpeed.outputDouble.val);
        }

        [Fact]
        public void ColorSaveKeepsYmcReadFromThePrinter()
        {
            CommError error = new CommError();
            CalOptimize_ColorAdjustments color = new CalOptimize_ColorAdjustments();
            Assert.True(Open().GetColorAdjustments(ref color, ref error), error.description);
            // Magenta is copied before the send, so the check compares against what the printer
            // held and not against the object handed to the worker.
            int magenta = color.Magenta;
            color.Yellow += 7;
            Send(CommRequestType.SetColorAdjustments, color);
            CalOptimize_ColorAdjustments back = new CalOptimize_ColorAdjustments();
            Assert.True(Open().GetColorAdjustments(ref back, ref error), error.description);
            // Both values go into one array comparison so a failure shows them together. If Yellow
            // read 2, the printer must now read 9 with Magenta unchanged.
            Assert.Equal(new[] { color.Yellow, magenta }, new[] { back.Yellow, back.Magenta });
        }

        [Fact]
        public void BlackSaveOfFrontKeepsBackIntensity()
        {
            CommError error = new CommError();
            CalOptimize_BlackOptimization black = new CalOptimize_BlackOptimization();
            Assert.True(Open().GetBlackOptimizationIntensity(ref black, ref error), error.description);
            // The back intensity is copied before the send. black itself is the object handed to
            // the worker, so black.FIntensity in the assertion is read after the save.
            int backIntensity = black.BIntensity;
            black.Intensity = black.FIntensity + 4;
            Send(CommRequestType.SetBlackOptimization, black);
            CalOptimize_BlackOptimization back = new CalOptimize_BlackOptimization();
            Assert.True(Open().GetBlackOptimizationIntensity(ref back, ref error), error.description);
            Assert.Equal(new[] { black.FIntensity, backIntensity }, new[] { back.FIntensity, back.BIntensity });
        }

        [Fact]
        public void WorkerOpenReportsMissingPrinter()
        {
            PrinterCommunicationWorker worker;
            // CreateThread accepts an unknown name; the failure shows up only at Open.
            PrinterCommunicationWorker.CreateThread("no such printer", out worker);
            CommError error = new CommError();
            Assert.False(worker.Open(ref error));
            // A failed Open must also leave a non-empty description, and the worker is still
            // terminated afterwards.
            Assert.NotEmpty(error.description);
            worker.TerminateWorker();
        }

        [Fact]
        public void IdlePrinterReadsAsReadyToThePages()
        {
            ZMGeneralStatus status = new ZMGeneralStatus();
            CommError error = new CommError();
            Assert.True(Open().GetPrinterStatus(ref status, ref error), error.description);
            Assert.Equal(ZMPrinterStatus.ready, status.status);
        }

        [Fact]
        public void ReceiveErrorTokenIsReceiveError()
        {
            // The token goes in by ref, so it needs a local; the communicator is never opened, so
            // parsing needs no connection.
            string token = "receive_error";
            Assert.Equal(JobStatusEnum.eReceiveError, new PrinterCommunicator().StringToJobStatus(ref token));
        }

        [Fact]
        public void LaminatorTempSendKeepsMarginSign()
        {
            PrinterCommunicator comm = Open();
            CommError error = new CommError();
            AdvancedSettings_LaminatorAdjustments page = new AdvancedSettings_LaminatorAdjustments();
            Assert.True(comm.AdvancedSettings_GetLaminatorAdjustments(ref page, ref error), error.description);
            page.TopLeadingEdgeMargin.val = 3;
            // The margin is sent with the margin-and-patch request type first, and the page is
            // then read back before the second change.
            Assert.True(comm.SetLaminatorAdjustments(ref page, CommRequestType.MP422_SET_MARGIN_PATCH_PLACEMENT, ref error), error.description);
            // Re-reading means the roller-temperature send starts from the printer's values and
            // not from the edited page.
            Assert.True(comm.AdvancedSettings_GetLaminatorAdjustments(ref page, ref error), error.description);
            page.TopRollerTempOffset.val += 1;
            int temp = page.TopRollerTempOffset.val;
            Assert.True(comm.SetLaminatorAdjustments(ref page, CommRequestType.MP422_SET_ROLLER_TEMP_ADJUSMENTS, ref error), error.description);
            Assert.True(comm.AdvancedSettings_GetLaminatorAdjustments(ref page, ref error), error.description);
            // Both edits must survive: the margin of 3 from the first send and the roller offset
            // from the second. If the offset read -2, it is sent as -1 and must read -1.
            Assert.Equal(3, page.TopLeadingEdgeMargin.val);
            Assert.Equal(temp, page.TopRollerTempOffset.val);
        }

        [Fact]
        public void LaminatorCleaningPageKeepsHeatedRollerInterval()
        {
            PrinterCommunicator comm = Open();
            CommError error = new CommError();
            ZMConfiguration config = new ZMConfiguration();
            Assert.True(comm.GetConfiguration(ref config, ref error), error.description);
            ToolsUtilities_CleanLaminator page = new ToolsUtilities_CleanLaminator();
            Assert.True(comm.GetCleanLaminatorInformation(ref page, ref error), error.description);
            // The cleaning page's roller interval maximum must equal the heated-roller cleaning
            // threshold in the configuration.
            Assert.Equal(config.cleaningThresholds.laminatorHeatedRollers.max, page.RollerInterval.max);
        }

        [Theory]
        [InlineData("wpa-psk")]
        [InlineData("wpa2-psk")]
        public void WirelessSecurityRoundTrips(string security)
        {
            PrinterCommunicator comm = Open();
            CommError error = new CommError();
            Configuration_WirelessNetwork network = new Configuration_WirelessNetwork();
            Assert.True(comm.PrinterConfiguration_GetWirelessNetwork(ref network, ref error), error.description);
            // The whole page read from the printer is sent back with only Security changed; the
            // theory runs once for each of the two values.
            network.Security = security;
            Assert.True(comm.PrinterConfiguration_SetWirelessNetwork(network, ref error), error.description);
            Assert.True(comm.PrinterConfiguration_GetWirelessNetwork(ref network, ref error), error.description);
            Assert.Equal(security, network.Security);
        }

        [Fact]
        public void PrinterInformationKeepsTransferAndLaminatorApart()
        {
            PrinterCommunicator comm = Open();
            CommError error = new CommError();
            PrinterPageInformation info = new PrinterPageInformation();
            Assert.True(comm.GetPrintersInformation(ref info, ref error), error.description);
            // Transfer and laminator types are read as separate fields, and both are expected to
            // be Double sided on this printer.
            Assert.Equal(new[] { "Double sided", "Double sided" }, new[] { info.transferType, info.laminatorType });
        }
    }
}
