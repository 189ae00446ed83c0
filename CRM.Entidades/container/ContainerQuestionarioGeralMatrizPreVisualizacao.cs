namespace CRM.Entidades.container
{
    public class ContainerQuestionarioGeralMatrizPreVisualizacao
    {
        public long IDQuestionarioGeralQuestaoOpcaoColuna { get; set; }
        public long IDQuestionarioGeralQuestaoOpcaoLinha { get; set; }
        public decimal? Resposta { get; set; }
        public string RespostaString { get; set; }
    }
}
