namespace CRM.Entidades.container
{
    public class ContainerResumoCalculaFreteItem
    {
    }
}
