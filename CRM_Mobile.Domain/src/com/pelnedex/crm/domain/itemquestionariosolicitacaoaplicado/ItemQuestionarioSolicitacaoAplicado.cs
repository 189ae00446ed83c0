/*
 * Records the value given for one questionnaire item within one solicitation, linking the item and
 * solicitation ids with creation and change times.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.itemquestionariosolicitacaoaplicado
{
    public class ItemQuestionarioSolicitacaoAplicado
    {
        [Column("IDITEMQUESTIONARIOSOLICITACAOAPLICADO")]
        public long IdItemQuestionarioSolicitacaoAplicado { get; set; } = -1;

        [Column("IDITEMQUESTIONARIOSOLICITACAO")]
        public long IdItemQuestionarioSolicitacao { get; set; }

        [Column("IDSOLICITACAO")]
        public long IdSolicitacao { get; set; }

        /// <summary>
        /// Valor is an int here, while the item's ValorInformado is a decimal.
        /// </summary>
        [Column("VALOR")]
        public int Valor { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        [Column("DATAHORAALTERACAO")]
        public DateTime DataHoraAlteracao { get; set; }
    }
}
