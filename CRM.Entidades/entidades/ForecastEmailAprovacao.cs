using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTEMAILAPROVACAO")]
    public class ForecastEmailAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTEMAILAPROVACAO")]
        public long IDForecastEmailAprovacao { get; set; }
        [Column("IDFORECASTETAPAAPROVACAO")]
        public long? IDForecastEtapaAprovacao { get; set; }
    }
}
