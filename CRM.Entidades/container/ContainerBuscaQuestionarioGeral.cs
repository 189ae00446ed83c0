namespace CRM.Entidades.container
{
    public class ContainerBuscaQuestionarioGeral
    {
    }
}
