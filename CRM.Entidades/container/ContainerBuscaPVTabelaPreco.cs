namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPreco
    {
    }
}
