using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIO")]
    public class ForecastBloqueio : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIO")]
        public long IDForecastBloqueio { get; set; }
    }
}
