namespace CRM.Entidades.container
{
    public enum ContainerBuscaParcelaTipoBusca
    {
        BuscaPlanoEscoamento,
        BuscaPorCondicaoDePagamento
    }
}
