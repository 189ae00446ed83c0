namespace CRM.Entidades.container
{
    public class ContainerBuscaCampoDemonstrativo
    {
    }
}
