using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTPAPELAPROVACAO")]
    public class ForecastPapelAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTPAPELAPROVACAO")]
        public long IDForecastPapelAprovacao { get; set; }
        [Column("IDFORECASTETAPAAPROVACAO")]
        public long? IDForecastEtapaAprovacao { get; set; }
    }
}
