/*
 * Maps one row keyed by a nullable id and linked to its item by IDItemQuestionarioPosVenda;
 * ToString shows Valor.
 */
using SQLite;


namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvenda
{
    public class OpcaoItemQuestionarioPosVenda
    {
        [PrimaryKey, Column("IDOPCAOITEMQUESTIONARIOPOSVENDA")]
        public long? IDOpcaoItemQuestionarioPosVenda { get; set; }

        [Column("VALOR")]
        public string Valor { get; set; }

        [Column("IDITEMQUESTIONARIOPOSVENDA")]
        public long IDItemQuestionarioPosVenda { get; set; }

        [Column("ORDEM")]
        public decimal Ordem { get; set; }

        /// <summary>
        /// Checked has no Column attribute, so sqlite-net maps it under its property name.
        /// </summary>
        public bool Checked { get; set; }

        public override string ToString()
        {
            return this.Valor;
        }
    }

}
