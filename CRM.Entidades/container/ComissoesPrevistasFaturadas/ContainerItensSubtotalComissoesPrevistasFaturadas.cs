namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerItensSubtotalComissoesPrevistasFaturadas
    {
    }
}
