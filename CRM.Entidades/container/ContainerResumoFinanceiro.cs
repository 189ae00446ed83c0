namespace CRM.Entidades.container
{
    public class ContainerResumoFinanceiro
    {
    }
}
