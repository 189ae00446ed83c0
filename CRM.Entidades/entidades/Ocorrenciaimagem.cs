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
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? IDOcorrenciaIdentificada { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
