namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoItemSubstituicao
    {
    }
}
