namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraOcorrencia
    {
    }
}
