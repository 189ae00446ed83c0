namespace CRM.Entidades.container
{
    public class ContainerFiltroRelatorioPotencialDeCompra
    {
    }
}
