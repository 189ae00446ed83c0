using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIAIDENTIFICADA")]
    public class Ocorrenciaidentificada : SyncEntity
    {
        [Key] [Column("IDOCORRENCIAIDENTIFICADA")]
        public long IDOcorrenciaidentificada { get; set; }
    }
}
