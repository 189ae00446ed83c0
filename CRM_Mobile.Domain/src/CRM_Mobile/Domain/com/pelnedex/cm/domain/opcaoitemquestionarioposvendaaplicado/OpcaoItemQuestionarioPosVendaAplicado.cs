/*
 * Maps one row keyed by a nullable id that links IDItemQuestionarioPosVendaAplicado to
 * IDOpcaoItemQuestionarioPosVenda, plus three change flags without a Column attribute.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvendaaplicado
{
    public class OpcaoItemQuestionarioPosVendaAplicado
    {
        [PrimaryKey, Column("IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO")]
        public long? IDOpcaoItemQuestionarioPosVendaAplicado { get; set; }

        [Column("IDITEMQUESTIONARIOPOSVENDAAPLICADO")]
        public long IDItemQuestionarioPosVendaAplicado { get; set; }

        /// <summary>
        /// This link is nullable while the link to the item is not, so a row can exist with no
        /// option id.
        /// </summary>
        [Column("IDOPCAOITEMQUESTIONARIOPOSVENDA")]
        public long? IDOpcaoItemQuestionarioPosVenda { get; set; }

        public bool alterado { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }
    }

}
