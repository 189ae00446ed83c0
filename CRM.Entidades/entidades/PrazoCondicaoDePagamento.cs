using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRAZOCONDICAODEPAGAMENTO")]
    public class PrazoCondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long IDPrazoCondicaoDePagamento { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DIASDEVENCIMENTO")]
        public int? DiasDeVencimento { get; set; }
    }
}
