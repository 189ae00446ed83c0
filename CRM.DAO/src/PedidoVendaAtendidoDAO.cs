/*
 * Reads sales-order fulfillments. The first query returns the fulfillment rows of a PEDIDOVENDA.
 * The other two return the items and the due-date installments of one fulfillment. The
 * IDPEDIDOVENDAATENDIDO of a row from the first query is the key the other two take.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PedidoVendaAtendidoDAO : AbstractDAO<PedidoVendaAtendido>
    {
        public PedidoVendaAtendidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Each fulfillment is joined to its sales order for CODIGO and TROCA, and to the order's
        /// price table for DOLAR. Both joins are inner, so a fulfillment whose order has no
        /// matching price table is not returned.
        /// </summary>
        public List<PedidoVendaAtendido> GetPedidoVendaAtendidoPorPedido(long IDPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // STATUS is the first flag set, checked in the order BLOQUEADO, APROVADO,
                // PARCIALMENTEATENDIDO, CANCELADO. A row with APROVADO = 1 and CANCELADO = 1 reads
                // APROVADO. A row with none of the four set, nulls included, reads ATENDIDO
                // whatever its own ATENDIDO column holds.
                oSQL.SQL = @"SELECT PA.IDPEDIDOVENDAATENDIDO, 
                                        PA.IDPEDIDOVENDA, 
                                        P.CODIGO,
                                        PA.DATAENTREGA, 
                                        PA.CHAVEPEDIDOERP, 
                                        PA.BLOQUEADO, 
                                        PA.APROVADO, 
                                        PA.PARCIALMENTEATENDIDO, 
                                        PA.ATENDIDO, 
                                        PA.CANCELADO, 

                                        CASE
                                         WHEN PA.BLOQUEADO = 1 THEN 'BLOQUEADO'
                                         WHEN PA.APROVADO = 1 THEN 'APROVADO'
                                         WHEN PA.PARCIALMENTEATENDIDO = 1 THEN 'PARCIALMENTE ATENDIDO'
                                         WHEN PA.CANCELADO = 1 THEN 'CANCELADO'
                                         ELSE 'ATENDIDO'
                                        END AS STATUS,
 
                                        PA.IDTIPODOCUMENTOCOBRANCA, 
                                        PA.DATACADASTRO, 
                                        PA.NUMERONOTAFISCAL, 
                                        PA.IDLOCALFATURAMENTO, 
                                        PA.IDLOCALENTREGA, 
                                        PA.IDCONDICAODEPAGAMENTO, 
                                        PA.IDFILIALENTREGA, 
                                        PA.VALORTOTAL, 
                                        PA.OBSERVACAO, 
                                        PA.OBSERVACAOAPROVADOR, 
                                        PA.VENCIMENTONOFATURAMENTO, 
                                        PA.FRETECIF,
                                        P.TROCA,
                                        TP.DOLAR
                                   FROM PEDIDOVENDAATENDIDO PA
                                  INNER JOIN PEDIDOVENDA P ON P.IDPEDIDOVENDA = PA.IDPEDIDOVENDA
                                  INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = P.IDTABELADEPRECO)
                                  WHERE PA.IDPEDIDOVENDA = @IDPEDIDOVENDA
                               ORDER BY P.CODIGO DESC";
                // The sales order ID is the only parameter, and the list can hold several
                // fulfillments of that order.
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                return oSQL.Open<PedidoVendaAtendido>();
            }
        }

        /// <summary>
        /// Lists one fulfillment's items with product description and unit abbreviation. A product
        /// with no unit keeps its row with a null UNIDADEDEMEDIDA. An item with no matching product
        /// is dropped by the inner join.
        /// </summary>
        public List<ItemPedidoVendaAtendido> GetItensPedidoVendaAtendido(long IDPedidoVendaAtendido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // TOTAL is computed here as PRECO times QUANTIDADE, not read from a column; for
                // example, 12.5 times 4 gives 50.
                oSQL.SQL = @"SELECT IP.IDITEMPEDIDOVENDAATENDIDO,
                                        IP.IDPRODUTO,
                                         P.DESCRICAO AS PRODUTO,
                                        UN.SIGLA AS UNIDADEDEMEDIDA,
                                        IP.QUANTIDADE,
                                        IP.PRECO,
                                        IP.PRECO * IP.QUANTIDADE AS TOTAL,
                                        IP.OBSERVACAO, 
                                        IP.IDPEDIDOVENDAATENDIDO
                                   FROM ITEMPEDIDOVENDAATENDIDO IP
                                  INNER JOIN PRODUTO P ON P.IDPRODUTO = IP.IDPRODUTO 
                                   LEFT JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                  WHERE IP.IDPEDIDOVENDAATENDIDO = @IDPEDIDOVENDAATENDIDO";
                oSQL.ParamByName["IDPEDIDOVENDAATENDIDO"] = IDPedidoVendaAtendido;
                return oSQL.Open<ItemPedidoVendaAtendido>();
            }
        }

        /// <summary>
        /// Returns the installments of one fulfillment, each with term, due date and value. With no
        /// ORDER BY, their order is whatever the database returns.
        /// </summary>
        public List<PedidoVendaAtendidoVencimento> GetVencimentosPedidoVendaAtendido(long IDPedidoVendaAtendido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDPEDIDOVENDAATENDIDOVENCIMENTO,
                                        PRAZO,
                                        DATA,
                                        VALOR
                                   FROM PEDIDOVENDAATENDIDOVENCIMENTO
                                  WHERE IDPEDIDOVENDAATENDIDO = @IDPEDIDOVENDAATENDIDO";
                oSQL.ParamByName["IDPEDIDOVENDAATENDIDO"] = IDPedidoVendaAtendido;
                return oSQL.Open<PedidoVendaAtendidoVencimento>();
            }
        }
    }
}
