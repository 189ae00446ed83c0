namespace CRM.Entidades.container
{
    public class ContainerMapa
    {
    }
}
