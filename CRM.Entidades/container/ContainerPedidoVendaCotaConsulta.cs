namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotaConsulta
    {
    }
}
