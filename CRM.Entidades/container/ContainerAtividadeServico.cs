namespace CRM.Entidades.container
{
    public class ContainerAtividadeServico
    {
    }
}
