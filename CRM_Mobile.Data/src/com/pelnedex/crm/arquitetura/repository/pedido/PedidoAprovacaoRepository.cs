/*
 * Looks up the approval record of an order in SQLite through one lazily created repository
 * instance that every caller shares.
 */
using com.pelnedex.crm.contracts.pedido;
using com.pelnedex.crm.domain.pedido;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public class PedidoAprovacaoRepository : Repository, IPedidoAprovacaoRepository
    {
        private static PedidoAprovacaoRepository _Instance;

        public static PedidoAprovacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoAprovacaoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Binds the order id to the placeholder and keeps only the first row. With no approval row
        /// it returns the type's default value. With several rows for the same order, the one
        /// returned is whichever SQLite yields first, because the query has no ORDER BY.
        /// </summary>
        public PedidoAprovacao findPedidoAprovacaoPorPedido(long idPedido)
        {
            return this.Select<PedidoAprovacao>(@"SELECT IDPEDIDOAPROVACAO, 
                                              IDPEDIDO, 
                                              IDUSUARIOAPROVADOR, 
                                              MOTIVOBLOQUEIO, 
                                              OBSERVACAO, 
                                              DATAAPROVACAO, 
                                              APROVADO
                                              FROM PEDIDOAPROVACAO 
                                            WHERE IDPEDIDO = ?", idPedido).FirstOrDefault();

        }
    }
}
