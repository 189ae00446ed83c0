namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoInformacoesAprovacao
    {
    }
}
