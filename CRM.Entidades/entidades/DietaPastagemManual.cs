using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DIETAPASTAGEMMANUAL")]
    public class DietaPastagemManual : SyncEntity
    {
        [Key] [Column("IDDIETAPASTAGEMMANUAL")]
        public long IdDietaPastagemManual { get; set; }
        [NotMapped]
        public int Ano { get; set; }
        [Column("CONSUMO_MES1")]
        public decimal? Consumo_Mes1 { get; set; }
        [Column("CONSUMO_MES10")]
        public decimal? Consumo_Mes10 { get; set; }
        [Column("CONSUMO_MES11")]
        public decimal? Consumo_Mes11 { get; set; }
        [Column("CONSUMO_MES12")]
        public decimal? Consumo_Mes12 { get; set; }
        [Column("CONSUMO_MES2")]
        public decimal? Consumo_Mes2 { get; set; }
        [Column("CONSUMO_MES3")]
        public decimal? Consumo_Mes3 { get; set; }
        [Column("CONSUMO_MES4")]
        public decimal? Consumo_Mes4 { get; set; }
        [Column("CONSUMO_MES5")]
        public decimal? Consumo_Mes5 { get; set; }
        [Column("CONSUMO_MES6")]
        public decimal? Consumo_Mes6 { get; set; }
        [Column("CONSUMO_MES7")]
        public decimal? Consumo_Mes7 { get; set; }
        [Column("CONSUMO_MES8")]
        public decimal? Consumo_Mes8 { get; set; }
        [Column("CONSUMO_MES9")]
        public decimal? Consumo_Mes9 { get; set; }
        [NotMapped]
        public string DietaIdRebanhoLeiteiro { get; set; }
        [NotMapped]
        public string DietaIdrebanhoLactantes { get; set; }
        [Column("IDDIETA")]
        public long IDDieta { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [NotMapped]
        public string PastagemDescricao { get; set; }
    }
}
