namespace CRM.Entidades.container
{
    public class ContainerBuscaQuestionarioGeralParam
    {
    }
}
