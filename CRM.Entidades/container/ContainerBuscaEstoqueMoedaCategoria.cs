namespace CRM.Entidades.container
{
    public class ContainerBuscaEstoqueMoedaCategoria
    {
    }
}
