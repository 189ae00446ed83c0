using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CLIENTELANCAMENTOPOTENCIALCLIENTE")]
    public class ClienteLancamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDCLIENTELANCAMENTOPOTENCIALCLIENTE")]
        public long IDClienteLancamentoPotencialCliente { get; set; }
    }
}
