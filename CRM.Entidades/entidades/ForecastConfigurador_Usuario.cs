using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTCONFIGURADOR_USUARIO")]
    public class ForecastConfigurador_Usuario : SyncEntity
    {
        [Key] [Column("IDFORECASTCONFIGURADOR_USUARIO")]
        public long IDForecastConfigurador_Usuario { get; set; }
        [Column("IDFORECASTCONFIGURADOR")]
        public long IDForecastConfigurador { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
