namespace CRM.Entidades.enums
{
    public enum PVPedido_Situacao
    {
        Cancelado
    }
}
