using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
    }
}
