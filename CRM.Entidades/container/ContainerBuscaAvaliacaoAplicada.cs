namespace CRM.Entidades.container
{
    public class ContainerBuscaAvaliacaoAplicada
    {
    }
}
