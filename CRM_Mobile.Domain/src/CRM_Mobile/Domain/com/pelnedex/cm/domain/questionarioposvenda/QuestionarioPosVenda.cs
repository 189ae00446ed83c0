/*
 * Maps one row that carries the questionnaire's own columns together with one item's columns (id,
 * description, Obrigatorio, order, type). listItemQuestionarioPosVenda holds items as objects, has
 * no initializer, and is null until assigned.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda;
using SQLite;
using System;
using System.Collections.Generic;


namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvenda
{
    public class QuestionarioPosVenda
    {
        /// <summary>
        /// The key is nullable, so an unsaved questionnaire can hold null.
        /// </summary>
        [PrimaryKey, Column("IDQUESTIONARIOPOSVENDA")]
        public long? IDQuestionarioPosVenda { get; set; }

        [Column("QUESTIONARIOPOSVENDADESCRICAO")]
        public string QuestionarioPosVendaDescricao { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }

        /// <summary>
        /// Both validity dates are non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimVigencia { get; set; }

        [Column("ASSINAR")]
        public bool Assinar { get; set; }

        /// <summary>
        /// From here to ITEMQUESTIONARIOPOSVENDATIPO the columns describe a single item, repeating
        /// what ItemQuestionarioPosVenda holds; nothing in this class copies them into or out of
        /// the list.
        /// </summary>
        [Column("IDITEMQUESTIONARIOPOSVENDA")]
        public long? IDItemQuestionarioPosVenda { get; set; }

        [Column("ITEMQUESTIONARIOPOSVENDADESCRICAO")]
        public string ItemQuestionarioPosVendaDescricao { get; set; }

        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }

        [Column("ITEMQUESTIONARIOPOSVENDAORDEM")]
        public decimal ItemQuestionarioPosVendaOrdem { get; set; }

        [Column("ITEMQUESTIONARIOPOSVENDATIPO")]
        public decimal ItemQuestionarioPosVendaTipo { get; set; }

        public List<ItemQuestionarioPosVenda> listItemQuestionarioPosVenda { get; set; }

        public bool alterado { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }
    }

}
