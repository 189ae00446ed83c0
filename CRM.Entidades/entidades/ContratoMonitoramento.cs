using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOMONITORAMENTO")]
    public class ContratoMonitoramento : SyncEntity
    {
        [Key] [Column("IDCONTRATOMONITORAMENTO")]
        public long IDContratoMonitoramento { get; set; }
        [Column("MONITORAMENTONDVI")]
        public string MonitoramentoNDVI { get; set; }
        [Column("MONITORAMENTOPROCESSAMENTOIMAGENS")]
        public string MonitoramentoProcessamentoImagens { get; set; }
    }
}
