namespace CRM.Entidades.enums
{
    public enum TipoOrdemCarregamento
    {
        Outros,
        Entrega,
        Retira,
        Consignado
    }
}
