using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDO")]
    public class Itempedido : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDO")]
        public long IDItemPedido { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime? DataPrevisaoEntrega { get; set; }
        [Column("DATAENTREGAMESANO")]
        public DateTime? Dataentregamesano { get; set; }
        [Column("DISTANCIAFRETE")]
        public string DistanciaFrete { get; set; }
        [Column("FINANCIADO")]
        public string Financiado { get; set; }
        [Column("IDAGENTE")]
        public long? IDAgente { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long? IDBancoCooperativa { get; set; }
        [Column("IDEMBALAGEM")]
        public long? IDEmbalagem { get; set; }
        [Column("IDFILIALENTREGA")]
        public long? IDFilialEntrega { get; set; }
        [Column("IDITEMTABELADEPRECO")]
        public long? IDItemTabelaDePreco { get; set; }
        [Column("IDMODALIDADEFINANCIAMENTO")]
        public long? IDModalidadeFinanciamento { get; set; }
        [Column("IDPEDIDO")]
        public long? IDPedido { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTIPODEORDEM")]
        public long? IDTipoDeOrdem { get; set; }
        [Column("IDTIPODEPAGAMENTO")]
        public long? IDTipoDePagamento { get; set; }
        [Column("IDTIPODEPROFISSIONAL")]
        public long? IDTipoDeProfissional { get; set; }
        [Column("IDTIPODEVENDA")]
        public long? IDTipoDeVenda { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
        [Column("NOMEDOPROFISSIONAL")]
        public string NomeDoProfissional { get; set; }
        [Column("NUMERODOPROJETO")]
        public string NumeroDoProjeto { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
        [Column("PERCENTUALCOMISSAO")]
        public decimal? PercentualComissao { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal? PercentualDesconto { get; set; }
        [Column("PERCENTUALDESCONTOADICIONAL")]
        public decimal? Percentualdescontoadicional { get; set; }
        [Column("PERCENTUALDESCONTOFORNECEDOR")]
        public decimal? Percentualdescontofornecedor { get; set; }
        [Column("PERCENTUALDESCONTOPONTUALIDADE")]
        public decimal? Percentualdescontopontualidade { get; set; }
        [Column("PERCENTUALFINANCIAMENTO")]
        public decimal? Percentualfinanciamento { get; set; }
        [Column("PERCENTUALPREMIACAO")]
        public decimal? Percentualpremiacao { get; set; }
        [Column("PERCENTUALPREMIACAOITEMTABELADEPRECO")]
        public decimal? Percentualpremiacaoitemtabeladepreco { get; set; }
        [Column("PERCENTUALTROCA")]
        public decimal? Percentualtroca { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADEEXPEDIDA", TypeName = "NUMERIC")]
        public decimal? Quantidadeexpedida { get; set; }
        [Column("QUINZENA")]
        public string Quinzena { get; set; }
        [Column("RECEITUARIOAGRONOMICO")]
        public string ReceituarioAgronomico { get; set; }
        [Column("ROTEIRO")]
        public string Roteiro { get; set; }
        [Column("TAXAPOSTERGACAOANTECIPACAO")]
        public decimal? Taxapostergacaoantecipacao { get; set; }
        [Column("TIPODEENTREGA")]
        public int? TipoDeEntrega { get; set; }
        [Column("TROCA")]
        public string Troca { get; set; }
        [Column("VALORACRESCIMO")]
        public decimal? ValorAcrescimo { get; set; }
        [Column("VALORCOMISSAO")]
        public decimal? ValorComissao { get; set; }
        [Column("VALORDESCONTO")]
        public decimal? ValorDesconto { get; set; }
        [Column("VALORFRETEUNITARIO", TypeName = "NUMERIC")]
        public decimal? ValorFreteUnitario { get; set; }
        [Column("VALORPREMIACAO")]
        public decimal? ValorPremiacao { get; set; }
        [Column("VALORCOMISSAOAGENTE")]
        public decimal? Valorcomissaoagente { get; set; }
        [Column("VALORDESCONTOUNITARIO")]
        public decimal? Valordescontounitario { get; set; }
        [Column("VALORITEMTABELAPRECO")]
        public decimal? Valoritemtabelapreco { get; set; }
        [Column("VALORLIQUIDOUNITARIO")]
        public decimal? Valorliquidounitario { get; set; }
        [Column("VALORLIQUIDOUNITARIOVENDEDOR")]
        public decimal? Valorliquidounitariovendedor { get; set; }
        [Column("VALORPOSTERGACAOANTECIPACAO")]
        public decimal? Valorpostergacaoantecipacao { get; set; }
        [Column("VALORPREMIACAOITEMTABELADEPRECO")]
        public decimal? Valorpremiacaoitemtabeladepreco { get; set; }
        [Column("VOLUMEEXPEDIDO")]
        public decimal? Volumeexpedido { get; set; }
        [Column("IDCAMPANHATROCA")]
        public long? IDCampanhaTroca { get; set; }
        [Column("TOTAL", TypeName = "NUMERIC")]
        public decimal? Total { get; set; }
    }
}
