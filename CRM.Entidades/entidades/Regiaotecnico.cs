using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOTECNICO")]
    public class Regiaotecnico : SyncEntity
    {
        [Key] [Column("IDREGIAOTECNICO")]
        public long IDRegiaotecnico { get; set; }
    }
}
