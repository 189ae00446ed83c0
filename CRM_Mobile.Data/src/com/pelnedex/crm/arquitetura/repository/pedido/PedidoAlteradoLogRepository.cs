/*
 * Deletes an order's change-log rows through one lazily created repository instance that every
 * caller shares.
 */
using com.pelnedex.crm.contracts.pedido;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public class PedidoAlteradoLogRepository : Repository, IPedidoAlteradoLogRepository
    {
        private static PedidoAlteradoLogRepository _Instance;

        public static PedidoAlteradoLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoAlteradoLogRepository();
                }

                return _Instance;
            }
        }

        public bool RemoverPorPedido(long idPedido)
        {
            // Hands the PEDIDOALTERADOLOG table, its IDPEDIDO column and the order id to the
            // inherited RemoverFilhos helper and returns that helper's result unchanged.
            return this.RemoverFilhos("PEDIDOALTERADOLOG", "IDPEDIDO", idPedido);
        }
    }
}
