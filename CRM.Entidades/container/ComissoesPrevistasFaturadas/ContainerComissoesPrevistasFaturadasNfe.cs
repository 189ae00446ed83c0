namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerComissoesPrevistasFaturadasNfe
    {
    }
}
