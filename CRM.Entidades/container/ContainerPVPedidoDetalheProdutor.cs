namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutor
    {
    }
}
