using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_CALCULO")]
    public class Formulador_Calculo : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_CALCULO")]
        public long IDFormulador_Calculo { get; set; }
    }
}
