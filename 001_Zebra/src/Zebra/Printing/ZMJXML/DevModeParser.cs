/*
 * Converts a ZMotifDevMode settings struct to and from an XML document rooted at
 * ZMotifPrinterSettings. SaveDevmodeXML writes one element per setting to a file, turning enums,
 * bit masks and flags into words through the private ...ToString helpers. ParseDevmodeXML loads
 * XML text and reads each element back by absolute path through the matching StringTo... helpers,
 * handing the MagData, Uv, Inhibit and KPanel subtrees to their own parse methods. The class keeps
 * no instance state, so the two directions can be called in any order. Elements missing from the
 * input leave the caller's struct fields as they were, and unrecognised text falls to each
 * helper's default.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace Zebra.Printing.ZMJXML
{
    /// <summary>
    /// Handles all XML serialization and deserialization code, it is the core of the devmode parser DLL.
    /// </summary>
    public class DevModeParser
    {
        #region Constants

        // These do not correspond to what is stored in the devmode file.  Only to what is sent to the printer in the big devmode struct.
        // For example, any options sent to us in the place of count, are DMMEDIA_MONOCHROME.
        // The devmode files stores the opcodes we use, internally, DMMEDIA_K,DMMEDIA_YMC, etc.
        public const byte PRINT_TYPE_MONO_K = 1;
        /// <summary>
        /// The PRINT_TYPE values are bits OR-ed into one side's colour word by StringToColor: K is
        /// 1 and YMC is 2, so a YMCK side holds 3, which ColorToString writes back as "YMCK".
        /// </summary>
        public const byte PRINT_TYPE_COLOR = 2;
        /// <summary>
        /// UV is bit 4; StringToColor sets it for any text containing "uv", so "ymcuvk" gives 2, 1
        /// and 4, which is 7.
        /// </summary>
        public const byte PRINT_TYPE_UV = 4;
        /// <summary>
        /// Combined value: UV 4 plus mono K 1 gives 5.
        /// </summary>
        public const byte PRINT_TYPE_MONOUV = 5;
        /// <summary>
        /// Overlay is bit 8, set by StringToColor for any "o" left in the text once "monochrome"
        /// has been taken out.
        /// </summary>
        public const byte PRINT_TYPE_OVERLAY = 8;
        /// <summary>
        /// Gray is bit 16, the same bit that K_EXTRACT_COLOR_BITMAP uses further down.
        /// </summary>
        public const byte PRINT_TYPE_GRAY = 16;
        /// <summary>
        /// Combined value: gray 16 plus UV 4 gives 20.
        /// </summary>
        public const byte PRINT_TYPE_GRAYUV = 20;
        /// <summary>
        /// Bit 32 has the same value as K_EXTRACT_EXCLUSION.
        /// </summary>
        public const byte PRINT_TYPE_NOPANEL = 32;
        /// <summary>
        /// Bit 64 has the same value as K_EXTRACT_INCLUSION, which StringToColor sets for any "i"
        /// in the colour text.
        /// </summary>
        public const byte PRINT_TYPE_INHIBIT = 64;
        /// <summary>
        /// Bit 128 has the same value as K_EXTRACT_NEAR_BLACK, which StringToColor sets for any "h"
        /// in the colour text.
        /// </summary>
        public const byte PRINT_TYPE_HELPER = 128;
        public const byte PRINT_TYPE_MONO_NOPANEL = 33; // 32(Non K Panel) + 1(MONO Panel)

        /// <summary>
        /// Area unit codes for the UV and K panel rectangles. StringToUnit returns 1 for any text
        /// other than "mm", and UnitToString writes "inches" for any code other than 2, so both
        /// directions fall back to inches.
        /// </summary>
        public const byte UNIT_INCHES = 1;
        public const byte UNIT_MM = 2;


        /// <summary>
        /// UV extraction subtypes: 3 covers the whole card and is the fallback on both read and
        /// write, while 1 and 2 limit UV to the undefined or the defined areas.
        /// </summary>
        public const byte UV_SUBTYPE_FULL = 3;
        public const byte UV_SUBTYPE_SELECTED_AREA_BLANK = 1;
        public const byte UV_SUBTYPE_SELECTED_AREA_UV = 2;
        /// <summary>
        /// Autoprint text kinds stored in securityID.textType; StringToUvTextType returns 1, serial
        /// number, for any text it does not recognise.
        /// </summary>
        public const byte UV_AUTOPRINT_TEXT_MACADDRESS = 0;// Used to Print MAC Address Text
        public const byte UV_AUTOPRINT_TEXT_SERIALNUMBER = 1;// Used to Print Serial Number Text
        public const byte UV_AUTOPRINT_TEXT_CUSTOMTEXT = 2;

        /// <summary>
        /// K panel modes as the byte values 0 to 3 produced by StringToKMode and written back by
        /// KModeToString; 0, mixed, is the fallback in both directions.
        /// </summary>
        public const byte K_MODE_MIXED = 0;
        public const byte K_MODE_TEXT = 1;
        public const byte K_MODE_BARCODE = 2;
        public const byte K_MODE_PICTURE = 3;


        //For MonoExtraction
        public const int K_EXTRACT_GRAPHICS = 0x001;//Graphics in K-panel if any
        public const int K_EXTRACT_TEXT = 0x002;//Text in K-panel if any
        public const int K_EXTRACT_MONO_BITMAP = 0x0004;
        public const int K_EXTRACT_NO_COMPOSITE = 0x0008; // Use only K-panel for monochrome printing
        /// <summary>
        /// 0x0100 and 0x0200 lie above the byte range, so the mono extraction value is carried as
        /// an int rather than a byte.
        /// </summary>
        public const int K_EXTRACT_ALL_BLACK = 0x0100; // Print a gray image entirely as black on K panel
        public const int K_EXTRACT_YMC_COMPOSITE = 0x0200; // Convert a gray image into a composite of YMC & K in card plane.

        // For ColorExtraction
        public const int K_EXTRACT_COLOR_BITMAP = 0x0010;// Markings on mag stripe side are printed as color K
        public const int K_EXTRACT_EXCLUSION = 0x0020;  // Defined the printable area as the entire card, excluding the specified area.
        /// <summary>
        /// Inclusion and exclusion are alternatives on write: ColorExtractionToString emits only
        /// one of the two area words, preferring inclusion when both bits are set.
        /// </summary>
        public const int K_EXTRACT_INCLUSION = 0x0040;// Inclusive the zone map if the end user chooses K panel autoprint option...
        public const int K_EXTRACT_NEAR_BLACK = 0x0080;//Extract and print as black all objects which meet a programmable near black criteria

        #endregion
        #region Enum and String Conversion
        /// <summary>
        /// This is for serialization.  These are the strings that will be saved to the devmode files.
        /// </summary>
        /// <param name="cardSource">Input bin</param>
        /// <returns>friendly string</returns>
        private string CardSourceToString(short cardSource)
        {
            // Input bins are the numbers 256 to 258. Any other value, such as 300, falls to the
            // default and is saved as "card feeder", which reads back as 257.
            switch (cardSource)
            {
                case (257):
                    return "card feeder";
                case (256):
                    return "single card feed slot";
                case (258):
                    return "already in printer";
                default:
                    return "card feeder";
            }
        }
        /// <summary>
        /// This is for deserialization, converts from string to enumed constant.
        /// </summary>
        /// <param name="cardSource">friendly string</param>
        /// <returns>Input bin internal constants</returns>
        private short StringToCardSource(string cardSource)
        {
            // The default label shares the "card feeder" section, so unknown text returns 257. No
            // lower-casing happens here or in ParseDevmodeXML, so "Card Feeder" also gives 257.
            switch (cardSource)
            {
                default:
                case ("card feeder"):
                    return (257);
                case ("single card feed slot"):
                    return (256);
                case ("already in printer"):
                    return (258);
            }
        }

        /// <summary>
        /// This is for deserialization, converts from string to enumed constant.
        /// These are all of our media types.
        /// </summary>
        /// <param name="mediaType">friendly string</param>
        /// <returns>our media constants</returns>
        private MediaType StringToMediaType(string mediaType)
        {
            // Lower-casing makes the match case-insensitive, so "YMCK" gives DMMEDIA_YMCK. Unknown
            // text, including the "unknown" that MediaTypeToString writes, returns
            // DMMEDIA_MONOCHROME.
            switch (mediaType.ToLower())
            {
                case ("ymckk"):
                    return MediaType.DMMEDIA_YMCKK;
                case ("ymck"):
                    return MediaType.DMMEDIA_YMCK;
                case ("ymc"):
                    return MediaType.DMMEDIA_YMC;
                case ("ymcko"):
                    return MediaType.DMMEDIA_YMCKO;
                case ("ymckok"):
                    return MediaType.DMMEDIA_YMCKOK;
                case ("ymcuvk"):
                    return MediaType.DMMEDIA_YMCUVK;
                case ("ymcki"):
                    return MediaType.DMMEDIA_YMCKI;
                case ("ymckki"):
                    return MediaType.DMMEDIA_YMCKKI;
                case ("ymckh"):
                    return MediaType.DMMEDIA_YMCKH;
                case ("k"):
                    return MediaType.DMMEDIA_K;
                case ("monochrome black"):
                    return MediaType.DMMEDIA_MONOBLACK;
                case ("monochrome white"):
                    return MediaType.DMMEDIA_MONOWHITE;
                case ("monochrome red"):
                    return MediaType.DMMEDIA_MONORED;
                case ("monochrome green"):
                    return MediaType.DMMEDIA_MONOGREEN;
                case ("monochrome blue"):
                    return MediaType.DMMEDIA_MONOBLUE;
                case ("monochrome gold"):
                    return MediaType.DMMEDIA_MONOGOLD;
                case ("monochrome silver"):
                    return MediaType.DMMEDIA_MONOSILVER;
                case ("monochrome gray"):
                    return MediaType.DMMEDIA_MONOGRAY;
                case ("monochrome"):
                    return MediaType.DMMEDIA_MONOCHROME;
                default:
                    return MediaType.DMMEDIA_MONOCHROME;
            }
        }
        /// <summary>
        /// This is for serialization, converts from enumed constant to strings.
        /// These are all of our media types.
        /// </summary>
        /// <param name="mediaType">our media constants</param>
        /// <returns>friendly string</returns>
        private string MediaTypeToString(MediaType mediaType)
        {
            // Each listed value writes the exact text that StringToMediaType matches, so those
            // values survive a save and load; any other value writes "unknown" and reloads as
            // DMMEDIA_MONOCHROME.
            switch (mediaType)
            {
                case (MediaType.DMMEDIA_YMCKK):
                    return "ymckk";
                case (MediaType.DMMEDIA_YMCK):
                    return "ymck";
                case (MediaType.DMMEDIA_YMC):
                    return "ymc";
                case (MediaType.DMMEDIA_YMCKO):
                    return "ymcko";
                case (MediaType.DMMEDIA_YMCKOK):
                    return "ymckok";
                case (MediaType.DMMEDIA_YMCUVK):
                    return "ymcuvk";
                case (MediaType.DMMEDIA_YMCKI):
                    return "ymcki";
                case (MediaType.DMMEDIA_YMCKKI):
                    return "ymckki";
                case (MediaType.DMMEDIA_YMCKH):
                    return "ymckh";
                case (MediaType.DMMEDIA_K):
                    return "k";
                case (MediaType.DMMEDIA_MONOBLACK):
                    return "monochrome black";
                case (MediaType.DMMEDIA_MONOWHITE):
                    return "monochrome white";
                case (MediaType.DMMEDIA_MONORED):
                    return "monochrome red";
                case (MediaType.DMMEDIA_MONOGREEN):
                    return "monochrome green";
                case (MediaType.DMMEDIA_MONOBLUE):
                    return "monochrome blue";
                case (MediaType.DMMEDIA_MONOGOLD):
                    return "monochrome gold";
                case (MediaType.DMMEDIA_MONOSILVER):
                    return "monochrome silver";
                case (MediaType.DMMEDIA_MONOGRAY):
                    return "monochrome gray";
                case (MediaType.DMMEDIA_MONOCHROME):
                    return "monochrome";
                default:
                    return "unknown";
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants.
        /// </summary>
        /// <param name="side">printing sides</param>
        /// <returns>enumed constant</returns>
        private PrintSide StringToPrintSide(string side)
        {
            // Case-insensitive; unknown text, such as "top", reads as Both.
            switch (side.ToLower())
            {
                case ("front"):
                    return PrintSide.Front;
                case ("back"):
                    return PrintSide.Back;
                case ("both"):
                    return PrintSide.Both;
                default:
                    return PrintSide.Both;
            }
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="side">printing side</param>
        /// <returns>string</returns>
        private string PrintSideToString(PrintSide side)
        {
            // Unlisted values write "both", which matches the reader's own fallback.
            switch (side)
            {
                case (PrintSide.Front):
                    return "front";
                case (PrintSide.Back):
                    return "back";
                case (PrintSide.Both):
                    return "both";
                default:
                    return "both";
            }
        }
        /// <summary>
        /// Erase card immediately.
        /// </summary>
        /// <param name="eraseCard">erase card setting</param>
        /// <returns>friendly string</returns>
        private string EraseCardToString(byte eraseCard)
        {
            // 0, 1 and 2 map to no, yes and suppress. Any other byte, for example 7, is saved as
            // "suppress" and reads back as 2.
            switch (eraseCard)
            {
                case 0://NO
                    return "no";
                case 1://Standard
                    return "yes";
                case 2://suppress
                    return "suppress";
                default:
                    return "suppress";
            }
        }
        /// <summary>
        /// Erase card immediately.
        /// </summary>
        /// <param name="eraseCard">friendly string</param>
        /// <returns>byte</returns>
        private byte StringToEraseCard(string eraseCard)
        {
            // Case-sensitive: "Yes" or "NO" fall to the default and return 2, suppress, rather
            // than the value the word names.
            switch (eraseCard)
            {
                case "no":
                    return 0;
                case "yes":
                    return 1;
                case "suppress":
                    return 2;
                default:
                    return 2;
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants.
        /// </summary>
        /// <param name="errorControl">string</param>
        /// <returns>enumed constant</returns>
        private byte StringToErrorControl(string errorControl)
        {
            // Only the two optimised phrases are recognised, compared after lower-casing. The
            // default phrase ErrorControlToString writes matches neither, so it reads back as 0,
            // and 0 writes that phrase again.
            switch (errorControl.ToLower())
            {
                case "optimized for performance":
                    return 1;
                case "optimized for error recovery":
                    return 2;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="errorControl">enumed constant</param>
        /// <returns>string</returns>
        private string ErrorControlToString(byte errorControl)
        {
            // The default label comes first, but 1 and 2 still match exactly; every other byte, 0
            // included, writes the standard phrase.
            switch (errorControl)
            {
                default:
                    return "standard performance and error handling";
                case 1:
                    return "optimized for performance";
                case 2:
                    return "optimized for error recovery";
            }
        }
        /// <summary>
        /// Converts from friendly strings to constants in use.
        /// </summary>
        /// <param name="destination">destination bin</param>
        /// <returns>constant</returns>
        private ZMOTIFPRINTERLib.DestinationTypeEnum StringToDestination(string destination)
        {
            // Case-insensitive. "laminate any" and any unknown text share the last section and
            // return LaminatorAny.
            switch (destination.ToLower())
            {
                case ("eject"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.Eject;
                case ("reject tray"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.Reject;
                case ("don't eject"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.Hold;
                case ("return to card feeder"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.Feeder;
                case ("laminate top"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorTop;
                case ("laminate bottom"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorBottom;
                case ("laminate top and bottom"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorBoth;
                case ("laminator passthrough"):
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorNone;
                case ("laminate any"):
                default:
                    return ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorAny;
            }
        }
        /// <summary>
        /// Converts from enumed Destination Bins to a friendly string.
        /// </summary>
        /// <param name="destination">destination enum</param>
        /// <returns>string</returns>
        private string DestinationToString(ZMOTIFPRINTERLib.DestinationTypeEnum destination)
        {
            // Each destination writes the text that StringToDestination matches, so all nine
            // listed values survive a save and load; unlisted values are saved as "laminate any".
            switch (destination)
            {
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.Eject):
                    return "eject";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.Reject):
                    return "reject tray";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.Hold):
                    return "don't eject";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.Feeder):
                    return "return to card feeder";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorTop):
                    return "laminate top";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorBottom):
                    return "laminate bottom";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorBoth):
                    return "laminate top and bottom";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorNone):
                    return "laminator passthrough";
                case (ZMOTIFPRINTERLib.DestinationTypeEnum.LaminatorAny):
                default:
                    return "laminate any";
            }
        }
        /// <summary>
        /// Converts from friendly strings to constants in use.
        /// </summary>
        /// <param name="sharpeningFilter">sharpness level</param>
        /// <returns>constant</returns>
        private ZMOTIFPRINTERLib.SharpnessLevelEnum StringToSharpeningFilter(string sharpeningFilter)
        {
            // "none" maps to Off. Unknown text, and "normal" itself, fall to the default and give
            // Normal.
            switch (sharpeningFilter.ToLower())
            {
                case ("none"):
                    return ZMOTIFPRINTERLib.SharpnessLevelEnum.Off;
                case ("low"):
                    return ZMOTIFPRINTERLib.SharpnessLevelEnum.Low;
                case ("high"):
                    return ZMOTIFPRINTERLib.SharpnessLevelEnum.High;
                default:
                    return ZMOTIFPRINTERLib.SharpnessLevelEnum.Normal;
            }
        }
        /// <summary>
        /// Converts enumed constants to friendly string.
        /// </summary>
        /// <param name="sharpeningFilter">sharpeningFilter enumerated constant</param>
        /// <returns>string</returns>
        private string SharpeningFilterToString(ZMOTIFPRINTERLib.SharpnessLevelEnum sharpeningFilter)
        {
            // Off is written as "none", the word StringToSharpeningFilter expects for it; Normal
            // and unlisted values both write "normal".
            switch (sharpeningFilter)
            {
                case (ZMOTIFPRINTERLib.SharpnessLevelEnum.Off):
                    return "none";
                case (ZMOTIFPRINTERLib.SharpnessLevelEnum.Normal):
                default:
                    return "normal";
                case (ZMOTIFPRINTERLib.SharpnessLevelEnum.Low):
                    return "low";
                case (ZMOTIFPRINTERLib.SharpnessLevelEnum.High):
                    return "high";
            }
        }
        /// <summary>
        /// Converts from friendly strings to constants in use.
        /// </summary>
        /// <param name="color">printer available colors</param>
        /// <returns>mixed constants</returns>
        private int StringToColor(string color)
        {
            // Starts from 0, so text containing none of the tested letters, such as an empty
            // string, yields no panel bits.
            int Value = 0;
            // Lower-casing lets the mixed-case text ColorToString writes, such as "YMCKUv", meet
            // the lower-case substring tests below.
            string szColor = color.ToLower();
            // YMC, Uv, K, H, Kd, O 
            if (szColor.Contains("ymc"))
            {
                // Any text containing "ymc" sets bit 2, wherever it appears in the string.
                Value |= PRINT_TYPE_COLOR;
            }
            // These are substring tests, so one word can set several bits. "ymck" sets colour and
            // K; "ymckh" also sets near-black. "kd" and "monochrome" are taken out once matched so
            // that their letters do not also count as K, O or H.
            if (szColor.Contains("kd"))
            {
                Value |= K_EXTRACT_COLOR_BITMAP;
                szColor = szColor.Replace("kd", "");
            }
            // Runs after the "kd" removal. For "ymckd" the removal leaves "ymc", so K is not set
            // and the result is 2 plus 0x10, which is 18.
            if (szColor.Contains("k"))
            {
                Value |= PRINT_TYPE_MONO_K;
            }
            // Example: "ymcuvk" contains "ymc", "k" and "uv", giving 2, 1 and 4, so 7.
            if (szColor.Contains("uv"))
            {
                Value |= PRINT_TYPE_UV;
            }
            // Any "i" sets 0x40; "ymcki" gives 2 plus 1 plus 64, which is 67, and ColorToString
            // writes that back as "YMCKI".
            if (szColor.Contains("i"))
            {
                Value |= K_EXTRACT_INCLUSION;
            }
            // "monochrome" contains no "k", so for plain "monochrome" this test, not the one
            // above, is what sets bit 1.
            if (szColor.Contains("monochrome"))
            {
                Value |= PRINT_TYPE_MONO_K;
                szColor = szColor.Replace("monochrome", "");
            }
            // Example: "ymcko" and "ymckok" both give 2, 1 and 8, which is 11, since a second "k"
            // sets no further bit; in the same way "ymckk" gives the same 3 as "ymck".
            if (szColor.Contains("o"))
            {
                Value |= PRINT_TYPE_OVERLAY;
            }
            if (szColor.Contains("h"))
            {
                Value |= K_EXTRACT_NEAR_BLACK;
            }

            // The int mixes PRINT_TYPE and K_EXTRACT bits; ParseDevmodeXML casts it to Print_Type
            // for frontColor and backColor.
            return Value;
        }
        /// <summary>
        /// Converts enumed constants to friendly string.
        /// </summary>
        /// <param name="color">Color enumerated constant</param>
        /// <returns>string</returns>
        private string ColorToString(int color)
        {
            // Builds the text in a fixed order: YMC, K, Uv, I, Kd, O, H. For 11, which is 2, 1 and
            // 8, the result is "YMCKO".
            string szColor = "";

            if ((color & PRINT_TYPE_COLOR) == PRINT_TYPE_COLOR)//YMC
            {
                szColor += "YMC";
            }
            if ((color & PRINT_TYPE_MONO_K) == PRINT_TYPE_MONO_K)//K
            {
                szColor += "K";
            }
            if ((color & PRINT_TYPE_UV) == PRINT_TYPE_UV)//Uv
            {
                szColor += "Uv";
            }
            if ((color & K_EXTRACT_INCLUSION) == K_EXTRACT_INCLUSION)//i
            {
                szColor += "I";
            }
            // "I" is written in upper case, and the reader lower-cases the text before matching it.
            if ((color & K_EXTRACT_COLOR_BITMAP) == K_EXTRACT_COLOR_BITMAP)//k
            {
                // Kd is written after K. For 17, K plus 0x10, the text is "KKd"; StringToColor
                // strips "kd" first and then finds the remaining "k", so it reads back as 17.
                szColor += "Kd";
            }
            if ((color & PRINT_TYPE_OVERLAY) == PRINT_TYPE_OVERLAY)//O
            {
                // Bit 8, overlay; its "O" reads back through StringToColor's "o" test.
                szColor += "O";
            }
            if ((color & K_EXTRACT_NEAR_BLACK) == K_EXTRACT_NEAR_BLACK)//H
            {
                // Bit 0x80 is written as "H", read back by StringToColor's "h" test.
                szColor += "H";
            }
            // With none of the tested bits set the text is empty, and StringToColor reads empty
            // text back as 0.
            return szColor;
        }
        /// <summary>
        /// Converts from friendly strings to enumed constants in use.
        /// </summary>
        /// <param name="coercivity">mag data coercivity</param>
        /// <returns>enumed constant</returns>
        private ZMOTIFPRINTERLib.MagCoercivityEnum StringToCoercivity(string coercivity)
        {
            // Case-insensitive; any text other than "high" or "low" returns HighCo.
            switch (coercivity.ToLower())
            {
                case ("high"):
                    return ZMOTIFPRINTERLib.MagCoercivityEnum.HighCo;
                case ("low"):
                    return ZMOTIFPRINTERLib.MagCoercivityEnum.LowCo;
                default:
                    return ZMOTIFPRINTERLib.MagCoercivityEnum.HighCo;
            }
        }
        /// <summary>
        /// Converts from enumed constants to friendly string.
        /// </summary>
        /// <param name="coercivity">Coercivity enumerated constant</param>
        /// <returns>string</returns>
        private string CoercivityToString(ZMOTIFPRINTERLib.MagCoercivityEnum coercivity)
        {
            // Unlisted values write "high", matching the reader's fallback.
            switch (coercivity)
            {
                case (ZMOTIFPRINTERLib.MagCoercivityEnum.HighCo):
                    return "high";
                case (ZMOTIFPRINTERLib.MagCoercivityEnum.LowCo):
                    return "low";
                default:
                    return "high";
            }
        }
        /// <summary>
        /// Converts from friendly strings to constants in use.
        /// </summary>
        /// <param name="magEncodeType">Encoding type</param>
        /// <returns>constant</returns>
        private ZMOTIFPRINTERLib.MagEncodingTypeEnum StringToMagEncodeType(string magEncodeType)
        {
            // The default label shares the ISO section, so unknown text returns ISO. Lower-casing
            // lets "JIS-II" match "jis-ii".
            switch (magEncodeType.ToLower())
            {
                default:
                case ("iso"):
                    return ZMOTIFPRINTERLib.MagEncodingTypeEnum.ISO;
                case ("aamva"):
                    return ZMOTIFPRINTERLib.MagEncodingTypeEnum.AAMVA;
                case ("custom"):
                    return ZMOTIFPRINTERLib.MagEncodingTypeEnum.Custom;
                case ("binary"):
                    return ZMOTIFPRINTERLib.MagEncodingTypeEnum.Binary;
                case ("jis-ii"):
                    return ZMOTIFPRINTERLib.MagEncodingTypeEnum.JIS;
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants.
        /// </summary>
        /// <param name="uvType">string</param>
        /// <returns>enumed constant</returns>
        private UvType StringToUvType(string uvType)
        {
            // Case-sensitive; ParseUv lower-cases the element text before calling. Unknown text
            // gives UV_TYPE_NONE.
            switch (uvType)
            {
                case "none":
                    return UvType.UV_TYPE_NONE;
                case "bitmap based uv":
                    return UvType.UV_TYPE_BITMAP;
                case "uv image area extraction":
                    return UvType.UV_TYPE_IMAGE_EXTRACTION;
                default:
                    return UvType.UV_TYPE_NONE;
            }
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="Type">enumed constant uv type</param>
        /// <returns>string</returns>
        private string UvTypeToString(UvType Type)
        {
            // Writes the exact phrases StringToUvType accepts, so the three listed types survive a
            // save and load; unlisted values write "none".
            switch (Type)
            {
                case (UvType.UV_TYPE_NONE):
                    return "none";
                case (UvType.UV_TYPE_IMAGE_EXTRACTION):
                    return "uv image area extraction";
                case (UvType.UV_TYPE_BITMAP):
                    return "bitmap based uv";
                default:
                    return "none";
            }
        }
        /// <summary>
        /// Used to Convert from string to Orientation Type
        /// </summary>
        /// <param name="strOrientation">Orientation Type</param>
        /// <returns>Orientation</returns>
        private int StringToOrientation(string strOrientation)
        {

            // Case-sensitive: ParseUv and ParseKPanel lower-case first, but ParseDevmodeXML passes
            // dmOrientation text as found, so "Portrait" there reads as 2. Any unknown or empty
            // text gives 2.
            switch (strOrientation)
            {
                case "portrait":
                    return 1;
                case "landscape":
                default:
                    return 2;
            }
        }
        /// <summary>
        /// Used to Convert from Orientation Type to string
        /// </summary>
        /// <param name="Orientation">Orientation Type</param>
        /// <returns>Orientation</returns>
        private string OrientationToString(int Orientation)
        {
            // Values other than 1 and 2 write empty text, which StringToOrientation reads as 2; an
            // orientation of 0 therefore reloads as landscape.
            switch (Orientation)
            {
                case 1:
                    return "portrait";
                case 2:
                    return "landscape";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Used to Convert from string to UvOption Type
        /// </summary>
        /// <param name="strOptions">Uv options</param>
        /// <returns>UvOption</returns>
        private UvOption StringToUvOptions(string strOptions)
        {
            // Substring tests starting from no flags, so separators and order do not matter:
            // "halftone,mono" sets both flags.
            UvOption Value = (UvOption)0;

            if (strOptions.Contains("mono"))
            {
                Value |= UvOption.UV_MONO;
            }
            if (strOptions.Contains("grayscale"))
            {
                Value |= UvOption.UV_GRAYSCALE;
            }
            if (strOptions.Contains("halftone"))
            {
                Value |= UvOption.UV_HALFTONE;
            }

            return Value;
        }
        /// <summary>
        /// Used to Convert from UvOption Type to string
        /// </summary>
        /// <param name="uvOption">UvOption Type</param>
        /// <returns>Uv options</returns>
        private string UvOptionsToString(UvOption uvOption)
        {
            // Each set flag adds its word and a comma. "none" is added whenever halftone is clear,
            // even after other words, so UV_MONO alone writes "mono,none"; StringToUvOptions
            // ignores "none", so that text reads back as UV_MONO.
            string Options = "";

            if ((uvOption & UvOption.UV_MONO) == UvOption.UV_MONO)
            {
                Options += "mono,";
            }
            if ((uvOption & UvOption.UV_GRAYSCALE) == UvOption.UV_GRAYSCALE)
            {
                Options += "grayscale,";
            }
            if ((uvOption & UvOption.UV_HALFTONE) == UvOption.UV_HALFTONE)
            {
                Options += "halftone,";
            }
            else
            {
                Options += "none";
            }
            return Options;
        }
        /// <summary>
        /// Used to Convert from K Panel Mode to string
        /// </summary>
        /// <param name="KMode"> Mode</param>
        /// <returns>mode</returns>
        private string KModeToString(int KMode)
        {

            // Int overload, reached with the integer value of a mono kMode from SaveDevmodeXML; 0
            // and every unlisted value write "mixed".
            switch (KMode)
            {
                case (1):
                    return "text";
                case (2):
                    return "barcode";
                case (3):
                    return "picture";
                case (0):
                default:
                    return "mixed";
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparisons against the element text, which ParseDevmodeXML passes
        /// without lower-casing. Anything else, "mixed" included, leaves Mixed. It returns the
        /// printer library's optimisation enum used for frontMono and backMono, unlike
        /// StringToKMode, which returns a byte.
        /// </summary>
        private ZMOTIFPRINTERLib.KPanelOptimizationEnum StringToKModeT(string szVal)
        {
            ZMOTIFPRINTERLib.KPanelOptimizationEnum Value = ZMOTIFPRINTERLib.KPanelOptimizationEnum.Mixed;

            if (szVal.CompareTo("text") == 0)
            {
                Value = ZMOTIFPRINTERLib.KPanelOptimizationEnum.Text;
            }
            else if (szVal.CompareTo("barcode") == 0)
            {
                Value = ZMOTIFPRINTERLib.KPanelOptimizationEnum.Barcode;
            }
            else if (szVal.CompareTo("picture") == 0)
            {
                Value = ZMOTIFPRINTERLib.KPanelOptimizationEnum.Photo;
            }
            return Value;
        }

        /// <summary>
        /// Used to Convert from string to Unit Type
        /// </summary>
        /// <param name="strUnit">Unit Type</param>
        /// <returns>Unit</returns>
        private int StringToUnit(string strUnit)
        {

            // Starts at inches, so only an exact "mm" changes the result; the callers lower-case
            // the text first.
            int Return = UNIT_INCHES;
            if (strUnit.Equals("mm"))
            {
                Return = UNIT_MM;
            }
            else if (strUnit.Equals("inches"))
            {

                Return = UNIT_INCHES;
            }
            return Return;
        }
        /// <summary>
        /// Used to Convert from Unit Type to string
        /// </summary>
        /// <param name="unit">Unit Type</param>
        /// <returns>Unit</returns>
        private string UnitToString(int unit)
        {
            // Any code other than 2 writes "inches", which the reader maps back to 1.
            if (unit == UNIT_MM)
            {
                return "mm";
            }
            else if (unit == UNIT_INCHES)
            {
                return "inches";
            }
            return "inches";
        }
        /// <summary>
        /// Used to Convert from string to UV_SUBTYPE
        /// </summary>
        /// <param name="strSubType">UV Sub Type</param>
        /// <returns>UV Sub Type</returns>
        private byte StringToUvSubType(string strSubType)
        {
            // Starts at full extraction; only the two exact area phrases change it, and the
            // callers pass lower-cased text.
            byte Return = UV_SUBTYPE_FULL;
            if (strSubType.Equals("uv defined areas"))
            {
                Return = UV_SUBTYPE_SELECTED_AREA_UV;
            }
            else if (strSubType.Equals("uv undefined areas"))
            {

                Return = UV_SUBTYPE_SELECTED_AREA_BLANK;
            }

            return Return;
        }
        /// <summary>
        /// Used to Convert from UV_SUBTYPE to string
        /// </summary>
        /// <param name="uvSubType">UV Sub type</param>
        /// <returns>UV Sub Type</returns>
        private string UvSubTypeToString(byte uvSubType)
        {
            // Unlisted bytes write "full uv extraction", which StringToUvSubType reads as 3.
            switch (uvSubType)
            {
                case UV_SUBTYPE_FULL:
                    return "full uv extraction";
                case UV_SUBTYPE_SELECTED_AREA_BLANK:
                    return "uv undefined areas";
                case UV_SUBTYPE_SELECTED_AREA_UV:
                    return "uv defined areas";
                default:
                    return "full uv extraction";
            }
        }
        /// <summary>
        /// Used to Convert from string to Autoprint Location Type
        /// </summary>
        /// <param name="strLocation">Autoprint Location Type</param>
        /// <returns>Location</returns>
        private int StringToLocation(string strLocation)
        {

            // Starts at 0, top left, which is also what any unknown text returns.
            int Return = 0;

            if (strLocation.Equals("top left"))
            {
                Return = 0;
            }
            else if (strLocation.Equals("top right"))
            {

                Return = 1;
            }
            else if (strLocation.Equals("bottom left"))
            {

                Return = 2;
            }
            else if (strLocation.Equals("bottom right"))
            {

                Return = 3;
            }
            return Return;
        }
        /// <summary>
        /// Used to Convert from Autoprint Location Type to string
        /// </summary>
        /// <param name="location">Autoprint Location Type</param>
        /// <returns>Location</returns>
        private string LocationToString(int location)
        {

            // Corners 0 to 3; unlisted values write "top left", which reads back as 0.
            switch (location)
            {
                case 0:
                    return "top left";
                case 1:
                    return "top right";
                case 2:
                    return "bottom left";
                case 3:
                    return "bottom right";
                default:
                    return "top left";
            }
        }
        /// <summary>
        /// Used to Convert from string to Autoprint Text Type 
        /// </summary>
        /// <param name="strTextType">Autoprint Text Type</param>
        /// <returns>Text Type</returns>
        private int StringToUvTextType(string strTextType)
        {

            // Starts at 1, so unknown text, such as "none", reads as serial number.
            int Return = 1;
            if (strTextType.Equals("mac address"))
            {
                Return = 0;
            }
            else if (strTextType.Equals("serial number"))
            {

                Return = 1;
            }
            else if (strTextType.Equals("custom text"))
            {

                Return = 2;
            }
            return Return;
        }
        /// <summary>
        /// Used to Convert from Autoprint Text Type to string
        /// </summary>
        /// <param name="textType">Autoprint Text Type</param>
        /// <returns>Text Type</returns>
        private string UvTextTypeToString(int textType)
        {
            // Unlisted values write "none", which StringToUvTextType reads as 1; a text type of 5
            // therefore reloads as serial number.
            switch (textType)
            {
                case 0:
                    return "mac address";
                case 1:
                    return "serial number";
                case 2:
                    return "custom text";
                default:
                    return "none";
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants.
        /// </summary>
        /// <param name="strInhibitType">string</param>
        /// <returns>enumed constant</returns>
        private InhibitType StringToInhibitType(string strInhibitType)
        {
            // Case-sensitive; ParseInhibit lower-cases the text first. "none" and unknown text
            // share the IB_TYPE_NONE section.
            switch (strInhibitType)
            {
                case ("mag stripe"):
                    return InhibitType.IB_TYPE_MAGSTRIPE;
                case ("smart card"):
                    return InhibitType.IB_TYPE_SMARTCARD;
                case ("bitmap based inhibit"):
                    return InhibitType.IB_TYPE_FILE_BASED;
                case ("none"):
                default:
                    return InhibitType.IB_TYPE_NONE;
            }
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="inhibitType"> enumed constant inhibit type</param>
        /// <returns>string</returns>
        private string InhibitTypeToString(InhibitType inhibitType)
        {
            // Writes the exact phrases StringToInhibitType accepts, so the four listed types
            // survive a save and load.
            switch (inhibitType)
            {
                case (InhibitType.IB_TYPE_NONE):
                    return "none";
                case (InhibitType.IB_TYPE_MAGSTRIPE):
                    return "mag stripe";
                case (InhibitType.IB_TYPE_SMARTCARD):
                    return "smart card";
                case (InhibitType.IB_TYPE_FILE_BASED):
                    return "bitmap based inhibit";
                default:
                    return "none";
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants.
        /// </summary>
        /// <param name="strMode">string</param>
        /// <returns>enumed constant</returns>
        private byte StringToKMode(string strMode)
        {
            // Byte form used for KPanel.mode: exact matches give 1, 2 or 3, and anything else,
            // "mixed" included, leaves 0.
            byte Mode = 0;

            if (strMode.Equals("text"))
            {
                Mode = 1;
            }
            else if (strMode.Equals("barcode"))
            {

                Mode = 2;
            }
            else if (strMode.Equals("picture"))
            {

                Mode = 3;
            }

            return Mode;
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="KMode">Panel Mode</param>
        /// <returns>mode</returns>
        private string KModeToString(byte KMode)
        {

            // Byte overload with the same mapping as the int one; C# picks between the two by the
            // argument's type.
            switch (KMode)
            {
                case (1):
                    return "text";
                case (2):
                    return "barcode";
                case (3):
                    return "picture";
                case (0):
                default:
                    return "mixed";
            }
        }
        /// <summary>
        /// Used to convert from string to enumed constants
        /// </summary>
        /// <param name="strMonoExtraction">string</param>
        /// <returns>mode</returns>
        private int StringToMonoExtraction(string strMonoExtraction)
        {
            // Each phrase is found by a substring test, so commas and order in the text do not
            // matter, and several phrases set several flags.
            int Value = 0;

            if (strMonoExtraction.Contains("text"))
            {
                Value |= K_EXTRACT_TEXT;
            }
            if (strMonoExtraction.Contains("graphics"))
            {
                Value |= K_EXTRACT_GRAPHICS;
            }
            if (strMonoExtraction.Contains("bitmap"))
            {
                Value |= K_EXTRACT_MONO_BITMAP;
            }
            if (strMonoExtraction.Contains("k panel only"))
            {
                Value |= K_EXTRACT_NO_COMPOSITE;
            }
            if (strMonoExtraction.Contains("print all black"))
            {
                Value |= K_EXTRACT_ALL_BLACK;
            }
            // Needs the full phrase: the lone "composite" that MonoExtractionToString can also
            // emit sets nothing on its own.
            if (strMonoExtraction.Contains("ymc composite"))
            {
                Value |= K_EXTRACT_YMC_COMPOSITE;
            }
            return Value;
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="monoExtraction"> enumed constant</param>
        /// <returns>mode</returns>
        private string MonoExtractionToString(int monoExtraction)
        {
            // Builds the text in a fixed order. For 0x0103, text plus graphics plus all black, the
            // result is "text,graphics,print all black".
            string szMonoExtraction = "";

            if ((monoExtraction & K_EXTRACT_TEXT) == K_EXTRACT_TEXT)
            {
                szMonoExtraction += "text,";
            }
            if ((monoExtraction & K_EXTRACT_GRAPHICS) == K_EXTRACT_GRAPHICS)
            {
                szMonoExtraction += "graphics,";
            }
            if ((monoExtraction & K_EXTRACT_MONO_BITMAP) == K_EXTRACT_MONO_BITMAP)
            {
                szMonoExtraction += "bitmap,";
            }
            // "k panel only" has no trailing comma, so a following phrase joins it: 0x0108 writes
            // "k panel onlyprint all black". The reader's substring tests still find both phrases
            // and restore 0x0108.
            if ((monoExtraction & K_EXTRACT_NO_COMPOSITE) == K_EXTRACT_NO_COMPOSITE)
            {
                szMonoExtraction += "k panel only";
            }
            else if ((monoExtraction & K_EXTRACT_YMC_COMPOSITE) == K_EXTRACT_YMC_COMPOSITE)
            {
                szMonoExtraction += "composite";
            }
            if ((monoExtraction & K_EXTRACT_ALL_BLACK) == K_EXTRACT_ALL_BLACK)
            {
                szMonoExtraction += "print all black";
            }
            // Written whether or not NO_COMPOSITE is set. With only YMC_COMPOSITE the text is
            // "compositeymc composite", and this last phrase is the part StringToMonoExtraction
            // matches to restore 0x0200.
            if ((monoExtraction & K_EXTRACT_YMC_COMPOSITE) == K_EXTRACT_YMC_COMPOSITE)
            {
                szMonoExtraction += "ymc composite";
            }
            return szMonoExtraction;
        }
        /// <summary>
        /// Used to convert from string to enumed constants
        /// </summary>
        /// <param name="strMonoExtraction">string</param>
        /// <returns>mode</returns>
        private int StringToColorExtraction(string strMonoExtraction)
        {
            // Substring tests on a K panel's colour extraction text, starting from no flags.
            int Value = 0;

            if (strMonoExtraction.Contains("bitmap"))
            {
                Value |= K_EXTRACT_COLOR_BITMAP;
            }
            if (strMonoExtraction.Contains("near black"))
            {
                Value |= K_EXTRACT_NEAR_BLACK;
            }
            // "undefined area" is tested first because it contains "defined area"; the other order
            // would read exclusion text as inclusion.
            if (strMonoExtraction.Contains("undefined area"))
            {
                Value |= K_EXTRACT_EXCLUSION;
            }
            else if (strMonoExtraction.Contains("defined area"))
            {
                Value |= K_EXTRACT_INCLUSION;
            }
            return Value;
        }
        /// <summary>
        /// Used to convert from enumed constants to string.
        /// </summary>
        /// <param name="ColorExtraction"> enumed constant</param>
        /// <returns>mode</returns>
        private string ColorExtractionToString(int ColorExtraction)
        {
            // Builds the text in a fixed order and ends with exactly one area word. For 0x90,
            // bitmap plus near black, the result is "bitmap,near black,full area".
            string szColorExtraction = "";

            if ((ColorExtraction & K_EXTRACT_COLOR_BITMAP) == K_EXTRACT_COLOR_BITMAP)
            {
                szColorExtraction += "bitmap,";
            }
            if ((ColorExtraction & K_EXTRACT_NEAR_BLACK) == K_EXTRACT_NEAR_BLACK)
            {
                szColorExtraction += "near black,";
            }
            // Inclusion wins when both area bits are set, so 0x60 writes "defined area" and
            // reloads as 0x40.
            if ((ColorExtraction & K_EXTRACT_INCLUSION) == K_EXTRACT_INCLUSION)
            {
                szColorExtraction += "defined area";
            }
            else if ((ColorExtraction & K_EXTRACT_EXCLUSION) == K_EXTRACT_EXCLUSION)
            {
                szColorExtraction += "undefined area";
            }
            else
            {
                // "full area" matches neither area test on read, so neither area bit is set after
                // reloading.
                szColorExtraction += "full area";
            }
            return szColorExtraction;
        }
        /// <summary>
        /// Converts from enumed constants to friendly string.
        /// </summary>
        /// <param name="magEncodeType">Encoding type</param>
        /// <returns>constant</returns>
        private string MagEncodeTypeToString(ZMOTIFPRINTERLib.MagEncodingTypeEnum magEncodeType)
        {
            // The default shares the ISO section, so unlisted values write "iso"; every text here
            // is one StringToMagEncodeType matches.
            switch (magEncodeType)
            {
                default:
                case (ZMOTIFPRINTERLib.MagEncodingTypeEnum.ISO):
                    return "iso";
                case (ZMOTIFPRINTERLib.MagEncodingTypeEnum.AAMVA):
                    return "aamva";
                case (ZMOTIFPRINTERLib.MagEncodingTypeEnum.Custom):
                    return "custom";
                case (ZMOTIFPRINTERLib.MagEncodingTypeEnum.Binary):
                    return "binary";
                case (ZMOTIFPRINTERLib.MagEncodingTypeEnum.JIS):
                    return "jis-ii";
            }
        }
        /// <summary>
        /// Used to convert from string to BOOL enumed constants
        /// </summary>
        /// <param name="strValue">string</param>
        /// <returns>Get Dev Mode Type</returns>
        private bool StringToBool(string strValue)
        {
            // Substring and case-sensitive: "yes" or "yes please" give true, while "Yes" gives
            // false.
            bool Value = false;

            if (strValue.Contains("yes"))
            {
                Value = true;
            }
            else
            {
                Value = false;
            }
            return Value;
        }

        #endregion

        #region Parity

        private string ParityToString(int nParity)
        {
            // 0 writes "odd", 1 writes "even" and any other value writes empty text.
            // ParseTrackAttributes reads "odd" as 0 and anything else, empty included, as 1.
            string szParity = string.Empty;

            switch (nParity)
            {
                case 0:
                    szParity = "odd";
                    break;
                case 1:
                    szParity = "even";
                    break;
            }

            return szParity;
        }
        #endregion
        #region Track Attributes
        /// <summary>
        /// Parse Track Attributes
        /// </summary>
        /// <param name="trackNode">track XML node</param>
        /// <param name="trackAttributes"> Structure to holds data</param>
        /// <returns>true/false</returns>
        private bool ParseTrackAttributes(XmlNode trackNode, ref TrackAttributes trackAttributes)
        {
            // Reads one Track_n element. Each child is optional and a missing one leaves its field
            // unchanged; a present one with bad text throws from Parse, and nothing here catches
            // it.
            XmlNode subNode = null;

            // Character Size
            subNode = trackNode.SelectSingleNode("CharSize");

            if (subNode != null)
            {
                // byte.Parse accepts 0 to 255; larger numbers throw OverflowException and
                // non-numbers FormatException.
                trackAttributes.charSize = byte.Parse(subNode.InnerText);
            }

            // Parity
            subNode = trackNode.SelectSingleNode("Parity");

            if (subNode != null)
            {
                // Case-insensitive "odd" gives 0; "even" and any other text give 1.
                trackAttributes.parity = subNode.InnerText.ToLower().Equals("odd") ? 0 : 1;
            }

            // Sentinel End
            subNode = trackNode.SelectSingleNode("SentinelEnd");

            if (subNode != null)
            {
                // char.Parse needs exactly one character, so an empty or longer element throws;
                // AddTrackAttributes writes a single character from the stored value.
                trackAttributes.sentinelEnd = char.Parse(subNode.InnerText);
            }

            // Sentinel format
            subNode = trackNode.SelectSingleNode("SentinelStartOffset");

            if (subNode != null)
            {
                int SentinelFormat = int.Parse(subNode.InnerText);
                // The stored value comes from byte.Parse, so the offset text must be a number from
                // 0 to 255.
                trackAttributes.sentinelFormat = byte.Parse(subNode.InnerText);
            }

            // Sentinel StartStripe
            subNode = trackNode.SelectSingleNode("SentinelStart");

            if (subNode != null)
            {
                trackAttributes.sentinelStart = char.Parse(subNode.InnerText);
            }

            // Data Format
            subNode = trackNode.SelectSingleNode("TrackDataFormat");

            if (subNode != null)
            {
                // Case-insensitive "ascii" gives enum value 0; every other text gives 1.
                trackAttributes.trackDataFormat = (ZMOTIFPRINTERLib.MagDataFormatEnum)(subNode.InnerText.ToLower().Equals("ascii") ? 0 : 1);
            }

            // Track Density
            subNode = trackNode.SelectSingleNode("TrackDensity");

            if (subNode != null)
            {
                // int.Parse throws on empty or non-numeric text.
                trackAttributes.trackDensity = int.Parse(subNode.InnerText);
            }

            // Track Type
            subNode = trackNode.SelectSingleNode("TrackType");

            if (subNode != null)
            {
                // The track type reuses the mag encoding enum; StringToTrackType holds the
                // accepted words.
                trackAttributes.TrackType = StringToTrackType(subNode.InnerText);
            }

            // Returns true whenever it returns; failures surface only as exceptions.
            return true;
        }
        #endregion
        #region Mag Data
        /// <summary>
        /// Parse Mag Data
        /// </summary>
        /// <param name="magData">Structure to holds data</param>
        /// <returns>true/false</returns>
        private bool ParseMagData(ref MagData magData, XmlNode xmlNode)
        {
            // Reads the children of the MagData element. Every yes/no flag here is lower-cased
            // before comparing, so "YES" counts as true, and any text other than yes gives false.
            XmlNode Node = null;

            // EIN Required
            Node = xmlNode.SelectSingleNode("EinRequired");
            if (Node != null)
            {
                magData.einRequired = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // EIN ReadBack
            Node = xmlNode.SelectSingleNode("EINReadBack");

            if (Node != null)
            {
                magData.einReadBack = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // Encode Coercivity
            Node = xmlNode.SelectSingleNode("MagEncodeCoercivity");

            if (Node != null)
            {
                // The helper lower-cases the text; unknown text gives HighCo.
                magData.magEncodeCoercivity = StringToCoercivity(Node.InnerText);
                Node = null;
            }

            // Mag Encode Enabled
            Node = xmlNode.SelectSingleNode("MagEncodeEnabled");

            if (Node != null)
            {
                magData.magEncodeEnabled = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }


            // Mag Encode Only
            Node = xmlNode.SelectSingleNode("MagEncodeOnly");

            if (Node != null)
            {
                magData.magEncodeOnly = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // Encode Type
            Node = xmlNode.SelectSingleNode("MagEncodeType");

            if (Node != null)
            {
                // The helper lower-cases the text; unknown text gives ISO.
                magData.magEncodeType = StringToMagEncodeType(Node.InnerText);
                Node = null;
            }

            // Mag Read Enabled
            Node = xmlNode.SelectSingleNode("MagReadEnabled");

            if (Node != null)
            {
                magData.magReadEnabled = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // Mag Stripe Location
            Node = xmlNode.SelectSingleNode("MagStripeLocation");

            if (Node != null)
            {
                // Case-insensitive "front" gives true; "back" and any other text give false,
                // matching the front/back words AddMagDataElements writes.
                magData.magStripeLocation = Node.InnerText.ToLower().Equals("front") ? true : false;
                Node = null;
            }

            // Mag Verify
            Node = xmlNode.SelectSingleNode("MagVerifyRequired");

            if (Node != null)
            {
                magData.MagVerifyRequired = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // Override Mag, This Not used in Device
            Node = xmlNode.SelectSingleNode("OverrideMag");

            if (Node != null)
            {
                magData.overrideMag = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            // Track Attributes Header
            Node = xmlNode.SelectSingleNode("TrackAttributes");

            // Only tracks present under TrackAttributes are parsed; a missing Track_n leaves that
            // track's struct as it was.
            if (Node != null)
            {
                // Track 1
                XmlNode subNode = Node.SelectSingleNode("Track_1");

                if (subNode != null)
                {
                    ParseTrackAttributes(subNode, ref magData.trackAttributes1);
                    // The track number is set from the element name after parsing, so it is 1, 2
                    // or 3 whatever the file holds, and only when the element exists.
                    magData.trackAttributes1.trackNum = 1;
                }
                subNode = null;

                // Track 2
                subNode = Node.SelectSingleNode("Track_2");

                if (subNode != null)
                {
                    ParseTrackAttributes(subNode, ref magData.trackAttributes2);
                    magData.trackAttributes2.trackNum = 2;
                }
                subNode = null;

                // Track 3
                subNode = Node.SelectSingleNode("Track_3");

                if (subNode != null)
                {
                    ParseTrackAttributes(subNode, ref magData.trackAttributes3);
                    magData.trackAttributes3.trackNum = 3;
                }
                subNode = null;
            }
            return true;
        }
        #endregion
        #region Uv-Misc
        /// <summary>
        /// Used to Parse the Uv settings
        /// </summary>
        /// <param name="uv">Uv settings</param>
        /// <param name="xmlNode">XML Node Objects</param>
        /// <returns>bool</returns>
        private bool ParseUv(ref Uv uv, XmlNode xmlNode)
        {
            // Reads one side's UV settings from a Uv/front or Uv/back element; missing children
            // leave their fields unchanged.
            XmlNode Node = null;

            // Uv Type
            Node = xmlNode.SelectSingleNode("Type");

            if (Node != null)
            {
                // Lower-cased here because StringToUvType compares case-sensitively.
                uv.type = StringToUvType(Node.InnerText.ToLower());
                Node = null;
            }

            // Uv Rotation
            Node = xmlNode.SelectSingleNode("Rotation");

            if (Node != null)
            {
                // Stored as int 1 or 0; any text but a case-insensitive "yes" gives 0.
                uv.rotationEnabled = Node.InnerText.ToLower().Equals("yes") ? 1 : 0;
                Node = null;
            }

            // Orientation
            Node = xmlNode.SelectSingleNode("Orientation");

            if (Node != null)
            {
                // Lower-cased first, so "Portrait" gives 1 here, unlike the top-level
                // dmOrientation.
                uv.orientation = StringToOrientation(Node.InnerText.ToLower());
                Node = null;
            }

            // Options
            Node = xmlNode.SelectSingleNode("Options");

            if (Node != null)
            {
                // The option words are matched by substring after lower-casing.
                uv.uvOptions = StringToUvOptions(Node.InnerText.ToLower());
                Node = null;
            }

            // Uv Invert
            Node = xmlNode.SelectSingleNode("Invert");

            if (Node != null)
            {
                // Short 1 or 0, matching the == 1 test AddUvElements uses to write yes or no.
                uv.invert = Node.InnerText.ToLower().Equals("yes") ? (short)1 : (short)0;
                Node = null;
            }

            // Double Pass
            Node = xmlNode.SelectSingleNode("DoublePass");

            if (Node != null)
            {
                uv.doublePass = Node.InnerText.ToLower().Equals("yes") ? (short)1 : (short)0;
                Node = null;
            }

            // Extract
            Node = xmlNode.SelectSingleNode("Extract");

            if (Node != null)
            {
                uv.extract = Node.InnerText.ToLower().Equals("yes") ? (short)1 : (short)0;
                Node = null;
            }

            // Areas Unit
            Node = xmlNode.SelectSingleNode("Unit");

            if (Node != null)
            {
                // StringToUnit returns only 1 or 2, both within a byte.
                uv.areasUnit = (byte)StringToUnit(Node.InnerText.ToLower());
            }

            // Area Count
            Node = xmlNode.SelectSingleNode("AreaCount");

            if (Node != null)
            {
                // TryParse sets areaCnt to 0 on bad text instead of throwing. Unlike ParseKPanel,
                // this count is not recomputed from the Areas children.
                int.TryParse(Node.InnerText.ToLower(), out uv.areaCnt);
            }

            /*
             * Add Areas
             */

            XmlNode nodeAreas = xmlNode.SelectSingleNode("Areas");

            // Six fixed names, Area_0 to Area_5, are looked up whatever AreaCount says;
            // AddUvElements writes all six, so a saved file restores every slot.
            if (nodeAreas != null)
            {
                string szRectTemp = "Area_0";
                XmlNode nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    // Passed by ref, so ParseUvRect fills the uv struct's own field in place.
                    ParseUvRect(nodeArea, ref uv.Area0, szRectTemp);
                }

                szRectTemp = "Area_1";
                nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    ParseUvRect(nodeArea, ref uv.Area1, szRectTemp);
                }

                szRectTemp = "Area_2";
                nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    ParseUvRect(nodeArea, ref uv.Area2, szRectTemp);
                }

                szRectTemp = "Area_3";
                nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    ParseUvRect(nodeArea, ref uv.Area3, szRectTemp);
                }

                szRectTemp = "Area_4";
                nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    ParseUvRect(nodeArea, ref uv.Area4, szRectTemp);
                }

                szRectTemp = "Area_5";
                nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                if (nodeArea != null)
                {
                    ParseUvRect(nodeArea, ref uv.Area5, szRectTemp);
                }
            }

            // Secure Id Enabled
            Node = xmlNode.SelectSingleNode("SecurityIdEnabled");

            if (Node != null)
            {
                // Int 1 or 0 from a case-insensitive yes.
                uv.securityIdEnabled = Node.InnerText.ToLower().Equals("yes") ? 1 : 0;
                Node = null;
            }

            // Sub Type
            Node = xmlNode.SelectSingleNode("SubType");

            if (Node != null)
            {
                // Lower-cased so the exact area phrases in StringToUvSubType can match.
                uv.subType = StringToUvSubType(Node.InnerText.ToLower());
                Node = null;
            }

            // Security ID Auto Get Location
            Node = xmlNode.SelectSingleNode("SecurityIDAutoPrint/location");

            // A relative path into the SecurityIDAutoPrint child; these lower-case names match
            // what AddUvElements writes with CreateNodeWithValue.
            if (Node != null)
            {
                uv.securityID.location = StringToLocation(Node.InnerText.ToLower());
                Node = null;
            }

            // Security ID Auto Type
            Node = xmlNode.SelectSingleNode("SecurityIDAutoPrint/texttype");

            if (Node != null)
            {
                // Lower-cased text; unknown words give 1, serial number.
                uv.securityID.textType = StringToUvTextType(Node.InnerText.ToLower());
                Node = null;
            }

            // Security Auto Text Invert
            Node = xmlNode.SelectSingleNode("SecurityIDAutoPrint/invert");

            if (Node != null)
            {
                // Int 1 or 0 from a case-insensitive yes.
                uv.securityID.invertText = Node.InnerText.ToLower().Equals("yes") ? 1 : 0;
                Node = null;
            }

            // No call in this method parses with a throwing method; bad numbers become 0 through
            // TryParse, so the result is true.
            return true;
        }

        /// <summary>
        /// Fills one rectangle from Left, Top, Right and Bottom children; a missing child leaves
        /// that side as it was.
        /// </summary>
        private bool ParseUvRect(XmlNode nodeArea, ref RECTF rect, string Temp)
        {
            XmlNode Node = null;

            Node = nodeArea.SelectSingleNode("Left");

            if (Node != null)
            {
                // float.TryParse stores 0 on bad text. It uses the current culture, as does the
                // float ToString in WriteRectvalue, so a file reads back as written under the
                // culture that saved it.
                float.TryParse(Node.InnerText.ToLower(), out rect.left);
            }
            Node = nodeArea.SelectSingleNode("Top");

            if (Node != null)
            {
                float.TryParse(Node.InnerText.ToLower(), out rect.top);
            }
            Node = nodeArea.SelectSingleNode("Right");

            if (Node != null)
            {
                float.TryParse(Node.InnerText.ToLower(), out rect.right);
            }

            Node = nodeArea.SelectSingleNode("Bottom");

            if (Node != null)
            {
                float.TryParse(Node.InnerText.ToLower(), out rect.bottom);
            }
            return true;
        }
        #endregion
        #region Inhibit - Misc
        /// <summary>
        /// Parse Inhibit Settings
        /// </summary>
        /// <param name="xmlNode">XmL Node Objects</param>
        /// <param name="inhibit">Inhibit</param>
        /// <returns>bool</returns>
        private bool ParseInhibit(ref Inhibit inhibit, XmlNode xmlNode)
        {
            // Only the Type child is read; the inhibit struct's other fields are left as they
            // were.
            XmlNode Node = null;

            // Inhibit Format
            Node = xmlNode.SelectSingleNode("Type");

            if (Node != null)
            {
                // Lower-cased because StringToInhibitType compares case-sensitively.
                inhibit.type = StringToInhibitType(Node.InnerText.ToLower());
                Node = null;
            }
            return true;
        }
        #endregion
        #region Kpanel - Misc
        /// <summary>
        /// Parse KPanel Settings
        /// </summary>
        /// <param name="xmlNode">XmL Node Objects</param>
        /// <param name="panel">KPanel</param>
        /// <returns>bool</returns>
        private bool ParseKPanel(ref KPanel panel, XmlNode xmlNode)
        {
            // Reads one side's K panel settings from a KPanel/front or KPanel/back element.
            XmlNode Node = null;
            // Panel Mode
            Node = xmlNode.SelectSingleNode("Mode");

            if (Node != null)
            {
                // Gives the byte mode 0 to 3; unknown text gives 0, mixed.
                panel.mode = StringToKMode(Node.InnerText.ToLower());
                Node = null;
            }

            // Panel Orientation
            Node = xmlNode.SelectSingleNode("Orientation");

            if (Node != null)
            {
                // StringToOrientation returns 1 or 2, which fit the byte field.
                panel.orientation = (byte)StringToOrientation(Node.InnerText.ToLower());
                Node = null;
            }
            // Area Unit
            Node = xmlNode.SelectSingleNode("Unit");

            if (Node != null)
            {
                panel.areasUnit = (byte)StringToUnit(Node.InnerText.ToLower());
            }


            // Area Count
            Node = xmlNode.SelectSingleNode("AreaCount");

            if (Node != null)
            {
                // Read first but replaced below whenever an Areas element exists.
                int.TryParse(Node.InnerText.ToLower(), out panel.areaCnt);
            }
            // Area

            XmlNode nodeAreas = xmlNode.SelectSingleNode("Areas");

            if (nodeAreas != null)
            {
                // The count becomes the number of child nodes under Areas: Area_0 and Area_1 give
                // 2 even if AreaCount said 6.
                panel.areaCnt = nodeAreas.ChildNodes.Count;
                for (int i = 0; i < nodeAreas.ChildNodes.Count; i++)
                {
                    // A fresh rectangle each pass, so a side missing from the file takes the value
                    // new RECTF() holds rather than the panel's old one.
                    RECTF rect = new RECTF();

                    string szRectTemp = string.Format("Area_{0}", i);

                    // Looked up by name, not by position; a child with another name raises the
                    // count but fills no slot.
                    XmlNode nodeArea = nodeAreas.SelectSingleNode(szRectTemp);

                    if (nodeArea != null)
                    {
                        Node = nodeArea.SelectSingleNode("Left");
                        if (Node != null)
                        {
                            // Bad text stores 0 for this side through TryParse.
                            float.TryParse(Node.InnerText.ToLower(), out rect.left);
                        }
                        Node = nodeArea.SelectSingleNode("Top");
                        if (Node != null)
                        {
                            float.TryParse(Node.InnerText.ToLower(), out rect.top);
                        }
                        Node = nodeArea.SelectSingleNode("Right");
                        if (Node != null)
                        {
                            float.TryParse(Node.InnerText.ToLower(), out rect.right);
                        }

                        Node = nodeArea.SelectSingleNode("Bottom");
                        if (Node != null)
                        {
                            float.TryParse(Node.InnerText.ToLower(), out rect.bottom);
                        }

                        // Only indices 0 to 5 have slots; with more children the extra rectangles
                        // are read and dropped.
                        switch (i)
                        {
                            case 0:
                                panel.Area0 = rect;
                                break;
                            case 1:
                                panel.Area1 = rect;
                                break;
                            case 2:
                                panel.Area2 = rect;
                                break;
                            case 3:
                                panel.Area3 = rect;
                                break;
                            case 4:
                                panel.Area4 = rect;
                                break;
                            case 5:
                                panel.Area5 = rect;
                                break;
                        }
                    }
                }
            }

            // Intensity
            Node = xmlNode.SelectSingleNode("Intensity");

            if (Node != null)
            {
                string szTemp = Node.InnerText.ToLower();

                // Intensity follows the written form "{R,G,B}", each channel one to three digits.
                // For example "{12,34,156}" gives red 12, green 34, blue 156. Fewer than three
                // channels throw, and a channel that is not a number is left at 0.
                string[] rgb = szTemp.Trim('{', '}').Split(',');
                byte.TryParse(rgb[0], out panel.nearBlackLevel.rgbRed);
                byte.TryParse(rgb[1], out panel.nearBlackLevel.rgbGreen);
                byte.TryParse(rgb[2], out panel.nearBlackLevel.rgbBlue);

                Node = null;
            }

            // Mono Extraction
            Node = xmlNode.SelectSingleNode("MonoExtraction");

            if (Node != null)
            {
                // Lower-cased text is matched by substring, so the phrases may appear in any
                // order.
                panel.monoExtraction = StringToMonoExtraction(Node.InnerText.ToLower());
                Node = null;
            }

            // Color  Extraction
            Node = xmlNode.SelectSingleNode("ColorExtraction");

            if (Node != null)
            {
                // Lower-cased text; "undefined area" is checked before "defined area" inside the
                // helper.
                panel.colorExtraction = StringToColorExtraction(Node.InnerText.ToLower());
                Node = null;
            }

            // Disable Extraction
            Node = xmlNode.SelectSingleNode("DisableExtraction");

            if (Node != null)
            {
                // Int 1 or 0 from a case-insensitive yes.
                panel.disableExtraction = Node.InnerText.ToLower().Equals("yes") ? 1 : 0;
                Node = null;
            }
            return true;
        }
        #endregion
        #region Devmode
        /// <summary>
        /// Convert Devmode XML to Devmode struct
        /// </summary>
        /// <param name="devmodeXML">devmode XML</param>
        /// <param name="devmode">devmode struct</param>
        /// <returns>bool</returns>
        public bool ParseDevmodeXML(ref string devmodeXML, ref ZMotifDevMode devmode)
        {
            // Takes XML text, not a file name. The string is passed by ref but not changed here.
            StringReader Sread = new StringReader(devmodeXML);
            XmlReader Reader = XmlReader.Create(Sread);

            //Create a document instance from the reader.
            XmlDocument doc = new XmlDocument();
            // Load throws XmlException on malformed text, and nothing in this method catches it.
            doc.Load(Reader);


            // Every lookup is an absolute path from the document root, so the context node makes
            // no difference. If the root element has another name, every lookup is null and the
            // struct is left untouched.
            const string DM_ROOT = "/ZMotifPrinterSettings";
            XmlNode Node;

            // dmDeviceName
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDeviceName");

            if (Node != null)
            {
                // Stored as found; SaveDevmodeXML writes the fixed "DefaultPrinter" here, not the
                // struct's name.
                devmode.dm.dmDeviceName = Node.InnerText;
                Node = null;
            }

            // dmSpecVersion
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmSpecVersion");

            if (Node != null)
            {
                // short.Parse throws on empty, non-numeric or out-of-range text, beyond -32768 to
                // 32767; fields already assigned through the ref parameter keep their new values.
                devmode.dm.dmSpecVersion = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmDriverVersion
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDriverVersion");

            if (Node != null)
            {
                devmode.dm.dmDriverVersion = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmSize
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmSize");

            if (Node != null)
            {
                devmode.dm.dmSize = short.Parse(Node.InnerText);
                Node = null;
            }


            // dmDriverExtra
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDriverExtra");

            if (Node != null)
            {
                devmode.dm.dmDriverExtra = short.Parse(Node.InnerText);
                Node = null;
            }


            // dmFields
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmFields");

            if (Node != null)
            {
                // int.Parse, so the full 32-bit range is accepted.
                devmode.dm.dmFields = int.Parse(Node.InnerText);

                Node = null;
            }


            // dmOrientation
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmOrientation");

            if (Node != null)
            {
                // Passed without lower-casing, and StringToOrientation is case-sensitive.
                devmode.dm.dmOrientation = (short)StringToOrientation(Node.InnerText);
                Node = null;
            }


            // dmPaperSize
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmPaperSize");

            if (Node != null)
            {
                devmode.dm.dmPaperSize = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmPaperLength
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmPaperLength");

            if (Node != null)
            {
                devmode.dm.dmPaperLength = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmPaperWidth
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmPaperWidth");

            if (Node != null)
            {
                devmode.dm.dmPaperWidth = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmScale
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmScale");

            if (Node != null)
            {
                devmode.dm.dmScale = short.Parse(Node.InnerText);
                Node = null;
            }


            // dmCopies
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmCopies");

            if (Node != null)
            {
                devmode.dm.dmCopies = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmDefaultSource
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDefaultSource");

            if (Node != null)
            {
                // Text such as "single card feed slot" becomes bin 256; unknown text becomes 257.
                devmode.dm.dmDefaultSource = StringToCardSource(Node.InnerText);
                Node = null;
            }


            //dmPrintQuality
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmPrintQuality");

            if (Node != null)
            {
                devmode.dm.dmPrintQuality = short.Parse(Node.InnerText);
                Node = null;
            }


            // dmColor
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmColor");

            if (Node != null)
            {
                devmode.dm.dmColor = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmDuplex
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDuplex");

            if (Node != null)
            {
                devmode.dm.dmDuplex = short.Parse(Node.InnerText);
                Node = null;
            }


            // dmYResolution
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmYResolution");

            if (Node != null)
            {
                devmode.dm.dmYResolution = short.Parse(Node.InnerText);
                Node = null;
            }

            //dmTTOption
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmTTOption");

            if (Node != null)
            {
                devmode.dm.dmTTOption = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmCollate
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmCollate");

            if (Node != null)
            {
                devmode.dm.dmCollate = short.Parse(Node.InnerText);
                Node = null;
            }

            // dmFormName
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmFormName");

            if (Node != null)
            {
                devmode.dm.dmFormName = Node.InnerText;
                Node = null;
            }


            // dmNUP
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmNup");

            if (Node != null)
            {
                // int.Parse throws on empty or non-numeric text.
                devmode.dm.dmNup = int.Parse(Node.InnerText);
                Node = null;
            }

            // dmICMMethod
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmICMMethod");
            if (Node != null)
            {
                devmode.dm.dmICMMethod = int.Parse(Node.InnerText);
                Node = null;
            }


            // dmICMIntent
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmICMIntent");

            if (Node != null)
            {
                devmode.dm.dmICMIntent = int.Parse(Node.InnerText);
                Node = null;
            }

            //dmMediaType
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmMediaType");

            if (Node != null)
            {
                // The enum result is stored as its int value.
                devmode.dm.dmMediaType = (int)StringToMediaType(Node.InnerText);
                Node = null;
            }

            // dmDitherType
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/dmDitherType");

            if (Node != null)
            {
                devmode.dm.dmDitherType = int.Parse(Node.InnerText);
                Node = null;
            }

            // Print Side
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/PrintSide");

            if (Node != null)
            {
                // Case-insensitive; unknown text gives Both.
                devmode.printSide = StringToPrintSide(Node.InnerText);
                Node = null;
            }


            //Front Rotation
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontRotation");

            if (Node != null)
            {
                // Case-sensitive "yes" gives enum value 1, anything else 0; the writer emits "yes"
                // only for Rotate_180.
                devmode.frontRotation = (ZMOTIFPRINTERLib.RotationEnum)(Node.InnerText.Equals("yes") ? 1 : 0);
                Node = null;
            }

            //Back Rotation
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackRotation");

            if (Node != null)
            {
                devmode.backRotation = (ZMOTIFPRINTERLib.RotationEnum)(Node.InnerText.Equals("yes") ? 1 : 0);
                Node = null;
            }

            // Card Type
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/CardType");

            if (Node != null)
            {
                // byte.Parse; text above 255 throws.
                devmode.cardType = byte.Parse(Node.InnerText);
                Node = null;
            }

            // Encrytion Enabled
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/EncryptionEnabled");

            if (Node != null)
            {
                // Case-sensitive, unlike the MagData flags: "Yes" gives false here.
                devmode.encryptionEnabled = Node.InnerText.Equals("yes") ? true : false;
                Node = null;
            }

            // Authentication Enabled
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/AuthenticationEnabled");

            if (Node != null)
            {
                devmode.authenticationEnabled = Node.InnerText.Equals("yes") ? true : false;
                Node = null;
            }

            // Erase Card
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/EraseCardImmediately");

            if (Node != null)
            {
                // Exact, case-sensitive words; anything else gives 2.
                devmode.eraseCardImmediately = StringToEraseCard(Node.InnerText);
                Node = null;
            }

            // Error Control
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/ErrorControl");

            if (Node != null)
            {
                // Lower-cased inside the helper; unknown text gives 0.
                devmode.errorControl = StringToErrorControl(Node.InnerText);
                Node = null;
            }

            // Brightness
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Brightness");

            if (Node != null)
            {
                // Parsed as short and then narrowed to sbyte. In an unchecked context 200 becomes
                // -56, while text beyond the short range throws.
                devmode.brightness = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }


            // Contrast
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Contrast");

            if (Node != null)
            {
                devmode.contrast = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Gamma
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Gamma");

            if (Node != null)
            {
                devmode.gamma = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Saturation
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Saturation");

            if (Node != null)
            {
                devmode.saturation = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Red
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Red");

            if (Node != null)
            {
                devmode.red = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Green
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Green");

            if (Node != null)
            {
                devmode.green = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Blue
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Blue");

            if (Node != null)
            {
                devmode.blue = (sbyte)short.Parse(Node.InnerText);
                Node = null;
            }

            // Destination
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Destination");

            if (Node != null)
            {
                // Case-insensitive; unknown text gives LaminatorAny.
                devmode.destination = StringToDestination(Node.InnerText);
                Node = null;
            }

            // Laminate Only
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/LaminateOnly");

            if (Node != null)
            {
                // Case-sensitive "yes"; any other text gives false.
                devmode.laminateOnly = Node.InnerText.Equals("yes") ? true : false;
                Node = null;
            }

            // Sharpening
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/SharpeningFilter");

            if (Node != null)
            {
                // Case-insensitive; unknown text gives Normal.
                devmode.sharpeningFilter = StringToSharpeningFilter(Node.InnerText);
                Node = null;
            }

            // Thickness
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Thickness");

            if (Node != null)
            {
                // int.Parse throws on non-numeric text.
                devmode.thickness = int.Parse(Node.InnerText);
                Node = null;
            }

            // Front Color
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontColor");

            if (Node != null)
            {
                // The int mask from StringToColor is cast to Print_Type unchanged; for "YMCKO"
                // that is 11.
                devmode.frontColor = (Print_Type)StringToColor(Node.InnerText);
                Node = null;
            }

            // Back Color
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackColor");

            if (Node != null)
            {
                devmode.backColor = (Print_Type)StringToColor(Node.InnerText);
                Node = null;
            }

            // Log Enabled
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/LogEnabled");

            if (Node != null)
            {
                // Case-sensitive "yes"; any other text gives false.
                devmode.logEnabled = Node.InnerText.Equals("yes") ? true : false;
                Node = null;
            }

            // Create Each Day
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/CreateEachDay");

            if (Node != null)
            {
                devmode.createEachDay = Node.InnerText.Equals("yes") ? true : false;
                Node = null;
            }

            // Log File Name
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/LogFileName");

            if (Node != null)
            {
                devmode.logFileName = Node.InnerText;
                Node = null;
            }

            // Separator
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Seperator");

            if (Node != null)
            {
                // The element name is spelt "Seperator" in both reader and writer, so the two stay
                // in step.
                devmode.separatorChar = Node.InnerText;
                Node = null;
            }

            // Log Format
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/LogFormat");

            if (Node != null)
            {
                devmode.logFormat = Node.InnerText;
                Node = null;
            }

            // Contact
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Contact");

            if (Node != null)
            {
                // Case-insensitive "contact" gives true; "contactless", the writer's other word,
                // gives false.
                devmode.contact = (Node.InnerText.ToLower().Equals("contact") ? true : false);
                Node = null;
            }

            // Print Front On Back Side
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/PrintFrontOnBackSide");

            if (Node != null)
            {
                devmode.printFrontOnBackSide = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }

            //Best Print Quality
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BestPrintQuality");

            if (Node != null)
            {
                devmode.bestPrintQuality = Node.InnerText.ToLower().Equals("yes") ? true : false;
                Node = null;
            }


            // Color Preheat
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/PreheatColor");

            if (Node != null)
            {
                // Parsed as int and narrowed to sbyte, so in an unchecked context 300 becomes 44.
                devmode.colorPreHeat = (sbyte)int.Parse(Node.InnerText);

                Node = null;
            }


            // Mag data
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/MagData");

            if (Node != null)
            {
                // Hands the MagData element to ParseMagData, which fills the struct field in place
                // through ref.
                ParseMagData(ref devmode.magData, Node);
                Node = null;
            }
            // Uv front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Uv/front");

            if (Node != null)
            {
                // The paths Uv/front and Uv/back match the nesting SaveDevmodeXML writes.
                ParseUv(ref devmode.frontUv, Node);
                Node = null;
            }

            // Uv back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Uv/back");

            if (Node != null)
            {
                ParseUv(ref devmode.backUv, Node);
                Node = null;
            }

            // Inhibit front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Inhibit/front");

            if (Node != null)
            {
                // Inhibit subtrees give only the type for each side.
                ParseInhibit(ref devmode.frontInhibit, Node);
                Node = null;
            }

            // Inhibit back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/Inhibit/back");

            if (Node != null)
            {
                ParseInhibit(ref devmode.backInhibit, Node);
                Node = null;
            }

            // KPanel Front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/KPanel/front");

            if (Node != null)
            {
                // K panel settings per side; ParseKPanel recomputes the area count from the Areas
                // children.
                ParseKPanel(ref devmode.frontK, Node);
                Node = null;
            }

            // KPanel Back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/KPanel/back");

            if (Node != null)
            {
                ParseKPanel(ref devmode.backK, Node);
                Node = null;
            }

            //monip
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/MonoIPOptionsFront");

            if (Node != null)
            {
                int iMonoIPOptions = 0;

                // A number is cast straight to MonoConvTypeEnum; non-numeric text falls back to
                // diffusion.
                if (int.TryParse(Node.InnerText, out iMonoIPOptions))
                {
                    devmode.frontMono.monoOption = (MonoConvTypeEnum)iMonoIPOptions;
                }
                else
                {
                    devmode.frontMono.monoOption = MonoConvTypeEnum.MonoConvType_Diffusion;
                }
                Node = null;
            }
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/MonoIPOptionsBack");

            if (Node != null)
            {
                int iMonoIPOptions = 0;
                if (int.TryParse(Node.InnerText, out iMonoIPOptions))
                {
                    devmode.backMono.monoOption = (MonoConvTypeEnum)iMonoIPOptions;
                }
                else
                {
                    devmode.backMono.monoOption = MonoConvTypeEnum.MonoConvType_Diffusion;
                }
                Node = null;
            }

            //Bw front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontKMode");

            if (Node != null)
            {
                // Compared case-sensitively; unknown words give Mixed.
                devmode.frontMono.kMode = StringToKModeT(Node.InnerText);
                Node = null;
            }

            // Bw back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackKMode");

            if (Node != null)
            {
                devmode.backMono.kMode = StringToKModeT(Node.InnerText);
                Node = null;
            }

            // Bw Threshold Front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontMonoThreshold");

            if (Node != null)
            {
                // byte.Parse: 0 to 255, otherwise it throws.
                devmode.frontMono.threshold = byte.Parse(Node.InnerText);
                Node = null;
            }

            // Bw Threshold Back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackMonoThreshold");

            if (Node != null)
            {
                devmode.backMono.threshold = byte.Parse(Node.InnerText);
                Node = null;
            }

            //Bw Brightness Front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontMonoBrightness");

            if (Node != null)
            {
                // sbyte.Parse accepts -128 to 127 and throws outside that range, unlike the
                // top-level brightness, which is parsed as short and narrowed.
                devmode.frontMono.brightness = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            // Bw Brightness Back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackMonoBrightness");

            if (Node != null)
            {
                devmode.backMono.brightness = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            // Bw Contrast Front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontMonoContrast");

            if (Node != null)
            {
                devmode.frontMono.contrast = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            //Bw contrast Back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackMonoContrast");

            if (Node != null)
            {
                devmode.backMono.contrast = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            //KPreHeat Front
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/FrontMonoKPreheat");

            if (Node != null)
            {
                // sbyte.Parse, so the preheat text must lie between -128 and 127.
                devmode.frontMono.kPreHeat = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            // KPreHeat Back
            Node = doc.DocumentElement.SelectSingleNode(DM_ROOT + "/BackMonoKPreheat");

            if (Node != null)
            {
                devmode.backMono.kPreHeat = sbyte.Parse(Node.InnerText);
                Node = null;
            }

            // Releases the document and closes the reader over the string.
            doc = null;
            Reader.Close();

            // Returns true whenever it returns; every failure arrives as an exception.
            return true;
        }
        #endregion
        #region XML Node Creations
        /// <summary>
        /// Writes a name-and-text element with no Type attribute; used for the SecurityIDAutoPrint
        /// children.
        /// </summary>
        private bool CreateNodeWithValue(XmlWriter nodeXML,
            string strNodeName,
            string strNodeValue)
        {

            nodeXML.WriteStartElement(strNodeName);
            nodeXML.WriteString(strNodeValue);
            nodeXML.WriteEndElement();

            return true;
        }
        /// <summary>
        /// Writes an element with one attribute and text. WriteString escapes characters such as
        /// &amp; and &lt;, and the reader's InnerText returns them unescaped; the reader ignores
        /// the attribute.
        /// </summary>
        private bool CreateNodeWithAttribute(XmlWriter nodeXML,
            string strNodeName,
            string strNodeValue,
            string strAttributeName,
            string strAttributeValue)
        {

            nodeXML.WriteStartElement(strNodeName);
            nodeXML.WriteAttributeString(strAttributeName, strAttributeValue);
            nodeXML.WriteString(strNodeValue);
            nodeXML.WriteEndElement();

            return true;
        }
        #endregion
        #region save devmode
        /// <summary>
        /// Save Devmode to Devmode file
        /// </summary>
        /// <param name="strFilename">Filename</param>
        /// <param name="devmode">Devmode</param>
        /// <returns>true/false</returns>
        public bool SaveDevmodeXML(string strFilename,
            ref ZMotifDevMode devmode)
        {
            // Any exception during the write closes the writer and returns false. A failed save
            // can leave a partial file.
            XmlWriter Writer = null;
            try
            {
                // XmlWriter.Create with a path creates the file or overwrites an existing one.
                Writer = XmlWriter.Create(strFilename);

                // Writes the XML declaration before the root element.
                Writer.WriteStartDocument();
                Writer.WriteStartElement("ZMotifPrinterSettings");

                // The device name written is the fixed text "DefaultPrinter", not the struct's
                // value.
                CreateNodeWithAttribute(Writer, "dmDeviceName", "DefaultPrinter", "Type", "BCHAR");
                CreateNodeWithAttribute(Writer, "dmSpecVersion", devmode.dm.dmSpecVersion.ToString(), "Type", "WORD");
                CreateNodeWithAttribute(Writer, "dmDriverVersion", devmode.dm.dmDriverVersion.ToString(), "Type", "WORD");
                CreateNodeWithAttribute(Writer, "dmSize", devmode.dm.dmSize.ToString(), "Type", "WORD");
                CreateNodeWithAttribute(Writer, "dmDriverExtra", devmode.dm.dmDriverExtra.ToString(), "Type", "WORD");
                CreateNodeWithAttribute(Writer, "dmFields", devmode.dm.dmFields.ToString(), "Type", "WORD");
                // Orientations other than 1 and 2 are written as empty text.
                CreateNodeWithAttribute(Writer, "dmOrientation",
                    OrientationToString(devmode.dm.dmOrientation),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "dmPaperSize", devmode.dm.dmPaperSize.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmPaperLength", devmode.dm.dmPaperLength.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmPaperWidth", devmode.dm.dmPaperWidth.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmScale", devmode.dm.dmScale.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmCopies", devmode.dm.dmCopies.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmDefaultSource",
                    CardSourceToString(devmode.dm.dmDefaultSource),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "dmPrintQuality", devmode.dm.dmPrintQuality.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmColor", devmode.dm.dmColor.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmDuplex", devmode.dm.dmDuplex.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmYResolution", devmode.dm.dmYResolution.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmTTOption", devmode.dm.dmTTOption.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmCollate", devmode.dm.dmCollate.ToString(), "Type", "short");
                CreateNodeWithAttribute(Writer, "dmNup", devmode.dm.dmNup.ToString(), "Type", "DWORD");
                CreateNodeWithAttribute(Writer, "dmICMMethod", devmode.dm.dmICMMethod.ToString(), "Type", "DWORD");
                CreateNodeWithAttribute(Writer, "dmICMIntent", devmode.dm.dmICMIntent.ToString(), "Type", "DWORD");
                // The stored int is cast back to MediaType; unlisted values become "unknown".
                CreateNodeWithAttribute(Writer, "dmMediaType",
                    MediaTypeToString((MediaType)devmode.dm.dmMediaType),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "dmDitherType", devmode.dm.dmDitherType.ToString(), "Type", "DWORD");
                CreateNodeWithAttribute(Writer, "PrintSide",
                    PrintSideToString(devmode.printSide),
                    "Type", "string");
                // Only Rotate_180 writes "yes"; the reader turns "yes" into enum value 1.
                CreateNodeWithAttribute(Writer, "FrontRotation",
                    devmode.frontRotation == ZMOTIFPRINTERLib.RotationEnum.Rotate_180 ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "BackRotation",
                    devmode.backRotation == ZMOTIFPRINTERLib.RotationEnum.Rotate_180 ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "CardType",
                    devmode.cardType.ToString(),
                    "Type", "DWORD");
                CreateNodeWithAttribute(Writer, "EncryptionEnabled",
                    devmode.encryptionEnabled ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "AuthenticationEnabled",
                    devmode.authenticationEnabled ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "EraseCardImmediately",
                    EraseCardToString(devmode.eraseCardImmediately),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "AuthenticationEnabled",
                    devmode.authenticationEnabled ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "ErrorControl",
                    ErrorControlToString(devmode.errorControl),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "AuthenticationEnabled",
                    devmode.authenticationEnabled ? "yes" : "no",
                    "Type", "string");
                // The order of elements here differs from the reader's, which does not matter
                // because the reader finds each element by path.
                CreateNodeWithAttribute(Writer, "Brightness", devmode.brightness.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Contrast", devmode.contrast.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Saturation", devmode.saturation.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Gamma", devmode.gamma.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Red", devmode.red.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Green", devmode.green.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Blue", devmode.blue.ToString(), "Type", "int");
                CreateNodeWithAttribute(Writer, "Destination",
                    DestinationToString(devmode.destination),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "LaminateOnly",
                    devmode.laminateOnly ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "SharpeningFilter",
                    SharpeningFilterToString(devmode.sharpeningFilter),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "Thickness", devmode.thickness.ToString(), "Type", "int");
                // The colour word becomes letters, for example 3 gives "YMCK".
                CreateNodeWithAttribute(Writer, "FrontColor",
                    ColorToString((int)devmode.frontColor),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "BackColor",
                    ColorToString((int)devmode.backColor),
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "LogEnabled",
                    devmode.logEnabled ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "CreateEachDay",
                    devmode.createEachDay ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "LogFileName",
                    devmode.logFileName,
                    "Type", "string");
                // Element name "Seperator" matches the reader's lookup.
                CreateNodeWithAttribute(Writer, "Seperator", devmode.separatorChar,
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "LogFormat",
                    devmode.logFormat,
                    "Type", "string");
                // The boolean becomes "contact" or "contactless".
                CreateNodeWithAttribute(Writer, "Contact",
                    devmode.contact ? "contact" : "contactless",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "PrintFrontOnBackSide",
                    devmode.printFrontOnBackSide ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "BestPrintQuality",
                    devmode.bestPrintQuality ? "yes" : "no",
                    "Type", "string");
                CreateNodeWithAttribute(Writer, "PreheatColor", devmode.colorPreHeat.ToString(), "Type", "int");

                // The nesting Inhibit/front and Inhibit/back must match the paths ParseDevmodeXML
                // selects.
                Writer.WriteStartElement("Inhibit");
                Writer.WriteStartElement("front");

                CreateNodeWithAttribute(Writer,
                    "Type",
                    InhibitTypeToString(devmode.frontInhibit.type),
                    "Type", "string");

                Writer.WriteEndElement();

                Writer.WriteStartElement("back");

                CreateNodeWithAttribute(Writer,
                    "Type",
                    InhibitTypeToString(devmode.backInhibit.type),
                    "Type", "string");

                Writer.WriteEndElement();
                // Closes Inhibit; each WriteStartElement needs its own WriteEndElement, or later
                // elements nest inside the wrong parent.
                Writer.WriteEndElement();
                Writer.WriteStartElement("Uv");
                Writer.WriteStartElement("front");
                // Writes the front UV settings inside Uv/front.
                AddUvElements(Writer, devmode.frontUv);
                Writer.WriteEndElement();
                Writer.WriteStartElement("back");
                AddUvElements(Writer, devmode.backUv);
                Writer.WriteEndElement();
                Writer.WriteEndElement();
                Writer.WriteStartElement("KPanel");
                Writer.WriteStartElement("front");
                // Writes the front K panel settings inside KPanel/front.
                AddKPanelElements(Writer, devmode.frontK);
                Writer.WriteEndElement();
                Writer.WriteStartElement("back");

                AddKPanelElements(Writer, devmode.backK);
                Writer.WriteEndElement();
                Writer.WriteEndElement();
                Writer.WriteStartElement("MagData");

                // MagData children, including the three Track_n elements, come from
                // AddMagDataElements.
                AddMagDataElements(Writer, devmode.magData);
                Writer.WriteEndElement();
                // The mono conversion option is stored as its integer, which the reader TryParses
                // back.
                CreateNodeWithAttribute(Writer,
                    "MonoIPOptionsFront",
                    ((int)devmode.frontMono.monoOption).ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer, "MonoIPOptionsBack",
                    ((int)devmode.backMono.monoOption).ToString(),
                    "Type", "int");

                // The K mode is written as a word through the int overload of KModeToString.
                CreateNodeWithAttribute(Writer,
                    "FrontKMode",
                    KModeToString((int)devmode.frontMono.kMode),
                    "Type", "int");
                CreateNodeWithAttribute(Writer, "BackKMode",
                    KModeToString((int)devmode.backMono.kMode),
                    "Type", "int");
                CreateNodeWithAttribute(Writer,
                    "FrontMonoThreshold",
                    devmode.frontMono.threshold.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute( Writer, "BackMonoThreshold",
                    devmode.backMono.threshold.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer,
                    "FrontMonoBrightness",
                    devmode.frontMono.brightness.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer, "BackMonoBrightness",
                    devmode.backMono.brightness.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer,
                    "FrontMonoContrast",
                    devmode.frontMono.contrast.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer, "BackMonoContrast",
                    devmode.backMono.contrast.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer,
                    "FrontMonoKPreheat",
                    devmode.frontMono.kPreHeat.ToString(),
                    "Type", "int");
                CreateNodeWithAttribute(Writer, "BackMonoKPreheat",
                    devmode.backMono.kPreHeat.ToString(),
                    "Type", "int");
                // Closes the ZMotifPrinterSettings root opened at the top.
                Writer.WriteEndElement();
                Writer.WriteEndDocument();

                // Close flushes and releases the file.
                Writer.Close();
            }
            catch (Exception)
            {
                if (Writer != null)
                {
                    Writer.Close();
                }
                return false;
            }
            // Reached only when every write completed.
            return true;
        }
        /// <summary>
        /// Rect offset - node add.
        /// </summary>
        /// <param name="Writer">XML writer</param>
        /// <param name="Temp">Area Value</param>
        /// <param name="rect">rectangle value</param>
        /// <returns>bool</returns>
        private bool WriteRectvalue(XmlWriter Writer, string Temp, RECTF rect)
        {
            // Opens an element named by Temp, such as Area_2, for one rectangle.
            Writer.WriteStartElement(Temp);

            // float ToString uses the current culture, matching the TryParse in the readers.
            CreateNodeWithAttribute(Writer, "Left", rect.left.ToString(), "Type", "string");
            CreateNodeWithAttribute(Writer, "Top", rect.top.ToString(), "Type", "string");
            CreateNodeWithAttribute(Writer, "Right", rect.right.ToString(), "Type", "string");
            CreateNodeWithAttribute(Writer, "Bottom", rect.bottom.ToString(), "Type", "string");

            Writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// UV Elements Addition in Node
        /// </summary>
        /// <param name="Writer">XML Node Objects</param>
        /// <param name="uvObject">Uv Object</param>
        /// <returns>bool</returns>
        private bool AddUvElements(XmlWriter Writer, Uv uvObject)
        {

            // Element names written for one side match the lookups in ParseUv; the order does not
            // matter to the reader.
            CreateNodeWithAttribute(Writer, "Type", UvTypeToString(uvObject.type), "Type", "string");

            CreateNodeWithAttribute(Writer, "Rotation", uvObject.rotationEnabled == 1 ? "yes" : "no", "Type", "string");
            CreateNodeWithAttribute(Writer, "Orientation", OrientationToString((short)uvObject.orientation), "Type", "string");
            CreateNodeWithAttribute(Writer, "Options", UvOptionsToString(uvObject.uvOptions), "Type", "string");
            CreateNodeWithAttribute(Writer, "Invert", uvObject.invert == 1 ? "yes" : "no", "Type", "string");
            CreateNodeWithAttribute(Writer, "DoublePass", uvObject.doublePass == 1 ? "yes" : "no", "Type", "string");
            CreateNodeWithAttribute(Writer, "Extract", uvObject.extract == 1 ? "yes" : "no", "Type", "BOOL");
            CreateNodeWithAttribute(Writer, "Unit", UnitToString(uvObject.areasUnit), "Type", "string");
            CreateNodeWithAttribute(Writer, "AreaCount", uvObject.areaCnt.ToString(), "Type", "int");
            // All six rectangles are written whatever areaCnt holds, matching ParseUv's fixed
            // Area_0 to Area_5 lookups.
            Writer.WriteStartElement("Areas");

            string szRectTemp = "Area_0";

            WriteRectvalue(Writer, szRectTemp, uvObject.Area0);

            szRectTemp = "Area_1";
            WriteRectvalue(Writer, szRectTemp, uvObject.Area1);

            szRectTemp = "Area_2";
            WriteRectvalue(Writer, szRectTemp, uvObject.Area2);

            szRectTemp = "Area_3";
            WriteRectvalue(Writer, szRectTemp, uvObject.Area3);

            szRectTemp = "Area_4";
            WriteRectvalue(Writer, szRectTemp, uvObject.Area4);

            szRectTemp = "Area_5";
            WriteRectvalue(Writer, szRectTemp, uvObject.Area5);

            Writer.WriteEndElement();
            CreateNodeWithAttribute(Writer,
                "SecurityIdEnabled",
                uvObject.securityIdEnabled == 1 ? "yes" : "no",
                "Type", "BOOL");
            CreateNodeWithAttribute(Writer, "SubType",
                UvSubTypeToString(uvObject.subType),
                "Type", "string");

            // SecurityIDAutoPrint holds location, texttype and invert as plain elements without a
            // Type attribute.
            Writer.WriteStartElement("SecurityIDAutoPrint");

            CreateNodeWithValue(Writer, "location",
                LocationToString(uvObject.securityID.location));
            CreateNodeWithValue(Writer, "texttype",
                UvTextTypeToString(uvObject.securityID.textType));
            CreateNodeWithValue(Writer, "invert",
                uvObject.securityID.invertText == 1 ? "yes" : "no");

            Writer.WriteEndElement();

            return true;
        }
        /// <summary>
        /// Add KPanel Attributes to XmL file.
        /// </summary>
        /// <param name="Writer">XML writer</param>
        /// <param name="panelObject">panel Attributes</param>
        /// <returns>bool</returns>
        private bool AddKPanelElements(XmlWriter Writer, KPanel panelObject)
        {
            /* KPanel Type */
            CreateNodeWithAttribute(Writer, "Mode", KModeToString(panelObject.mode), "Type", "string");

            /* KPanel Orientation */
            CreateNodeWithAttribute(Writer, "Orientation",
                OrientationToString(panelObject.orientation),
                "Type", "string");

            /* KPanel Unit */
            CreateNodeWithAttribute(Writer, "Unit", UnitToString(panelObject.areasUnit), "Type", "string");
            /* KPanel Area Count */
            CreateNodeWithAttribute(Writer, "AreaCount", panelObject.areaCnt.ToString(), "Type", "int");
            {
                // One Area_i per counted area: the reader takes the count from the children.
                Writer.WriteStartElement("Areas");
                // Copies the six slots into an array so the loop can index them.
                RECTF[] areas = { panelObject.Area0, panelObject.Area1, panelObject.Area2, panelObject.Area3, panelObject.Area4, panelObject.Area5 };
                // Stops at the smaller of areaCnt and 6; a count of 0 or below writes an empty
                // Areas element.
                for (int i = 0; i < panelObject.areaCnt && i < areas.Length; i++)
                {
                    WriteRectvalue(Writer, string.Format("Area_{0}", i), areas[i]);
                }
                // After Areas closes, Intensity pads each channel with D2: red 5, green 120, blue
                // 7 give "{05,120,07}", which ParseKPanel splits back into 5, 120 and 7.
                Writer.WriteEndElement();
            }
            /* KPanel Intensity */
            CreateNodeWithAttribute(Writer, "Intensity",
                "{" + (panelObject.nearBlackLevel.rgbRed).ToString("D2") + "," +
                panelObject.nearBlackLevel.rgbGreen.ToString("D2") + "," +
                panelObject.nearBlackLevel.rgbBlue.ToString("D2") + "}",
                "Type", "string");
            /* KPanel Mono Extraction */
            CreateNodeWithAttribute(Writer, "MonoExtraction",
                MonoExtractionToString(panelObject.monoExtraction),
                "Type", "string");
            /* KPanel Color Extraction */
            CreateNodeWithAttribute(Writer, "ColorExtraction",
                ColorExtractionToString(panelObject.colorExtraction),
                "Type", "string");
            /* KPanel Disable Extraction */
            CreateNodeWithAttribute(Writer, "DisableExtraction",
                panelObject.disableExtraction == 1 ? "yes" : "no",
                "Type", "string");
            // ParseKPanel reads the extraction texts and the DisableExtraction flag with
            // case-insensitive tests.
            return true;
        }
        /// <summary>
        /// Add Track Attributes to XmL file.
        /// </summary>
        /// <param name="Writer">XML writer</param>
        /// <param name="trackAttributes">track Attributes</param>
        /// <returns>bool</returns>
        private bool AddTrackAttributes(XmlWriter Writer, TrackAttributes trackAttributes)
        {
            /* Track Data Format */
            CreateNodeWithAttribute(Writer, "TrackDataFormat",
                                     trackAttributes.trackDataFormat.ToString(),
                                     "Type", "string");

            /* Track Character */
            CreateNodeWithAttribute(Writer, "CharSize",
                                     trackAttributes.charSize.ToString(),
                                    "Type", "int");

            /* Track SentinelStart */
            CreateNodeWithAttribute(Writer, "SentinelStart",
                                     ((char)(trackAttributes.sentinelStart)).ToString(),
                                     "Type", "CHAR");
            /* Track SentinalEnd */
            CreateNodeWithAttribute(Writer, "SentinelEnd",
                                     ((char)(trackAttributes.sentinelEnd)).ToString(),
                                    "Type", "CHAR");

            /*  Track Sentinel format */
            CreateNodeWithAttribute(Writer, "SentinelStartOffset",
                                     trackAttributes.sentinelFormat.ToString(),
                                      "Type", "int");

            /* Track Density. */
            CreateNodeWithAttribute(Writer, "TrackDensity",
                                     trackAttributes.trackDensity.ToString(),
                                     "Type", "int");

            /* Track Parity. */
            CreateNodeWithAttribute(Writer,
                                    "Parity",
                                    ParityToString(trackAttributes.parity),
                                    "Type", "string");
            /* Track type */
            CreateNodeWithAttribute(Writer,
                                     "TrackType",
                                     TrackTypeToString(trackAttributes.TrackType),
                                     "type", "string");
            // All eight elements are written unconditionally; parity outside 0 and 1 becomes empty
            // text, which ParseTrackAttributes reads as 1, and the track type uses the words
            // StringToTrackType matches.
            return true;
        }
        /// <summary>
        /// Add Mag Data Elements to XmL file.
        /// </summary>
        /// <param name="Writer">XML writer</param>
        /// <param name="magData">mag Data</param>    
        /// <returns>bool</returns>
        private bool AddMagDataElements(XmlWriter Writer, MagData magData)
        {
            /* Mag Encode Enabled. */
            CreateNodeWithAttribute(Writer, "MagEncodeEnabled",
                                     magData.magEncodeEnabled ? "yes" : "no",
                                     "Type", "string");
            /* Mag Verify Required. */
            CreateNodeWithAttribute(Writer, "MagVerifyRequired",
                                    magData.MagVerifyRequired ? "yes" : "no",
                                     "Type", "string");
            /* Mag Encode Coercivity. */
            CreateNodeWithAttribute(Writer, "MagEncodeCoercivity",
                                     CoercivityToString(magData.magEncodeCoercivity),
                                     "Type", "string");
            /* Mag Read Enabled. */
            CreateNodeWithAttribute(Writer, "MagReadEnabled",
                                     magData.magReadEnabled ? "yes" : "no",
                                     "Type", "string");
            /* EIN Required. */
            CreateNodeWithAttribute(Writer, "EinRequired",
                                     magData.einRequired ? "yes" : "no",
                                     "Type", "string");
            // The EIN read-back and override flags are written as yes or no, which ParseMagData
            // compares case-insensitively.
            CreateNodeWithAttribute(Writer, "EINReadBack",
                                     magData.einReadBack ? "yes" : "no",
                                     "Type", "string");
            CreateNodeWithAttribute(Writer, "OverrideMag",
                                     magData.overrideMag ? "yes" : "no",
                                     "Type", "string");

            /* Mag Stripe Location. */
            CreateNodeWithAttribute(Writer,
                                    "MagStripeLocation",
                                    magData.magStripeLocation ? "front" : "back",
                                    "Type", "string");
            /* Mag Encode Type. */
            CreateNodeWithAttribute(Writer, "MagEncodeType",
                                     MagEncodeTypeToString(magData.magEncodeType),
                                     "Type", "string");
            /* Mag Encode Only. */
            CreateNodeWithAttribute(Writer, "MagEncodeOnly",
                                     magData.magEncodeOnly ? "yes" : "no",
                                     "Type", "string");

            /* Mag Stripe Extraction */

            Writer.WriteStartElement("MagStripeExtraction");
            // One extraction entry named MagStripeExtraction_0 holds magStripeExtraction1 as text.
            CreateNodeWithAttribute(Writer,
                                    "MagStripeExtraction_0",
                                    magData.magStripeExtraction1,
                                    "Type", "CHAR");
            Writer.WriteEndElement();

            /* Add track attributes. */
            Writer.WriteStartElement("TrackAttributes");
            // Track_1 to Track_3 match the names ParseMagData selects under TrackAttributes.
            Writer.WriteStartElement("Track_1");
            AddTrackAttributes(Writer, magData.trackAttributes1);
            Writer.WriteEndElement();

            Writer.WriteStartElement("Track_2");
            AddTrackAttributes(Writer, magData.trackAttributes2);
            Writer.WriteEndElement();

            Writer.WriteStartElement("Track_3");
            AddTrackAttributes(Writer, magData.trackAttributes3);
            Writer.WriteEndElement();

            // Closes TrackAttributes; SaveDevmodeXML closes MagData.
            Writer.WriteEndElement();
            return true;
        }
        #endregion

        #region Track Type
        /// <summary>
        /// Track Type Conversion Used String to Match track Type.
        /// </summary>
        /// <param name="szVal">track type string</param>
        /// <returns>MagEncodingTypeEnum value</returns>
        public ZMOTIFPRINTERLib.MagEncodingTypeEnum StringToTrackType(string szVal)
        {
            // Starts at ISO, so only an exact match to another word changes the result.
            ZMOTIFPRINTERLib.MagEncodingTypeEnum Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.ISO;

            // The compare is case-sensitive and the caller passes the raw text. Unknown text
            // falls back to ISO.
            if (szVal.CompareTo("iso") == 0)
            {
                Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.ISO;
            }
            else if (szVal.CompareTo("binary") == 0)
            {
                Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.Binary;
            }
            else if (szVal.CompareTo("custom") == 0)
            {
                Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.Custom;
            }
            else if (szVal.CompareTo("aamva") == 0)
            {
                Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.AAMVA;
            }
            else if (szVal.CompareTo("jis-ii") == 0)
            {
                Value = ZMOTIFPRINTERLib.MagEncodingTypeEnum.JIS;
            }
            return Value;
        }
        /// <summary>
        /// Track Type Conversion used for XML body creation - to word conversion
        /// </summary>
        /// <param name="trackType">track Type MagEncodingTypeEnum value</param>
        /// <returns>Track Type Word Value</returns>
        public string TrackTypeToString(ZMOTIFPRINTERLib.MagEncodingTypeEnum trackType)
        {
            // Same words as MagEncodeTypeToString; ISO and any unlisted value write "iso".
            if (trackType == ZMOTIFPRINTERLib.MagEncodingTypeEnum.AAMVA)
            {
                return "aamva";
            }
            else if (trackType == ZMOTIFPRINTERLib.MagEncodingTypeEnum.Binary)
            {
                return "binary";
            }
            else if (trackType == ZMOTIFPRINTERLib.MagEncodingTypeEnum.JIS)
            {
                return "jis-ii";
            }
            else if (trackType == ZMOTIFPRINTERLib.MagEncodingTypeEnum.Custom)
            {
                return "custom";
            }
            return "iso";
        }
        #endregion
    }
}
