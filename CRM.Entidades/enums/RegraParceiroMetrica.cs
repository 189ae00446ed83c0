namespace CRM.Entidades.enums
{
    public enum RegraParceiroMetrica
    {
        TodosExeto25,
        PrioridadeA,
        ExcetoSuspect
    }
}
