using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAIMAGEM")]
    public class PulverizacaoNovaImagem : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAIMAGEM")]
        public long IDPulverizacaoNovaImagem { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMREFERENCIA")]
        public string? ImagemReferencia { get; set; }
    }
}
