namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPendentePVPedidoItens
    {
    }
}
