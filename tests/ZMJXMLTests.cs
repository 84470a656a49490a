/*
 * Checks the configuration, capabilities, media, printer-ID, cleaning-log and printer-settings XML
 * readers and writers against hand-written documents and against their own output. Configuration
 * and printer-ID tests compose XML from a filled structure and parse it straight back, while the
 * capabilities, media, cleaning-log and single-element tests feed fixed XML to a parser.
 * Settings-block tests go through a real file: NewDevMode supplies a block that saves, RoundTrip
 * writes it into a temporary Config folder and loads it, and each test then compares fields.
 * Several tests pin mappings where the member read back has a different name from the one written,
 * so changing either side of such a mapping breaks them.
 */
using System.IO;
using System.Linq;
using Xunit;
using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;
using ConfigType = Zebra.Printing.ZMJXML.ConfigXMLWriter.ConfigType;

namespace ZXPToolbox.Tests
{
    // 001's parsers and writers, called as the communication layer and the toolbox call them.
    public class ZMJXMLTests
    {
        /// <summary>
        /// Every value gets the same 0..255 range. The cleaning-threshold test passes values far
        /// above 255 and expects them back unchanged, so neither the writer nor the parser may
        /// clamp val to max.
        /// </summary>
        static MinMaxVal MM(int val) { return new MinMaxVal { min = 0, max = 255, val = val }; }

        /// <summary>
        /// Composes only the sections selected by the flags in which. Any text left in error fails
        /// the test at once, so callers only get XML that composed without complaint.
        /// </summary>
        static string Compose(ZMConfiguration config, ConfigType which)
        {
            string xml = "", error = "";
            new ConfigXMLWriter(false).ComposeSetConfigXML(config, which, ref xml, ref error);
            Assert.Equal("", error);
            return xml;
        }

        /// <summary>
        /// Parses into a fresh configuration and fails the test if the parser reports any error
        /// text.
        /// </summary>
        static ZMConfiguration Parse(string xml)
        {
            ZMConfiguration config = new ZMConfiguration();
            string error = "";
            // ParseConfiguration takes config, xml and error by ref; the caller reads only config
            // and error afterwards.
            new ConfigXMLParser().ParseConfiguration(ref config, ref xml, ref error);
            Assert.Equal("", error);
            return config;
        }

        // A settings block that saves cleanly, as the toolbox holds one after reading the driver.
        static ZMotifDevMode NewDevMode()
        {
            ZMotifDevMode dm = new ZMotifDevMode();
            dm.dm.dmDefaultSource = 257;
            dm.dm.dmMediaType = (int)MediaType.DMMEDIA_YMCKO;
            dm.printSide = PrintSide.PRINT_SIDE_FRONT;
            dm.frontColor = Print_Type.PRINT_TYPE_YMCK;
            // String fields are given values here rather than left at their defaults. Every
            // round-trip test starts from this block, so changing one changes what all of them
            // save.
            dm.magData.magStripeExtraction1 = "0";
            dm.magData.trackAttributes1.sentinelStart = dm.magData.trackAttributes2.sentinelStart = dm.magData.trackAttributes3.sentinelStart = '%';
            dm.magData.trackAttributes1.sentinelEnd = dm.magData.trackAttributes2.sentinelEnd = dm.magData.trackAttributes3.sentinelEnd = '?';
            dm.separatorChar = ",";
            dm.logFormat = dm.logFileName = "";
            return dm;
        }

