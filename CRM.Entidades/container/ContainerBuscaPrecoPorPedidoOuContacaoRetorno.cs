using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetorno
    {
        public decimal PrecoBase { get; set; }
        public decimal? PercentualDescontoIncondicional { get; set; }
        public decimal? Pontualidadecondicional { get; set; }
        public decimal? PercentualDescontoComercial { get; set; }
        public decimal QuantidadeMinimaItem { get; set; }
        public decimal QuantidadeMaximaItem { get; set; }
        public decimal CustoUnitario { get; set; }
        public long? IDPVTabelaPrecoItem { get; set; }
        public TipoDescontoPadrao TipoDescontoPadrao { get; set; }
    }
}
