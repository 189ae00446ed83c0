/*
 * Maps a row of the KPISALDOENTREGAFUTURA table through data-annotation attributes, tying an
 * optional partner and movement date to a decimal balance, and inherits its synchronization
 * members from SyncEntity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPISALDOENTREGAFUTURA")]
    public class KPISaldoEntregaFutura : SyncEntity
    {
        [Key] [Column("IDKPISALDOENTREGAFUTURA")]
        public long IDKPISaldoEntregaFutura { get; set; }
        [Column("DATAMOVIMENTO")]
        public DateTime? DataMovimento { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        /// <summary>
        /// NotMapped keeps this name out of the column mapping, so it stays empty unless code
        /// outside the mapping fills it.
        /// </summary>
        [NotMapped]
        public string NomeParceiro { get; set; }
        [Column("SALDOMESATUAL", TypeName = "NUMERIC")]
        public decimal SaldoMesAtual { get; set; }
    }
}
