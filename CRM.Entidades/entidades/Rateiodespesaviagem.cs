using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("RATEIODESPESAVIAGEM")]
    public class Rateiodespesaviagem : SyncEntity
    {
        [Key] [Column("IDRATEIODESPESAVIAGEM")]
        public long IDRateiodespesaviagem { get; set; }
    }
}
