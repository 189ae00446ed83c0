namespace CRM.Entidades.enums
{
    public enum PVTabTipo
    {
        Pedido,
        Itens,
        Fechamento
    }
}
