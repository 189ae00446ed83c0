using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPLANEJAMENTODEATIVIDADE")]
    public class POMarketingPlanejamentoDeAtividade : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPLANEJAMENTODEATIVIDADE")]
        public long IDPOMarketingPlanejamentoDeAtividade { get; set; }
        [NotMapped]
        public Servico AtividadeMes10Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes11Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes12Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes1Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes2Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes3Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes4Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes5Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes6Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes7Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes8Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeMes9Entidade { get; set; }
        [NotMapped]
        public Servico AtividadeParaMes { get; set; }
        [NotMapped]
        public Cultura CulturaEntidade { get; set; }
        [NotMapped]
        public Dor DorEntidade { get; set; }
        [Column("IDATIVIDADEMES1")]
        public long? IDAtividadeMes1 { get; set; }
        [Column("IDATIVIDADEMES10")]
        public long? IDAtividadeMes10 { get; set; }
        [Column("IDATIVIDADEMES11")]
        public long? IDAtividadeMes11 { get; set; }
        [Column("IDATIVIDADEMES12")]
        public long? IDAtividadeMes12 { get; set; }
        [Column("IDATIVIDADEMES2")]
        public long? IDAtividadeMes2 { get; set; }
        [Column("IDATIVIDADEMES3")]
        public long? IDAtividadeMes3 { get; set; }
        [Column("IDATIVIDADEMES4")]
        public long? IDAtividadeMes4 { get; set; }
        [Column("IDATIVIDADEMES5")]
        public long? IDAtividadeMes5 { get; set; }
        [Column("IDATIVIDADEMES6")]
        public long? IDAtividadeMes6 { get; set; }
        [Column("IDATIVIDADEMES7")]
        public long? IDAtividadeMes7 { get; set; }
        [Column("IDATIVIDADEMES8")]
        public long? IDAtividadeMes8 { get; set; }
        [Column("IDATIVIDADEMES9")]
        public long? IDAtividadeMes9 { get; set; }
        [Column("IDATIVIDADEPARAMES")]
        public long IDAtividadeParaMes { get; set; }
        [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        [Column("IDDOR")]
        public long IDDor { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [Column("POMPA")]
        public string Pompa { get; set; }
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
        [Column("QUANTIDADEPARAMES")]
        public decimal QuantidadeParaMes { get; set; }
        [Column("REALIZADAPARAMES")]
        public int RealizadaParaMes { get; set; }
        [NotMapped]
        public List<POMarketingPlanejamentoDeAtividadeRealizada> listRealizadas { get; set; }
        [Column("VALORMES1", TypeName = "NUMERIC")]
        public decimal? ValorMes1 { get; set; }
        [Column("VALORMES10", TypeName = "NUMERIC")]
        public decimal? ValorMes10 { get; set; }
        [Column("VALORMES11", TypeName = "NUMERIC")]
        public decimal? ValorMes11 { get; set; }
        [Column("VALORMES12", TypeName = "NUMERIC")]
        public decimal? ValorMes12 { get; set; }
        [Column("VALORMES2", TypeName = "NUMERIC")]
        public decimal? ValorMes2 { get; set; }
        [Column("VALORMES3", TypeName = "NUMERIC")]
        public decimal? ValorMes3 { get; set; }
        [Column("VALORMES4", TypeName = "NUMERIC")]
        public decimal? ValorMes4 { get; set; }
        [Column("VALORMES5", TypeName = "NUMERIC")]
        public decimal? ValorMes5 { get; set; }
        [Column("VALORMES6", TypeName = "NUMERIC")]
        public decimal? ValorMes6 { get; set; }
        [Column("VALORMES7", TypeName = "NUMERIC")]
        public decimal? ValorMes7 { get; set; }
        [Column("VALORMES8", TypeName = "NUMERIC")]
        public decimal? ValorMes8 { get; set; }
        [Column("VALORMES9", TypeName = "NUMERIC")]
        public decimal? ValorMes9 { get; set; }
    }
}
