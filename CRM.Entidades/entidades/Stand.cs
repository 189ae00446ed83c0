using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("STAND")]
    public class Stand : SyncEntity
    {
        [Key] [Column("IDSTAND")]
        public long IDStand { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
