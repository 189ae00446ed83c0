namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerComissoesPrevistasFaturadasUsuario
    {
    }
}
