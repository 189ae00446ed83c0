using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAODEPAGAMENTOSAFRA")]
    public class CondicaoDePagamentoSafra : SyncEntity
    {
        [Key] [Column("IDCONDICAODEPAGAMENTOSAFRA")]
        public long IDCondicaoDePagamentoSafra { get; set; }
        [Column("DATAHORALIMITEVENCIMENTO")]
        public DateTime? Datahoralimitevencimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
    }
}
