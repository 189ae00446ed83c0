using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("JORNADADETRABALHOFERIADO")]
    public class JornadaDeTrabalhoFeriado : SyncEntity
    {
        [Key] [Column("IDJORNADADETRABALHOFERIADO")]
        public long IDJornadaDeTrabalhoFeriado { get; set; }
        [Column("IDCALENDARIOFERIADO")]
        public long IDCalendarioFeriado { get; set; }
    }
}
