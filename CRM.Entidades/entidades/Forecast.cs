using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECAST")]
    public class Forecast : SyncEntity
    {
        [Key] [Column("IDFORECAST")]
        public long IDForecast { get; set; }
    }
}
