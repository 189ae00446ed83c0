namespace CRM.Entidades.container
{
    public class ContainerCalculaFrete
    {
    }
}
