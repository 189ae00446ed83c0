namespace CRM.Entidades.container
{
    public class ContainerMapaIncidencia
    {
    }
}
