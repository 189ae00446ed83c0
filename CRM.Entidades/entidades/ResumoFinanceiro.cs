using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("RESUMOFINANCEIRO")]
    public class ResumoFinanceiro : SyncEntity
    {
        [Key] [Column("IDRESUMOFINANCEIRO")]
        public long IDResumoFinanceiro { get; set; }
    }
}
