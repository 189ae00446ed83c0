using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVACULTURA")]
    public class OcorrenciaDegenerativaCultura : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVACULTURA")]
        public long IDOcorrenciaDegenerativaCultura { get; set; }
    }
}
