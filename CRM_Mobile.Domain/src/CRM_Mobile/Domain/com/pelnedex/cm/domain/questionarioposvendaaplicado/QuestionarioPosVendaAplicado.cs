/*
 * Maps one row keyed by a nullable id that ties IDQuestionarioPosVenda to IDAtendimento, with
 * DataCadastro and an Assinatura byte array, plus three change flags without a Column attribute.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvendaaplicado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvenda;
using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvendaaplicado
{
    public class QuestionarioPosVendaAplicado
    {
        [PrimaryKey, Column("IDQUESTIONARIOPOSVENDAAPLICADO")]
        public long? IDQuestionarioPosVendaAplicado { get; set; }

        /// <summary>
        /// DataCadastro is non-nullable, so an unset value is DateTime.MinValue, while both links
        /// can be null.
        /// </summary>
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("IDQUESTIONARIOPOSVENDA")]
        public long? IDQuestionarioPosVenda { get; set; }

        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }

        /// <summary>
        /// No initializer, so Assinatura is null until set; sqlite-net stores a byte[] as a blob.
        /// </summary>
        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }

        public bool alterado { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }

    }

}
