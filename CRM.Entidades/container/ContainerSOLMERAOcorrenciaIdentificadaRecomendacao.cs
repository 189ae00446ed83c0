namespace CRM.Entidades.container
{
    public class ContainerSOLMERAOcorrenciaIdentificadaRecomendacao
    {
    }
}
