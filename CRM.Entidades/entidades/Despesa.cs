using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DESPESA")]
    public class Despesa : SyncEntity
    {
        [Key] [Column("IDDESPESA")]
        public long IDDespesa { get; set; }
    }
}
