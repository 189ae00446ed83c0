namespace CRM.Entidades.container
{
    public class ContainerFiltroClima
    {
    }
}