        // Saves into a fresh Config folder, created as the toolbox creates it, and loads the file back the way
        // the toolbox reads a printer's settings file at open.
        static ZMotifDevMode RoundTrip(ZMotifDevMode devmode)
        {
            // A random name under the temp folder keeps repeated or parallel runs from sharing a
            // directory.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // CreateDirectory returns the new folder's info, and its FullName becomes the
                // parent of the settings file.
                string path = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "Config")).FullName, "ZXP Series 9 USB Card Printer.xml");
                // The save reports success as a bool; a false return fails the test before
                // anything is read.
                Assert.True(new DevModeParser().SaveDevmodeXML(path, ref devmode));
                string content = File.ReadAllText(path);
                // Loading into a new block means every asserted value came from the file, not from
                // the block that was saved.
                ZMotifDevMode loaded = new ZMotifDevMode();
                Assert.True(new DevModeParser().ParseDevmodeXML(ref content, ref loaded));
                return loaded;
            }
            finally
            {
                // Deleting recursively in finally removes the folder and file even when an
                // assertion above fails.
                Directory.Delete(dir, true);
            }
        }

        // ---- one test per job ----

        [Fact]
        public void ConfigComposedForFirmwareNetworkAndCleaningParsesBack()
        {
            ZMConfiguration config = new ZMConfiguration();
            config.ocpLanguage.type = 2;
            config.ocpLanguage.name = "French";
            config.controlValue = ErrorControl.FULL_ERROR_RECOVERY;
            config.lcdContrast = MM(7);
            config.macAddress = "00:07:4d:00:00:01";
            config.network.dhcpEnabled = true;
            config.network.ipv4Address = "127.0.0.1";
            config.network.netMask = "255.0.0.0";
            config.network.gateway = "127.0.0.1";
            config.cleaningThresholds.xDirectionCardPath = MM(1000);
            config.cleaningThresholds.yDirectionCardPath = MM(2000);
            config.cleaningThresholds.transferRollers = MM(3000);

            // The three flags are OR'd into one ConfigType, so a single document must carry
            // firmware settings, network and cleaning thresholds, and the parser must read all
            // three sections.
            ZMConfiguration back = Parse(Compose(config, ConfigType.CONFIG_TYPE_FIRMWARE_N_SETTINGS
                | ConfigType.CONFIG_TYPE_NETWORK | ConfigType.CONFIG_TYPE_CLEANING_THRESHOLDS));

            Assert.Equal(2, back.ocpLanguage.type);
            Assert.Equal("French", back.ocpLanguage.name);
            Assert.Equal(ErrorControl.FULL_ERROR_RECOVERY, back.controlValue);
            Assert.Equal(7, back.lcdContrast.val);
            Assert.Equal("00:07:4d:00:00:01", back.macAddress);
            Assert.True(back.network.dhcpEnabled);
            // snmpEnabled is never set, so its default false must come back false.
            Assert.False(back.network.snmpEnabled);
            Assert.Equal("127.0.0.1", back.network.ipv4Address);
            // The thresholds 1000, 2000 and 3000 lie above the max of 255 set by MM, and both the
            // max and the values are expected back as given.
            Assert.Equal(255, back.cleaningThresholds.xDirectionCardPath.max);
            Assert.Equal(new[] { 1000, 2000, 3000 }, new[] { back.cleaningThresholds.xDirectionCardPath.val,
                back.cleaningThresholds.yDirectionCardPath.val, back.cleaningThresholds.transferRollers.val });
        }

        [Fact]
        public void CapabilitiesParse()
        {
            // Each element maps to a typed field: direct to DirectToCard, 2_side to dual-sided,
            // and 1_side under laminator_type to single-sided. An empty barcode element inside
            // barcodes is enough to set barcode true.
            string xml = "<capabilities><ocp_languages><ocp_language><name>English</name></ocp_language>"
                + "<ocp_language><name>German</name></ocp_language></ocp_languages>"
                + "<memory><ram>65536</ram><flash>8589934592</flash></memory><print_system>direct</print_system>"
                + "<print_type>2_side</print_type><image><logical_page><length>1012</length><width>638</width></logical_page></image>"
                + "<mag_encoder>aamva</mag_encoder><mag_stripe>front</mag_stripe><barcodes><barcode/></barcodes>"
                + "<laminator>present</laminator><laminator_type>1_side</laminator_type></capabilities>";
            ZMCaps caps = new ZMCaps();
            string error = "";
            new GeneralCapabilitiesXMLParser().ParseCapabilities(xml, ref caps, ref error);

            Assert.Equal("", error);
            Assert.Equal(new[] { "English", "German" }, caps.OcpLanguages);
            Assert.Equal(65536, caps.ramTotal);
            // 8589934592 is larger than Int32.MaxValue, so flashTotal must hold and be parsed as a
            // 64-bit value.
            Assert.Equal(8589934592L, caps.flashTotal);
            Assert.Equal((int)PrinterType.DirectToCard, caps.printerType);
            Assert.Equal(PrinterSides.PRINTER_DUAL_SIDED, caps.printerSide);
            Assert.Equal(1012, caps.logicalPageLength);
            Assert.Equal(MagEncoderType.AAMVA, caps.magEncoderType);
            Assert.Equal(StripeLocation.Front, caps.magStripeLocation);
            Assert.True(caps.barcode);
            Assert.True(caps.laminatorPresent);
            Assert.Equal(PrinterSides.PRINTER_SINGLE_SIDED, caps.lamType);
        }

        [Fact]
        public void MediaParse()
        {
            // The second card carries only type and description, so the parser must accept a card
            // with no temperature, speed or laminator sections and still list it.
            string xml = "<media><cards><card><information><type>3</type><zebra_part_number>CARD-3</zebra_part_number>"
                + "<description>PVC 30 mil</description><thickness>30</thickness><mag_stripe>yes</mag_stripe>"
                + "<contact_encode>no</contact_encode><contactless_encode>yes</contactless_encode><coercivity>low</coercivity></information>"
                + "<transfer_temps><top_single>175</top_single></transfer_temps><transfer_speeds><input_single>1.5</input_single></transfer_speeds>"
                + "<laminator_adjustments><top_temp_adjust>-3</top_temp_adjust></laminator_adjustments></card>"
                + "<card><information><type>4</type><description>Composite</description></information></card></cards></media>";
            ZMMediaInfo media = new ZMMediaInfo();
            string error = "";
            new MediaCapabilitiesXMLParser().ParseMedia(xml, ref media, ref error);

            Assert.Equal("", error);
            // Cards are listed in document order.
            Assert.Equal(new[] { "PVC 30 mil", "Composite" }, media.cards.Select(c => c.description));
            CustomCardInfo card = media.cards[0];
            Assert.Equal(3, card.type);
            Assert.Equal("CARD-3", card.partNumber);
            Assert.Equal(30f, card.thickness);
            // The text values yes and no become true and false: mag_stripe is yes, contact_encode
            // is no and contactless_encode is yes.
            Assert.True(card.magStripe && card.contactlessEncode && !card.contactEncode);
            Assert.Equal(175, card.transferTemp.topSingle.val);
            // The speed is read from the text 1.5, so speeds parse as fractions.
            // DecimalsKeepTheirPointUnderACommaCulture runs this test again under a comma culture.
            Assert.Equal(1.5f, card.transferSpeed.inputSingle.val);
            // Laminator adjustments may be negative, and -3 must survive parsing.
            Assert.Equal(-3, card.lamAdjustments.topTempAdjust.val);
        }

        [Fact]
        public void PrinterIdComposedParsesBack()
        {
            // Every string field gets a distinct value, so a field that compose or parse swaps or
            // drops shows up in the single comparison below.
            PrinterIDInfo id = new PrinterIDInfo { vendor = "V", model = "M9", serialNumber = "S1234", mac = "00:07:4d:00:00:01",
                printHeadSerial = "PH1", oemCode = "US", fwVersion = "1.2", heaterVersion = "3", mediaVersion = "4",
                lamFwVersion = "5", lamMabVersion = "6", zMotifVersion = "7" };
            string xml, error;
            // ComposePrinterXML returns its XML and error through out parameters and reports
            // success as a bool.
            Assert.True(new SetPrinterID().ComposePrinterXML(id, out xml, out error));
            Assert.Equal("", error);

            PrinterIDInfo back = new PrinterIDInfo();
            Assert.True(new SetPrinterID().GetPrinterIDInformation(xml, ref back));
            Assert.Equal(id, back);
        }

        [Fact]
        public void CleaningLogKeepsLatestEntryPerArea()
        {
            // Type 1 appears three times, with numbers 3, 7 and 5. The expected feeder count of 20
            // belongs to number 7, not to the last entry with 30 cards, so for each type the
            // parser keeps the entry with the highest number rather than the one seen last.
            string xml = "<get_log_cleaning_history>"
                + "<cleaning><type>1</type><cards>10</cards><number>3</number></cleaning>"
                + "<cleaning><type>1</type><cards>20</cards><number>7</number></cleaning>"
                + "<cleaning><type>1</type><cards>30</cards><number>5</number></cleaning>"
                + "<cleaning><type>3</type><cards>40</cards><number>1</number></cleaning>"
                + "<cleaning><type>6</type><cards>50</cards><number>2</number></cleaning>"
                + "<cleaning><type>9</type><cards>60</cards><number>9</number></cleaning></get_log_cleaning_history>";
            ZMCleaningLogCounts counts = new ZMCleaningLogCounts();
            string error = "";
            // error is not checked here; only the counts are asserted.
            new ZMJCleaningLogParser().ParseCleaningLog(ref xml, ref counts, ref error);

            // Type 3 feeds the transfer-roller count (40) and type 6 feeds the laminator-roller
            // count (50).
            Assert.Equal(20, counts.cardsSinceLastCleaningInFeeder);
            Assert.Equal(40, counts.cardsSinceLastCleaningInTransferRoller);
            Assert.Equal(50, counts.cardsSinceLastCleaningInLaminatorRollers);
            // The type 9 entry, with 60 cards, leaves the ATM count at its default of 0.
            Assert.Equal(0, counts.cardsSinceLastCleaningInATM);
        }

        [Fact]
        public void DevModeSavedLoadsBack()
        {
            // Starts from the block that saves and changes only the fields under test; frontColor
            // stays YMCK from NewDevMode.
            ZMotifDevMode dm = NewDevMode();
            dm.printSide = PrintSide.PRINT_SIDE_BOTH;
            dm.backColor = Print_Type.PRINT_TYPE_K;
            dm.frontRotation = RotationEnum.Rotate_180;
            dm.destination = DestinationTypeEnum.Reject;
            dm.laminateOnly = true;
            dm.sharpeningFilter = SharpnessLevelEnum.High;
            dm.brightness = -5;
            dm.magData.magEncodeType = MagEncodingTypeEnum.JIS;
            dm.magData.trackAttributes2.trackDataFormat = MagDataFormatEnum.ASCII;
            dm.frontMono.kMode = KPanelOptimizationEnum.Barcode;
            dm.frontMono.monoOption = MonoConvTypeEnum.MonoConvType_Halftone88;
            dm.frontUv.type = UvType.uvImageAreaExtraction;
            dm.frontUv.uvOptions = UvOption.uvGrayscale;
            dm.backInhibit.type = InhibitType.InhibitStripe_BuildInObject;

            ZMotifDevMode back = RoundTrip(dm);

            Assert.Equal(257, back.dm.dmDefaultSource);
            // The media type was set as DMMEDIA_YMCKO and is expected back, after a cast from the
            // stored int, as DMMEDIATYPE_COLOR_YMCKO.
            Assert.Equal(MediaType.DMMEDIATYPE_COLOR_YMCKO, (MediaType)back.dm.dmMediaType);
            // PRINT_SIDE_BOTH was set, yet the loaded value must equal PRINT_BOTH.
            Assert.Equal(PrintSide.PRINT_BOTH, back.printSide);
            Assert.Equal(Print_Type.PRINT_TYPE_YMCK, back.frontColor);
            Assert.Equal(Print_Type.PRINT_TYPE_K, back.backColor);
            Assert.Equal(RotationEnum.Rotate_180, back.frontRotation);
            Assert.Equal(DestinationTypeEnum.Reject, back.destination);
            Assert.True(back.laminateOnly);
            Assert.Equal(SharpnessLevelEnum.High, back.sharpeningFilter);
            Assert.Equal(-5, back.brightness);
            Assert.Equal(MagEncodingTypeEnum.JIS, back.magData.magEncodeType);
            Assert.Equal(MagDataFormatEnum.ASCII, back.magData.trackAttributes2.trackDataFormat);
            Assert.Equal(KPanelOptimizationEnum.Barcode, back.frontMono.kMode);
            Assert.Equal(MonoConvTypeEnum.MonoConvType_Halftone88, back.frontMono.monoOption);
            // uvImageAreaExtraction is expected back as UV_TRANSLUCENT, and uvGrayscale as
            // UV_Glossy_Finish_Grayscale.
            Assert.Equal(UvType.UV_TRANSLUCENT, back.frontUv.type);
            Assert.Equal(UvOption.UV_Glossy_Finish_Grayscale, back.frontUv.uvOptions);
            // InhibitStripe_BuildInObject, set on the back side, is expected back as
            // IB_TYPE_MAGSTRIPE. The check after this one saves to a folder that was never created
            // and needs a false return, not an exception.
            Assert.Equal(InhibitType.IB_TYPE_MAGSTRIPE, back.backInhibit.type);
            // A folder that isn't there can't take the file: the save says so.
            Assert.False(new DevModeParser().SaveDevmodeXML(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "x.xml"), ref dm));
        }

        // ---- round-trip rules the jobs rest on ----

        [Fact]
        public void DevModeKeepsNupSecurityIdKPanelAreasIntensityAndMagFlags()
        {
            ZMotifDevMode dm = NewDevMode();
            // Nup, the security-ID triple, the front K-panel areas, the near-black colour and two
            // mag flags are fields the previous test does not check.
            dm.dm.dmNup = 5;
            dm.frontUv.securityID.location = 3;
            dm.frontUv.securityID.textType = 2;
            dm.frontUv.securityID.invertText = 1;
            dm.frontK.areaCnt = 2;
            dm.frontK.Area1.left = 1.5f;
            // The three colour bytes are distinct, so a swapped channel fails the byte comparison
            // below.
            dm.frontK.nearBlackLevel = new RGBQUAD { rgbRed = 200, rgbGreen = 100, rgbBlue = 5 };
            dm.magData.einReadBack = dm.magData.overrideMag = true;

            ZMotifDevMode back = RoundTrip(dm);

            Assert.Equal(5, back.dm.dmNup);
            Assert.Equal(new[] { 3, 2, 1 }, new[] { back.frontUv.securityID.location, back.frontUv.securityID.textType, back.frontUv.securityID.invertText });
            Assert.Equal(2, back.frontK.areaCnt);
            Assert.Equal(1.5f, back.frontK.Area1.left);
            // The back K panel is never touched, so its area count must load as 0; front settings
            // must not spill onto the back side.
            Assert.Equal(0, back.backK.areaCnt);
            Assert.Equal(new byte[] { 200, 100, 5 }, new[] { back.frontK.nearBlackLevel.rgbRed, back.frontK.nearBlackLevel.rgbGreen, back.frontK.nearBlackLevel.rgbBlue });
            Assert.True(back.magData.einReadBack && back.magData.overrideMag);
        }

        /// <summary>
        /// The third case ORs four flags into one value, so colours must round-trip as flag
        /// combinations and not only as single named members.
        /// </summary>
        [Theory]
        [InlineData(Print_Type.PRINT_TYPE_YMCK_O)]
        [InlineData(Print_Type.PRINT_TYPE_GRAY)]
        [InlineData(Print_Type.PRINT_TYPE_YMCK | Print_Type.PRINT_TYPE_GRAY | Print_Type.PRINT_TYPE_OVERLAY | Print_Type.PRINT_TYPE_HELPER)]
        public void DevModeColorRoundTrips(Print_Type color)
        {
            ZMotifDevMode dm = NewDevMode();
            dm.frontColor = color;
            Assert.Equal(color, RoundTrip(dm).frontColor);
        }

        [Theory]
        [InlineData("monochrome", Print_Type.PRINT_TYPE_MONO_K)]
        [InlineData("YMCKH", Print_Type.PRINT_TYPE_YMCK_H)]
        public void DevModeColorTextReads(string text, Print_Type expected)
        {
            // The document holds only FrontColor. The parser's return value is ignored and only
            // frontColor is checked, so a partial document must still set that field.
            string xml = "<ZMotifPrinterSettings><FrontColor>" + text + "</FrontColor></ZMotifPrinterSettings>";
            ZMotifDevMode dm = new ZMotifDevMode();
            new DevModeParser().ParseDevmodeXML(ref xml, ref dm);
            Assert.Equal(expected, dm.frontColor);
        }

        [Theory]
        [InlineData(MagEncodingTypeEnum.ISO)]
        [InlineData(MagEncodingTypeEnum.AAMVA)]
        [InlineData(MagEncodingTypeEnum.JIS)]
        [InlineData(MagEncodingTypeEnum.Custom)]
        [InlineData(MagEncodingTypeEnum.Binary)]
        public void DevModeTrackTypeRoundTrips(MagEncodingTypeEnum type)
        {
            // Uses track 3; each listed encoding type must survive save and load unchanged.
            ZMotifDevMode dm = NewDevMode();
            dm.magData.trackAttributes3.TrackType = type;
            Assert.Equal(type, RoundTrip(dm).magData.trackAttributes3.TrackType);
        }

        [Fact]
        public void ConfigCardContactlessFlagRoundTripsAndLcdContrastIsWrittenOnce()
        {
            ZMConfiguration config = new ZMConfiguration();
            // Only the first custom card slot is filled, and contactlessEncode is the flag under
            // test.
            config.custom1 = new CustomCardInfo { type = 0, description = "custom", contactlessEncode = true };
            config.lcdContrast = MM(4);
            string xml = Compose(config, ConfigType.SC_card | ConfigType.SC_lcd_contrast);

            Assert.True(Parse(xml).custom1.contactlessEncode);
            // The pattern matches opening tags only, because closing tags start with "</". Exactly
            // one match means the contrast element is written once even though both flags are set.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(xml, "<lcd_contrast"));
        }

        // On a host whose culture writes a decimal comma, the printer's decimal points are still read and written.
        [Fact]
        public void DecimalsKeepTheirPointUnderACommaCulture()
        {
            // The current culture is saved first so the finally block can restore it; otherwise
            // later tests on this thread would run with decimal commas.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE formats 0.76 as 0,76, so any culture-dependent formatting or parsing in the
            // writer or parser fails the checks below.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // Reruns the media test so that its 1.5 speed is also read under the comma
                // culture.
                MediaParse();
                ZMConfiguration config = new ZMConfiguration();
                config.custom1 = new CustomCardInfo { type = 0, description = "custom", thickness = 0.76f };
                config.custom1.transferSpeed.inputSingle.val = 1.5f;
                string xml = Compose(config, ConfigType.SC_card);
                // The exact text shows the writer formats with a point, and that 0.76f prints as
                // 0.76.
                Assert.Contains("<thickness>0.76</thickness>", xml);
                Assert.Equal(1.5f, Parse(xml).custom1.transferSpeed.inputSingle.val);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("UcYMCK", RibbonName.RIBBON_NAME_UCYMCK)]
        [InlineData("Black Wax", RibbonName.RIBBON_NAME_BLACK_WAX)]
        [InlineData("Overlay", RibbonName.RIBBON_NAME_OVERLAY)]
        [InlineData("Hologram", RibbonName.RIBBON_NAME_HOLOGRAM)]
        [InlineData("WrKr", RibbonName.RIBBON_NAME_WRKR)]
        public void ConfigRibbonDescriptionReads(string description, RibbonName expected)
        {
            // Each ribbon description, in the casing shown, must map to the named RibbonName
            // member.
            Assert.Equal(expected, Parse("<configuration><media_info><ribbon><description>" + description
                + "</description></ribbon></media_info></configuration>").ribbon.ribbonName);
        }

        [Theory]
        [InlineData("wep", WirelessSecurityTypeEnum.WEP104)]
        [InlineData("wpa-psk", WirelessSecurityTypeEnum.WPA)]
        [InlineData("none", WirelessSecurityTypeEnum.Open)]
        public void WirelessSecurityTextReads(string text, WirelessSecurityTypeEnum expected)
        {
            // The lower-case security texts map to members: wep to WEP104, wpa-psk to WPA and none
            // to Open.
            Assert.Equal(expected, Parse("<configuration><wireless><security>" + text
                + "</security></wireless></configuration>").wireless.wirelessSecurity);
        }
    }
}
