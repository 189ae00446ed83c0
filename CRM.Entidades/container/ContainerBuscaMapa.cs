namespace CRM.Entidades.container
{
    public class ContainerBuscaMapa
    {
    }
}
