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
        public long IDRebanholeiteiro { get; set; }
    }
}
