/*
 * Maps one installment of a SimulacaoTroca. Each row holds its number, term, due date and value,
 * plus the value in base and commercial units. It also links back to a PrazoCampanhaTroca and a
 * silo term, and keeps the term value, its original and a postponement percentage. Three int
 * properties, Removido, Novo and Atualizado, sit beside the mapped columns.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca
{
    public class VencimentoSimulacaoTroca
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDVENCIMENTOSIMULACAOTROCA")]
        public long IDVencimentoSimulacaoTroca { get; set; } = -1;

        [SQLite.Column("PARCELA")]
        public decimal Parcela { get; set; }

        [SQLite.Column("PRAZO")]
        public decimal? Prazo { get; set; }

        [SQLite.Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        [SQLite.Column("VALOR")]
        public decimal Valor { get; set; }

        [SQLite.Column("VALORUNDBASE")]
        public decimal? ValorUndBase { get; set; }

        [SQLite.Column("VALORUNDCOMERCIAL")]
        public decimal? ValorUndComercial { get; set; }

        [SQLite.Column("IDUNIDADEDEMEDIDABASE")]
        public long? IDUnidadeDeMedidaBase { get; set; }

        /// <summary>
        /// Lacks a Column attribute, unlike UnidadeDeMedidaComercial, so sqlite-net maps it by
        /// property name.
        /// </summary>
        public string UnidadeDeMedidaBase { get; set; }

        [SQLite.Column("IDUNIDADEDEMEDIDACOMERCIAL")]
        public long? IDUnidadeDeMedidaComercial { get; set; }

        [SQLite.Column("UNIDADEDEMEDIDACOMERCIAL")]
        public string UnidadeDeMedidaComercial { get; set; }

        [SQLite.Column("IDSIMULACAOTROCA")]
        public long IDSimulacaoTroca { get; set; }

        [SQLite.Column("IDPRAZOCAMPANHATROCA")]
        public long? IDPrazoCampanhaTroca { get; set; }

        [SQLite.Column("IDSILOPRAZOCAMPANHATROCA")]
        public long? IDSiloPrazoCampanhaTroca { get; set; }

        /// <summary>
        /// ValorPrazo and ValorPrazoOriginal are separate columns, and nothing in this type keeps
        /// them in step.
        /// </summary>
        [SQLite.Column("VALORPRAZO")]
        public decimal ValorPrazo { get; set; }

        [SQLite.Column("VALORPRAZOORIGINAL")]
        public decimal ValorPrazoOriginal { get; set; }

        [SQLite.Column("PERCENTUALACRESCIMOPOSTERGACAO")]
        public decimal? PercentualAcrescimoPostergacao { get; set; }

        /// <summary>
        /// Removido, Novo and Atualizado have no Column attribute, so they map by property name.
        /// They are ints here, while PrazoCampanhaTroca uses a decimal Removido.
        /// </summary>
        public int Removido { get; set; }

        public int Novo { get; set; }

        public int Atualizado { get; set; }
    }
}
