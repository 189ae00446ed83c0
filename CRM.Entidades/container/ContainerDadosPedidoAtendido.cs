namespace CRM.Entidades.container
{
    public class ContainerDadosPedidoAtendido
    {
    }
}
