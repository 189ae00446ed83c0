namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraServico
    {
    }
}
