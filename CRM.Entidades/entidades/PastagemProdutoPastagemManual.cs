using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PASTAGEMPRODUTOPASTAGEMMANUAL")]
    public class PastagemProdutoPastagemManual : SyncEntity
    {
        [Key] [Column("IDPASTAGEMPRODUTOPASTAGEMMANUAL")]
        public long IdPastagemProdutoPastagemManual { get; set; }
        [Column("ANO")]
        public int Ano { get; set; }
        [Column("IDPASTAGEMPRODUTO")]
        public long IdPastagemProduto { get; set; }
        [NotMapped]
        public string PastagemDescricao { get; set; }
        [Column("PRODUCAO_MES1")]
        public decimal? Producao_Mes1 { get; set; }
        [Column("PRODUCAO_MES10")]
        public decimal? Producao_Mes10 { get; set; }
        [Column("PRODUCAO_MES11")]
        public decimal? Producao_Mes11 { get; set; }
        [Column("PRODUCAO_MES12")]
        public decimal? Producao_Mes12 { get; set; }
        [Column("PRODUCAO_MES2")]
        public decimal? Producao_Mes2 { get; set; }
        [Column("PRODUCAO_MES3")]
        public decimal? Producao_Mes3 { get; set; }
        [Column("PRODUCAO_MES4")]
        public decimal? Producao_Mes4 { get; set; }
        [Column("PRODUCAO_MES5")]
        public decimal? Producao_Mes5 { get; set; }
        [Column("PRODUCAO_MES6")]
        public decimal? Producao_Mes6 { get; set; }
        [Column("PRODUCAO_MES7")]
        public decimal? Producao_Mes7 { get; set; }
        [Column("PRODUCAO_MES8")]
        public decimal? Producao_Mes8 { get; set; }
        [Column("PRODUCAO_MES9")]
        public decimal? Producao_Mes9 { get; set; }
    }
}
