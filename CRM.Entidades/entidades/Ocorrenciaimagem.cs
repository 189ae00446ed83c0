using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIAIMAGEM")]
    public class Ocorrenciaimagem : SyncEntity
    {
        [Key] [Column("IDOCORRENCIAIMAGEM")]
        public long IDOcorrenciaimagem { get; set; }
    }
}
