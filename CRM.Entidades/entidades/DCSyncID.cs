using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCSYNCID")]
    public class DCSyncID : SyncEntity
    {
        [Key] [Column("IDDCSYNCID")]
        public long IDDCSyncID { get; set; }
        [Column("SYNCID")]
        public int? SyncID { get; set; }
    }
}
