namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemEntregaDetalhada
    {
    }
}
