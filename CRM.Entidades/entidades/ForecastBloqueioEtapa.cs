using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIOETAPA")]
    public class ForecastBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIOETAPA")]
        public long IDForecastBloqueioEtapa { get; set; }
        [Column("IDFORECASTBLOQUEIO")]
        public long? IDForecastBloqueio { get; set; }
    }
}
