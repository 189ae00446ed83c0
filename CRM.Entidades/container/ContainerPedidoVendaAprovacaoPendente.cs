using System;

namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAprovacaoPendente
    {
        public long? idetapaprocesso { get; set; }
        public long IDPROCESSO { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public long? IDTIPONEGOCIACAO { get; set; }
        public string INICIAL { get; set; }
        public string FINAL { get; set; }
        public long? IDFILIAL { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public int? SITUACAO { get; set; }
        public decimal PERCENTUAL { get; set; }
        public decimal? TOTALITEM { get; set; }
        public decimal? TOTALVENCIMENTO { get; set; }
        public string PRIMEIROVENCIMENTO { get; set; }
        public string FILIAL { get; set; }
        public string CODIGOPEDIDO { get; set; }
        public long? IDCONDICAODEPAGAMENTO { get; set; }
        public string CONDICAODEPAGAMENTO { get; set; }
        public string CPFCNPJ { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRO { get; set; }
        public DateTime DATAPEDIDO { get; set; }
        public decimal? VALORTOTALPEDIDO { get; set; }
        public decimal? TOTALSEMDESCONTO { get; set; }
        public decimal? LIMITEDISPONIVEL { get; set; }
        public string SAFRA { get; set; }
        public decimal VALORLIQUIDO { get; set; }
        public decimal VALORTOTALITEM { get; set; }
        public decimal? MAXDATAHORAALTERACAOCOMISSAO { get; set; }
        public decimal? VALORLIMITE { get; set; }
        public decimal? VALORUTILIZADO { get; set; }
        public DateTime? DATASTATUS { get; set; }
    }
}
