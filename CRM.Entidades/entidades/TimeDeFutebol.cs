using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIMEDEFUTEBOL")]
    public class TimeDeFutebol : SyncEntity
    {
        [Key] [Column("IDTIMEDEFUTEBOL")]
        public long IDTimeDeFutebol { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
