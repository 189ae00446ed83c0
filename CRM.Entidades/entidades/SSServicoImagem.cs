using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICOIMAGEM")]
    public class SSServicoImagem : SyncEntity
    {
        [Key] [Column("IDSSSERVICOIMAGEM")]
        public long IDSSServicoImagem { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string? ImagemNome { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
