namespace CRM.Entidades.container
{
    public class ContainerPVPedidoLimiteDeCreditoHistorico
    {
    }
}
