namespace CRM.Entidades.container
{
    public class ContainerBuscaHistoricoPVTabelaPrecoParam
    {
    }
}
