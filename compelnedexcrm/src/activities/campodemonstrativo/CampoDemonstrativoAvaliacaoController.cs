using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Shared static state of the demonstration-field evaluation screens (the evaluation, its
    /// signature and the questionnaire fragment). Values persist until a screen overwrites them.
    /// </summary>
    public static class CampoDemonstrativoAvaliacaoController
    {
        /// <summary>The applied questionnaire being answered.</summary>
        public static QuestionarioGeralAplicado questionarioGeralAplicado { get; set; }

        /// <summary>When set, the evaluation opens read-only.</summary>
        public static bool ModoVisualizacao { get; set; }

        /// <summary>Whether the questionnaire takes image attachments.</summary>
        public static bool ExibeImagens { get; set; }

        /// <summary>Set when an answer was changed since the evaluation was loaded.</summary>
        public static bool AlterouRegistro { get; set; }

        /// <summary>When set, questionarioGeralAplicado is used as held instead of being read again.</summary>
        public static bool emMemoria { get; set; }
    }
}
