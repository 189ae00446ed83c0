namespace CRM.Entidades.container
{
    public class ContainerBuscaPropriedade
    {
    }
}
