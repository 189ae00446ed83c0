namespace CRM.Entidades.container
{
    public class ContainerBuscaOrdemCarregamento
    {
    }
}
