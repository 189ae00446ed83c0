using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRAUDEESCOLARIDADE")]
    public class Graudeescolaridade : SyncEntity
    {
        [Key] [Column("IDGRAUDEESCOLARIDADE")]
        public long IDGraudeescolaridade { get; set; }
    }
}
