namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPrecoParam
    {
    }
}
