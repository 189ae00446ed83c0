namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoRetorno
    {
    }
}
