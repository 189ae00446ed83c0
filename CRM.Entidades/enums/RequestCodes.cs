namespace CRM.Entidades.enums
{
    public enum RequestCodes
    {
        ParceiroSearch,
        FiltroPropriedadeActivity,
        FiltroLocalActivity,
        FiltroNovoAtendimentoActivity
    }
}
