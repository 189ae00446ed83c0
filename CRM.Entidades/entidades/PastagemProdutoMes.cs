using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PASTAGEMPRODUTOMES")]
    public class PastagemProdutoMes : SyncEntity
    {
        [Key] [Column("IDPASTAGEMPRODUTOMES")]
        public long IDPastagemProdutoMes { get; set; }
        [Column("DATAPLANTIO")]
        public DateTime? DataPlantio { get; set; }
        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }
        [Column("CONTINUO")]
        public bool continuo { get; set; }
        [Column("PRODUCAO_ABR")]
        public decimal? producao_abr { get; set; }
        [Column("PRODUCAO_AGO")]
        public decimal? producao_ago { get; set; }
        [Column("PRODUCAO_DEZ")]
        public decimal? producao_dez { get; set; }
        [Column("PRODUCAO_FEV")]
        public decimal? producao_fev { get; set; }
        [Column("PRODUCAO_JAN")]
        public decimal? producao_jan { get; set; }
        [Column("PRODUCAO_JUL")]
        public decimal? producao_jul { get; set; }
        [Column("PRODUCAO_JUN")]
        public decimal? producao_jun { get; set; }
        [Column("PRODUCAO_MAI")]
        public decimal? producao_mai { get; set; }
        [Column("PRODUCAO_MAR")]
        public decimal? producao_mar { get; set; }
        [Column("PRODUCAO_NOV")]
        public decimal? producao_nov { get; set; }
        [Column("PRODUCAO_OUT")]
        public decimal? producao_out { get; set; }
        [Column("PRODUCAO_SET")]
        public decimal? producao_set { get; set; }
    }
}
