using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAODEPAGAMENTO")]
    public class CondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDCONDICAODEPAGAMENTO")]
        public long IDCondicaoDePagamento { get; set; }
    }
}
