namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico
    {
    }
}
