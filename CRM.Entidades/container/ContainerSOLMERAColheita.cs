namespace CRM.Entidades.container
{
    public class ContainerSOLMERAColheita
    {
    }
}
