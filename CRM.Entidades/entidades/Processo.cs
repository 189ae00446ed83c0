using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROCESSO")]
    public class Processo : SyncEntity
    {
        [Key] [Column("IDPROCESSO")]
        public long IDProcesso { get; set; }
    }
}
