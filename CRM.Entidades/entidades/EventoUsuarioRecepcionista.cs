using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOUSUARIORECEPCIONISTA")]
    public class EventoUsuarioRecepcionista : SyncEntity
    {
        [Key] [Column("IDEVENTOUSUARIORECEPCIONISTA")]
        public long IDEventoUsuarioRecepcionista { get; set; }
    }
}
