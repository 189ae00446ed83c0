namespace CRM.Entidades.container
{
    public class ContainerKPISaldoEntregaFuturaProdutores
    {
    }
}
