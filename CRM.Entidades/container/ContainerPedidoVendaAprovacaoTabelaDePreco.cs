namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaAprovacaoTabelaDePreco
    {
    }
}
