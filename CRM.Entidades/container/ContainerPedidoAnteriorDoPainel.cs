namespace CRM.Entidades.container
{
    public class ContainerPedidoAnteriorDoPainel
    {
    }
}
