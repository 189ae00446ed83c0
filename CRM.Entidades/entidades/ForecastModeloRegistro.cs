using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTMODELOREGISTRO")]
    public class ForecastModeloRegistro : SyncEntity
    {
        [Key] [Column("IDFORECASTMODELOREGISTRO")]
        public long IDForecastModeloRegistro { get; set; }
        [Column("IDFORECASTMODELO")]
        public long? IDForecastModelo { get; set; }
    }
}
