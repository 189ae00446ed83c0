/*
 * Runs read-only queries for the fulfilled parts of an order, served from one lazily created
 * shared instance. A caller lists the fulfilled records of an order, then uses each record's id to
 * fetch its items and its payment due dates. Each method binds the id as a parameter and maps the
 * rows onto a domain type through the inherited Select helper.
 */
using com.pelnedex.crm.domain.pedido;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public class PedidoAtendidoRepository : Repository
    {
        private static PedidoAtendidoRepository _Instance;

        public static PedidoAtendidoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoAtendidoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Lists the fulfilled records of one order with that order's CODIGO attached. A record
        /// whose order row is absent from PEDIDO is dropped by the INNER JOIN. Every returned row
        /// belongs to the same order, so ORDER BY P.CODIGO leaves their relative order to SQLite.
        /// </summary>
        public List<PedidoAtendido> findPedidoAtendidoPorPedido(long idPedido)
        {
            // STATUS comes from the first flag that is set, tested in the order BLOQUEADO,
            // APROVADO, PARCIALMENTEATENDIDO, CANCELADO. A row with BLOQUEADO = 1 and APROVADO = 1
            // reads 'BLOQUEADO'. A row with every flag at 0 reads 'ATENDIDO' even though ATENDIDO
            // is 0, because that column is never tested.
            return base.Select<PedidoAtendido>(@"SELECT PA.IDPEDIDOATENDIDO, 
                                        PA.IDPEDIDO AS IDPEDIDO, 
                                        P.CODIGO AS CODIGO,
                                        PA.DATAENTREGA AS DATAENTREGA,  
                                        PA.BLOQUEADO AS BLOQUEADO, 
                                        PA.APROVADO AS APROVADO, 
                                        PA.PARCIALMENTEATENDIDO AS PARCIALMENTEATENDIDO, 
                                        PA.ATENDIDO AS ATENDIDO, 
                                        PA.CANCELADO AS CANCELADO, 

                                        CASE
                                         WHEN PA.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                         WHEN PA.APROVADO = 1 THEN 'APROVADO'
                                         WHEN PA.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                         WHEN PA.CANCELADO = 1 THEN 'CANCELADO'
                                         ELSE 'ATENDIDO'
                                        END AS STATUS,
 
                                        PA.IDTIPODOCUMENTOCOBRANCA AS IDTIPODOCUMENTOCOBRANCA, 
                                        PA.DATACADASTRO AS DATACADASTRO, 
                                        PA.NUMERONOTAFISCAL AS NUMERONOTAFISCAL, 
                                        PA.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO, 
                                        PA.IDLOCALENTREGA AS IDLOCALENTREGA, 
                                        PA.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
                                        PA.IDFILIALENTREGA AS IDFILIALENTREGA, 
                                        PA.VALORTOTAL AS VALORTOTAL, 
                                        PA.OBSERVACAO AS OBSERVACAO, 
                                        PA.OBSERVACAOAPROVADOR AS OBSERVACAOAPROVADOR, 
                                        PA.VENCIMENTONOFATURAMENTO AS VENCIMENTONOFATURAMENTO, 
                                        PA.FRETECIF AS FRETECIF,
                                        PA.CHAVEPEDIDOERP AS CHAVEPEDIDOERP
                                   FROM PEDIDOATENDIDO PA
                                  INNER JOIN PEDIDO P ON P.IDPEDIDO = PA.IDPEDIDO
                                  WHERE PA.IDPEDIDO = ?
                               ORDER BY P.CODIGO DESC", idPedido);
        }

        /// <summary>
        /// Returns the items of one fulfilled record, with TOTAL computed per row as PRECO times
        /// QUANTIDADE; for example 12.5 × 4 gives 50. Items whose product is missing from PRODUTO
        /// are dropped by the INNER JOIN. A product with no matching unit still appears, with a
        /// null UNIDADEDEMEDIDA.
        /// </summary>
        public List<ItemPedidoAtendido> findItensPedidoAtendido(long idPedidoAtendido)
        {
            return base.Select<ItemPedidoAtendido>(@"SELECT IP.IDITEMPEDIDOATENDIDO AS IDITEMPEDIDOATENDIDO,
                                        IP.IDPRODUTO AS IDPRODUTO,
                                        P.DESCRICAO AS PRODUTO,
                                        UN.SIGLA AS UNIDADEDEMEDIDA,
                                        IP.QUANTIDADE AS QUANTIDADE,
                                        IP.PRECO AS PRECO,
                                        IP.PRECO * IP.QUANTIDADE AS TOTAL,
                                        IP.OBSERVACAO AS OBSERVACAO, 
                                        IP.IDPEDIDOATENDIDO AS IDPEDIDOATENDIDO
                                   FROM ITEMPEDIDOATENDIDO IP
                                  INNER JOIN PRODUTO P ON P.IDPRODUTO = IP.IDPRODUTO 
                                   LEFT JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                  WHERE IP.IDPEDIDOATENDIDO = ?", idPedidoAtendido);
        }

        /// <summary>
        /// Returns the due dates of one fulfilled record in no stated order, since the query has no
        /// ORDER BY.
        /// </summary>
        public List<PedidoAtendidoVencimento> findVencimentosPedidoAtendido(long idPedidoAtendido)
        {
            return base.Select<PedidoAtendidoVencimento>(@"SELECT IDPEDIDOATENDIDOVENCIMENTO,
                                        PRAZO,
                                        DATA,
                                        VALOR
                                   FROM PEDIDOATENDIDOVENCIMENTO
                                  WHERE IDPEDIDOATENDIDO = ?", idPedidoAtendido);
        }
    }
}
