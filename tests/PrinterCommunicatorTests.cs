/*
 * Runs PrinterCommunicator against the simulated ZMOTIFPRINTERLib printer, whose state
 * PrinterState loads once and shares with every test. Most tests open a communicator with Open,
 * change one group of settings with a setter, then read them back, often through a second
 * communicator. Job tests pass the action id returned by a read, a write or a test print to
 * GetJobStatus. That status comes from the job record the simulated printer's AddJob stores.
 * Values that other tests may move, such as card counters and factory settings, are compared with
 * a fresh reading instead of fixed numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;

namespace ZXPToolbox.Tests
{
    /// <summary>
    /// PrinterCommunicator on the stand-in printer (stubs/ZMOTIFPRINTERLib/printer.xml: serial 06C214800123,
    /// wired 127.0.0.10, wireless 127.0.0.11) and the native stand-ins. The printer's state lives for the
    /// whole run, so each test keeps to its own settings.
    /// </summary>
    public class PrinterCommunicatorTests
    {
        private const string Serial = "06C214800123";
        private const string WiredIP = "127.0.0.10";
        private const string WirelessIP = "127.0.0.11";
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts with its
        /// own empty CommError. Tests pass it by ref and show its description when an assertion
        /// fails.
        /// </summary>
        private CommError error = new CommError();

        // Opened as App.Main and MainWindow.OpenPrinter do it.
        private static PrinterCommunicator Open(string name = Serial)
        {
            // Both names are set before Open. The assertion stops the calling test as soon as the
            // open fails, with the error's description as the message.
            PrinterCommunicator comm = new PrinterCommunicator { strPrintername = name, strPrinterDrivername = "ZXP Series 9 USB Card Printer" };
            CommError error = new CommError();
            Assert.True(comm.Open(ref error), error.description);
            return comm;
        }

        /// <summary>
        /// Each of the three names the simulated printer accepts (IsName: serial, wired address,
        /// wireless address) opens it. The interface the dashboard reports depends on which name
        /// was used.
        /// </summary>
        [Theory]
        [InlineData(Serial, "USB")]
        [InlineData(WiredIP, "Ethernet")]
        [InlineData(WirelessIP, "Wireless Network")]
        public void OpenBySerialOrAddressSetsInterface(string name, string expected)
        {
            Dashboard_PrinterInformation info = new Dashboard_PrinterInformation();
            Assert.True(Open(name).GetDashboardPrinterInformation(ref info, ref this.error), this.error.description);
            Assert.Equal(expected, info.Interface);
        }

        [Fact]
        public void OpenOfAnAbsentPrinterFails()
        {
            PrinterCommunicator comm = new PrinterCommunicator { strPrintername = "127.0.0.99" };
            Assert.False(comm.Open(ref this.error));
            Assert.NotEmpty(this.error.description);
        }

        [Fact]
        public void DashboardShowsPrinterSensorsMediaNetworkAndLaminator()
        {
            // One opened communicator serves all five dashboard reads. Each expected string checks
            // how one field of the printer's state is formatted.
            PrinterCommunicator comm = Open();
            Dashboard_PrinterInformation printer = new Dashboard_PrinterInformation();
            Dashboard_SensorInformation sensors = new Dashboard_SensorInformation();
            Dashboard_Mediaformation media = new Dashboard_Mediaformation();
            Dashboard_WirelessNetWorkInformation network = new Dashboard_WirelessNetWorkInformation();
            Dashboard_LaminatorPageInformation laminator = new Dashboard_LaminatorPageInformation();
            Assert.True(comm.GetDashboardPrinterInformation(ref printer, ref this.error), this.error.description);
            Assert.True(comm.GetDashboard_SensorInformation(ref sensors, ref this.error), this.error.description);
            Assert.True(comm.GetDashboard_MediaInformation(ref media, ref this.error), this.error.description);
            Assert.True(comm.GetDashboard_WirelessNetworkInformation(ref network, ref this.error), this.error.description);
            Assert.True(comm.GetLaminatorInformation(ref laminator, ref this.error), this.error.description);
            Assert.Equal(Serial, printer.Serialno);
            Assert.Equal("Double sided", printer.TransferType);
            Assert.Equal("400", printer.CardsLaminated);
            Assert.Equal("No", sensors.doorOpen);
            Assert.Equal("32 ºC", sensors.printHeadTemp);
            Assert.Equal(420, media.ribbonRemaining);
            Assert.Equal("Connected", network.state);
            Assert.Equal("1.5 days", laminator.TopBulpontime);
        }

        [Fact]
        public void FirmwareSettingsRoundTrip()
        {
            PrinterCommunicator comm = Open();
            Configuration_FirmwareAndSettings settings = new Configuration_FirmwareAndSettings();
            // The result of the first ConfigurationChanged call is not checked. Only the call
            // after the set is checked, and it must report the change the set made.
            comm.PrinterConfiguration_GetFirmwareSettings(ref settings, ref this.error);
            comm.ConfigurationChanged();
            // Three fields are changed. OCPLanguage is left as it was read and must come back
            // unchanged, so the set must not disturb fields the caller left alone.
            settings.LCDContrast = 7;
            settings.ErrorRecoveryMode = "Full error recovery (High)";
            settings.Type = 1;
            Assert.True(comm.PrinterConfiguration_SetFirmwareSettings(settings, ref this.error), this.error.description);
            Assert.True(comm.ConfigurationChanged());
            Configuration_FirmwareAndSettings read = new Configuration_FirmwareAndSettings();
            comm.PrinterConfiguration_GetFirmwareSettings(ref read, ref this.error);
            Assert.Equal(7, read.LCDContrast);
            Assert.Equal("Full error recovery (High)", read.ErrorRecoveryMode);
            Assert.Equal(settings.OCPLanguage, read.OCPLanguage);
            Assert.Equal(1, read.Type);
        }

        [Fact]
        public void WiredNetworkRoundTrip()
        {
            PrinterCommunicator comm = Open();
            Configuration_Wirednetwork wired = new Configuration_Wirednetwork();
            comm.PrinterConfiguration_GetWiredNetwork(ref wired, ref this.error);
            // DHCP is turned on while the address is left alone. The read-back still expects the
            // wired address, so the static address must survive the switch.
            wired.Gateway = "127.0.0.2";
            wired.Subnetmask = "255.255.0.0";
            wired.DHCP = true;
            Assert.True(comm.PrinterConfiguration_SetWiredNetwork(wired, ref this.error), this.error.description);
            WiredParams read = new WiredParams();
            // A second communicator is opened so the check cannot pass on values held only by the
            // first one.
            Assert.True(Open().GetNetworkDetails(ref read, ref this.error), this.error.description);
            Assert.Equal(new[] { "127.0.0.2", "255.255.0.0", WiredIP }, new[] { read.gateway, read.netMask, read.ipv4Address });
            Assert.True(read.dhcpEnabled);
        }

        [Fact]
        public void WirelessConnectToAScannedAccessPoint()
        {
            // As the wireless page does it: scan, parse in two passes, connect to the scanned "lab".
            PrinterCommunicator comm = Open();
            string aps = "", log = "";
            WirelessAccessPoint scanned = new WirelessAccessPoint();
            Assert.True(comm.ScanAPs(ref aps, ref this.error), this.error.description);
            new ConfigXMLParser().ParseWirelessAP(ref scanned, ref aps, ref log);
            // The first parse only counts the access points into nAccessPoint. The array has to be
            // sized from that count before the second parse can fill it.
            scanned.pAP = new WAccessPoint[scanned.nAccessPoint];
            new ConfigXMLParser().ParseWirelessAP(ref scanned, ref aps, ref log);
            // The last scanned entry is taken, and the check below expects it to be on channel 11.
            WAccessPoint ap = scanned.pAP.Last();
            Configuration_WirelessNetwork page = new Configuration_WirelessNetwork();
            Assert.True(comm.PrinterConfiguration_GetWirelessNetwork(ref page, ref this.error), this.error.description);
            // Only SSID, BSSID, channel, security and encryption come from the scan. The rest of
            // the page keeps what was read from the printer.
            page.SSID = ap.SSID;
            page.BSSID = ap.BSSID;
            page.Channel = ap.nChannel;
            page.Security = ap.uSecurity;
            page.Encryption = ap.uEncryption;
            Assert.True(comm.PrinterConfiguration_SetWirelessNetwork(page, ref this.error), this.error.description);
            WirelessParams read = new WirelessParams();
            Assert.True(Open().GetWirelessParams(ref read, ref this.error), this.error.description);
            Assert.Equal(new object[] { "lab", 11, WirelessIP }, new object[] { read.ssid, read.channel, read.ipAddress });
        }

        [Fact]
        public void CapabilitiesAndMedia()
        {
            PrinterCommunicator comm = Open();
            ZMCaps caps = new ZMCaps();
            ZMMediaInfo media = new ZMMediaInfo();
            // In CapabilitiesReportTypeEnum, report type 0 is General and 1 is Media. The two
            // calls therefore fill caps and then media, writing into the same objects.
            Assert.True(comm.GetCapabilities(0, ref caps, ref media, ref this.error), this.error.description);
            Assert.True(comm.GetCapabilities(1, ref caps, ref media, ref this.error), this.error.description);
            Assert.True(caps.laminatorPresent);
            Assert.Equal(PrinterSides.PRINTER_DUAL_SIDED, caps.printerSide);
            // The media list has two card types: the first has no magnetic stripe and the second
            // has one.
            Assert.Equal(new[] { false, true }, media.cards.Select(card => card.magStripe));
            AllMediaInfo status = new AllMediaInfo();
            Assert.True(comm.GetMediaStatus(ref status, ref this.error), this.error.description);
            Assert.Equal("ymck", status.ribbon.description);
            Assert.Equal(540, status.topLaminate.panelsRemaining);
        }

        [Fact]
        public void CleaningInformationAndIntervals()
        {
            PrinterCommunicator comm = Open();
            // The arguments are the feeder, ATM and transfer intervals in that order, as the
            // read-back into feeder, atm and transfer shows.
            Assert.True(comm.SetCleaningIntervals(4000, 4500, 6000, ref this.error), this.error.description);
            int feeder = 0, atm = 0, transfer = 0;
            Assert.True(comm.GetCleaningIntervals(ref feeder, ref atm, ref transfer, ref this.error), this.error.description);
            Assert.Equal(new[] { 4000, 4500, 6000 }, new[] { feeder, atm, transfer });
            // The configuration is read again so the cleaning page is built from the intervals
            // just set.
            comm.ReadPrinterConfig();
            ToolsUtilitiesPage page = new ToolsUtilitiesPage { CleanPrinter = new ToolsUtilities_CleanPrinter(), CleanLaminator = new ToolsUtilities_CleanLaminator() };
            Assert.True(comm.GetCleanPrinterInformation(ref page, ref this.error), this.error.description);
            // The last-cleaning figures are checked as the live card counters minus a fixed
            // offset. Tests that print raise the printed count as they run, because the simulated
            // Job.CountCard adds one per card.
            int printed = 0, laminated = 0, processed = 0;
            comm.GetCardCounts(ref printed, ref laminated, ref processed, ref this.error);
            Assert.Equal(4000, page.CleanPrinter.SidecardInterval.val);
            Assert.Equal(printed - 250, page.CleanPrinter.SidecardLastcleaning);
            Assert.Equal(processed - 100, page.CleanLaminator.CardLastcleaning);
            Assert.Equal(laminated - 100, page.CleanLaminator.OvenLastcleaning);
        }

        [Fact]
        public void LutLoadedIsReadBack()
        {
            PrinterCommunicator comm = Open();
            int actionID = 0;
            // As the Calibrate page converts a text LUT: the curves follow cal_lut.
            string lut = "<cal_luts><cal_lut><type>1</type><name>bright</name></cal_lut><yellow>0,255</yellow></cal_luts>";
            // The update gets an empty ZMotifDevMode and null for the fourth argument. Only the
            // LUT text matters to what is read back.
            Assert.True(comm.UpdateLUT(new ZMotifDevMode(), lut, ref actionID, null, ref this.error), this.error.description);
            string data = "";
            // Table 1 is LUT1Installed. The curve just loaded must be readable there as XML, with
            // the yellow values that were sent.
            Assert.True(comm.GetLUTData((CalibrationTableEnum) 1, ref data, ref this.error), this.error.description);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data);
            Assert.Equal("0,255", doc.SelectSingleNode("/cal_luts/cal_lut/yellow").InnerText);
            // The configuration is read again before the restore. The check afterwards needs
            // CurrentLUT, DefaultLUT and the name in table 1 to agree, so the restore must both
            // reload the default table and mark it as current.
            comm.ReadPrinterConfig();
            Assert.True(comm.RestoreDefaultLUT(ref this.error), this.error.description);
            CalOptimize_Calibrate settings = new CalOptimize_Calibrate();
            comm.GetCalibrateSettings(ref settings, ref this.error);
            comm.GetLUTData((CalibrationTableEnum) 1, ref data, ref this.error);
            doc.LoadXml(data);
            Assert.Equal(new[] { settings.DefaultLUT, settings.DefaultLUT }, new[] { settings.CurrentLUT, doc.SelectSingleNode("/cal_luts/cal_lut/@name").Value });
        }

        [Fact]
        public void PrintheadSerialSavedIsReadBack()
        {
            PrinterCommunicator comm = Open();
            CalOptimize_Calibrate settings = new CalOptimize_Calibrate();
            Assert.True(comm.GetCalibrateSettings(ref settings, ref this.error), this.error.description);
            // A new value is set and then read back through a new communicator, so only a write
            // that reached the printer's state passes.
            settings.PrintheadSerialno = "12-34567";
            Assert.True(comm.SetPrinterSettings(ref settings, ref this.error), this.error.description);
            CalOptimize_Calibrate read = new CalOptimize_Calibrate();
            Assert.True(Open().GetCalibrateSettings(ref read, ref this.error), this.error.description);
            Assert.Equal("12-34567", read.PrintheadSerialno);
        }

        [Fact]
        public void FactoryDefaultsRestoreTheAdjustments()
        {
            PrinterCommunicator comm = Open();
            AdvancedSettings_PowerAdjustments power = new AdvancedSettings_PowerAdjustments();
            AdvancedSettings_MechanicalAdjustments mech = new AdvancedSettings_MechanicalAdjustments();
            // Each restore is given a temporary file path, and the file is deleted at the end.
            string backup = Path.GetTempFileName();
            // Other tests change the adjustments too: the values after a restore are the factory ones.
            int[] Restore()
            {
                comm.RestoreFactoryDefault(backup);
                comm.ReadPrinterConfig();
                comm.AdvancedSettings_GetPowerAdjustments(ref power, ref this.error);
                comm.AdvancedSettings_GetMechanicalAdjustments(ref mech, ref this.error);
                return new[] { power.yellow, mech.CardCenterXOffset };
            }
            // The first restore gives the factory values to compare against. Raising two values by
            // 5 means the second restore has a change to undo.
            int[] factory = Restore();
            power.yellow += 5;
            mech.CardCenterXOffset += 5;
            // Because of &&, the mechanical set runs only if the power set succeeded. One error
            // object supplies the message either way.
            Assert.True(comm.SetPowerAdjustments(power, ref this.error) && comm.SetMechanicalAdjustments(mech, ref this.error), this.error.description);
            Assert.Equal(factory, Restore());
            File.Delete(backup);
        }

        [Fact]
        public void LaminatorAdjustmentsSetSavedAndRestored()
        {
            PrinterCommunicator comm = Open();
            AdvancedSettings_LaminatorAdjustments adjustments = new AdvancedSettings_LaminatorAdjustments();
            comm.AdvancedSettings_GetLaminatorAdjustments(ref adjustments, ref this.error);
            adjustments.TopRollerTempOffset.val = 7;
            adjustments.TopLeadingEdgeMargin.val = 12;
            // The order of the three requests is what this test proves. Values saved with
            // SaveLamAll are replaced by the defaults (0 and 0), then read back from EEPROM, and
            // must return as 7. So the save reached the stored copy, and restoring the defaults
            // did not overwrite it.
            Assert.True(comm.SetLaminatorAdjustments(ref adjustments, CommRequestType.SaveLamAll, ref this.error), this.error.description);
            AdvancedSettings_LaminatorAdjustments read = new AdvancedSettings_LaminatorAdjustments();
            comm.AdvancedSettings_GetLaminatorAdjustments(ref read, ref this.error);
            Assert.Equal(new[] { 7, 12 }, new[] { read.TopRollerTempOffset.val, read.TopLeadingEdgeMargin.val });
            Assert.True(comm.SetLaminatorAdjustments(ref read, CommRequestType.RestoreLaminatorDefaults, ref this.error), this.error.description);
            comm.ReadPrinterConfig();
            comm.AdvancedSettings_GetLaminatorAdjustments(ref read, ref this.error);
            Assert.Equal(new[] { 0, 0 }, new[] { read.TopRollerTempOffset.val, read.TopLeadingEdgeMargin.val });
            Assert.True(comm.SetLaminatorAdjustments(ref read, CommRequestType.ReadLaminatorSettingsFromEEPROM, ref this.error), this.error.description);
            // Each request is followed by ReadPrinterConfig before the get, so the get sees the
            // settings the request left on the printer.
            comm.ReadPrinterConfig();
            comm.AdvancedSettings_GetLaminatorAdjustments(ref read, ref this.error);
            Assert.Equal(7, read.TopRollerTempOffset.val);
        }

        [Fact]
        public void MechanicalAdjustmentsSetAndReadBack()
        {
            PrinterCommunicator comm = Open();
            AdvancedSettings_MechanicalAdjustments mech = new AdvancedSettings_MechanicalAdjustments();
            Assert.True(comm.AdvancedSettings_GetMechanicalAdjustments(ref mech, ref this.error), this.error.description);
            // A negative offset is included, and the read-back expects -12 unchanged, so signed
            // values must survive the round trip.
            mech.cardMagXOffset = 5;
            mech.CardCenterXOffset = -12;
            mech.CardCenterYOffset = 9;
            Assert.True(comm.SetMechanicalAdjustments(mech, ref this.error), this.error.description);
            AdvancedSettings_MechanicalAdjustments read = new AdvancedSettings_MechanicalAdjustments();
            Assert.True(Open().AdvancedSettings_GetMechanicalAdjustments(ref read, ref this.error), this.error.description);
            Assert.Equal(new[] { 5, -12, 9 }, new[] { read.cardMagXOffset, read.CardCenterXOffset, read.CardCenterYOffset });
        }

        [Fact]
        public void DiagnosticCommandsReachTheDriver()
        {
            // Each command is only checked for success, not for its effect on the printer's state.
            PrinterCommunicator comm = Open();
            Assert.True(comm.PanelCommand(1, ref this.error), this.error.description);
            Assert.True(comm.CleanCommand(1, ref this.error), this.error.description);
            Assert.True(comm.CleanLaminatorCommand(1, ref this.error), this.error.description);
            Assert.True(comm.EngageCommand(1, true, ref this.error), this.error.description);
            Assert.True(comm.InitializeSystem(0, ref this.error), this.error.description);
            Assert.True(comm.MotorCommands(1, 1, true, 10.0, 100, 60.0, ref this.error), this.error.description);
            Assert.True(comm.SendClutchCommand(true, ref this.error), this.error.description);
            Assert.True(comm.SendFanCommand(1, true, ref this.error), this.error.description);
            Assert.True(comm.SendRFIDCommand(1, true, false, ref this.error), this.error.description);
            Assert.True(comm.SendTransportCommand(2, ref this.error), this.error.description);
            Assert.True(comm.RunCalibrationRoutine(1, 1, 1.0, 1.0, ref this.error), this.error.description);
            Assert.True(comm.SetDoorSensor(true) && comm.EnableCardFeed(true));
        }

        [Fact]
        public void KeysNeedTheCurrentPasskeyAndLockKey()
        {
            PrinterCommunicator comm = Open();
            // The steps build on each other. The first sets the passkey from empty to 4321, which
            // every later step must give as curPassKey, and with 1234 the encryption key is
            // refused. The printer's state lasts for the whole run, so the first step holds only
            // while no passkey has been set yet.
            Assert.True(comm.SetNewKey(new PrinterKeys { passKey = true, curPassKey = "", newPassKey = "4321" }, ref this.error));
            Assert.False(comm.SetNewKey(new PrinterKeys { encryptionKey = true, curPassKey = "1234", newEncKey = "k" }, ref this.error));
            Assert.True(comm.SetNewKey(new PrinterKeys { encryptionKey = true, curPassKey = "4321", newEncKey = "k" }, ref this.error));
            ToolSettings_PrinterSecurity security = new ToolSettings_PrinterSecurity();
            // A new communicator checks that the data encryption key is now reported as enabled.
            Open().AdvancedSettings_GetPrinterSecurity(ref security, ref this.error);
            Assert.True(security.EnableDataEnckey);
            // The lock key is set with an empty current lock key. From then on only "lock" locks
            // or unlocks the printer, and "other" is refused both times.
            Assert.True(comm.SetNewKey(new PrinterKeys { lockKey = true, curPassKey = "4321", curLockKey = "", newLockKey = "lock" }, ref this.error));
            Assert.False(comm.LockPrinter("other", ref this.error));
            Assert.True(comm.LockPrinter("lock", ref this.error), this.error.description);
            Assert.False(comm.UnLockPrinter("other", 10, ref this.error));
            Assert.True(comm.UnLockPrinter("lock", 10, ref this.error), this.error.description);
        }

        [Fact]
        public void MagReadReturnsTheCardsTracks()
        {
            PrinterCommunicator comm = Open();
            string track1, track2, track3;
            int actionID;
            // The returned action id leads to the job the read recorded. The simulated printer
            // stores mag_read for a read, which GetJobStatus must report as Mag_Read.
            Assert.True(comm.ReadMagData(new ZMotifDevMode(), out track1, out track2, out track3, null, out actionID, ref this.error), this.error.description);
            Assert.Equal("4111111111111111=2512101", track2);
            JobStatus status = new JobStatus();
            Assert.True(comm.GetJobStatus(actionID, ref status, ref this.error), this.error.description);
            Assert.Equal(JobStatusEnum.Mag_Read, status.magStatus);
        }

        [Fact]
        public void MagEncodeThenReadGivesTheWrittenTracks()
        {
            PrinterCommunicator comm = Open();
            string track1, track2, track3;
            int actionID;
            // Track 2 keeps the card's value, which MagReadReturnsTheCardsTracks reads.
            Assert.True(comm.WriteMagData(new ZMotifDevMode(), "B4000^ENCODED^26", "4111111111111111=2512101", "987", null, out actionID, ref this.error), this.error.description);
            JobStatus status = new JobStatus();
            // The write's own job is stored with mag_write, which must come back as Mag_Write.
            Assert.True(comm.GetJobStatus(actionID, ref status, ref this.error), this.error.description);
            Assert.Equal(JobStatusEnum.Mag_Write, status.magStatus);
            // Reading after the write must return tracks 1 and 3 as written. Track 2 is not
            // compared here.
            Assert.True(comm.ReadMagData(new ZMotifDevMode(), out track1, out track2, out track3, null, out actionID, ref this.error), this.error.description);
            Assert.Equal(new[] { "B4000^ENCODED^26", "987" }, new[] { track1, track3 });
        }

        [Fact]
        public void TestPrintJobStatusAndUnknownJob()
        {
            PrinterCommunicator comm = Open();
            int actionID = 0;
            // The simulated printer records a test print as a finished job (done_ok), so its
            // status is Done_Ok.
            Assert.True(comm.TestPrint(ref actionID, ref this.error), this.error.description);
            JobStatus status = new JobStatus();
            Assert.True(comm.GetJobStatus(actionID, ref status, ref this.error), this.error.description);
            Assert.Equal(JobStatusEnum.Done_Ok, status.printingStatus);
            // No job has an id 1000 above this one, so the simulated GetJobStatus throws a
            // COMException for the missing job. The communicator must report that as false.
            Assert.False(comm.GetJobStatus(actionID + 1000, ref status, ref this.error));
        }

        [Fact]
        public void JobLogKeepsLongStaticTextAndAFormatEndingInAField()
        {
            // ALLUSERSPROFILE is pointed at a new, empty temp folder so both log writes go to a
            // file of their own. It is set back before the file is read.
            string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N")), profile = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
            System.Environment.SetEnvironmentVariable("ALLUSERSPROFILE", dir);
            // The first format holds static text (%T) longer than thirty-two characters, then the
            // separator and the %P field. The second write uses a format made only of one field.
            ZMotifDevMode dm = new ZMotifDevMode { logEnabled = true, logFileName = "jobs", separatorChar = "|", logFormat = "%TStatic text longer than thirty-two characters|%P" };
            Assert.True(new PrinterCommunicator().CreateJobLog(dm, 1));
            dm.logFormat = "%P";
            Assert.True(new PrinterCommunicator().CreateJobLog(dm, 1));
            System.Environment.SetEnvironmentVariable("ALLUSERSPROFILE", profile);
            // Split on the separator, the file gives the static text, the %P value twice and an
            // empty last piece, so each record ends with the separator. Comparing log[1] with
            // itself leaves the %P value unchecked, but both records must give the same value.
            string[] log = File.ReadAllText(dir + "\\ZXP Series 9\\jobs.log").Split('|');
            File.Delete(dir + "\\ZXP Series 9\\jobs.log");
            Assert.Equal(new[] { "Static text longer than thirty-two characters", log[1], log[1], "" }, log);
        }

        [Fact]
        public void PrinterListHasUsbAndNetworkEntries()
        {
            // The simulated GetPrinters lists the USB printer by serial alone and the network
            // printer as serial followed by address and port. The expected entries require exactly
            // these two, with the serial and address separated and the USB entry's address empty.
            List<PrinterDiscoveryInformation> printers = new List<PrinterDiscoveryInformation>();
            Assert.True(new PrinterCommunicator().GetPrinterList(ref printers, ref this.error), this.error.description);
            Assert.Equal(new[] { "USB " + Serial + " ", "Ethernet " + Serial + " " + WiredIP }, printers.Select(p => p.connectionType + " " + p.serialNumber + " " + p.ipAddress));
        }
    }
}
