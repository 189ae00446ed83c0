/*
 * Defines a priority level for a solicitation type as a value band from ValorInicial to
 * ValorFinal, with a band value, description and active flag.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacaonivelpriorizacao
{
    public class SolicitacaoNivelPriorizacao
    {
        [Column("IDSOLICITACAONIVELPRIORIZACAO")]
        public long IdSolicitacaoNivelPriorizacao { get; set; }

        [Column("IDTIPOSOLICITACAO")]
        public long IdTipoSolicitacao { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("VALORINICIAL")]
        public decimal ValorInicial { get; set; }

        [Column("VALORFINAL")]
        public decimal ValorFinal { get; set; }

        [Column("VALORFAIXA")]
        public decimal ValorFaixa { get; set; }

        /// <summary>
        /// The only property here without a Column attribute, so its column name is the property
        /// name.
        /// </summary>
        public int ExibeOpcao { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        /// <summary>
        /// Held as a decimal, not a bool.
        /// </summary>
        [Column("ATIVO")]
        public decimal Ativo { get; set; }

    }
}
