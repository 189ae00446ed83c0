using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_NUTRIENTE")]
    public class Formulador_Nutriente : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_NUTRIENTE")]
        public long IDFormulador_Nutriente { get; set; }
    }
}
