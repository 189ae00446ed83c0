using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREACOORDENADASPIVO")]
    public class AreaCoordenadasPivo : SyncEntity
    {
        [Key] [Column("IDAREACOORDENADASPIVO")]
        public long IDAreaCoordenadasPivo { get; set; }
    }
}
