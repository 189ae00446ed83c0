namespace CRM.Entidades.container
{
    public class ContainerFiltroMapas
    {
    }
}
