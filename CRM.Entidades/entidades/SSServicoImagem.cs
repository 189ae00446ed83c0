using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICOIMAGEM")]
    public class SSServicoImagem : SyncEntity
    {
        [Key] [Column("IDSSSERVICOIMAGEM")]
        public long IDSSServicoImagem { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
        [NotMapped]
        public byte[] Imagem { get; set; }
        [NotMapped]
        public string? ImagemNome { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
    }
}
