/*
 * Maps one row keyed by a nullable IDITEMQUESTIONARIOPOSVENDA and linked to its parent by
 * IDQuestionarioPosVenda, carrying its OpcaoItemQuestionarioPosVenda entries in a list.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvenda;
using SQLite;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda
{
    public class ItemQuestionarioPosVenda
    {
        /// <summary>
        /// The key is nullable, so an unsaved item can hold null rather than a number.
        /// </summary>
        [PrimaryKey, Column("IDITEMQUESTIONARIOPOSVENDA")]
        public long? IDItemQuestionarioPosVenda { get; set; }

        [Column("ITEMQUESTIONARIOPOSVENDADESCRICAO")]
        public string DescricaoItemQuestionarioPosVenda { get; set; }

        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }

        [Column("IDQUESTIONARIOPOSVENDA")]
        public long? IDQuestionarioPosVenda { get; set; }

        [Column("ORDEM")]
        public decimal Ordem { get; set; }

        [Column("TIPO")]
        public decimal Tipo { get; set; }

        /// <summary>
        /// No initializer: the list stays null until assigned, so readers must check it before
        /// iterating.
        /// </summary>
        public List<OpcaoItemQuestionarioPosVenda> listOpcoesQuestionarioPosVenda { get; set; }
    }

}
