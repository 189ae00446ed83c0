namespace CRM.Entidades.container
{
    public class ContainerRelatorioPotencialDeCompra
    {
    }
}
