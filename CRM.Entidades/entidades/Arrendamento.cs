using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ARRENDAMENTO")]
    public class Arrendamento : SyncEntity
    {
        [Key] [Column("IDARRENDAMENTO")]
        public long IDArrendamento { get; set; }
    }
}
