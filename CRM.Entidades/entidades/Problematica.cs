using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROBLEMATICA")]
    public class Problematica : SyncEntity
    {
        [Key] [Column("IDPROBLEMATICA")]
        public long IDProblematica { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
