using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOMONITORAMENTOTALHAOFISICO")]
    public class ContratoMonitoramentoTalhaoFisico : SyncEntity
    {
        [Key] [Column("IDCONTRATOMONITORAMENTOTALHAOFISICO")]
        public long IDContratoMonitoramentoTalhaoFisico { get; set; }
        [Column("AREA")]
        public decimal Area { get; set; }
    }
}
