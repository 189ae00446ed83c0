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
        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }
        [Column("IDARRENDAMENTOSEQ")]
        public long? Idarrendamentoseq { get; set; }
    }
}
