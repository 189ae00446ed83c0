namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoVencimentos
    {
    }
}
