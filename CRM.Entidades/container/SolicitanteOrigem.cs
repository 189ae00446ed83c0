namespace CRM.Entidades.container
{
    public enum SolicitanteOrigem
    {
        WebAgendaSimples,
        pedido,
        produto
    }
}
