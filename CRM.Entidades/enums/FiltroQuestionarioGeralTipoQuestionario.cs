using System.ComponentModel;

namespace CRM.Entidades.enums
{
    /// <summary>
    /// The questionnaire kinds the questionnaire listing filters by; each value is the
    /// QuestionarioGeralTipoQuestionario of the same name.
    /// </summary>
    public enum FiltroQuestionarioGeralTipoQuestionario
    {
        [Description("Aplicação")]
        Aplicacao = QuestionarioGeralTipoQuestionario.Aplicacao,
        [Description("Avulso")]
        Avulso = QuestionarioGeralTipoQuestionario.Avulso,
        [Description("Serviço")]
        Servico = QuestionarioGeralTipoQuestionario.Servico,
        [Description("Segmentação")]
        Segmentacao = QuestionarioGeralTipoQuestionario.Segmentacao,
        [Description("Pós-venda")]
        PosVenda = QuestionarioGeralTipoQuestionario.PosVenda,
        [Description("Nota fiscal")]
        NotaFiscal = QuestionarioGeralTipoQuestionario.NotaFiscal
    }
}
