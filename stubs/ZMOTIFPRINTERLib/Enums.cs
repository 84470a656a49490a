// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the enums 001 uses (int-sized, as COM enums are).
namespace ZMOTIFPRINTERLib
{
    public enum WirelessSecurityTypeEnum { Open = 0, WEP40 = 1, WEP104 = 2, WPA = 3, WPA2 = 4 }

    public enum WirelessCryptoTypeEnum { NoCrypto = 0, RC4 = 1, TKIP = 2, CCMP = 3 }

    public enum RotationEnum { Rotate_0 = 0, Rotate_180 = 1 }

    public enum DestinationTypeEnum { Eject = 0, Reject = 1, Hold = 2, Feeder = 3, LaminatorTop = 4, LaminatorBottom = 5, LaminatorBoth = 6, LaminatorNone = 7, LaminatorAny = 8 }

    public enum SharpnessLevelEnum { Off = 0, Normal = 1, High = 2, Low = 3 }

    public enum MagEncodingTypeEnum { ISO = 0, AAMVA = 1, JIS = 2, Custom = 3, Binary = 4 }

    public enum MagCoercivityEnum { LowCo = 0, HighCo = 1 }

    public enum KPanelOptimizationEnum { Mixed = 0, Text = 1, Barcode = 2, Photo = 3 }

    public enum MagDataFormatEnum { ASCII = 0, Binary = 1 }
}
