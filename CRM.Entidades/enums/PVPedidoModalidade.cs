namespace CRM.Entidades.enums
{
    public enum PVPedidoModalidade
    {
    }
}
