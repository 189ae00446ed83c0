using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAO")]
    public class ForecastVersao : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAO")]
        public long IDForecastVersao { get; set; }
    }
}
