using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINASUPORTAMONITOR")]
    public class MaquinaSuportaMonitor : SyncEntity
    {
        [Key] [Column("IDMAQUINASUPORTAMONITOR")]
        public long IDMaquinaSuportaMonitor { get; set; }
    }
}
