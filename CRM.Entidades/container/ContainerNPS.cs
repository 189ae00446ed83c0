namespace CRM.Entidades.container
{
    public class ContainerNPS
    {
    }
}
