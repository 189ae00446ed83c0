namespace CRM.Entidades.enums
{
    public enum TipoPedido
    {
    }
}
