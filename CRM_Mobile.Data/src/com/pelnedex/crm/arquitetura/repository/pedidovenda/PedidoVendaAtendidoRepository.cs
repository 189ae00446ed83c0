/*
 * Reads, asynchronously, the fulfilments recorded against a sales order, the items of one
 * fulfilment and the due installments of one fulfilment. Each query joins back through PEDIDOVENDA
 * to TABELADEPRECO so that every row carries a DOLAR value. DOLAR falls back to 0 when the price
 * table's column is null. Because that join is an inner join, rows whose order has no matching
 * price table are left out. Callers reach the queries through the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.pedidovenda;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    public class PedidoVendaAtendidoRepository : Repository
    {
        private static PedidoVendaAtendidoRepository _Instance;

        /// <summary>
        /// Lazily builds one repository on the first read and hands that same object to every later
        /// caller.
        /// </summary>
        public static PedidoVendaAtendidoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoVendaAtendidoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Lists the fulfilments of one sales order, each with the order's CODIGO and TROCA. The
        /// single positional ? is bound to idPedidoVenda. If the order has no fulfilments, the list
        /// has no rows.
        /// </summary>
        public async Task<List<PedidoVendaAtendido>> findPedidoVendaAtendidoPorPedidoVendaAsync(long idPedidoVenda)
        {
            return await SelectAsync<PedidoVendaAtendido>(@"SELECT PVA.IDPEDIDOVENDAATENDIDO, 
                                        PVA.IDPEDIDOVENDA AS IDPEDIDOVENDA, 
                                        PV.CODIGO AS CODIGO,
                                        PV.TROCA AS TROCA, 
                                        PVA.NUMERONOTAFISCAL AS NUMERONOTAFISCAL,  
                                        PVA.VALORTOTAL AS VALORTOTAL,
                                        COALESCE(TP.DOLAR, 0) AS DOLAR                     
                                   FROM PEDIDOVENDAATENDIDO PVA
                                  INNER JOIN PEDIDOVENDA PV ON PV.IDPEDIDOVENDA = PVA.IDPEDIDOVENDA
                                  INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = PV.IDTABELADEPRECO)
                                  WHERE PVA.IDPEDIDOVENDA = ?
                               ORDER BY PV.CODIGO DESC",idPedidoVenda);
        }

        /// <summary>
        /// Lists the items of one fulfilment. TOTAL is computed per row as price times quantity, so
        /// 3 units at 12.50 give 37.50. The unit of measure is left-joined, so an item whose
        /// product has no unit still comes back with a null UNIDADEDEMEDIDA. An item whose product
        /// row is absent is dropped by the inner join.
        /// </summary>
        public async Task<List<ItemPedidoVendaAtendido>> findProdutosPedidoVendaAtendidoAsync(long idPedidoVendaAtendido)
        {
            return await SelectAsync<ItemPedidoVendaAtendido>(@"SELECT IPV.IDITEMPEDIDOVENDAATENDIDO AS IDITEMPEDIDOVENDAATENDIDO,
                                        IPV.IDPRODUTO AS IDPRODUTO,
                                        P.DESCRICAO AS PRODUTO,
                                        UN.SIGLA AS UNIDADEDEMEDIDA,
                                        IPV.QUANTIDADE AS QUANTIDADE,
                                        IPV.PRECO AS PRECO,
                                        IPV.PRECO * IPV.QUANTIDADE AS TOTAL,
                                        IPV.OBSERVACAO AS OBSERVACAO, 
                                        IPV.IDPEDIDOVENDAATENDIDO AS IDPEDIDOVENDAATENDIDO,
                                        COALESCE(TP.DOLAR, 0) AS DOLAR   
                                   FROM ITEMPEDIDOVENDAATENDIDO IPV                                    
                                    INNER JOIN PRODUTO P ON P.IDPRODUTO = IPV.IDPRODUTO
                                    INNER JOIN PEDIDOVENDAATENDIDO PVA ON (PVA.IDPEDIDOVENDAATENDIDO = IPV.IDPEDIDOVENDAATENDIDO) 
                                    INNER JOIN PEDIDOVENDA PV ON (PV.IDPEDIDOVENDA = PVA.IDPEDIDOVENDA)
                                    INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = PV.IDTABELADEPRECO)
                                    LEFT JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                  WHERE IPV.IDPEDIDOVENDAATENDIDO = ?",idPedidoVendaAtendido);
        }

        /// <summary>
        /// Lists the due installments of one fulfilment, with the order's TROCA flag. The query has
        /// no ORDER BY, so rows come back in whatever order the database returns them.
        /// </summary>
        public async Task<List<PedidoVendaAtendidoVencimento>> findVencimentosPedidoVendaAtendidoAsync(long idPedidoVendaAtendido)
        {
            return await SelectAsync<PedidoVendaAtendidoVencimento>(@"SELECT PVV.IDPEDIDOVENDAATENDIDOVENCIMENTO,
                                        PVV.PRAZO,
                                        PVV.DATA,
                                        PVV.VALOR,
                                        PV.TROCA AS TROCA,
                                        COALESCE(TP.DOLAR, 0) AS DOLAR 
                                   FROM PEDIDOVENDAATENDIDOVENCIMENTO PVV
                                        INNER JOIN PEDIDOVENDAATENDIDO PVA ON (PVA.IDPEDIDOVENDAATENDIDO = PVV.IDPEDIDOVENDAATENDIDO)
                                        INNER JOIN PEDIDOVENDA PV ON (PV.IDPEDIDOVENDA = PVA.IDPEDIDOVENDA)
                                        INNER JOIN TABELADEPRECO TP ON (TP.IDTABELADEPRECO = PV.IDTABELADEPRECO)
                                  WHERE PVV.IDPEDIDOVENDAATENDIDO = ?",idPedidoVendaAtendido);
        }               
    }
}
