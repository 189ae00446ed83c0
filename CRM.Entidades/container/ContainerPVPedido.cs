namespace CRM.Entidades.container
{
    public class ContainerPVPedido
    {
    }
}
