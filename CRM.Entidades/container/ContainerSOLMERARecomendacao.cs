namespace CRM.Entidades.container
{
    public class ContainerSOLMERARecomendacao
    {
    }
}
