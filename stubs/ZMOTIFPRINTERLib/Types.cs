// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the enums 002 and 004 use besides those of Enums.cs.
namespace ZMOTIFPRINTERLib
{
    public enum BoolTypeEnum { No = 0, Yes = 1 }

    public enum CalibrationTableEnum { LUT1Installed = 1, LUT2Installed = 2 }

    public enum CapabilitiesReportTypeEnum { General = 0, Media = 1 }

    public enum ConnectionTypeEnum { All = 0, USB = 1, Ethernet = 2 }

    // Bit mask of tracks; OCPOnly reads the tracks the printer is set up for (all three).
    public enum DataSourceEnum { OCPOnly = 0 }

    public enum EncryptionTypeEnum { NoEncryption = 0, AES = 1 }

    public enum FeederSourceEnum { ManualFeed = 0, Feeder = 1, InPrinter = 2 }

    public enum GraphicTypeEnum { NA = 0, BMP = 1 }

    public enum LogTypeEnum { CleanEvents = 0, Errors = 1, Events = 2, Service = 3 }

    public enum MagTrackNumberEnum { MagTrack1 = 1, MagTrack2 = 2, MagTrack3 = 3 }

    public enum MemorySourceEnum { MemFlash = 0, MemRAM = 1 }

    public enum OrientationEnum { Portrait = 0, Landscape = 1 }

    public enum PanelCountEnum { OnePanel = 1 }

    public enum PanelDirectionEnum { AdvancePanel = 0 }

    public enum PrintOptimizationModeEnum { Fastest_Print_Speed = 0, Best_Quality = 1 }

    public enum PrintTypeEnum { Color = 0, MonoK = 1, MonoUV = 2, GrayUV = 3, Inhibit = 4, Helper = 5 }

    public enum SideEnum { Front = 0, Back = 1 }

    public enum SmartCardTypeEnum { Contact = 0, MIFARE = 1 }

    public class KMotifPrinterSettings
    {
        public enum MediaTypesEnum { CR80_MINUS_760 = 1, SHEET = 2 }

        public enum PanelOptions { Monochrome = 1 }
    }
}
