/*
 * Enums for print options, with explicit integer values.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZXPToolbox.Views {
    public enum BlackSide {
        Front = 0,
        Back = 1
    }
    public enum MagEncodingTypeEnum {
        ISO = 0,
        AAMVA = 1,
        JIS = 2,
        Custom = 3,
        Binary = 4
    }
    public enum SharpnessLevelEnum {
        Off = 0,
        Normal = 1,
        /// <summary>
        /// High and Low get the implicit values 2 and 3, continuing after Normal.
        /// </summary>
        High,
        Low
    }
}
