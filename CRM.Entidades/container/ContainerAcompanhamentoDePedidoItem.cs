namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItem
    {
    }
}
