using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PASTAGEMPRODUTOMES")]
    public class PastagemProdutoMes : SyncEntity
    {
        [Key] [Column("IDPASTAGEMPRODUTOMES")]
        public long IDPastagemProdutoMes { get; set; }
        [NotMapped]
        public DateTime? DataPlantio { get; set; }
        [NotMapped]
        public DateTime? DataTermino { get; set; }
        [NotMapped]
        public bool continuo { get; set; }
        [NotMapped]
        public decimal? producao_abr { get; set; }
        [NotMapped]
        public decimal? producao_ago { get; set; }
        [NotMapped]
        public decimal? producao_dez { get; set; }
        [NotMapped]
        public decimal? producao_fev { get; set; }
        [NotMapped]
        public decimal? producao_jan { get; set; }
        [NotMapped]
        public decimal? producao_jul { get; set; }
        [NotMapped]
        public decimal? producao_jun { get; set; }
        [NotMapped]
        public decimal? producao_mai { get; set; }
        [NotMapped]
        public decimal? producao_mar { get; set; }
        [NotMapped]
        public decimal? producao_nov { get; set; }
        [NotMapped]
        public decimal? producao_out { get; set; }
        [NotMapped]
        public decimal? producao_set { get; set; }
    }
}
