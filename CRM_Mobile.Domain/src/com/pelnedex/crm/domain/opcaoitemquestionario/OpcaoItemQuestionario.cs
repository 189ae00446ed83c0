/*
 * Maps one selectable option of a questionnaire item to SQLite columns, carrying its value text,
 * an optional weight and a corrective-action flag.
 */
using SQLite;

namespace com.pelnedex.crm.domain.opcaoitemquestionario
{
    public class OpcaoItemQuestionario
    {
        [Column("IDOPCAOITEMQUESTIONARIO")]
        public long idOpcaoItemQuestionario { get; set; }

        [Column("IDITEMQUESTIONARIO")]
        public long idItemQuestionario { get; set; }

        [Column("VALOR")]
        public string valor { get; set; }

        [Column("ACAOCORRETIVA")]
        public bool temAacaoCorretiva { get; set; }

        [Column("PESO")]
        public decimal? peso { get; set; }

        /// <summary>
        /// Lets list controls show the option by its value text.
        /// </summary>
        public override string ToString()
        {
            return valor;
        }
    }
}
