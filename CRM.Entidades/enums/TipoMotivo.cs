namespace CRM.Entidades.enums
{
    public enum TipoMotivo
    {
        MotivoPedido,
        MotivoPedidoGrupo
    }
}
