using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTEMAILAPROVACAO")]
    public class ForecastEmailAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTEMAILAPROVACAO")]
        public long IDForecastEmailAprovacao { get; set; }
    }
}
