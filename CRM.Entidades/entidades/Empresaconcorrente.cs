using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESACONCORRENTE")]
    public class Empresaconcorrente : SyncEntity
    {
        [Key] [Column("IDEMPRESACONCORRENTE")]
        public long idempresaconcorrente { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
