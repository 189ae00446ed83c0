namespace CRM.Entidades.container
{
    public enum SolicitanteOrigem
    {
        pedido,
        produto
    }
}
