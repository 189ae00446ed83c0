namespace com.pelnedex.crm.domain.plantiocolheita
{
    /// <summary>
    /// 0 means manual harvest and 1 means multiple harvest.
    /// </summary>
    public enum ColheitaMultiplaOuManualEnum
    {
        COLHEITA_MANUAL = 0,
        COLHEITA_MULTIPLA = 1,

        // Harvest typed by hand for several plots at once (the multiple-harvest screen).
        ManualMultipla = 2
    }
}
