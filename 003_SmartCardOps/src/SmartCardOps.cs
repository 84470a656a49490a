/*
 * Two enums give numeric codes, one for attribute categories and one for card models; some members
 * are aliases, so two names share one value.
 */
namespace SmartCardOps
{
    public enum ATTRIB_TYPE
    {
        TYPE = 0,
        PROTOCOL,
        FEATURES,
        MEMORY,
        PIN,
        CR,
        COUNTERS,
        CLOCK,
        BIT_ORDER,
        CONFIGURATION,
        /// <summary>
        /// Shares value 0 with TYPE, so the two names can't be told apart at runtime.
        /// </summary>
        CARD_TYPE = TYPE
    }

    public enum SMART_CARD_TYPE
    {
        UNKNOWN = 0,
        SLE4406,
        SLE4418,
        SLE4428,
        SLE4432,
        SLE4436,
        SLE4442,
        SLE5536,
        AT24C01ASC,
        AT24C02SC,
        AT24C04SC,
        AT24C08SC,
        AT24C16SC,
        AT24C32SC,
        AT24C64SC,
        AT24C128SC,
        AT24C256SC,
        AT24C512SC,
        AT88SC153,
        AT88SC1608,

        /// <summary>
        /// Set explicitly to 25, so 20 to 24 are unused after AT88SC1608 ends the implicit run at
        /// 19.
        /// </summary>
        MCARDTYPE_SLE6636 = 25,
        /// <summary>
        /// Alias of SLE4442, so its value is 6.
        /// </summary>
        SLE42X2 = SLE4442,
        SLE6636 = MCARDTYPE_SLE6636
    }
}
