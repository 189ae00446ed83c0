namespace CRM.Entidades.enums
{
    public enum TipoInformacaoAdicionalLeadEnum
    {
        Data,
        Numero,
        Decimal
    }
}
