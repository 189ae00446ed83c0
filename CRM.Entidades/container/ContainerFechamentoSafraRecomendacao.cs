namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraRecomendacao
    {
    }
}
