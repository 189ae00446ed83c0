namespace CRM.Entidades.container
{
    public class ContainerBuscaProdutoCategoria
    {
    }
}
