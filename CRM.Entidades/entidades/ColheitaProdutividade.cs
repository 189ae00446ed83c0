using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COLHEITAPRODUTIVIDADE")]
    public class ColheitaProdutividade : SyncEntity
    {
        [Key] [Column("IDCOLHEITAPRODUTIVIDADE")]
        public long IDColheitaProdutividade { get; set; }
        [Column("AREAASERCOLHIDA")]
        public decimal? AreaASerColhida { get; set; }
        [NotMapped]
        public string DescricaoSilo { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long IDPlantioColheita { get; set; }
        [Column("IDSILO")]
        public long? IDSilo { get; set; }
        [NotMapped]
        public decimal? PercentualVolume { get; set; }
        [Column("PRODUCAOACOLHER")]
        public decimal? ProducaoAColher { get; set; }
        [Column("PRODUTIVIDADEACOLHER")]
        public decimal? ProdutividadeAColher { get; set; }
        [Column("PRODUTIVIDADECOLHIDA")]
        public decimal? ProdutividadeColhida { get; set; }
    }
}
