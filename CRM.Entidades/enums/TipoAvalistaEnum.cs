namespace CRM.Entidades.enums
{
    public enum TipoAvalistaEnum
    {
        InterFisico,
        TipoCliente,
        AVALISTA_MOBILE
    }
}
