namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioPedidos
    {
    }
}
