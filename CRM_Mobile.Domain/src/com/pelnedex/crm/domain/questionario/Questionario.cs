/*
 * Maps a questionnaire definition through Column attributes, including whether it needs a property
 * and its validity window.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.questionario
{
    public class Questionario
    {
        [Column("IDQUESTIONARIO")]
        public long idQuestionario { get; set; }

        [Column("CODIGO")]
        public decimal codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("DTO")]
        public bool dto { get; set; }

        [Column("REQUERPROPRIEDADE")]
        public bool requerPropriedade { get; set; }

        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime dataInicioVigencia { get; set; }

        /// <summary>
        /// Nullable, so a questionnaire may have no end date; checks against the window must handle
        /// null separately from dataInicioVigencia.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

    }
}
