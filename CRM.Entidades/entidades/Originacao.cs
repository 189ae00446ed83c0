using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ORIGINACAO")]
    public class Originacao : SyncEntity
    {
        [Key] [Column("IDORIGINACAO")]
        public long IDOriginacao { get; set; }
    }
}
