namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaImpostoTroca
    {
    }
}
