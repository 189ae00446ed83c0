using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POSSE")]
    public class Posse : SyncEntity
    {
        [Key] [Column("IDPOSSE")]
        public long IDPosse { get; set; }
        [Column("DATAVENDA")]
        public DateTime? DataVenda { get; set; }
        [Column("IDPOSSESEQ")]
        public long? Idposseseq { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
    }
}
