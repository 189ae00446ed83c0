/*
 * Builds the loading-order search for a grid from the optional filters in
 * ContainerBuscaOrdemCarregamentoParam. The base query inner-joins each order to its order-request
 * rows, and DISTINCT folds the repeated rows from that join back to one per order. Each filter
 * that has a value appends an AND clause bound through a named parameter, and the result is sorted
 * newest first. The partner label is worked out per row inside the SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Drarator.Commom;

namespace CRM.DAO.dao
{
    public class ContainerBuscaOrdemCarregamentoDAO : AbstractDAO<ContainerBuscaOrdemCarregamento>
    {

        public ContainerBuscaOrdemCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        #region ContainerBuscaOrdemCarregamento
        /// <summary>
        /// Parametros must not be null, since its properties are read without a check. Orders with
        /// no ORDEMCARREGAMENTOPEDIDO row never appear, because of the inner join.
        /// </summary>
        public async Task<List<ContainerBuscaOrdemCarregamento>> GetListParaGridOrdemCarregamentoAsync(ContainerBuscaOrdemCarregamentoParam Parametros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // PARCEIRO is the header partner's NOME when O.IDPARCEIRO is set. Otherwise the
                // order's requests are grouped by partner: exactly one group gives that partner's
                // name, and any other count gives the upper-cased text from
                // TZ.TXT_MULTIPLOS_PACEIROS(), embedded as a literal when the string is built. For
                // example, requests from partners 3, 3 and 5 form two groups, so the literal is
                // used.
                oSQL.SQL = $@"  SELECT 
	                               DISTINCT O.IDORDEMCARREGAMENTO, 
	                                O.CODIGO, 
	                                O.STATUS, 
	                                O.IDPARCEIRO, 
	                                O.TIPOORDEMCARREGAMENTO, 
	                                O.DESCRICAOTRANSPORTADORA, 
	                                O.IDUSUARIOCADASTRO, 
	                                O.DATAHORACADASTRO AS DATAMOVIMENTO,                                                                                        
                                    CASE 
					                    WHEN O.IDPARCEIRO IS NOT NULL THEN PC.NOME 
					                    ELSE 
						                    CASE
							                        WHEN (SELECT COUNT(*) FROM (SELECT OCP.IDPARCEIRO FROM ORDEMCARREGAMENTOPEDIDO OCP WHERE OCP.IDORDEMCARREGAMENTO = O.IDORDEMCARREGAMENTO GROUP BY OCP.IDPARCEIRO) AS IDPARCEIRO) = 1 
							                        THEN (SELECT PARCEIRO.NOME FROM ORDEMCARREGAMENTOPEDIDO OCP INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = OCP.IDPARCEIRO WHERE OCP.IDORDEMCARREGAMENTO = O.IDORDEMCARREGAMENTO LIMIT 1) 
							                            ELSE '{TZ.TXT_MULTIPLOS_PACEIROS().ToUpper()}' 
							                        END
				                   END AS PARCEIRO
                                FROM 
	                                ORDEMCARREGAMENTO O LEFT JOIN PARCEIRO PC ON PC.IDPARCEIRO = O.IDPARCEIRO
                                INNER JOIN ORDEMCARREGAMENTOPEDIDO OP ON O.IDORDEMCARREGAMENTO = OP.IDORDEMCARREGAMENTO
                                WHERE 1 = 1 ";

                // The same @IDPARCEIRO matches either the order's own partner or the partner of
                // any of its requests, so an order whose header has no partner is still found
                // through its requests.
                if (Parametros.IDParceiro.HasValue)
                {
                    oSQL.SQL += $" AND (O.IDPARCEIRO = @IDPARCEIRO OR OP.IDPARCEIRO = @IDPARCEIRO)";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                if (Parametros.Status.HasValue && Parametros.Status != OrdemCarregamentoStatus.Todos)
                {
                    oSQL.SQL += $" AND O.STATUS = @STATUS";
                    oSQL.ParamByName["STATUS"] = (int)Parametros.Status.Value;
                }

                // EXISTS keeps orders that have at least one item, reached through the request and
                // the sale-order item, for the given product. The inner OP alias is scoped to the
                // subquery and is separate from the outer OP.
                if (Parametros.IDProduto.HasValue)
                {
                    oSQL.SQL += $" AND EXISTS(SELECT 1 FROM ORDEMCARREGAMENTOPEDIDOITEM OPI INNER JOIN ORDEMCARREGAMENTOPEDIDO OP ON OP.IDORDEMCARREGAMENTOPEDIDO = OPI.IDORDEMCARREGAMENTOPEDIDO \r\n" +
                                                                            $"\t\t\t\t\t\t\t                    INNER JOIN PVPEDIDOITEM ON PVPEDIDOITEM.IDPVPEDIDOITEM = OPI.IDPVPEDIDOITEM \r\n" +
                                                                            $"\t\t\t\t\t\t\t                    WHERE OP.IDORDEMCARREGAMENTO = O.IDORDEMCARREGAMENTO AND PVPEDIDOITEM.IDPRODUTO = @IDPRODUTO)";
                    oSQL.ParamByName["IDPRODUTO"] = Parametros.IDProduto.Value;
                }

                // Appended last so it follows every optional WHERE clause; orders with equal
                // DATAHORACADASTRO come back in no set order.
                oSQL.SQL += $" ORDER BY O.DATAHORACADASTRO DESC";

                return await oSQL.OpenAsync<ContainerBuscaOrdemCarregamento>();
            }
        }
        #endregion
    }
}
