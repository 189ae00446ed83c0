namespace CRM.Entidades.container
{
    public class ContainerConsultaPedidosEmAbertoParam
    {
    }
}
