using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PREPLANTIOIMAGEM")]
    public class PrePlantioImagem : SyncEntity
    {
        [Key] [Column("IDPREPLANTIOIMAGEM")]
        public long IDPrePlantioImagem { get; set; }
        [Column("IDPREPLANTIO")]
        public long? IDPrePlantio { get; set; }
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
