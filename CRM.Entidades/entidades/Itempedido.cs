using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDO")]
    public class Itempedido : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDO")]
        public long IDItempedido { get; set; }
    }
}
