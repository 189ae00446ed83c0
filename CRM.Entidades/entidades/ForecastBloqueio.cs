using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIO")]
    public class ForecastBloqueio : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIO")]
        public long IDForecastBloqueio { get; set; }
        [Column("IDFORECASTVERSAO")]
        public long? IDForecastVersao { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
