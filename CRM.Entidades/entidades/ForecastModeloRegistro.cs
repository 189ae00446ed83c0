using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTMODELOREGISTRO")]
    public class ForecastModeloRegistro : SyncEntity
    {
        [Key] [Column("IDFORECASTMODELOREGISTRO")]
        public long IDForecastModeloRegistro { get; set; }
    }
}
