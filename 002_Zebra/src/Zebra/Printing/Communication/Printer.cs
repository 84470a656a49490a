namespace Zebra.Printing.Communication
{
    ///<summary>Struct for black panel optimization options.</summary>
    public struct BlackOpt
    {
        ///<summary>K panel optimization mode.</summary>
        public ZMOTIFPRINTERLib.KPanelOptimizationEnum eMode;

        ///<summary>MonoConvTypeEnum option.</summary>
        public Zebra.Printing.ZMJXML.MonoConvTypeEnum eMonoOption;

        ///<summary>Threshold value.</summary>
        public int nThreshold;

        ///<summary>Brightness value.</summary>
        public int nBrightness;

        ///<summary>Contrast value.</summary>
        public int nContrast;

        ///<summary>Preheat value.</summary>
        public int nPreheat;

        ///<summary>Contrast value.</summary>
        public int Contrast;
    }

    ///<summary>Struct for all potential calibration values.</summary>
    public struct CalibrationData
    {
        ///<summary>Printer's name value.</summary>
        public string Printername;

        ///<summary>Command value.</summary>
        public string Command;

        ///<summary>Low torque value.</summary>
        public string LowTorque;

        ///<summary>High torque value.</summary>
        public string HighTorque;

        ///<summary>RPM value.</summary>
        public string RPM;
    }

    ///<summary>Enum for all potential media sizes.</summary>
    public enum CardSize
    {
        ///<summary>Edge to edge card size.</summary>
        CARD_SIZE_EDGE_TO_EDGE = 0,

        ///<summary>P640i card size.</summary>
        CARD_SIZE_P640I = 1,

        ///<summary>ID-1 card size, the edge to edge size.</summary>
        CARD_SIZE_ID1 = CARD_SIZE_EDGE_TO_EDGE
    }

    ///<summary>Struct for all potential media/ribbon/laminate info.</summary>
    public struct AllMediaInfo
    {
        ///<summary>Ribbon's information.</summary>
        public MediaInfo ribbon;

        ///<summary>Film's information.</summary>
        public MediaInfo film;

        ///<summary>Top laminate information.</summary>
        public MediaInfo topLaminate;

        ///<summary>Bottom laminate information.</summary>
        public MediaInfo bottomLaminate;
    }

    ///<summary>Struct for card image infos.</summary>
    public struct CardImageInfo
    {
        ///<summary>Front card side.</summary>
        public SideImageInfo front;

        ///<summary>Back card side.</summary>
        public SideImageInfo back;
    }

    ///<summary>Struct for laminator cleaning information.</summary>
    public struct CleanLaminatorPageInformation
    {
        ///<summary>Cards since last cleaning in laminator card path.</summary>
        public int cardsSinceLastCleaningInLaminatorCardPath;

        ///<summary>Cards since last cleaning in laminator oven.</summary>
        public int cardsSinceLastCleaningInLaminatorOven;

        ///<summary>Cards since last cleaning in laminator rollers.</summary>
        public int cardsSinceLastCleaningInLaminatorRollers;

        ///<summary>Laminator card path cleaning interval.</summary>
        public Zebra.Printing.ZMJXML.MinMaxVal laminatorCardPathCleaningInterval;

        ///<summary>Laminator oven cleaning interval.</summary>
        public Zebra.Printing.ZMJXML.MinMaxVal laminatorOvenCleaningInterval;

        ///<summary>Laminator roller cleaning interval.</summary>
        public Zebra.Printing.ZMJXML.MinMaxVal laminatorRollerCleaningInterval;
    }
}
