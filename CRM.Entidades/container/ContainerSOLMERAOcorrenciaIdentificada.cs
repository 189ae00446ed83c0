namespace CRM.Entidades.container
{
    public class ContainerSOLMERAOcorrenciaIdentificada
    {
    }
}
