namespace CRM.Entidades.container
{
    public class ContainerPVPedidoCota
    {
    }
}
