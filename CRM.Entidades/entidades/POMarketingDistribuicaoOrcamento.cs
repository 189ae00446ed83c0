using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGDISTRIBUICAOORCAMENTO")]
    public class POMarketingDistribuicaoOrcamento : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGDISTRIBUICAOORCAMENTO")]
        public long IDPOMarketingDistribuicaoOrcamento { get; set; }
        [Column("IDPOMARKETINGPOTENCIALORCAMENTO")]
        public long? IDPOMarketingPotencialOrcamento { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADEMES1")]
        public decimal? QuantidadeMes1 { get; set; }
        [Column("QUANTIDADEMES10")]
        public decimal? QuantidadeMes10 { get; set; }
        [Column("QUANTIDADEMES11")]
        public decimal? QuantidadeMes11 { get; set; }
        [Column("QUANTIDADEMES12")]
        public decimal? QuantidadeMes12 { get; set; }
        [Column("QUANTIDADEMES2")]
        public decimal? QuantidadeMes2 { get; set; }
        [Column("QUANTIDADEMES3")]
        public decimal? QuantidadeMes3 { get; set; }
        [Column("QUANTIDADEMES4")]
        public decimal? QuantidadeMes4 { get; set; }
        [Column("QUANTIDADEMES5")]
        public decimal? QuantidadeMes5 { get; set; }
        [Column("QUANTIDADEMES6")]
        public decimal? QuantidadeMes6 { get; set; }
        [Column("QUANTIDADEMES7")]
        public decimal? QuantidadeMes7 { get; set; }
        [Column("QUANTIDADEMES8")]
        public decimal? QuantidadeMes8 { get; set; }
        [Column("QUANTIDADEMES9")]
        public decimal? QuantidadeMes9 { get; set; }
    }
}
