namespace CRM.Entidades.container
{
    public class ContainerPVPedidoLimiteDeCredito
    {
    }
}
