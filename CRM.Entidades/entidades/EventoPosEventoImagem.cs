using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTOIMAGEM")]
    public class EventoPosEventoImagem : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTOIMAGEM")]
        public long IDEventoPosEventoImagem { get; set; }
    }
}
