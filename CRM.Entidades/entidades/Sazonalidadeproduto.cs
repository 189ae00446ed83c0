using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SAZONALIDADEPRODUTO")]
    public class Sazonalidadeproduto : SyncEntity
    {
        [Key] [Column("IDSAZONALIDADEPRODUTO")]
        public long IDSazonalidadeproduto { get; set; }
        [Column("CONTINUO", TypeName = "NUMERIC")]
        public string Continuo { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("MES10_PROD")]
        public string Mes10_prod { get; set; }
        [Column("MES11_PROD")]
        public string Mes11_prod { get; set; }
        [Column("MES12_PROD")]
        public string Mes12_prod { get; set; }
        [Column("MES1_PROD")]
        public string Mes1_prod { get; set; }
        [Column("MES2_PROD")]
        public string Mes2_prod { get; set; }
        [Column("MES3_PROD")]
        public string Mes3_prod { get; set; }
        [Column("MES4_PROD")]
        public string Mes4_prod { get; set; }
        [Column("MES5_PROD")]
        public string Mes5_prod { get; set; }
        [Column("MES6_PROD")]
        public string Mes6_prod { get; set; }
        [Column("MES7_PROD")]
        public string Mes7_prod { get; set; }
        [Column("MES8_PROD")]
        public string Mes8_prod { get; set; }
        [Column("MES9_PROD")]
        public string Mes9_prod { get; set; }
        [Column("PRODUTIVIDADE")]
        public decimal? Produtividade { get; set; }
    }
}
