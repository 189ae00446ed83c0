namespace CRM.Entidades.container
{
    public class ContainerControleExecucaoDeServicos
    {
    }
}
