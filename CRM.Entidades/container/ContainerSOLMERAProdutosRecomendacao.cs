namespace CRM.Entidades.container
{
    public class ContainerSOLMERAProdutosRecomendacao
    {
    }
}
