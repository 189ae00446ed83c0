using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EVENTOPOSEVENTOATIVIDADE")]
    public class EventoPosEventoAtividade : SyncEntity
    {
        [Key] [Column("IDEVENTOPOSEVENTOATIVIDADE")]
        public long IDEventoPosEventoAtividade { get; set; }
    }
}
