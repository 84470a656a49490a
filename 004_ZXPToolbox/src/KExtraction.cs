using System;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox
{
    /// <summary>
    /// KPanel.colorExtraction bits, as DevModeParser reads and writes them.
    /// </summary>
    [Flags]
    public enum KColorExtraction
    {
        KCE_NONE = 0,
        // Scan the area chosen by the other bits; no area bit means the full card.
        KCE_THIS_SCAN_BIT = 0x0001,
        KCE_OUT_DEFINED_AREAS_ONLY_BIT = DevModeParser.K_EXTRACT_EXCLUSION,
        KCE_IN_DEFINED_AREAS_ONLY_BIT = DevModeParser.K_EXTRACT_INCLUSION,
        KCE_PAINT_NEARBLACK_COLOR = DevModeParser.K_EXTRACT_NEAR_BLACK
    }

    /// <summary>
    /// KPanel.monoExtraction bits, as DevModeParser reads and writes them.
    /// </summary>
    [Flags]
    public enum KMonoExtraction
    {
        KME_FILTER_BLACKGRAPHIC = DevModeParser.K_EXTRACT_GRAPHICS,
        KME_FILTER_BLACKTEXT = DevModeParser.K_EXTRACT_TEXT,
        KME_FILTER_BLACKBGRAPH = DevModeParser.K_EXTRACT_MONO_BITMAP,
        KME_DETECT_BLACKCOLOR_GRAY1 = DevModeParser.K_EXTRACT_NO_COMPOSITE,
        KME_ALVE_BLACKPLANE2 = DevModeParser.K_EXTRACT_ALL_BLACK,
        KME_DETECT_BLACKCOLOR_YMCK = DevModeParser.K_EXTRACT_YMC_COMPOSITE
    }
}
