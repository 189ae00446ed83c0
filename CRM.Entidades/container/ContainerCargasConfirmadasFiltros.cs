namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasFiltros
    {
    }
}
