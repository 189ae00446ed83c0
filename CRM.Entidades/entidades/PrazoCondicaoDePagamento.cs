using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRAZOCONDICAODEPAGAMENTO")]
    public class PrazoCondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long IDPrazoCondicaoDePagamento { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DIASDEVENCIMENTO")]
        public int? DiasDeVencimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("PARCELA")]
        public decimal? Parcela { get; set; }
    }
}
