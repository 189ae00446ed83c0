using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TECNICOAGRONOMO")]
    public class Tecnicoagronomo : SyncEntity
    {
        [Key] [Column("IDTECNICOAGRONOMO")]
        public long IDTecnicoagronomo { get; set; }
    }
}
