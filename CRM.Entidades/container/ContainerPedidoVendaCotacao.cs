namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotacao
    {
    }
}
