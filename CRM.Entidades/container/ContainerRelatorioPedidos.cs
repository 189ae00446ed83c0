namespace CRM.Entidades.container
{
    public class ContainerRelatorioPedidos
    {
    }
}
