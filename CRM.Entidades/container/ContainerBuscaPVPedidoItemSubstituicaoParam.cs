namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoItemSubstituicaoParam
    {
    }
}
