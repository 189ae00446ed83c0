using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOCOLHEITAIMAGEM")]
    public class PlantioColheitaImagem : SyncEntity
    {
        [Key] [Column("IDPLANTIOCOLHEITAIMAGEM")]
        public long IDPlantioColheitaImagem { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long IDPlantioColheita { get; set; }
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
