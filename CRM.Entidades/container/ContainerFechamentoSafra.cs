namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafra
    {
    }
}
