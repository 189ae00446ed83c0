namespace CRM.Entidades.container
{
    public class ContainerValidaEdicaoPVPedido
    {
    }
}
