using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAODETALHE")]
    public class ForecastVersaoDetalhe : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAODETALHE")]
        public long IDForecastVersaoDetalhe { get; set; }
        [Column("IDFORECASTVERSAOGERAL")]
        public long? IDForecastVersaoGeral { get; set; }
    }
}
