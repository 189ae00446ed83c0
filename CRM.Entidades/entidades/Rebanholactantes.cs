using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOLACTANTES")]
    public class Rebanholactantes : SyncEntity
    {
        [Key] [Column("IDREBANHOLACTANTES")]
        public string idrebanholactantes { get; set; }
        [Column("NUMEROANIMAIS")]
        public int Numeroanimais { get; set; }
    }
}
