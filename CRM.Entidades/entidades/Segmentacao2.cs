using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTACAO2")]
    public class Segmentacao2 : SyncEntity
    {
        [Key] [Column("IDSEGMENTACAO2")]
        public long idsegmentacao2 { get; set; }
    }
}
