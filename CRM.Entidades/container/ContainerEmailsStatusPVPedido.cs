namespace CRM.Entidades.container
{
    public class ContainerEmailsStatusPVPedido
    {
    }
}
