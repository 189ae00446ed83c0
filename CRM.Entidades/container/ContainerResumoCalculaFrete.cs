namespace CRM.Entidades.container
{
    public class ContainerResumoCalculaFrete
    {
    }
}
