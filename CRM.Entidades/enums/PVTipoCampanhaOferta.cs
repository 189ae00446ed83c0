namespace CRM.Entidades.enums
{
    public enum PVTipoCampanhaOferta
    {
        PorParceiroComercialTipoParceiro,
        TrocaPorProduto,
        Degrau,
        CampanhaTrocaValorProduto,
        DESCONTO_PERCENTUAL,
        BONIFICACAO_ENERGIA_SEMENTE,
        TROCA_MATERIAIS,
        DescontoPorMetaPorTipoParceiro
    }
}
