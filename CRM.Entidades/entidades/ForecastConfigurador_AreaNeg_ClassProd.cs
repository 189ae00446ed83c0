using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTCONFIGURADOR_AREANEG_CLASSPROD")]
    public class ForecastConfigurador_AreaNeg_ClassProd : SyncEntity
    {
        [Key] [Column("IDFORECASTCONFIGURADOR_AREANEG_CLASSPROD")]
        public long IDForecastConfigurador_AreaNeg_ClassProd { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long IDAreaDeNegocio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }
        [Column("IDFORECASTCONFIGURADOR")]
        public long IDForecastConfigurador { get; set; }
    }
}
