namespace CRM.Entidades.container
{
    public class ContainerRelatorioPVPedidoModelo2
    {
    }
}
