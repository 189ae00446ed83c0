using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LANCAMENTOPOTENCIALCLIENTE")]
    public class LancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDLANCAMENTOPOTENCIALCLIENTE")]
        public long IDLancamentoPotencialCliente { get; set; }
    }
}
