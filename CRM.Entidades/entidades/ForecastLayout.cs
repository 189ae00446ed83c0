using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTLAYOUT")]
    public class ForecastLayout : SyncEntity
    {
        [Key] [Column("IDFORECASTLAYOUT")]
        public long IDForecastLayout { get; set; }
    }
}
