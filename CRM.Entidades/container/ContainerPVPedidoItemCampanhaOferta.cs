namespace CRM.Entidades.container
{
    public class ContainerPVPedidoItemCampanhaOferta
    {
    }
}
