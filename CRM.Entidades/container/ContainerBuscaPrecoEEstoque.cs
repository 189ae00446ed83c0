namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoEEstoque
    {
    }
}
