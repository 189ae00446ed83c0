using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTMODELO")]
    public class ForecastModelo : SyncEntity
    {
        [Key] [Column("IDFORECASTMODELO")]
        public long IDForecastModelo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
