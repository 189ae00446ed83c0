namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoParametro
    {
    }
}
