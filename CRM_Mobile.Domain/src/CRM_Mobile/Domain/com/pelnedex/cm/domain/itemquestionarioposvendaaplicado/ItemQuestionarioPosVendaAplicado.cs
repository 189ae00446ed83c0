/*
 * Maps one row keyed by a nullable IDITEMQUESTIONARIOPOSVENDAAPLICADO that links
 * IDQuestionarioPosVendaAplicado to IDItemQuestionarioPosVenda, plus three change flags without a
 * Column attribute.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvendaaplicado;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvendaaplicado
{
    public class ItemQuestionarioPosVendaAplicado
    {
        [PrimaryKey, Column("IDITEMQUESTIONARIOPOSVENDAAPLICADO")]
        public long? IDItemQuestionarioPosVendaAplicado { get; set; }

        [Column("IDQUESTIONARIOPOSVENDAAPLICADO")]
        public long IDQuestionarioPosVendaAplicado { get; set; }

        [Column("IDITEMQUESTIONARIOPOSVENDA")]
        public long IDItemQuestionarioPosVenda { get; set; }

        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Valor is stored as a string whatever the decimal Tipo holds, so any numeric reading has
        /// to be parsed by the caller.
        /// </summary>
        [Column("VALOR")]
        public string Valor { get; set; }

        [Column("TIPO")]
        public decimal Tipo { get; set; }

        public bool alterado { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }

    }

}
