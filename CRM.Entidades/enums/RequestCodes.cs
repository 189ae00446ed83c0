namespace CRM.Entidades.enums
{
    /// <summary>
    /// The visit screen's request codes for the screens it waits on. The local and property
    /// actions start their screens with 98 and 99 (AtendimentoActivity); none is 0, the code the
    /// visit's other screens are started with.
    /// </summary>
    public enum RequestCodes
    {
        ParceiroSearch = 1,
        FiltroPropriedadeActivity = 98,
        FiltroLocalActivity = 99,
        FiltroNovoAtendimentoActivity
    }
}
