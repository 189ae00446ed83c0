using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CULTURA")]
    public class Cultura : SyncEntity
    {
        [Key] [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
