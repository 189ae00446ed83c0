namespace CRM.Entidades.container
{
    public class ContainerBuscaClaseProdutoHierarquia
    {
    }
}
