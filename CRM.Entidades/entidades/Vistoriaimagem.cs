using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIAIMAGEM")]
    public class Vistoriaimagem : SyncEntity
    {
        [Key] [Column("IDVISTORIAIMAGEM")]
        public long IDVistoriaimagem { get; set; }
        [Column("IDVISTORIA")]
        public long? IDVistoria { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
