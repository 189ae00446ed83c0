using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIOETAPA")]
    public class ForecastBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIOETAPA")]
        public long IDForecastBloqueioEtapa { get; set; }
    }
}
