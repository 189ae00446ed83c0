using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PCRESUMOFINANCEIRO")]
    public class PCResumoFinanceiro : SyncEntity
    {
        [Key] [Column("IDPCRESUMOFINANCEIRO")]
        public long IDPCResumoFinanceiro { get; set; }
    }
}
