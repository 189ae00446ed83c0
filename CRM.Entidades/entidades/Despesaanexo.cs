using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DESPESAANEXO")]
    public class Despesaanexo : SyncEntity
    {
        [Key] [Column("IDDESPESAANEXO")]
        public long IDDespesaanexo { get; set; }
    }
}
