namespace CRM.Entidades.container
{
    public class ContainerBuscaLocal
    {
    }
}
