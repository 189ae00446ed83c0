using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
