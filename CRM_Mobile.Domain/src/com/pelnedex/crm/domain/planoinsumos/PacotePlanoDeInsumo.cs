using System;
using SQLite;

namespace com.pelnedex.crm.domain.planoinsumos
{
    /// <summary>
    /// Class PacotePlanoDeInsumo.
    /// </summary>
    public class PacotePlanoDeInsumo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PacotePlanoDeInsumo()
        {
        }

        /// <summary>
        /// Get or Set IDPacotePlanoDeInsumo
        /// </summary>
        [Column("IDPACOTEPLANODEINSUMO")]
        public long IDPacotePlanoDeInsumo { get; set; }
        /// <summary>
        /// Get or Set IDEmpresa
        /// </summary>
        [Column("IDEMPRESA")]
        public long IDEmpresa { get; set; }
        /// <summary>
        /// Get or Set Descricao
        /// </summary>
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// Get or Set IDCultura
        /// </summary>
        [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        /// <summary>
        /// Get or Set IDSafra
        /// </summary>
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        /// <summary>
        /// Get or Set Ativo
        /// </summary>
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        /// <summary>
        /// Get or Set DataInicioVigencia
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }
        /// <summary>
        /// Get or Set DataFimVigencia
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        /// <summary>
        /// Get or Set IDListaDePreco
        /// </summary>
        [Column("IDLISTADEPRECO")]
        public long IDListaDePreco { get; set; }
        /// <summary>
        /// Get or Set DataBase
        /// </summary>
        [Column("DATABASE")]
        public DateTime DataBase { get; set; }
        /// <summary>
        /// Get or Set PercentualCorrecao
        /// </summary>
        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }
        /// <summary>
        /// Get or Set PercentualAntecipacao
        /// </summary>
        [Column("PERCENTUALANTECIPACAO")]
        public decimal? PercentualAntecipacao { get; set; }
        /// <summary>
        /// Get or Set DataPrimeiroVencimento
        /// </summary>
        [Column("DATAPRIMEIROVENCIMENTO")]
        public DateTime? DataPrimeiroVencimento { get; set; }
        /// <summary>
        /// Get or Set DataSegundoVencimento
        /// </summary>
        [Column("DATASEGUNDOVENCIMENTO")]
        public DateTime? DataSegundoVencimento { get; set; }

        /// <summary>
        /// Gives the package its display text, so lists and pickers that call ToString show the
        /// description rather than the type name.
        /// </summary>
        public override String ToString()
        {
            // Returns null when Descricao has not been set, so callers that format or concatenate
            // the result must allow for a missing description.
            return this.Descricao;
        }
    }
}
