namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoria
    {
    }
}
