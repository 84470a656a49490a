// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the JobControl interface (settings of the next job).
namespace ZMOTIFPRINTERLib
{
    public class JobControl
    {
        internal JobControl()
        {
        }

        public int CardThickness { get; set; }

        public string CardType { get; set; }

        public string PassPhrase { get; set; }

        public int ColorPreheatLevel { get; set; }

        public bool DeleteAfter { get; set; }

        public DestinationTypeEnum Destination { get; set; }

        public bool EnableOCPReprint { get; set; }

        public FeederSourceEnum FeederSource { get; set; }

        public int KPreheatLevelFront { get; set; }

        public int KPreheatLevelBack { get; set; }

        public PrintOptimizationModeEnum PrintOptimizationMode { get; set; }

        public MagEncodingTypeEnum MagEncodingType { get; set; }

        public MagCoercivityEnum MagCoercivity { get; set; }

        public bool MagVerification { get; set; }

        private readonly object[] monoConvType = new object[2];
        private readonly KPanelOptimizationEnum[] kPanelOptimization = new KPanelOptimizationEnum[2];
        private readonly object[][] side = new object[2][];
        private object[] mag;
        private EncryptionTypeEnum encryption;
        internal SmartCardTypeEnum smartCardType;

        public void ConfigureDataEncryption(EncryptionTypeEnum type, bool encryptData, bool encryptImages)
        {
            // encryptData and encryptImages are ignored; only the type is kept.
            this.encryption = type;
        }

        public void SetKPanelOptimization(SideEnum side, KPanelOptimizationEnum optimization)
        {
            this.kPanelOptimization[(int) side] = optimization;
        }

        /// <summary>The conversion is passed as the caller's own enum value.</summary>
        public void SetMonoConvType(SideEnum side, object monoConvType)
        {
            this.monoConvType[(int) side] = monoConvType;
        }

        public void SideConfiguration(SideEnum side, OrientationEnum orientation, RotationEnum rotation, SharpnessLevelEnum sharpness)
        {
            this.side[(int) side] = new object[] { orientation, rotation, sharpness };
        }

        public void MagConfiguration(SideEnum side, MagCoercivityEnum coercivity, MagEncodingTypeEnum encodingType, MagDataFormatEnum track1, MagDataFormatEnum track2, MagDataFormatEnum track3, bool verify)
        {
            this.mag = new object[] { side, track1, track2, track3 };
            this.MagCoercivity = coercivity;
            this.MagEncodingType = encodingType;
            this.MagVerification = verify;
        }

        public void SmartCardConfiguration(SideEnum side, SmartCardTypeEnum type, bool enable)
        {
            // side and enable are ignored, so even a call with enable false sets the type that
            // SmartCardDataOnly checks.
            this.smartCardType = type;
        }
    }
}
