/*
 * Keeps one static reference to the PedidoFreteRepository Instance for this rule class.
 */
namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    public static class RegraPedidoFrete
    {
        /// <summary>
        /// Read once during type initialization; later changes to Instance do not update this
        /// field.
        /// </summary>
        static com.pelnedex.crm.arquitetura.repository.pedido.PedidoFreteRepository pedidoDAO = com.pelnedex.crm.arquitetura.repository.pedido.PedidoFreteRepository.Instance;
    }
}
