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
        [Column("QUANTIDADEMES1", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes1 { get; set; }
        [Column("QUANTIDADEMES10", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes10 { get; set; }
        [Column("QUANTIDADEMES11", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes11 { get; set; }
        [Column("QUANTIDADEMES12", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes12 { get; set; }
        [Column("QUANTIDADEMES2", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes2 { get; set; }
        [Column("QUANTIDADEMES3", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes3 { get; set; }
        [Column("QUANTIDADEMES4", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes4 { get; set; }
        [Column("QUANTIDADEMES5", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes5 { get; set; }
        [Column("QUANTIDADEMES6", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes6 { get; set; }
        [Column("QUANTIDADEMES7", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes7 { get; set; }
        [Column("QUANTIDADEMES8", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes8 { get; set; }
        [Column("QUANTIDADEMES9", TypeName = "NUMERIC")]
        public decimal? QuantidadeMes9 { get; set; }
    }
}
