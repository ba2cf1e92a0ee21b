namespace RALDATIA_SmartM.Commons
{
    /// <summary>
    /// AFO types; AFOs of type R are skipped when a pallet is decoded.
    /// </summary>
    public enum EnumAfoStatus
    {
        R
    }

    /// <summary>
    /// Type byte of a record in the pallet's quality area.
    /// </summary>
    public enum EmIdentify
    {
        ScrewDriver = 2,
        QdataDmc = 3,
        leakTest = 5,
        PressTest = 7,
        OilTest = 10,
        FrictionTest = 11,
        DisplaceTest = 12
    }

    /// <summary>
    /// AFO numbers with a fixed role.
    /// </summary>
    public enum EmAfoId
    {
        PickUpPallet = 1
    }
}
