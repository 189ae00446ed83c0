using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Item of a quotation: product or formula, delivery, prices, discount, freight and status.
    /// </summary>
    public class CotacaoItem
    {
        [PrimaryKey, Column("IDCOTACAOITEM")]
        public long Idcotacaoitem { get; set; }

        [Column("IDCOTACAO")]
        public long? Idcotacao { get; set; }

        [Column("TIPOITEM")]
        public int? Tipoitem { get; set; }

        [Column("IDPRODUTO")]
        public long? Idproduto { get; set; }

        [Column("PRODUTO")]
        public string Produto { get; set; }

        [Column("CODIFICACAO")]
        public string Codificacao { get; set; }

        [Column("IDFORMULADOR")]
        public long? Idformulador { get; set; }

        [Column("UNIDADEMEDIDAVENDA")]
        public string Unidademedidavenda { get; set; }

        [Column("IDLOCALENTREGA")]
        public long? Idlocalentrega { get; set; }

        [Column("LOCALENTREGA")]
        public string LocalEntrega { get; set; }

        [Column("IDFILIALDISTRIBUICAO")]
        public long? Idfilialdistribuicao { get; set; }

        [Column("FILIALDISTRIBUICAO")]
        public string FilialDistribuicao { get; set; }

        [Column("IDTABELADEPRECO")]
        public long? Idtabeladepreco { get; set; }

        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("VALORTABELA")]
        public decimal? Valortabela { get; set; }

        [Column("VALORUNITARIO")]
        public decimal? Valorunitario { get; set; }

        [Column("VALORDESCONTO")]
        public decimal? Valordesconto { get; set; }

        [Column("PERCENTUALDESCONTO")]
        public decimal? Percentualdesconto { get; set; }

        [Column("VALORALVO")]
        public decimal? Valoralvo { get; set; }

        [Column("PERCENTUALALVO")]
        public decimal? Percentualalvo { get; set; }

        [Column("VALORTOTAL")]
        public decimal? Valortotal { get; set; }

        [Column("VALORFINANCEIRO")]
        public decimal? Valorfinanceiro { get; set; }

        [Column("IDEMBALAGEM")]
        public long? Idembalagem { get; set; }

        [Column("DESCONTOEMBALAGEMPORTON")]
        public decimal? Descontoembalagemporton { get; set; }

        [Column("FRETEUNITARIOPORTON")]
        public string Freteunitarioporton { get; set; }

        [Column("FRETENEGOCIADOPORTON")]
        public string Fretenegociadoporton { get; set; }

        [Column("IDSAFRA")]
        public long? Idsafra { get; set; }

        [Column("IDAGENTE")]
        public long? Idagente { get; set; }

        [Column("PERCENTUALCOMISSAOAGENTE")]
        public decimal? Percentualcomissaoagente { get; set; }

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("STATUS")]
        public long? Status { get; set; }

        [Column("STATUSANTERIOR")]
        public long? StatusAnterior { get; set; }

        [Column("QUANTIDADESALDO")]
        public decimal? QuantidadeSaldo { get; set; }

        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }

        [Ignore]
        public EnumTipoRegistro TipoRegistro { get; set; }

        /// <summary>
        /// Whether saving the item inserts it or updates the stored row.
        /// </summary>
        public enum EnumTipoRegistro
        {
            Insert,
            Update
        }
    }
}
