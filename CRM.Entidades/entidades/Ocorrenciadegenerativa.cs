using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVA")]
    public class Ocorrenciadegenerativa : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVA")]
        public long IDOcorrenciadegenerativa { get; set; }
        [Column("TIPODEOCORRENCIA")]
        public string TipoDeOcorrencia { get; set; }
    }
}
