using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIADEGENERATIVACATEGORIAMAPA")]
    public class OcorrenciaDegenerativaCategoriaMapa : SyncEntity
    {
        [Key] [Column("IDOCORRENCIADEGENERATIVACATEGORIAMAPA")]
        public long IDOcorrenciaDegenerativaCategoriaMapa { get; set; }
    }
}
