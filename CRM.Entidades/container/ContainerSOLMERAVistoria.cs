namespace CRM.Entidades.container
{
    public class ContainerSOLMERAVistoria
    {
    }
}
