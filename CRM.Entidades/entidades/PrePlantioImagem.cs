using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PREPLANTIOIMAGEM")]
    public class PrePlantioImagem : SyncEntity
    {
        [Key] [Column("IDPREPLANTIOIMAGEM")]
        public long IDPrePlantioImagem { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMREFERENCIA")]
        public string? ImagemReferencia { get; set; }
    }
}
