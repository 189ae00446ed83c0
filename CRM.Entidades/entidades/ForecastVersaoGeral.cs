using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAOGERAL")]
    public class ForecastVersaoGeral : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAOGERAL")]
        public long IDForecastVersaoGeral { get; set; }
    }
}
