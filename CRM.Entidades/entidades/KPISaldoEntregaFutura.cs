using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("KPISALDOENTREGAFUTURA")]
    public class KPISaldoEntregaFutura : SyncEntity
    {
        [Key] [Column("IDKPISALDOENTREGAFUTURA")]
        public long IDKPISaldoEntregaFutura { get; set; }
        [Column("NOMEPARCEIRO")]
        public string NomeParceiro { get; set; }
        [Column("SALDOMESATUAL")]
        public decimal SaldoMesAtual { get; set; }
    }
}
