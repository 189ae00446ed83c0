namespace CRM.Entidades.enums
{
    public enum FormatoData
    {
        Normal,
        Real,
        DIA_MES_ANO
    }
}
