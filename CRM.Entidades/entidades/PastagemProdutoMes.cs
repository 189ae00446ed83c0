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
        public string producao_abr { get; set; }
        [Column("PRODUCAO_AGO")]
        public string producao_ago { get; set; }
        [Column("PRODUCAO_DEZ")]
        public string producao_dez { get; set; }
        [Column("PRODUCAO_FEV")]
        public string producao_fev { get; set; }
        [Column("PRODUCAO_JAN")]
        public string producao_jan { get; set; }
        [Column("PRODUCAO_JUL")]
        public string producao_jul { get; set; }
        [Column("PRODUCAO_JUN")]
        public string producao_jun { get; set; }
        [Column("PRODUCAO_MAI")]
        public string producao_mai { get; set; }
        [Column("PRODUCAO_MAR")]
        public string producao_mar { get; set; }
        [Column("PRODUCAO_NOV")]
        public string producao_nov { get; set; }
        [Column("PRODUCAO_OUT")]
        public string producao_out { get; set; }
        [Column("PRODUCAO_SET")]
        public string producao_set { get; set; }
    }
}
