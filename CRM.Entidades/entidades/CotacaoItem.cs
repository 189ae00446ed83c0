using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOITEM")]
    public class CotacaoItem : SyncEntity
    {
        [Key] [Column("IDCOTACAOITEM")]
        public long IDCotacaoItem { get; set; }
        [NotMapped]
        public string Codificacao { get; set; }
        /// <summary>Description of the distribution branch's place (the list queries' FILIALDISTRIBUICAO).</summary>
        [NotMapped]
        public string FilialDistribuicao { get; set; }
        /// <summary>Description of the delivery place (the list queries' LOCALENTREGA).</summary>
        [NotMapped]
        public string LocalEntrega { get; set; }
        /// <summary>Status the item had when it was loaded (the list queries' STATUSANTERIOR).</summary>
        [NotMapped]
        public int? StatusAnterior { get; set; }
        [Column("DATAENTREGA")]
        public DateTime DataEntrega { get; set; }
        [Column("DESCONTOEMBALAGEMPORTON")]
        public decimal DescontoEmbalagemPorTon { get; set; }
        [Column("FRETENEGOCIADOPORTON")]
        public string FreteNegociadoPorTon { get; set; }
        [Column("FRETEUNITARIOPORTON")]
        public string FreteUnitarioPorTon { get; set; }
        [Column("IDAGENTE")]
        public long IDAgente { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDEMBALAGEM")]
        public long IDEmbalagem { get; set; }
        [Column("IDFILIALDISTRIBUICAO")]
        public long IDFilialDistribuicao { get; set; }
        [Column("IDFORMULADOR")]
        public long IDFormulador { get; set; }
        [Column("IDLOCALENTREGA")]
        public long IDLocalEntrega { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("IDSTATUSCOTACAO")]
        public long? IDStatusCotacao { get; set; }
        [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PERCENTUALALVO")]
        public decimal PercentualAlvo { get; set; }
        [Column("PERCENTUALCOMISSAOAGENTE")]
        public decimal PercentualComissaoAgente { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal PercentualDesconto { get; set; }
        [NotMapped]
        public string Produto { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("QUANTIDADESALDO")]
        public decimal? QuantidadeSaldo { get; set; }
        [NotMapped]
        public int Status { get; set; }
        [Column("TIPOITEM")]
        public int TipoItem { get; set; }
        [NotMapped]
        public EnumTipoRegistro TipoRegistro { get; set; }
        [Column("UNIDADEMEDIDAVENDA")]
        public string UnidadeMedidaVenda { get; set; }
        [Column("VALORALVO")]
        public decimal ValorAlvo { get; set; }
        [Column("VALORDESCONTO")]
        public decimal ValorDesconto { get; set; }
        [Column("VALORFINANCEIRO")]
        public decimal ValorFinanceiro { get; set; }
        [Column("VALORTABELA")]
        public decimal ValorTabela { get; set; }
        [Column("VALORTOTAL")]
        public decimal ValorTotal { get; set; }
        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// What a quotation item row is: kept as inserted or deleted in the open quotation, or a
        /// functionality or bonus line.
        /// </summary>
        /// <summary>
        /// What a quotation line holds (TIPOITEM): a product of the price table or a formula of
        /// the formulator.
        /// </summary>
        public enum EnumTipoItem
        {
            Item = 1,
            Formula = 2
        }
        public enum EnumTipoRegistro
        {
            Insert,
            Delete,
            FUNCIONALIDADE,
            BONIFICACAO
        }
    }
}
