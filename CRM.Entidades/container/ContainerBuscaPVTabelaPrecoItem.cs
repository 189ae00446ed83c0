namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPrecoItem
    {
    }
}
