using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTBLOQUEIOETAPAAPROVACAO")]
    public class ForecastBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDFORECASTBLOQUEIOETAPAAPROVACAO")]
        public long IDForecastBloqueioEtapaAprovacao { get; set; }
    }
}
