using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>
    /// The answer given to one question while the questionnaire is filled in: by the question's
    /// option type, a text, number, date, yes/no, one option, several options or matrix cells.
    /// </summary>
    public class ContainerQuestionarioGeralPreVisualizacao
    {
        public string RespostaTexto { get; set; }
        public decimal? RespostaDecimal { get; set; }
        public DateTime? RespostaData { get; set; }
        public bool? RespostaBool { get; set; }
        public QuestionarioGeralQuestaoOpcao RespostaOpcao { get; set; }
        public List<QuestionarioGeralQuestaoOpcao> ListRespostaOpcao { get; set; } = new List<QuestionarioGeralQuestaoOpcao>();
        public List<ContainerQuestionarioGeralMatrizPreVisualizacao> ListRespostaMatriz { get; set; } = new List<ContainerQuestionarioGeralMatrizPreVisualizacao>();
    }
}
