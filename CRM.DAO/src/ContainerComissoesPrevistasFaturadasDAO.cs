/*
 * Builds the commission report queries on invoice lines, comparing the commission forecast on
 * sales orders with the commission confirmed on invoices. GetComissoesPrevistasFaturadas writes a
 * shared common table expression, COMISSOES, limited to the filter's date range. Each public query
 * method first calls it on a fresh ISQLQuery and then appends its own final SELECT, which reads
 * from that CTE. The results are a total per user, a list of orders per seller, the item lines of
 * one order, and subtotals per currency for one order. All of these read their date range from the
 * filter passed to the constructor.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container.ComissoesPrevistasFaturadas;

namespace CRM.DAO.dao
{
    public class ContainerComissoesPrevistasFaturadasDAO: AbstractDAO<ContainerComissoesPrevistasFaturadas>
    {
        /// <summary>
        /// Filter whose DataInicio and DataFim bound the COMISSOES CTE in every query method, so it
        /// must be set before any of them runs.
        /// </summary>
        ContainerFiltroComissoesPrevistasFaturadas ContainerFiltroComissoesPrevistasFaturadas;

        /// <summary>
        /// Both the transaction and the controller go to the base DAO; the filter is kept only for
        /// its date range.
        /// </summary>
        public ContainerComissoesPrevistasFaturadasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, ContainerFiltroComissoesPrevistasFaturadas ContainerFiltroComissoesPrevistasFaturadas = null) : base(TransactionDB, Controller)
        {
            this.ContainerFiltroComissoesPrevistasFaturadas = ContainerFiltroComissoesPrevistasFaturadas;
        }

        /// <summary>
        /// Writes only the WITH clause and assigns it to oSQL.SQL, replacing any earlier text, so
        /// callers must call this before appending their SELECT. On its own the text is not a
        /// complete statement. Each row of the CTE is one invoice line dated inside the range. The
        /// line is joined by order number to its sales order, and through that order to its
        /// currency, its registering user and its partner.
        /// </summary>
        public void GetComissoesPrevistasFaturadas(ISQLQuery oSQL, DateTime? DataInicio, DateTime? DataFim)
        {
            // NOMEUSUARIO takes the order's registering user first, then the invoice's seller,
            // then ' - '. IDUSUARIO becomes -1 whenever the order has no registering user,
            // including invoices with no matching order. VALORCONFIRMADO is VALOR times the
            // confirmed percentage over 100, with a missing percentage counted as 0. For example,
            // 2000 at 5 gives 100, and 2000 with a null percentage gives 0.
            oSQL.SQL = @" WITH COMISSOES AS (
                        SELECT 
                            COALESCE(U.NOME, COALESCE(UN.NOME, ' - ')) AS NOMEUSUARIO,
                            COALESCE(U.IDUSUARIO, -1) AS IDUSUARIO, 
                            NFE.QUANTIDADE AS QUANTIDADEFATURADA,
                            (NFE.VALOR * COALESCE(NFE.PERCETUALCOMISSAOCONFIRMADA, 0) / 100) AS VALORCONFIRMADO, 
                            NFE.NUMERONOTAFISCAL,
                            NFE.IDPRODUTO, 
                            NFE.IDLOCALNOTAFISCAL, 
                            NFE.IDFILIAL, 
                            PVP.IDPVPEDIDO, 
                            COALESCE(PVP.CHAVEERP, ' - ') AS PEDIDOERP,
                            PVP.CODIGO AS CODIGO, 
                            PVP.SITUACAO, 
                            PVP.DATAMOVIMENTO AS DATA, 
                            COALESCE(PA.NOME, ' - ') AS NOMEPARCEIRO,
                            PVP.IDPVCONDICAOPAGAMENTO,
                            L.IDLOCAL, 
                            PA.IDPARCEIRO,
                            NFE.PERCETUALCOMISSAOCONFIRMADA AS COMISSAOPERCENTUALCALCULADO,
	 						NFE.DATA AS DATANOTAFISCAL,
	 						PVM.SIMBOLO,
	 						PVM.SIMBOLODECIMAL,
	 						PVM.SIMBOLOAGRUPAMENTO,
                            NFE.IDAREADENEGOCIO
                        FROM LOCALNOTAFISCAL NFE
                        INNER JOIN LOCAL L ON L.IDLOCAL = NFE.IDLOCAL
	 					LEFT JOIN USUARIO UN ON UN.IDUSUARIO = NFE.IDUSUARIOVENDEDOR
                        LEFT JOIN PVPEDIDO PVP ON PVP.CODIGO = NFE.NUMEROPEDIDO
	 					LEFT JOIN PVMOEDA PVM ON PVP.IDPVMOEDA = PVM.IDPVMOEDA
                        LEFT JOIN USUARIO U ON U.IDUSUARIO = PVP.IDUSUARIOCADASTRO
                        LEFT JOIN PARCEIRO PA ON PA.IDPARCEIRO = PVP.IDPARCEIRO
                        WHERE NFE.DATA BETWEEN @DATAINICIO AND @DATAFIM
                        ) ";

            // BETWEEN includes both ends, so invoices dated exactly on DataInicio or DataFim are
            // counted.
            oSQL.ParamByName["DATAINICIO"] = DataInicio;
            oSQL.ParamByName["DATAFIM"] = DataFim;
        }

        /// <summary>
        /// Sums the confirmed commission per user name and ID, in descending name order. Each ID
        /// list adds a filter only when it is non-null and non-empty; with all lists empty, every
        /// row in the date range is summed.
        /// </summary>
        public List<ContainerComissoesPrevistasFaturadasUsuario> GetComissoesPrevistasFaturadasUsuario(List<long> IDsUsuario, List<long> IDsFilial, List<long> IDsAreaDeNegocio, List<long> IDsParceiros, DateTime? DataInicio, DateTime? DataFim)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetComissoesPrevistasFaturadas(oSQL, ContainerFiltroComissoesPrevistasFaturadas.DataInicio, ContainerFiltroComissoesPrevistasFaturadas.DataFim);
                oSQL.SQL += @"
                            SELECT DISTINCT COMISSOES.NOMEUSUARIO, COMISSOES.IDUSUARIO,
                                SUM(COMISSOES.VALORCONFIRMADO) AS COMISSAOTOTAL
                            FROM COMISSOES
                            LEFT JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = COMISSOES.IDPVPEDIDO AND ITEM.IDPRODUTO = COMISSOES.IDPRODUTO
	                        WHERE 1 = 1";

                // Rows with no identified user (ID -1) are kept alongside the chosen users when
                // they carry a positive confirmed value. Those unattributed commissions therefore
                // still show up as their own group.
                if (IDsUsuario != null && IDsUsuario.Count > 0)
                {
                    // The IDs are longs joined with commas straight into the SQL text, so the list
                    // {3, 7} becomes IN (3,7).
                    oSQL.SQL += " AND (COMISSOES.IDUSUARIO IN (" + string.Join(",", IDsUsuario) + ") OR (COMISSOES.IDUSUARIO = -1 AND COMISSOES.VALORCONFIRMADO > 0))";
                }

                if (IDsFilial != null && IDsFilial.Count > 0)
                {
                    oSQL.SQL += " AND COMISSOES.IDFILIAL IN (" + string.Join(",", IDsFilial) + ") ";
                }

                if (IDsAreaDeNegocio != null && IDsAreaDeNegocio.Count > 0)
                {
                    oSQL.SQL += " AND COMISSOES.IDAREADENEGOCIO IN (" + string.Join(",", IDsAreaDeNegocio) + ") ";
                }

                if (IDsParceiros != null && IDsParceiros.Count > 0)
                {
                    oSQL.SQL += " AND COMISSOES.IDPARCEIRO IN (" + string.Join(",", IDsParceiros) + ") ";
                }

                oSQL.SQL += " GROUP BY COMISSOES.NOMEUSUARIO, COMISSOES.IDUSUARIO ORDER BY NOMEUSUARIO DESC";

                return oSQL.Open<ContainerComissoesPrevistasFaturadasUsuario>();
            }
        }

        /// <summary>
        /// Lists the orders of one seller, one row per order, with the order's invoice numbers
        /// merged into one text field.
        /// </summary>
        public List<ContainerComissoesPrevistasFaturadasNfe> GetListComissoesPrevistasFaturadasNfe(long IDUsuarioVendedor, string NumeroPedido)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string _wherePedido = string.Empty;

                // The order filter is applied only when NumeroPedido is non-null; an empty string
                // still filters on an empty code.
                if(NumeroPedido != null)
                {
                    _wherePedido = " AND COMISSOES.CODIGO = @NUMEROPEDIDO ";
                    oSQL.ParamByName["NUMEROPEDIDO"] = NumeroPedido;
                }

                GetComissoesPrevistasFaturadas(oSQL, ContainerFiltroComissoesPrevistasFaturadas.DataInicio, ContainerFiltroComissoesPrevistasFaturadas.DataFim);
                // STRING_AGG joins the invoice numbers of each order group into text such as '101,
                // 102'. The WHERE clause has two cases. A real user ID returns that user's rows
                // that have an order code. The ID -1 instead returns invoice lines with no
                // matching order and a positive confirmed value.
                oSQL.SQL += @"
                            SELECT DISTINCT
                               STRING_AGG(COMISSOES.NUMERONOTAFISCAL, ', ') AS NUMERONOTAFISCAL,
                               COMISSOES.PEDIDOERP,
                               COMISSOES.CODIGO, 
                               COMISSOES.SITUACAO,
                               COMISSOES.DATA,
                               COMISSOES.NOMEPARCEIRO,
                               COMISSOES.IDPVCONDICAOPAGAMENTO,
                               PVC.TIPOCONDICAOPAGAMENTO,
                               COMISSOES.IDLOCAL,
                               COMISSOES.IDPARCEIRO
                            FROM COMISSOES
                            LEFT JOIN PVCONDICAOPAGAMENTO PVC ON COMISSOES.IDPVCONDICAOPAGAMENTO = PVC.IDPVCONDICAOPAGAMENTO
                            WHERE ((COMISSOES.IDUSUARIO = @IDUSUARIOVENDEDOR and COMISSOES.CODIGO IS NOT null) OR (@IDUSUARIOVENDEDOR = -1 AND COMISSOES.CODIGO IS NULL AND COMISSOES.VALORCONFIRMADO > 0)) " +
                                _wherePedido
                                + @"
							GROUP BY COMISSOES.PEDIDOERP,
                               COMISSOES.CODIGO, COMISSOES.SITUACAO, COMISSOES.DATA, COMISSOES.NOMEPARCEIRO,
                               COMISSOES.IDPVCONDICAOPAGAMENTO, PVC.TIPOCONDICAOPAGAMENTO,
                               COMISSOES.IDLOCAL, COMISSOES.IDPARCEIRO";

                oSQL.ParamByName["IDUSUARIOVENDEDOR"] = IDUsuarioVendedor;

                return oSQL.Open<ContainerComissoesPrevistasFaturadasNfe>();
            }
        }

        /// <summary>
        /// Returns the item lines for one order through a UNION of two branches. The first branch
        /// holds the invoiced items inside the date range. The second holds the order's items that
        /// have no invoice row in COMISSOES, with zero for the invoiced quantity, the confirmed
        /// value and the calculated percentage. With a null or empty code, the first branch selects
        /// invoice lines without an order.
        /// </summary>
        public List<ContainerItensComissoesPrevistasFaturadas> GetListComissoesPrevistasFaturadasItens(string CodigoPedido)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetComissoesPrevistasFaturadas(oSQL, ContainerFiltroComissoesPrevistasFaturadas.DataInicio, ContainerFiltroComissoesPrevistasFaturadas.DataFim);

                string _wherePedido = string.Empty;

                // A null or empty code matches rows whose order code is NULL rather than comparing
                // against an empty value.
                if(string.IsNullOrEmpty(CodigoPedido))
                {
                    _wherePedido = "COMISSOES.CODIGO IS NULL";
                }
                else
                {
                    _wherePedido = "COMISSOES.CODIGO = @CODIGO";
                    oSQL.ParamByName["CODIGO"] = CodigoPedido;
                }

                // The product description, code and unit come from the order item's product when
                // one is found, and otherwise from the invoice's product. VALORPREVISTO uses
                // VALORCOMISSAO, falling back to COMISSAOVALOR. The second branch swaps COMISSOES
                // for PVP in the condition, so 'COMISSOES.CODIGO = @CODIGO' becomes 'PVP.CODIGO =
                // @CODIGO'. Its 'COMISSOES.IDPRODUTO IS NULL' keeps only the items that found no
                // invoice row.
                oSQL.SQL += @"
                            SELECT DISTINCT
                                COALESCE(P.DESCRICAO, PC.DESCRICAO) AS DESCRICAO,
								COALESCE(P.CODIGO, PC.CODIGO) AS CODIGO,
								COALESCE(P.IDUNIDADEDEMEDIDA, PC.IDUNIDADEDEMEDIDA) AS IDUNIDADEDEMEDIDA,
								COMISSOES.QUANTIDADEFATURADA, 
								COMISSOES.VALORCONFIRMADO, 
								COALESCE(ITEM.VALORCOMISSAO, ITEM.COMISSAOVALOR) AS VALORPREVISTO,
                                ITEM.VALORCOMISSAO, 
								ITEM.QUANTIDADE AS QUANTIDADEPEDIDO, 
								ITEM.COMISSAOPERCENTUAL,
                                U.SIGLA AS DESCRICAOUNIDADEDEMEDIDA, 
								COMISSOES.COMISSAOPERCENTUALCALCULADO, 
								COMISSOES.SIMBOLO, 
								COMISSOES.SIMBOLODECIMAL, 
								COMISSOES.SIMBOLOAGRUPAMENTO,
								COMISSOES.NUMERONOTAFISCAL
                            FROM COMISSOES
                            LEFT JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = COMISSOES.IDPVPEDIDO AND ITEM.IDPRODUTO = COMISSOES.IDPRODUTO
                            LEFT JOIN PRODUTO P ON P.IDPRODUTO = ITEM.IDPRODUTO
                            LEFT JOIN UNIDADEDEMEDIDA U ON U.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
							LEFT JOIN PRODUTO PC ON PC.IDPRODUTO = COMISSOES.IDPRODUTO
                            LEFT JOIN UNIDADEDEMEDIDA UC ON UC.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDA
                            WHERE " + _wherePedido + @"
                        UNION 
							SELECT DISTINCT
                                P.DESCRICAO,
								P.CODIGO,
								P.IDUNIDADEDEMEDIDA,
								0 AS QUANTIDADEFATURADA, 
								0 AS VALORCONFIRMADO, 
								COALESCE(ITEM.VALORCOMISSAO, ITEM.COMISSAOVALOR) AS VALORPREVISTO,
                                ITEM.VALORCOMISSAO, 
								ITEM.QUANTIDADE AS QUANTIDADEPEDIDO, 
								ITEM.COMISSAOPERCENTUAL,
                                U.SIGLA AS DESCRICAOUNIDADEDEMEDIDA, 
								0 AS COMISSAOPERCENTUALCALCULADO, 
								PVM.SIMBOLO, 
								PVM.SIMBOLODECIMAL, 
								PVM.SIMBOLOAGRUPAMENTO,
								COMISSOES.NUMERONOTAFISCAL
                            FROM PVPEDIDOITEM ITEM
							INNER JOIN PVPEDIDO PVP ON PVP.IDPVPEDIDO = ITEM.IDPVPEDIDO
							INNER JOIN PVMOEDA PVM ON PVM.IDPVMOEDA = PVP.IDPVMOEDA
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = ITEM.IDPRODUTO
                            INNER JOIN UNIDADEDEMEDIDA U ON U.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
							LEFT JOIN COMISSOES ON COMISSOES.IDPRODUTO  = ITEM.IDPRODUTO AND COMISSOES.IDPVPEDIDO = PVP.IDPVPEDIDO
                            WHERE " + _wherePedido.Replace("COMISSOES", "PVP") + @" AND COMISSOES.IDPRODUTO IS NULL
                            ORDER BY CODIGO";

                return oSQL.Open<ContainerItensComissoesPrevistasFaturadas>();
            }
        }

        /// <summary>
        /// Totals the ordered quantity, forecast commission, invoiced quantity and confirmed
        /// commission for one order. The totals come from the invoiced rows in the date range
        /// joined to their order items.
        /// </summary>
        public List<ContainerItensSubtotalComissoesPrevistasFaturadas> GetListComissoesPrevistasFaturadasSubTotal(string CodigoPedido)
        {
            using(ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true))
            {
                string _wherePedido = string.Empty;

                if(string.IsNullOrEmpty(CodigoPedido))
                {
                    _wherePedido = "COMISSOES.CODIGO IS NULL";
                }
                else
                {
                    _wherePedido = "COMISSOES.CODIGO = @CODIGO";
                    oSQL.ParamByName["CODIGO"] = CodigoPedido;
                }

                GetComissoesPrevistasFaturadas(oSQL, ContainerFiltroComissoesPrevistasFaturadas.DataInicio, ContainerFiltroComissoesPrevistasFaturadas.DataFim);
                // Grouping by the currency symbols gives one subtotal row per currency. The LEFT
                // JOIN means an invoice line with no matching order item adds nothing to the
                // ordered-quantity and forecast sums.
                oSQL.SQL += @"
                            SELECT 
                                SUM(ITEM.QUANTIDADE) AS QUANTIDADETOTAL,
                                SUM(COALESCE(ITEM.VALORCOMISSAO, ITEM.COMISSAOVALOR)) AS VALORPREVISTOTOTAL,
                                SUM(COMISSOES.QUANTIDADEFATURADA) AS QUANTIDADEFATURADATOTAL,
                                SUM(COMISSOES.VALORCONFIRMADO) AS VALORCONFIRMADOTOTAL,
                                COMISSOES.SIMBOLO, COMISSOES.SIMBOLODECIMAL, COMISSOES.SIMBOLOAGRUPAMENTO
                            FROM COMISSOES
                            LEFT JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = COMISSOES.IDPVPEDIDO AND ITEM.IDPRODUTO = COMISSOES.IDPRODUTO
                            WHERE " + _wherePedido + @"
                            GROUP BY COMISSOES.SIMBOLO, COMISSOES.SIMBOLODECIMAL, COMISSOES.SIMBOLOAGRUPAMENTO";

                oSQL.ParamByName["CODIGO"] = CodigoPedido;

                return oSQL.Open<ContainerItensSubtotalComissoesPrevistasFaturadas>();
            }
        }
    }
}
