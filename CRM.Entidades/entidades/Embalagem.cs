using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMBALAGEM")]
    public class Embalagem : SyncEntity
    {
        [Key] [Column("IDEMBALAGEM")]
        public long IDEmbalagem { get; set; }
        [Column("CHECKED")]
        public bool Checked { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
