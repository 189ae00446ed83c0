using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIAIDENTIFICADAPONTO")]
    public class Ocorrenciaidentificadaponto : SyncEntity
    {
        [Key] [Column("IDOCORRENCIAIDENTIFICADAPONTO")]
        public long IDOcorrenciaidentificadaponto { get; set; }
    }
}
