using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAOGERAL")]
    public class ForecastVersaoGeral : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAOGERAL")]
        public long IDForecastVersaoGeral { get; set; }
        [Column("IDFORECASTVERSAO")]
        public long? IDForecastVersao { get; set; }
    }
}
