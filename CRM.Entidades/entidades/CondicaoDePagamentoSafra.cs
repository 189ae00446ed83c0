using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAODEPAGAMENTOSAFRA")]
    public class CondicaoDePagamentoSafra : SyncEntity
    {
        [Key] [Column("IDCONDICAODEPAGAMENTOSAFRA")]
        public long IDCondicaoDePagamentoSafra { get; set; }
    }
}
