/*
 * Lists a partner's orders that still hold credit, meaning orders not cancelled and neither fully
 * nor partly served, drawing from PEDIDO or PEDIDOVENDA. Each method first reads the parameter
 * CONTROLELIMITECREDITO_PEDIDO_INTEGRADO. When it reads "0", comes back null or empty, or the read
 * throws, the query also drops orders flagged as integrated. Rows map to ControleLimiteCredito
 * through the base Repository's Select. Callers reach the repository through one lazily created
 * shared instance.
 */
using com.pelnedex.crm.domain.controlelimitecredito;

using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.controlelimitecredito
{
    public  class ControleLimiteCreditoRepository:Repository
    {
        #region Singleton
        private static ControleLimiteCreditoRepository _Instance;

        /// <summary>
        /// Built on the first read of Instance and returned on every later read.
        /// </summary>
        public static ControleLimiteCreditoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ControleLimiteCreditoRepository();
                }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Gives one row per PEDIDO order, newest first. VALORUTILIZADO is summed by a subquery
        /// over that order's PEDIDOVENCIMENTO rows, so it adds up the due amounts, not the item
        /// amounts. A null FINALIZADO counts as finalized.
        /// </summary>
        public List<ControleLimiteCredito> findPedidosPendentes(long idParceiro)
        {
            // Starts as "0" so that a throwing parameter read keeps the stricter filter that
            // leaves out integrated orders.
            string INTEGRADO = "0";
            try
            {
                INTEGRADO = com.pelnedex.crm.arquitetura.cm.geral.DCParametro.getParameterValue("CONTROLELIMITECREDITO_PEDIDO_INTEGRADO");
                if (String.IsNullOrEmpty(INTEGRADO))
                {
                    INTEGRADO = "0";
                }
            }
            catch { }

            // {0} takes the optional integrated filter before the partner condition, while the
            // partner id is still bound through the ? placeholder.
            string cmd = @"SELECT P.IDPEDIDO AS IDPEDIDO, 
                                        P.CODIGO AS CODIGO, 
                                        P.DATACADASTRO AS DATACADASTRO,                                       
                                        (SELECT SUM(PV.VALORTOTAL)
                                           FROM PEDIDO VTP
                                          INNER JOIN PEDIDOVENCIMENTO PV USING(IDPEDIDO)
                                          WHERE VTP.IDPEDIDO = P.IDPEDIDO) VALORUTILIZADO
                                   FROM PEDIDO P
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                    WHERE COALESCE(P.CANCELADO, 0) = 0
                                    AND COALESCE(P.ATENDIDO, 0) = 0
                                    AND COALESCE(P.PARCIALMENTEATENDIDO, 0) = 0
                                    AND COALESCE(P.FINALIZADO, 1) = 1
                                    {0}
                                    AND A.IDPARCEIRO = ? ORDER BY P.DATACADASTRO DESC";
            // If the parameter reads "0", the filter keeps only orders with INTEGRADO null or 0.
            // If it reads "1", or any text other than exactly "0", the placeholder becomes empty
            // and integrated orders are counted too.
            cmd = String.Format(cmd, (INTEGRADO.Equals("0")) ? " AND COALESCE(P.INTEGRADO, 0) = 0 " : String.Empty);
            object[] parms = new object[] { idParceiro };

            return this.Select<ControleLimiteCredito>(cmd, parms);
        }

        /// <summary>
        /// Sums item VALORTOTAL from ITEMPEDIDOVENDA and carries DOLAR from the order's price
        /// table. Unlike the other two queries, it has no FINALIZADO condition and no ordering.
        /// </summary>
        public List<ControleLimiteCredito> GetPedidoVendasAbertos(long idParceiro, long? idPedido = null)
        {
            string INTEGRADO = "0";
            try
            {
                INTEGRADO = com.pelnedex.crm.arquitetura.cm.geral.DCParametro.getParameterValue("CONTROLELIMITECREDITO_PEDIDO_INTEGRADO");
                if (String.IsNullOrEmpty(INTEGRADO))
                {
                    INTEGRADO = "0";
                }
            }
            catch { }

            // The partner id is written into the text by string.Format. Since it is a long, it
            // comes out as plain digits.
            string cmd = string.Format(@"SELECT DISTINCT P.CODIGO AS CODIGO, 
                                      P.DATACADASTRO AS DATACADASTRO,
                                      TP.DOLAR AS DOLAR,
                                      SUM(PV.VALORTOTAL) VALORUTILIZADO
                                 FROM PEDIDOVENDA P
                                 INNER JOIN ITEMPEDIDOVENDA PV ON PV.IDPEDIDOVENDA = P.IDPEDIDOVENDA
                                INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = P.IDTABELADEPRECO
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = P.IDATENDIMENTO
                                WHERE A.IDPARCEIRO = {0}
                                  AND COALESCE(P.CANCELADO, 0) = 0
                                  AND COALESCE(P.ATENDIDO, 0) = 0
                                  AND COALESCE(P.PARCIALMENTEATENDIDO, 0) = 0 ", idParceiro);
            // Compared as "0".Equals so the same "0"-only rule as the other methods decides
            // whether integrated orders are dropped.
            if ("0".Equals(INTEGRADO))
            {
                cmd += " AND COALESCE(P.INTEGRADO, 0) = 0 ";
            }
            // When idPedido has a value, rows whose P.IDPEDIDO equals it are left out.
            if (idPedido.HasValue)
            {
                cmd += string.Format(" AND (P.IDPEDIDO <> {0}) ", idPedido);
            }
            // Grouping is by code and registration date, so the items of every order that shares
            // both values are summed into a single row.
            cmd += @" GROUP BY P.CODIGO,  
                                   P.DATACADASTRO";

            return this.Select<ControleLimiteCredito>(cmd, new object[] { idParceiro });
        }
        /// <summary>
        /// Does the same as findPedidosPendentes, but on PEDIDOVENDA. Here VALORUTILIZADO sums
        /// PEDIDOVENDAVENCIMENTO.VALORTOTAL for each sales order.
        /// </summary>
        public List<ControleLimiteCredito> findPedidoVendasPendentes(long idParceiro)
        {
            string INTEGRADO = "0";
            try
            {
                INTEGRADO = com.pelnedex.crm.arquitetura.cm.geral.DCParametro.getParameterValue("CONTROLELIMITECREDITO_PEDIDO_INTEGRADO");
                if (String.IsNullOrEmpty(INTEGRADO))
                {
                    INTEGRADO = "0";
                }
            }
            catch { }

            string cmd = @"SELECT P.IDPEDIDOVENDA AS IDPEDIDOVENDA, 
                                        P.CODIGO AS CODIGO, 
                                        P.DATACADASTRO AS DATACADASTRO,                                       
                                        (SELECT SUM(PV.VALORTOTAL)
                                           FROM PEDIDOVENDA VTP
                                          INNER JOIN PEDIDOVENDAVENCIMENTO PV USING(IDPEDIDOVENDA)
                                          WHERE VTP.IDPEDIDOVENDA = P.IDPEDIDOVENDA) VALORUTILIZADO
                                   FROM PEDIDOVENDA P
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                    WHERE COALESCE(P.CANCELADO, 0) = 0
                                    AND COALESCE(P.ATENDIDO, 0) = 0
                                    AND COALESCE(P.PARCIALMENTEATENDIDO, 0) = 0
                                    AND COALESCE(P.FINALIZADO, 1) = 1
                                    {0}
                                    AND A.IDPARCEIRO = ? ORDER BY P.DATACADASTRO DESC";
            cmd = String.Format(cmd, (INTEGRADO.Equals("0")) ? " AND COALESCE(P.INTEGRADO, 0) = 0 " : String.Empty);
            object[] parms = new object[] { idParceiro };

            return this.Select<ControleLimiteCredito>(cmd, parms);
        }
    }
}
