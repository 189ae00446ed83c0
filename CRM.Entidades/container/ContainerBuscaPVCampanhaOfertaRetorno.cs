namespace CRM.Entidades.container
{
    public class ContainerBuscaPVCampanhaOfertaRetorno
    {
        public long IDProduto { get; set; }
        public decimal? DescontoPontualidade { get; set; }
        public decimal? DescontoPontualidadePorcentagem { get; set; }
        public long? IDPVCamapanhaOferta { get; set; }
        public decimal? DescontoValorItem { get; set; }
        public decimal? DescontoValorItemPorcentagem { get; set; }
        public decimal? DescontoValorItemPorTipoParceiro { get; set; }
        public decimal? DescontoValorItemPorTipoParceiroPorcentagem { get; set; }
    }
}
