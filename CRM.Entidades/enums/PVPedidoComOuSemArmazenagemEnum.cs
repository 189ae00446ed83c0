namespace CRM.Entidades.enums
{
    public enum PVPedidoComOuSemArmazenagemEnum
    {
    }
}
