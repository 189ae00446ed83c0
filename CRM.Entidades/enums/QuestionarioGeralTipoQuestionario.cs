namespace CRM.Entidades.enums
{
    public enum QuestionarioGeralTipoQuestionario
    {
        Aplicacao,
        Avulso,
        Servico,
        Segmentacao,
        PosVenda,
        NotaFiscal,
        Posvenda
    }
}
