namespace CRM.Entidades.enums
{
    public enum PVPedidoDadoChequeOrigem
    {
    }
}
