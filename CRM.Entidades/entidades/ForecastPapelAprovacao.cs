using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTPAPELAPROVACAO")]
    public class ForecastPapelAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTPAPELAPROVACAO")]
        public long IDForecastPapelAprovacao { get; set; }
    }
}
