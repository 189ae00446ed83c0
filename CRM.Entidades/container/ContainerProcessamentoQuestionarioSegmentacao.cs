namespace CRM.Entidades.container
{
    public class ContainerProcessamentoQuestionarioSegmentacao
    {
    }
}
