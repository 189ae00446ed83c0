using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTREGRAAPROVACAO")]
    public class ForecastRegraAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTREGRAAPROVACAO")]
        public long IDForecastRegraAprovacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
    }
}
