/*
 * Carries one answered questionnaire item as read from SQLite: ids linking it to its applied
 * questionnaire, the item and the chosen option; the answer text; the item and questionnaire
 * descriptions and the required flag from joined columns; an observation; and a numeric value.
 * Several properties have no Column attribute and hold state that other code sets. ToString
 * returns the item description.
 */
using com.pelnedex.crm.domain.acaocorretiva;

namespace com.pelnedex.crm.domain.itemquestionarioaplicado
{
    public class ItemQuestionarioAplicado
    {
        /// <summary>
        /// Nullable, so a row can carry no id of its own, while idQuestionarioAplicado and
        /// idItemQuestionario always hold a number, 0 by default.
        /// </summary>
        [SQLite.Column("IDITEMQUESTIONARIOAPLICADO")]
        public long? idItemQuestionarioAplicado { get; set; }

        [SQLite.Column("IDQUESTIONARIOAPLICADO")]
        public long idQuestionarioAplicado { get; set; }

        [SQLite.Column("IDITEMQUESTIONARIO")]
        public long idItemQuestionario { get; set; }

        /// <summary>
        /// Nullable, so an answer can exist with no option id.
        /// </summary>
        [SQLite.Column("IDOPCAOITEMQUESTIONARIO")]
        public long? idOpcaoItemQuestionario { get; set; }

        [SQLite.Column("ITEMQUESTIONARIOAPLICADOVALOR")]
        public string itemQuestionarioAplicado_valor { get; set; }

        [SQLite.Column("OPCAOITEMQUESTIONARIOVALOR")]
        public string opcaoItemQuestionario_valor { get; set; }

        [SQLite.Column("ITEMQUESTIONARIODESCRICAO")]
        public string itemQuestionario_descricao { get; set; }

        [SQLite.Column("OBRIGATORIO")]
        public bool itemQuestionario_obrigatorio { get; set; }

        [SQLite.Column("OBSERVACAO")]
        public string observacao { get; set; }

        [SQLite.Column("QUESTIONARIODESCRICAO")]
        public string questionario_descricao { get; set; }

        [SQLite.Column("IDACAOCORRETIVA")]
        public AcaoCorretiva acaoCorretiva { get; set; }

        public long idAcaoCorretiva { get; set; }

        public bool temAacaoCorretiva { get; set; }

        public bool alterado { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }

        [SQLite.Column("VALORNUMERICO")]
        public decimal valorNumerico { get; set; }

        public override string ToString()
        {
            return itemQuestionario_descricao;
        }
    }
}
