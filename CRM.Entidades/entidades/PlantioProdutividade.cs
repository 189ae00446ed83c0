using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOPRODUTIVIDADE")]
    public class PlantioProdutividade : SyncEntity
    {
        [Key] [Column("IDPLANTIOPRODUTIVIDADE")]
        public long IDPlantioProdutividade { get; set; }
        [Column("DESCRICAOSILO")]
        public string DescricaoSilo { get; set; }
        [Column("PERCENTUALVOLUME")]
        public decimal? PercentualVolume { get; set; }
        [Column("PREVISAOENTREGA")]
        public decimal? PrevisaoEntrega { get; set; }
    }
}
