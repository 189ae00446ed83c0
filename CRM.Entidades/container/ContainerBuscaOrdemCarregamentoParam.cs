namespace CRM.Entidades.container
{
    public class ContainerBuscaOrdemCarregamentoParam
    {
    }
}
