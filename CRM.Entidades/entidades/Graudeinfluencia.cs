using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRAUDEINFLUENCIA")]
    public class Graudeinfluencia : SyncEntity
    {
        [Key] [Column("IDGRAUDEINFLUENCIA")]
        public long IDGraudeinfluencia { get; set; }
    }
}
