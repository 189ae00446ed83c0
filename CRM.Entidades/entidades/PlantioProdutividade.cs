using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOPRODUTIVIDADE")]
    public class PlantioProdutividade : SyncEntity
    {
        [Key] [Column("IDPLANTIOPRODUTIVIDADE")]
        public long IDPlantioProdutividade { get; set; }
        [NotMapped]
        public string DescricaoSilo { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDPLANTIOCOLHEITA")]
        public long? IDPlantioColheita { get; set; }
        [Column("IDSILO")]
        public long? IDSilo { get; set; }
        [Column("PERCENTUALVOLUME")]
        public decimal? PercentualVolume { get; set; }
        [Column("PREVISAOENTREGA")]
        public decimal? PrevisaoEntrega { get; set; }
    }
}
