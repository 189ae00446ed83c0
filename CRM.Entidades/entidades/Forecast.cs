using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECAST")]
    public class Forecast : SyncEntity
    {
        [Key] [Column("IDFORECAST")]
        public long IDForecast { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDFORECASTMODELO")]
        public long? IDForecastModelo { get; set; }
    }
}
