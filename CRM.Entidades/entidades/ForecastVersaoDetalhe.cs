using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORECASTVERSAODETALHE")]
    public class ForecastVersaoDetalhe : SyncEntity
    {
        [Key] [Column("IDFORECASTVERSAODETALHE")]
        public long IDForecastVersaoDetalhe { get; set; }
    }
}
