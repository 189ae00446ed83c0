using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOUSUARIOADMINISTRADOR")]
    public class EventoUsuarioAdministrador : SyncEntity
    {
        [Key] [Column("IDEVENTOUSUARIOADMINISTRADOR")]
        public long IDEventoUsuarioAdministrador { get; set; }
    }
}
