namespace CRM.Entidades.container
{
    public class ContainerCalculaFreteItens
    {
    }
}
