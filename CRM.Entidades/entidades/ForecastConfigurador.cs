using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTCONFIGURADOR")]
    public class ForecastConfigurador : SyncEntity
    {
        [Key] [Column("IDFORECASTCONFIGURADOR")]
        public long IDForecastConfigurador { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
