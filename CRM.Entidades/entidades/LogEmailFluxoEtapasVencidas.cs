using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOGEMAILFLUXOETAPASVENCIDAS")]
    public class LogEmailFluxoEtapasVencidas : SyncEntity
    {
        [Key] [Column("IDLOGEMAILFLUXOETAPASVENCIDAS")]
        public long IDLogEmailFluxoEtapasVencidas { get; set; }
    }
}
