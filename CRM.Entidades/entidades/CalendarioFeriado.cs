using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CALENDARIOFERIADO")]
    public class CalendarioFeriado : SyncEntity
    {
        [Key] [Column("IDCALENDARIOFERIADO")]
        public long IDCalendarioFeriado { get; set; }
    }
}
