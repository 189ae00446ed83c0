using System;

namespace CRM.Entidades.container
{
    public class ContainerItemPedidoVendaAprovacaoPendente
    {
        public long? IDCLASSEDEPRODUTO { get; set; }
        public long? IDETAPAPROCESSO { get; set; }
        public string ETAPAPROCESSO { get; set; }
        public string FAIXAINICIAL_AUX { get; set; }
        public decimal? FAIXAINICIAL { get; set; }
        public decimal? FAIXAFINAL { get; set; }
        public long? IDUSUARIO { get; set; }
        public long? IDPOTENCIALFATURAMENTOANUAL { get; set; }
        public long? IDITEMPEDIDOVENDA { get; set; }
        public int? TIPOBLOQUEIO { get; set; }
        public int? SITUACAO { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public long? IDPRODUTO { get; set; }
        public string PRODUTO { get; set; }
        public string CODIGOPRODUTO { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public decimal CUSTOUNITARIO { get; set; }
        public decimal VALORUNITARIO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public string QUANTIDADETROCA { get; set; }
        public decimal? TOTALSEMDESCONTO { get; set; }
        public decimal? VALORDESCONTO { get; set; }
        public decimal? PERCENTUALDESCONTO { get; set; }
        public string VALORPRATICADO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? MARGEM { get; set; }
        public string MARGEMVALOR { get; set; }
        public string COMISSAO { get; set; }
        public decimal? COMISSAOPERCENTUAL { get; set; }
        public DateTime? DATAHORAALTERACAOCOMISSAO { get; set; }
        public long? IDUSUARIOALTERACAOCOMISSAO { get; set; }
        public string DESCONTO_FAIXAINICIAL { get; set; }
        public string DESCONTO_FAIXAFINAL { get; set; }
        public string DESCONTO_SITUACAO { get; set; }
        public string BLOQUEOUDESCONTO { get; set; }
        public string PENDENTEDESCONTO { get; set; }
        public string PENDENTEACEITEDESCONTO { get; set; }
        public string MARGEM_FAIXAINICIAL { get; set; }
        public string MARGEM_FAIXAFINAL { get; set; }
        public string MARGEM_SITUACAO { get; set; }
        public string BLOQUEOUMARGEM { get; set; }
        public string PENDENTEMARGEM { get; set; }
        public string PENDENTEACEITEMARGEM { get; set; }
        public string BLOQUEOUCOMISSAO { get; set; }
        public string PENDENTECOMISSAO { get; set; }
        public string ACOESAPROVACAO { get; set; }
        public decimal? APROVACAOPORVALOR { get; set; }
        public string QTDE_CASAS_DECIMAIS { get; set; }
    }
}
