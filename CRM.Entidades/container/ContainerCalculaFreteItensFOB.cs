namespace CRM.Entidades.container
{
    public class ContainerCalculaFreteItensFOB
    {
    }
}
