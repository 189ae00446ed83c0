namespace CRM.Entidades.enums
{
    public enum ObrigatorioAssinaturaPedidoEnum
    {
        Obrigatorio,
        ApenasConfigurador
    }
}
