namespace CRM.Entidades.container
{
    public class ContainerItensPedido
    {
    }
}
