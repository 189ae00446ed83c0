namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDePedidoItemNotaFiscal
    {
    }
}
