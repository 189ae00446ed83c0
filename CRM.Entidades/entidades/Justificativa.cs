using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("JUSTIFICATIVA")]
    public class Justificativa : SyncEntity
    {
        [Key] [Column("IDJUSTIFICATIVA")]
        public long IDJustificativa { get; set; }
    }
}
