/*
 * Maps a questionnaire item row: its id, text, required flag, owning questionnaire id, ordering
 * value and a numeric value, each bound to its column by name.
 */
namespace com.pelnedex.crm.domain.itemquestionario
{
    public class ItemQuestionario
    {
        [SQLite.Column("IDITEMQUESTIONARIO")]
        public long idItemQuestionario { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Column("OBRIGATORIO")]
        public bool obrigatorio { get; set; }

        [SQLite.Column("IDQUESTIONARIO")]
        public long idQuestionario { get; set; }

        /// <summary>
        /// Stored as decimal, so items sort by numeric value, not as text.
        /// </summary>
        [SQLite.Column("ORDEM")]
        public decimal ordem { get; set; }

        [SQLite.Column("VALORNUMERICO")]
        public decimal valorNumerico { get; set; }
    }
}
