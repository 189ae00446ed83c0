namespace CRM.Entidades.container
{
    public class ContainerQuestionarioGeralMatrizPreVisualizacao
    {
    }
}
