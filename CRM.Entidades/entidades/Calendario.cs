using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CALENDARIO")]
    public class Calendario : SyncEntity
    {
        [Key] [Column("IDCALENDARIO")]
        public long IDCalendario { get; set; }
    }
}
