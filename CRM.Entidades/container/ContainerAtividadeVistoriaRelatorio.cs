namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaRelatorio
    {
    }
}
