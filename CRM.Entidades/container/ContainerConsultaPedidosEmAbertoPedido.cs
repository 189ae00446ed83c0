namespace CRM.Entidades.container
{
    public class ContainerConsultaPedidosEmAbertoPedido
    {
    }
}
