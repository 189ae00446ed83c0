using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOLEITEIRO")]
    public class Rebanholeiteiro : SyncEntity
    {
        [Key] [Column("IDREBANHOLEITEIRO")]
        public string idrebanholeiteiro { get; set; }
        [Column("NUMEROANIMAIS")]
        public int Numeroanimais { get; set; }
    }
}
