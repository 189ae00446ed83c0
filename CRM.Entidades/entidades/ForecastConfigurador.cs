using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTCONFIGURADOR")]
    public class ForecastConfigurador : SyncEntity
    {
        [Key] [Column("IDFORECASTCONFIGURADOR")]
        public long IDForecastConfigurador { get; set; }
    }
}
