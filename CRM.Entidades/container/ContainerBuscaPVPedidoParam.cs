namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoParam
    {
    }
}
