using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAIMAGEM")]
    public class PulverizacaoNovaImagem : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAIMAGEM")]
        public long IDPulverizacaoNovaImagem { get; set; }
        [Column("IDPULVERIZACAONOVA")]
        public long? IDPulverizacaoNova { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("IMAGEMREFERENCIA")]
        public string? ImagemReferencia { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
