namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoParametro
    {
    }
}
