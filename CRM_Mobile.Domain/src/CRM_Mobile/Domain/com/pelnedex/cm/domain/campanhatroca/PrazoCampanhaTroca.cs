/*
 * Maps one payment-term row of a CampanhaTroca onto SQLite columns through sqlite-net attributes.
 * Each row holds an installment number, a due-day count, a due date, a value, base and commercial
 * unit ids with their names, and an optional postponement percentage. No property is marked as the
 * primary key.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca
{
    public class PrazoCampanhaTroca
    {
        [SQLite.Column("IDSILOPRAZOCAMPANHATROCA")]
        public long? IDSiloPrazoCampanhaTroca { get; set; }

        [SQLite.Column("PARCELA")]
        public decimal Parcela { get; set; }

        [SQLite.Column("VENCIMENTOPOR")]
        public decimal VencimentoPor { get; set; }

        [SQLite.Column("DIASVENCIMENTO")]
        public decimal? DiasVencimento { get; set; }

        [SQLite.Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        [SQLite.Column("VALOR")]
        public decimal Valor { get; set; }

        [SQLite.Column("IDUNIDADEDEMEDIDABASE")]
        public long? IDUnidadeDeMedidaBase { get; set; }

        [SQLite.Column("UNIDADEDEMEDIDABASE")]
        public string UnidadeDeMedidaBase { get; set; }

        [SQLite.Column("IDUNIDADEDEMEDIDACOMERCIAL")]
        public long? IDUnidadeDeMedidaComercial { get; set; }

        [SQLite.Column("UNIDADEDEMEDIDACOMERCIAL")]
        public string UnidadeDeMedidaComercial { get; set; }

        [SQLite.Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }

        [SQLite.Column("PERCENTUALACRESCIMOPOSTERGACAO")]
        public decimal? PercentualAcrescimoPostergacao { get; set; }

        /// <summary>
        /// Has no Column attribute, so sqlite-net maps it under its property name. It is a decimal,
        /// not a bool.
        /// </summary>
        public decimal Removido { get; set; }

        /// <summary>
        /// Starts at -1 instead of the long default of 0 until a value is assigned or loaded.
        /// </summary>
        [SQLite.Column("IDPRAZOCAMPANHATROCA")]
        public long IDPrazoCampanhaTroca { get; set; } = -1;
    }
}
