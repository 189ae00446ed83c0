using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_FORMULA")]
    public class Formulador_Formula : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_FORMULA")]
        public long IDFormulador_Formula { get; set; }
    }
}
