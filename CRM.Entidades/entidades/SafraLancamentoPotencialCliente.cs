using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SAFRALANCAMENTOPOTENCIALCLIENTE")]
    public class SafraLancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDSAFRALANCAMENTOPOTENCIALCLIENTE")]
        public long IDSafraLancamentoPotencialCliente { get; set; }
    }
}
