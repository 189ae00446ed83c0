namespace CRM.Entidades.container
{
    public class ContainerBuscaTipoMapa
    {
    }
}
