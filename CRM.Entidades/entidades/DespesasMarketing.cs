using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DESPESASMARKETING")]
    public class DespesasMarketing : SyncEntity
    {
        [Key] [Column("IDDESPESASMARKETING")]
        public long IDDespesasMarketing { get; set; }
    }
}
