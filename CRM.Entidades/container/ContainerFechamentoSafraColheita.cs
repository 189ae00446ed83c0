namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraColheita
    {
    }
}
