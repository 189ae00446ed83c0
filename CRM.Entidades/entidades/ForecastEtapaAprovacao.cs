using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTETAPAAPROVACAO")]
    public class ForecastEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTETAPAAPROVACAO")]
        public long IDForecastEtapaAprovacao { get; set; }
        [Column("IDFORECASTREGRAAPROVACAO")]
        public long? IDForecastRegraAprovacao { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
