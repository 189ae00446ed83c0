using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPOBEMPATRIMONIAL")]
    public class Tipobempatrimonial : SyncEntity
    {
        [Key] [Column("IDTIPOBEMPATRIMONIAL")]
        public long IDTipobempatrimonial { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
