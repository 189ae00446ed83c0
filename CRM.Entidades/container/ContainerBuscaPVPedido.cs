namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedido
    {
    }
}
