namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaEnvolvidosNoProcessoDescontoGeral
    {
    }
}
