using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIOETAPAAPROVACAO")]
    public class ForecastBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIOETAPAAPROVACAO")]
        public long IDForecastBloqueioEtapaAprovacao { get; set; }
        [Column("IDFORECASTBLOQUEIOETAPA")]
        public long? IDForecastBloqueioEtapa { get; set; }
    }
}
