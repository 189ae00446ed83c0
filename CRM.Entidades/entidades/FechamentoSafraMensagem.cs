using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FECHAMENTOSAFRAMENSAGEM")]
    public class FechamentoSafraMensagem : SyncEntity
    {
        [Key] [Column("IDFECHAMENTOSAFRAMENSAGEM")]
        public long IDFechamentoSafraMensagem { get; set; }
    }
}
