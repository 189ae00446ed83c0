using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAO")]
    public class ForecastVersao : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAO")]
        public long IDForecastVersao { get; set; }
        [Column("IDFORECAST")]
        public long? IDForecast { get; set; }
        [Column("NUMEROVERSAO")]
        public string Numeroversao { get; set; }
        [Column("VERSAO")]
        public string Versao { get; set; }
    }
}
