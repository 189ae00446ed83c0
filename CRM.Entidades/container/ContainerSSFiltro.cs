namespace CRM.Entidades.container
{
    public class ContainerSSFiltro
    {
    }
}
