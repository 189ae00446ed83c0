using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EXCEDENTEDESPESA")]
    public class ExcedenteDespesa : SyncEntity
    {
        [Key] [Column("IDEXCEDENTEDESPESA")]
        public long IDExcedenteDespesa { get; set; }
    }
}
