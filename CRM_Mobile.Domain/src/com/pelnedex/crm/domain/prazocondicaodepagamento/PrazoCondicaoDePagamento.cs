/*
 * Maps one row of terms under an idCondicaoDePagamento, with a parcela, an optional day count and
 * an optional date. No property is marked PrimaryKey.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.prazocondicaodepagamento
{
    public class PrazoCondicaoDePagamento
    {
        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long idPrazoCondicaoDePagamento { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoDePagamento { get; set; }

        [Column("PARCELA")]
        public decimal parcela { get; set; }

        [Column("DIASDEVENCIMENTO")]
        public decimal? diasDeVencimento { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? dataVencimento { get; set; }

        /// <summary>
        /// The property name differs from its column; sqlite-net stores this bool as 0 or 1.
        /// </summary>
        [Column("CALCULOCOMERCIALANTECIPACAO")]
        public bool Comercial { get; set; }
    }
}
