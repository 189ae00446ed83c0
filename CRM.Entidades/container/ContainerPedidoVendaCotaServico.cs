namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotaServico
    {
    }
}
