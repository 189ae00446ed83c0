namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioOrdemDeCarregamentoParam
    {
    }
}
