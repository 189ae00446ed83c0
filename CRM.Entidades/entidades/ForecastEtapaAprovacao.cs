using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTETAPAAPROVACAO")]
    public class ForecastEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTETAPAAPROVACAO")]
        public long IDForecastEtapaAprovacao { get; set; }
    }
}
