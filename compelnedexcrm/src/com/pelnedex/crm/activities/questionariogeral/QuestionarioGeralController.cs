using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.questionariogeral
{
    /// <summary>
    /// Shared static state of the general questionnaire screens (QuestionarioGeralActivity and its
    /// fragments). Values persist until a screen overwrites them.
    /// </summary>
    public static class QuestionarioGeralController
    {
        /// <summary>The applied questionnaire being answered.</summary>
        public static QuestionarioGeralAplicado QuestionarioGeralAplicado { get; set; }

        /// <summary>When set, the questionnaire opens read-only.</summary>
        public static bool ModoVisualizacao { get; set; }

        /// <summary>Whether the questionnaire takes image attachments.</summary>
        public static bool ExibeImagens { get; set; }

        /// <summary>When set, QuestionarioGeralAplicado is used as held instead of being read again.</summary>
        public static bool emMemoria { get; set; }
    }
}
