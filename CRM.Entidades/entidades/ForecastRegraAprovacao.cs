using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTREGRAAPROVACAO")]
    public class ForecastRegraAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTREGRAAPROVACAO")]
        public long IDForecastRegraAprovacao { get; set; }
    }
}
