using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTLAYOUT")]
    public class ForecastLayout : SyncEntity
    {
        [Key] [Column("IDFORECASTLAYOUT")]
        public long IDForecastLayout { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
