namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemItem
    {
    }
}
