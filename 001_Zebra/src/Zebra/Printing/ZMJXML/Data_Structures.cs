/*
 * Declares the value types and enums that carry printer settings, capabilities and configuration.
 * Two groups share the file. The structs with StructLayout attributes (DEVMODE, ZMotifDevMode and
 * the MagData, KPanel, MonoOptions, Uv, Inhibit, TrackAttributes, RGBQUAD, RECTF and SecurityIDs
 * blocks nested in it) fix a byte image for marshaling, so field order, widths and explicit
 * offsets are the contract. The rest (ZMCaps, ZMConfiguration and their parts) are managed holders
 * with strings, arrays or lists, filled and read field by field. Many enums give several names to
 * one number, so settings spelled in different schemes land on the same value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZMOTIFPRINTERLib;

namespace Zebra.Printing.ZMJXML
{
    /// <summary>
    /// Struct containing parameters driving the cleaning of each cleanable component
    /// of the ZXP 8 printer
    /// </summary>
    public struct CleaningThreshold
    {
        /// <summary>
        /// Each cleanable part gets its own MinMaxVal range; ZMConfiguration.cleaningThresholds
        /// holds one instance of this struct.
        /// </summary>
        public MinMaxVal xDirectionCardPath;
        public MinMaxVal yDirectionCardPath;
        public MinMaxVal transferRollers;
        public MinMaxVal laminatorXDirectionCardPath;
        public MinMaxVal laminatorHeatedRollers;
        public MinMaxVal preWarning;
        public bool printheadLapping;
        public MinMaxVal phLapping;
    };

    /// <summary>
    /// Seven independent float ranges, nested in MechanicalAdjustments.colorSpecSpeedAdj between
    /// the overall printSpeedAdjust and printSpeedAdjustHalfPanel ranges; kColor and kMono keep
    /// separate ranges.
    /// </summary>
    public struct ColorSpecificSpeedAdjust
    {
	    public MinMaxValFloat y;
        public MinMaxValFloat m;
        public MinMaxValFloat c;
        public MinMaxValFloat kColor;
        public MinMaxValFloat kMono;
        public MinMaxValFloat o;
        public MinMaxValFloat uv;
    };

    /// <summary>
    /// Sequential layout means the marshaled image follows declaration order, so reordering,
    /// removing or retyping a field shifts every later offset. No CharSet is given, so the two
    /// ByValTStr strings marshal as ANSI into fixed 32-byte inline buffers, and a longer string is
    /// cut so the last byte stays the terminator: a 40-character name keeps only its first 31
    /// characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DEVMODE         
    {            
        // printer driver         
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public Int16 dmSpecVersion;
        public Int16 dmDriverVersion;
        public Int16 dmSize;
        public Int16 dmDriverExtra;
        public Int32 dmFields;
        public Int16 dmOrientation;
        public Int16 dmPaperSize;
        public Int16 dmPaperLength;
        public Int16 dmPaperWidth;
        public Int16 dmScale;
        public Int16 dmCopies;
        public Int16 dmDefaultSource;
        public Int16 dmPrintQuality;
        public Int16 dmColor;
        public Int16 dmDuplex;
        public Int16 dmYResolution;
        public Int16 dmTTOption;
        public Int16 dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        /// <summary>
        /// Traced offsets: the name fills 0 to 31, four Int16 fields 32 to 39, dmFields 40 to 43,
        /// thirteen Int16 fields 44 to 69, dmFormName 70 to 101 and dmLogPixels 102 to 103. The
        /// next Int32 starts at 104, already a multiple of 4, so Pack = 8 adds no padding and the
        /// thirteen Int32 fields bring the total to 156 bytes.
        /// </summary>
        public Int16 dmLogPixels;
        public Int32 dmBitsPerPel;
        public Int32 dmPelsWidth;
        public Int32 dmPelsHeight;
        public Int32 dmNup;
        public Int32 dmDisplayFrequency;
        public Int32 dmICMMethod;
        public Int32 dmICMIntent;
        public Int32 dmMediaType;
        public Int32 dmDitherType;
        public Int32 dmReserved1;
        public Int32 dmReserved2;
        public Int32 dmPanningWidth;
        public Int32 dmPanningHeight;
    }

    /// <summary>
    /// None = 0, Single = 1, Double = 2; every other name is an alias with the same number. Parsing
    /// any of them gives the same value, but turning a value back into text may return any of its
    /// names, and a switch can list only one name per value.
    /// </summary>
    public enum PrinterSides
    {
        None,
        Single,
        Double,
        SingleSided = Single,
        DoubleSided = Double,
        Dual = Double,
        PRINTER_SINGLE_SIDED = Single,
        PRINTER_DUAL_SIDED = Double
    };

    public enum PrinterType
    {
        DirectToCard,
        MonoFlip
    };

    /// <summary>
    /// Values run 0 to 2, with the upper-case names as aliases; ZMConfiguration.controlValue holds
    /// it as this enum, and a default instance reads None.
    /// </summary>
    public enum ErrorControl
    {
        None = 0,
        Med = 1,
        High = 2,
        NO_ERROR_RECOVERY = None,
        STD_ERROR_RECOVERY = Med,
        FULL_ERROR_RECOVERY = High
    };

    /// <summary>
    /// Front = 1 and Back = 2 are distinct bits, and Both = 3 equals Front | Back, so (side &amp;
    /// PrintSide.Back) != 0 is true for both Back and Both. No member is 0, so a
    /// default-initialized field holds a value with no name here.
    /// </summary>
    public enum PrintSide
    {
        Front = 1,
        Back = 2,
        Both = 3,
        PRINT_FRONT = Front,
        PRINT_BACK = Back,
        PRINT_BOTH = Both,
        PRINT_SIDE_FRONT = Front,
        PRINT_SIDE_BACK = Back,
        PRINT_SIDE_BOTH = Both
    };

    /// <summary>
    /// Pack = 1 removes padding, so each field begins right after the previous one. bool fields use
    /// default struct marshaling as 4-byte BOOLs, enums marshal at their underlying size, and the
    /// ByValTStr strings (no CharSet given, so ANSI) become inline buffers of exactly SizeConst
    /// bytes that hold at most SizeConst - 1 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ZMotifDevMode
    {
        /// <summary>
        /// The embedded DEVMODE comes first, at offset 0, so every printer-specific field below
        /// starts after its marshaled bytes; any size change in DEVMODE moves all of them.
        /// </summary>
        public DEVMODE dm;

        // Print Settings
        public PrintSide printSide;
        public bool printFrontOnBackSide;
        public Print_Type frontColor;
        public Print_Type backColor;
        public RotationEnum frontRotation;
        public RotationEnum backRotation;
        public bool overrideStretchBltMode;
        public int stretchBltMode;
        public bool bestPrintQuality;
        public sbyte colorPreHeat;
        public byte cardType;
        public int thickness;
        public bool laminateOnly;
        public DestinationTypeEnum destination;
        public byte eraseCardImmediately;
        public byte errorControl;
        public byte smartSide;
        public bool contact;
        /// <summary>
        /// brightness through blue are signed bytes limited to -128..127; putting a larger int here
        /// needs an explicit cast, which wraps in an unchecked context, e.g. (sbyte)200 gives -56.
        /// </summary>
        public sbyte brightness;
        public sbyte contrast;
        public sbyte saturation;
        public sbyte gamma;
        public sbyte red;
        public sbyte green;
        public sbyte blue;
        public SharpnessLevelEnum sharpeningFilter;

        // magnetic stripe encoding
        public MagData magData;

        // K extraction options
        public KPanel frontK;
        /// <summary>
        /// frontK and backK each embed a full 1627-byte KPanel, so the K extraction section alone
        /// takes 3254 bytes of the marshaled image.
        /// </summary>
        public KPanel backK;

        // Mono
        public MonoOptions frontMono;
        public MonoOptions backMono;

        // UvOptions
        public Uv frontUv;
        /// <summary>
        /// Two 1650-byte Uv blocks, 3300 bytes in all, follow the mono options.
        /// </summary>
        public Uv backUv;

        // Inhibit
        public Inhibit frontInhibit;
        /// <summary>
        /// Each Inhibit is a single int-sized enum, so the two sides add 8 bytes.
        /// </summary>
        public Inhibit backInhibit;

        // Errors and Logging
        public bool logEnabled;
        public bool createEachDay;
        /// <summary>
        /// SizeConst = 4 leaves room for at most three ANSI characters before the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string separatorChar;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string logFormat;
        /// <summary>
        /// A 520-byte buffer holds at most 519 ANSI characters of the path; longer names are cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 520)]
        public string logFileName;

        // Encryption and Authentication
        public bool encryptionEnabled;
        public bool authenticationEnabled;
        public byte encryptionAlgorithm;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string encryptionKey1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string encryptionKey2;

        // printer name should be at end
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 520)]
        public string printerName;
    };

    /// <summary>
    /// Holds reference-type members (the string arrays and strings reached through nested types)
    /// and no layout attribute, so it is a managed container rather than a fixed byte block; a
    /// default instance has OcpLanguages null.
    /// </summary>
    public struct ZMCaps
    {
        public int ramTotal;
        public Int64 flashTotal;
        public int printerType;
        public string[] OcpLanguages;
        /// <summary>
        /// A default ZMCaps reports PrinterSides.None, because None is the zero member; lamType
        /// behaves the same way.
        /// </summary>
        public PrinterSides printerSide;
        public bool atm;
        public int magazineCapacity;

        // printable area
        public int logicalPageLength;
        public int logicalPageWidth;

        public int physicalPageLength;

        public int physicalPageWidth;

        public int resolution;

        public MagEncoderType magEncoderType;
        public StripeLocation magStripeLocation;
        public InternalEncoderInfo internalEncoder;
        public bool laminatorPresent;
        public PrinterSides lamType;
        public bool barcode;
        public bool WirelessAvailable;

    };

    /// <summary>
    /// The same shape is used by ZMCaps.internalEncoder and ZMConfiguration.internalEncoder, so a
    /// value read from one can be assigned straight to the other.
    /// </summary>
    public struct InternalEncoderInfo
    {
        public int commsChannel;
        public bool contactEncode;
        public int contactlessEncoder;
        public bool contactStation;
    };

    /// <summary>
    /// Front is 0, so an unset location reads as Front; the eMagStripe names are aliases of the
    /// same two numbers.
    /// </summary>
    public enum StripeLocation { Front, Back, eMagStripeFront = Front, eMagStripeBack = Back };
    /// <summary>
    /// Members take 0 to 5 in order, so a default value is None.
    /// </summary>
    public enum MagEncoderType
    {
        None,
        ISO,
        AAMVA,
        JIS,
        Binary,
        Custom
    }

    public struct ZMCleaningLogCounts
    {
        public int cardsSinceLastCleaningInFeeder;
        public int cardsSinceLastCleaningInATM;
        public int cardsSinceLastCleaningInTransferRoller;
        public int cardsSinceLastCleaningInLaminatorCardPath;
        public int cardsSinceLastCleaningInLaminatorOven;
        public int cardsSinceLastCleaningInLaminatorRollers;
    }

    /// <summary>
    /// mfgPowerAdjustments and userPowerAdjustments share the PowerAdjustments type, so both hold
    /// the same thirteen MinMaxVal ranges and can be compared field by field.
    /// </summary>
    public struct ImagingParams
    {
        public MinMaxVal printHeadResistance;
        public PowerAdjustments mfgPowerAdjustments;
        public PowerAdjustments userPowerAdjustments;
    };

    public struct PowerAdjustments
    {
        public MinMaxVal yellow;
        public MinMaxVal magenta;
        public MinMaxVal cyan;
        public MinMaxVal kResinFront;
        public MinMaxVal kResinBack;
        public MinMaxVal kDye;
        public MinMaxVal overlay;
        public MinMaxVal uvFront;
        public MinMaxVal uvBack;
        public MinMaxVal inhibit;
        public MinMaxVal helper;
        public MinMaxVal unicroma;
        public MinMaxVal whiteMonoResin;
    };

    /// <summary>
    /// Thirteen integer ranges come first, then float ranges; colorSpecSpeedAdj nests the seven
    /// per-color ranges between the overall and half-panel speed adjustments.
    /// </summary>
    public struct MechanicalAdjustments
    {
        public MinMaxVal filmPrintXOffset;
        public MinMaxVal filmPrintYOffset;
        public MinMaxVal filmTransferStartOffset;
        public MinMaxVal cardCenterXOffset;
        public MinMaxVal cardMagXOffset;
        public MinMaxVal smartCardXOffset;
        public MinMaxVal cardCenterYOffset;
        public MinMaxVal flipperSensorOffset;
        public MinMaxVal transferStartYOffset;
        public MinMaxVal transferEndYOffset;
        public MinMaxVal transferRollYOffset;
        public MinMaxVal filmEndRollTransferOffset;
        public MinMaxVal filmExtraTransferTakeupMove;
        public MinMaxValFloat printSpeedAdjust;
        public MinMaxValFloat magEncodeSpeedAdjust;
        public ColorSpecificSpeedAdjust colorSpecSpeedAdj;
        public MinMaxValFloat printSpeedAdjustHalfPanel;

    };

    /// <summary>
    /// Holds channels as full ints, unlike the byte-sized RGBQUAD, so values outside 0..255 are
    /// representable and nothing here clamps them.
    /// </summary>
    public struct RGBINT
    {
        // triColor settings
        public int rgbRed;
        public int rgbGreen;
        public int rgbBlue;
    };

    /// <summary>
    /// Values run 0 to 29 without gaps, and RIBBON_NAME_UNKNOWN (22) sits in the middle, so a test
    /// such as value &gt; RIBBON_NAME_UNKNOWN does not single out unknown ribbons. These numbers
    /// differ from MediaType's, which start at 256, so converting between the two needs a mapping,
    /// not a cast.
    /// </summary>
    public enum RibbonName
    {
        RIBBON_NAME_YMC = 0,
        RIBBON_NAME_YMCK = 1,
        RIBBON_NAME_YMCKK = 2,
        RIBBON_NAME_YMCUVK = 3,
        RIBBON_NAME_YMCKH = 4,
        RIBBON_NAME_YMCKI = 5,
        RIBBON_NAME_YMCKKI = 6,
        RIBBON_NAME_YMCUVKH = 7,
        RIBBON_NAME_BLACK = 8,
        RIBBON_NAME_YMCKO = 9,          // YMCKO Standard
        RIBBON_NAME_YMCKO12 = 10,       // YMCKO 12in
        RIBBON_NAME_YMCKO13 = 11,       // YMCKO 13in
        RIBBON_NAME_YMCKO14 = 12,       // YMCKO 14in
        RIBBON_NAME_YMCKO18 = 13,       // YMCKO 18in
        RIBBON_NAME_YMCKOK = 14,        // YMCKO Kfull
        RIBBON_NAME_KDO = 15,
        RIBBON_NAME_KRO = 16,
        RIBBON_NAME_WHITE = 17,
        RIBBON_NAME_RED = 18,
        RIBBON_NAME_BLUE = 19,
        RIBBON_NAME_GOLD = 20,
        RIBBON_NAME_SILVER = 21,
        RIBBON_NAME_UNKNOWN = 22,
        RIBBON_NAME_SCRATCH_OFF = 23,
        RIBBON_NAME_WRKR = 24,
        RIBBON_NAME_UCYMCK = 25,
        RIBBON_NAME_BLACK_WAX = 26,
        RIBBON_NAME_OVERLAY = 27,
        RIBBON_NAME_HALF_YMCKO = 28,
        RIBBON_NAME_HOLOGRAM = 29
    }
    /// <summary>
    /// ZMConfiguration uses this one shape for both ribbon and film. A default instance has
    /// ribbonName RIBBON_NAME_YMC, because that member is 0, and oemCountry null.
    /// </summary>
    public struct RibbonInfo
    {
        public int ribbonType;
        public RibbonName ribbonName;
        public string oemCountry;
        public int initialSize;
        public int panelsRemaining;
    };

    /// <summary>
    /// Eight float ranges; ZMConfiguration.takeupMotor holds one instance.
    /// </summary>
    public struct RibbonMotorParams
    {
        public MinMaxValFloat s0;
        public MinMaxValFloat k0;
        public MinMaxValFloat kb;
        public MinMaxValFloat ka;
        public MinMaxValFloat m0;
        public MinMaxValFloat mb;
        public MinMaxValFloat ma;
        public MinMaxValFloat vtoI;
    };

    public struct LaminateCommon
    {
        public MinMaxVal patchLengthAdj;
        public MinMaxVal coarseXOffset;
        public MinMaxVal speedAdjust;
        public MinMaxVal passthruSpeedAdj;
    };

    /// <summary>
    /// full is 0, so an unset width reads as full.
    /// </summary>
    public enum LaminateWidth
    {
        full = 0,
        mag = 1,
        signature = 2,
    };

    /// <summary>
    /// noreg is 0, so an unset registration reads as noreg.
    /// </summary>
    public enum LaminateRegistration
    {
        noreg = 0,
        hologram = 1,
        contact = 2,
    };

    public struct LaminateControl
    {
        public MinMaxVal xAdjFineOffset;
        public MinMaxVal tempAdjust;
    };

    public struct LaminateInstalled
    {
        public int type;
        public string description;
        public int thickness;
        public LaminateWidth width;
        public LaminateRegistration registration;
        public string oemCountry;
        public int initialSize;
        public int panelsRemaining;
    };

    /// <summary>
    /// LaminationInfo carries one of these for the top and one for the bottom, each with its own
    /// present flag, which defaults to false; the installed and control data sit beside it whatever
    /// its value.
    /// </summary>
    public struct Laminate
    {
        public LaminateInstalled laminateInstalled;
        public LaminateControl laminateControl;
        public bool present;
    };

    public struct LaminationInfo
    {
        public LaminateCommon common;
        public Laminate topLaminate;
        public Laminate botLaminate;
    };

    public struct LaminationAdjustmentsNew
    {
        public MinMaxVal topTempAdjust;
        public MinMaxVal bottomTempAdjust;
        public MinMaxValFloat speedAdjust;
    };

    /// <summary>
    /// Pack = 1 with ANSI strings: each bool marshals as a 4-byte BOOL, magStripeExtraction1 as a
    /// 5-byte inline buffer holding at most four characters, and the three TrackAttributes blocks
    /// follow in declaration order. Any size change here moves every later field of ZMotifDevMode
    /// too.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct MagData
    {
        public bool magEncodeEnabled;
        public MagEncodingTypeEnum magEncodeType;
        public MagCoercivityEnum magEncodeCoercivity;
        public TrackAttributes trackAttributes1;
        public TrackAttributes trackAttributes2;
        public TrackAttributes trackAttributes3;
        public bool magEncodeOnly;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string magStripeExtraction1;
        public bool einReadBack;
        public bool overrideMag;
        public bool MagVerifyRequired;
        public bool magReadEnabled;
        public bool einRequired;

        public bool magStripeLocation;
    };

    /// <summary>
    /// Four bytes with no padding; as KPanel.nearBlackLevel it fills bytes 16 to 19, which is why
    /// mode sits at 20.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RGBQUAD
    {
        public byte rgbRed;
        public byte rgbGreen;
        public byte rgbBlue;
        public byte rgbReserved;
    };

    /// <summary>
    /// The first six members are listed out of numeric order but take the distinct values 0 to 5;
    /// only the numbers reach the marshaled MonoOptions.monoOption field.
    /// </summary>
    public enum MonoConvTypeEnum
    {
        MonoConvType_Diffusion = 0,
        MonoConvType_Halftone88 = 2,
        MonoConvType_Barcode = 4,
        MonoConvType_Text = 3,
        MonoConvType_Halftone66 = 1,
        MonoConvType_Grayscale = 5,
        // Names of the communication layer and the toolbox; those without a counterpart above
        // take values of their own.
        LocalDiffusion = MonoConvType_Diffusion,
        OrderedDitheringFine = 6,
        Local = 7,
        LAD = 8,
        MONO_OPT_SIMPLE = 9,
        MONO_OPT_SMOOTH = 10
    };


    /// <summary>
    /// Four floats make 16 bytes, the step between successive Area offsets in both KPanel and Uv.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct RECTF
    {
        public float left;
        public float top;
        public float right;
        public float bottom;
    };

    /// <summary>
    /// Explicit offsets pin each field's byte position and Size = 1627 fixes the total, so
    /// areasUnit at 1626 is the last byte. From mode on, fields are unaligned: areaCnt is an int at
    /// 22 and Area0 begins at 26. Area0 to Area5 and Area are seven RECTFs 16 bytes apart (26, 42,
    /// ... 122), the last ending at byte 137, and no field is declared between 138 and 1625.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 1627)]
    public struct KPanel
    {
        [FieldOffset(0)]
        public int disableExtraction;
        [FieldOffset(4)]
        public int monoExtraction;
        [FieldOffset(8)]
        public int Destruction;
        [FieldOffset(12)]
        public int colorExtraction;
        [FieldOffset(16)]
        public RGBQUAD nearBlackLevel;
        [FieldOffset(20)]
        public byte mode;
        [FieldOffset(21)]
        public byte orientation;
        [FieldOffset(22)]
        public int areaCnt;
        [FieldOffset(26)]
        public RECTF Area0;
        [FieldOffset(42)]
        public RECTF Area1;
        [FieldOffset(58)]
        public RECTF Area2;
        [FieldOffset(74)]
        public RECTF Area3;
        [FieldOffset(90)]
        public RECTF Area4;
        [FieldOffset(106)]
        public RECTF Area5;
        [FieldOffset(122)]
        public RECTF Area;
        [FieldOffset(1626)]
        public byte areasUnit;
    };

    /// <summary>
    /// Pack = 1 puts the one-byte fields and the int-sized monoOption back to back: kPreHeat is
    /// byte 0, monoOption bytes 1 to 4, threshold byte 5, then brightness, contrast and kMode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct MonoOptions
    {
        public SByte kPreHeat;
        public MonoConvTypeEnum monoOption;
        public byte threshold;
        public sbyte brightness;
        public SByte contrast;
        public KPanelOptimizationEnum kMode;
    };

    /// <summary>
    /// Base members are single bits (1, 2, 4, 8, 16, 32, 64, 128) plus precombined ones: MONOUV = 5
    /// (MONO_K | UV), GRAYUV = 20 (GRAY | UV) and MONO_NOPANEL = 33 (NOPANEL | MONO_K). Composite
    /// names are ORs, e.g. PRINT_TYPE_YMCK_O = 1 | 2 | 8 = 11 and PRINT_TYPE_YMC_UV_K = 3 | 4 = 7.
    /// Testing for one panel therefore needs a mask, as in (t &amp; PRINT_TYPE_OVERLAY) != 0,
    /// rather than an equality check.
    /// </summary>
    public enum Print_Type
    {
        PRINT_TYPE_MONO_K = 1,
        PRINT_TYPE_COLOR = 2,
        PRINT_TYPE_UV = 4,
        PRINT_TYPE_MONOUV = 5,
        PRINT_TYPE_OVERLAY = 8,
        PRINT_TYPE_GRAY = 16,
        PRINT_TYPE_GRAYUV = 20,
        PRINT_TYPE_NOPANEL = 32,
        PRINT_TYPE_HELPER = 128,
        PRINT_TYPE_MONO_NOPANEL = 33,
        PRINT_TYPE_INHIBIT = 64,
        PRINT_TYPE_NONE = 0,
        PRINT_TYPE_K = PRINT_TYPE_MONO_K,
        PRINT_TYPE_YMC = PRINT_TYPE_COLOR,
        PRINT_TYPE_YMCK = PRINT_TYPE_COLOR | PRINT_TYPE_MONO_K,
        PRINT_TYPE_UV_K = PRINT_TYPE_MONOUV,
        PRINT_TYPE_YMC_UV = PRINT_TYPE_COLOR | PRINT_TYPE_UV,
        PRINT_TYPE_YMC_UV_K = PRINT_TYPE_YMCK | PRINT_TYPE_UV,
        PRINT_TYPE_K_O = PRINT_TYPE_MONO_K | PRINT_TYPE_OVERLAY,
        PRINT_TYPE_YMC_O = PRINT_TYPE_COLOR | PRINT_TYPE_OVERLAY,
        PRINT_TYPE_YMCK_O = PRINT_TYPE_YMCK | PRINT_TYPE_OVERLAY,
        PRINT_TYPE_YMC_H = PRINT_TYPE_COLOR | PRINT_TYPE_HELPER,
        PRINT_TYPE_YMCK_H = PRINT_TYPE_YMCK | PRINT_TYPE_HELPER,
        PRINT_TYPE_K_INHIBIT = PRINT_TYPE_MONO_K | PRINT_TYPE_INHIBIT,
        PRINT_TYPE_YMC_INHIBIT = PRINT_TYPE_COLOR | PRINT_TYPE_INHIBIT,
        PRINT_TYPE_YMCK_INHIBIT = PRINT_TYPE_YMCK | PRINT_TYPE_INHIBIT,
        PRINT_TYPE_BLANK = PRINT_TYPE_NOPANEL,
        PRINT_TYPE_BLANK_K = PRINT_TYPE_MONO_NOPANEL,
    };

    /// <summary>
    /// With CharSet.Ansi the two char fields marshal as one byte each, not as two-byte UTF-16
    /// units, and the fields otherwise follow each other with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct TrackAttributes
    {
        public Int32 trackNum;
        public MagEncodingTypeEnum TrackType;
        public MagDataFormatEnum trackDataFormat;
        public byte charSize;
        public char sentinelStart; // char
        public char sentinelEnd; // char
        public byte sentinelFormat;
        public int trackDensity;
        public int parity;
    };

    /// <summary>
    /// Wraps one InhibitType, an int enum, so each instance marshals as 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct Inhibit
    {
        public InhibitType type;
    };



    /// <summary>
    /// The DMMEDIA members are consecutive from 256 to 283, and the DMMEDIATYPE names are aliases
    /// of those same numbers, adding no new values. DMMEDIATYPE_END is 276, so a loop bounded by it
    /// stops before DMMEDIA_SCRATCH_OFF (277) and the members after it.
    /// </summary>
    public enum MediaType
    {
        DMMEDIA_YMC = 256, 
        DMMEDIA_YMCK = 257,
        DMMEDIA_YMCKO = 258,
        DMMEDIA_YMCKK = 259,
        DMMEDIA_YMCKOK = 260,
        DMMEDIA_YMCUVK = 261,
        DMMEDIA_YMCKI = 262,
        DMMEDIA_YMCKKI = 263,
        DMMEDIA_YMCKH = 264, 
        DMMEDIA_K = 265,
        DMMEDIA_KDO = 266,
        DMMEDIA_KRO = 267,
        DMMEDIA_MONOBLACK= 268, 
        DMMEDIA_MONOWHITE = 269,
        DMMEDIA_MONORED = 270,
        DMMEDIA_MONOGREEN = 271,
        DMMEDIA_MONOBLUE = 272,
        DMMEDIA_MONOGOLD = 273,
        DMMEDIA_MONOSILVER = 274,
        DMMEDIA_MONOGRAY = 275,
        DMMEDIA_MONOCHROME = 276,
        DMMEDIA_SCRATCH_OFF = 277, 
        DMMEDIA_WRKR = 278,
        DMMEDIA_UCYMCK = 279,
        DMMEDIA_BLACK_WAX = 280,
        DMMEDIA_OVERLAY = 281,
        DMMEDIA_HALF_YMCKO = 282,
        DMMEDIA_HOLOGRAM = 283,
        // The toolbox's names, matched by the ribbon name it shows for each.
        DMMEDIATYPE_COLOR_YMCK = DMMEDIA_YMC,
        DMMEDIATYPE_COLOR_YMC = DMMEDIA_YMCK,
        DMMEDIATYPE_COLOR_YMCKO = DMMEDIA_YMCKO,
        DMMEDIATYPE_COLOR_YMCI = DMMEDIA_YMCKK,
        DMMEDIATYPE_COLOR_YMCKOK = DMMEDIA_YMCKOK,
        DMMEDIATYPE_COLOR_YMCUV_K = DMMEDIA_YMCUVK,
        DMMEDIATYPE_COLOR_YMCI_K = DMMEDIA_YMCKI,
        DMMEDIATYPE_COLOR_YMCKI_K_KI = DMMEDIA_YMCKKI,
        DMMEDIATYPE_COLOR_YMCKH = DMMEDIA_YMCKH,
        DMMEDIATYPE_MONO_K = DMMEDIA_K,
        DMMEDIATYPE_MONO_BLACK = DMMEDIA_MONOBLACK,
        DMMEDIATYPE_MONO_WHITE = DMMEDIA_MONOWHITE,
        DMMEDIATYPE_MONO_RED = DMMEDIA_MONORED,
        DMMEDIATYPE_MONO_GREEN = DMMEDIA_MONOGREEN,
        DMMEDIATYPE_MONO_BLUE = DMMEDIA_MONOBLUE,
        DMMEDIATYPE_MONO_GOLD = DMMEDIA_MONOGOLD,
        DMMEDIATYPE_MONO_SILVER = DMMEDIA_MONOSILVER,
        DMMEDIATYPE_MONO_GREY = DMMEDIA_MONOGRAY,
        DMMEDIATYPE_END = DMMEDIA_MONOCHROME
    }

    /// <summary>
    /// Nests the four TransferTempInfo ranges as temp, followed by eight more ranges in top and
    /// bottom pairs.
    /// </summary>
    public struct ImageTransferTempInfo
    {
        public TransferTempInfo temp;
        public MinMaxVal topSingleOffset;
        public MinMaxVal bottomSingleOffset;
        public MinMaxVal topDoubleOffset;
        public MinMaxVal bottomDoubleOffset;
        public MinMaxVal topTempCal;
        public MinMaxVal bottomTempCal;
        public MinMaxVal topTempTilt;
        public MinMaxVal bottomTempTilt;
    };

    public struct TransferTempInfo
    {
        public MinMaxVal topSingle;
        public MinMaxVal bottomSingle;
        public MinMaxVal topDouble;
        public MinMaxVal bottomDouble;
    };

    /// <summary>
    /// Float ranges for single and double, each split into input and output.
    /// </summary>
    public struct TransferSpeedInfo
    {
        public MinMaxValFloat inputSingle;
        public MinMaxValFloat outputSingle;
        public MinMaxValFloat inputDouble;
        public MinMaxValFloat outputDouble;
    };

    /// <summary>
    /// side defaults to PrinterSides.None, because None is the zero member.
    /// </summary>
    public struct ImageTransferInfo
    {
        public PrinterSides side;
        public ImageTransferTempInfo transferTemp;
        public TransferSpeedInfo transferSpeed;
    };

    /// <summary>
    /// ZMConfiguration.ocpLanguage holds one of these, whereas ZMCaps.OcpLanguages is a plain
    /// string array, so moving data between the two needs a conversion.
    /// </summary>
    public struct OCPLanguage
    {
        public int type;
        public string name;
    }

    /// <summary>
    /// Both names are strings and default to null; ZMConfiguration holds two instances, lut1 and
    /// lut2.
    /// </summary>
    public struct LUT
    {
        public string defaultName;
        public string currentName;
    }

    /// <summary>
    /// Values 1, 2 and 4 are separate bits, and every alias maps onto one of them, so the enum has
    /// exactly three distinct values; Uv.uvOptions stores it as a 4-byte int at offset 1620.
    /// </summary>
    public enum UvOption
    {
	    UV_MONO = 1,
        UV_GRAYSCALE = 2,
        UV_HALFTONE = 4,
        uvDither = UV_MONO,
        uvGrayscale = UV_GRAYSCALE,
        uvHalftone = UV_HALFTONE,
        UV_Glossy_Finish_Color_Dither_Threshold = UV_MONO,
        UV_Glossy_Finish_Grayscale = UV_GRAYSCALE,
        UV_Glossy_Finish_Mono_Simple = UV_HALFTONE
    };

    /// <summary>
    /// Values run 0 to 2 under three naming schemes; Uv.type sits at offset 0, and a zeroed block
    /// reads as UV_TYPE_NONE.
    /// </summary>
    public enum UvType
    {
        UV_TYPE_NONE = 0,
        UV_TYPE_BITMAP = 1,
        UV_TYPE_IMAGE_EXTRACTION = 2,
        uvNone = UV_TYPE_NONE,
        uvBitmapBased = UV_TYPE_BITMAP,
        uvImageAreaExtraction = UV_TYPE_IMAGE_EXTRACTION,
        UV_NONE = UV_TYPE_NONE,
        UV_OPAQUE = UV_TYPE_BITMAP,
        UV_TRANSLUCENT = UV_TYPE_IMAGE_EXTRACTION
    };

    /// <summary>
    /// Explicit offsets with Size = 1650: type and areaCnt fill bytes 0 to 7, seven RECTFs run from
    /// 8 to 119 in 16-byte steps, and the int settings resume at 1608 in 4-byte steps up to extract
    /// at 1628. From areasUnit (1632) on, fields are unaligned: securityIdEnabled is an int at
    /// 1633, subType a byte at 1637, and the 12-byte SecurityIDs at 1638 ends exactly at 1650.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 1650)]
    public struct Uv
    {
        [FieldOffset(0)]
        public UvType type;
        [FieldOffset(4)]
        public int areaCnt;
        [FieldOffset(8)]
        public RECTF Area0;
        [FieldOffset(24)]
        public RECTF Area1;
        [FieldOffset(40)]
        public RECTF Area2;
        [FieldOffset(56)]
        public RECTF Area3;
        [FieldOffset(72)]
        public RECTF Area4;
        [FieldOffset(88)]
        public RECTF Area5;
        [FieldOffset(104)]
        public RECTF Area;
        [FieldOffset(1608)]
        public int rotationEnabled;    
        [FieldOffset(1612)]
        public int doublePass;
        [FieldOffset(1616)]
        public int orientation;        
        [FieldOffset(1620)]
        public UvOption uvOptions;
        [FieldOffset(1624)]
        public int invert;
        [FieldOffset(1628)]
        public int extract;
        [FieldOffset(1632)]
        public byte areasUnit;
        [FieldOffset(1633)]
        public int securityIdEnabled;
        [FieldOffset(1637)]
        public byte subType;
        [FieldOffset(1638)]
        public SecurityIDs securityID;     
    };

    /// <summary>
    /// Holds a List reference, so a default instance has cards null, and copying the struct copies
    /// only the reference; both copies then read and add to the same list.
    /// </summary>
    public struct ZMMediaInfo
    {
        public List<CustomCardInfo> cards;
    };

    /// <summary>
    /// USBSpeedHigh is 0, so an unset speed reads as high.
    /// </summary>
    public enum USBSpeed
    {
        USBSpeedHigh, USBSpeedFull
    }

    /// <summary>
    /// The first four members take 0 to 3 implicitly; the aliases reuse those numbers, and only the
    /// two explicit members at the end add 4 and 5. Inhibit.type carries the value as an int.
    /// </summary>
    public enum InhibitType
    {
	    IB_TYPE_NONE,
	    IB_TYPE_MAGSTRIPE,
	    IB_TYPE_SMARTCARD,
	    IB_TYPE_FILE_BASED,
        InhibitNone_BuildInObject = IB_TYPE_NONE,
        InhibitStripe_BuildInObject = IB_TYPE_MAGSTRIPE,
        InhibitSmartcard_BuildInObject = IB_TYPE_SMARTCARD,
        InhibitNone_FileObject = IB_TYPE_FILE_BASED,
        INHIBIT_NONE = IB_TYPE_NONE,
        INHIBIT_PATTERN = IB_TYPE_FILE_BASED,
        // Inhibit kinds of the communication layer that the settings file has no name for.
        INHIBIT_CLEAR_UV_TEXT = 4,
        INHIBIT_MATCH_PATTERN_UV_TEXT = 5
    }

    /// <summary>
    /// Three ints at 0, 4 and 8 make 12 bytes, exactly the space left at the end of Uv after offset
    /// 1638.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct SecurityIDs
    {
        [FieldOffset(0)]
        public int location;
        [FieldOffset(4)]
        public int textType;
        [FieldOffset(8)]
        public int invertText;
    }

    /// <summary>
    /// A managed aggregate with strings and nested holders and no layout attribute. A default
    /// instance has every string null and every enum at its zero member, e.g. controlValue None and
    /// usbSpeed USBSpeedHigh. One RibbonInfo shape serves ribbon and film, CustomCardInfo serves
    /// custom1 and custom2, and LUT serves lut1 and lut2.
    /// </summary>
    public struct ZMConfiguration
    {
        public string macAddress;
        public WiredParams network;
        public WirelessParams wireless;
        public USBTimeout      usbTimeout;
        public OCPLanguage     ocpLanguage;
        public USBSpeed        usbSpeed;
        public ErrorControl    controlValue;
        public Int32           numCardsPrinted;
        public Int32           numLinesPrinted;
        public Int32           standbyTimeout;
        public ImagingParams   imagingParam;
        public RGBINT          triColorSettings;
        public RibbonMotorParams takeupMotor;
        public MinMaxVal       ribbonSensorOffset;
        public Int32           bemfPotentioMeter;
        public MechanicalAdjustments mechAdjustments;
        public RibbonInfo      ribbon;
        public RibbonInfo      film;
        public LaminationInfo  lamination;
        public CustomCardInfo  custom1;
        public CustomCardInfo  custom2;
        public ImageTransferInfo imageTransfer;
        public MinMaxVal lcdContrast;
        public CleaningThreshold cleaningThresholds; 
        public InternalEncoderInfo internalEncoder;
        public bool            ContactStation;
        public LUT             lut1;
        public LUT             lut2;
        public MinMaxVal       track1Sentinel;
        public MinMaxVal       track2Sentinel;
        public MinMaxVal       track3Sentinel;
    };

    /// <summary>
    /// Addresses are kept as plain strings; nothing here parses or checks their format.
    /// </summary>
    public struct WiredParams
    {
        public bool   snmpEnabled;
        public bool   dhcpEnabled;
        public string ipv4Address;
        public string ipv6Address;
        public string netMask;
        public string gateway;
        public string mac;
    };
    public struct USBTimeout
    {
        public MinMaxVal read;
        public MinMaxVal write;
    };
    /// <summary>
    /// nAccessPoint is stored beside the pAP array rather than derived from it, so code that fills
    /// one must set the other; a default instance has pAP null and a count of 0.
    /// </summary>
    public struct WirelessAccessPoint
    {
        public WAccessPoint[] pAP;
        public int nAccessPoint;
    } 
}    
