namespace CRM.Entidades.container
{
    public class ContainerBuscaHistoricoPVTabelaPreco
    {
    }
}
