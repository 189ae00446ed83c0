/*
 * Builds and runs the search behind the order grid, returning one row per order with its partner,
 * negotiation type, currency, branch, seller, latest ERP status and current approval step. The SQL
 * is assembled as a string in stages. First comes a fixed SELECT with its joins, then a history
 * join whose form depends on Contexto.Instance.ContextoSmart(), then a mandatory filter on
 * creating users and branches. Optional filters are appended in order after that, each binding its
 * own named parameter, and paging comes last. Everything runs in one ISQLQuery created for
 * TransactionDB and disposed by the using block, and the rows are re-sorted in memory before being
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.DAO.dao;

namespace CRM.DAO.dao{ 

    public class ContainerBuscaPVPedidoDAO : AbstractDAO<ContainerBuscaPVPedido> {

        public ContainerBuscaPVPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Parametros must carry ListIDUsuarioCadastro and ListIDFiliais, whose values are joined
        /// with commas straight into the IN lists. Every other filter is skipped when its field is
        /// null or empty, and paging applies only when both StartRowIndex and MaximumRows are set.
        /// </summary>
        public async Task<List<ContainerBuscaPVPedido>> GetListParaGridPedido(ContainerBuscaPVPedidoParam Parametros) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // For each order, the ETAPA subquery keeps the block-step rows whose rule ORDEM
                // equals the lowest ORDEM among that order's steps with SITUACAO = 1, and it is
                // joined only on such rows. PHS takes the most recent history row with a non-null
                // SITUACAOERP, using a correlated LIMIT 1 in the ContextoSmart case and DISTINCT
                // ON ordered by DATAHORAMOVIMENTO DESC otherwise. ETAPADEAPROVACAO shows the step
                // only for situation 2 with a non-empty description, and '-' otherwise. INTEGRADO
                // is 1 only for situation 8.
                oSQL.SQL = @"SELECT DISTINCT
	                            PED.IDPVPEDIDO
	                            , PED.CODIGO AS NUMERO
	                            , PAR.IDPARCEIRO
	                            , PAR.NOME AS PARCEIRO
                                , PED.IDPVTIPODENEGOCIACAO AS IDPVTIPODENEGOCIACAO
                                , NEG.DESCRICAO AS PVTIPODENEGOCIACAO
	                            , PED.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDOPEDIDO
	                            , PED.VALORTOTALLIQUIDOCAMBIO AS VALORTOTALLIQUIDOPEDIDOCAMBIO
	                            , PED.DATAMOVIMENTO
	                            , PED.SITUACAO
	                            , COALESCE(PHS.SITUACAOERP,'') AS STATUSERP
	                            , CASE WHEN PED.SITUACAO = 8 THEN 1 ELSE 0 END AS INTEGRADO
                                , PED.TROCA
	                            , PVMO.SIMBOLO AS SIMBOLOMOEDA
	                            , UND.DESCRICAO AS UNIDADEDEMEDIDATROCA
	                            , PED.DATAHORACADASTRO
                                , LF.DESCRICAO AS FILIAL
                                , US.NOME AS VENDEDOR
                                , PED.VALORTOTALCOMFRETE
                                , CASE 
                                  WHEN PED.SITUACAO = 2 AND ETAPA.DESCRICAO != '' THEN ETAPA.DESCRICAO ELSE '-' END AS ETAPADEAPROVACAO
                            FROM PVPEDIDO PED
	                        JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PED.IDPARCEIRO
                            JOIN PVMOEDA PVMO ON PVMO.IDPVMOEDA = PED.IDPVMOEDA
                            INNER JOIN FILIAL F ON F.IDFILIAL = PED.IDFILIAL
                            INNER JOIN USUARIO US ON US.IDUSUARIO = PED.IDUSUARIOCADASTRO
                            INNER JOIN PVTIPODENEGOCIACAO NEG ON NEG.IDPVTIPODENEGOCIACAO = PED.IDPVTIPODENEGOCIACAO
                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                            LEFT JOIN (SELECT DISTINCT
	                                           PVPBE.IDPVPEDIDO
	                                           , PVPBE.IDREGRAETAPA
	                                           , PVPBE.SITUACAO
                                               , RE.DESCRICAO
	                                           , RE.ORDEM	
                                        FROM PVPEDIDOBLOQUEIOETAPA PVPBE
                                        LEFT JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = PVPBE.IDREGRAETAPA              
                                        WHERE RE.ORDEM = 
	                                          (SELECT DISTINCT MIN(RE3.ORDEM) AS MINORDEM       
		                                        FROM PVPEDIDOBLOQUEIOETAPA PVPBE3
		                                        LEFT JOIN REGRAETAPA RE3 ON RE3.IDREGRAETAPA = PVPBE3.IDREGRAETAPA
		                                        WHERE PVPBE3.SITUACAO = 1 AND PVPBE3.IDPVPEDIDO = PVPBE.IDPVPEDIDO)) ETAPA 
                                ON ETAPA.IDPVPEDIDO = PED.IDPVPEDIDO AND ETAPA.SITUACAO = 1
                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PVCTPAV ON PVCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR = PED.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR
                            LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PVCTA ON PVCTA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PVCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            LEFT JOIN UNIDADEDEMEDIDA UND ON UND.IDUNIDADEDEMEDIDA = PVCTA.IDUNIDADEDEMEDIDA
                            " + (Contexto.Instance.ContextoSmart() ? @"LEFT JOIN PVPEDIDOHISTORICOSITUACAO PHS ON PHS.IDPVPEDIDOHISTORICOSITUACAO = (
                                    SELECT IDPVPEDIDOHISTORICOSITUACAO 
                                        FROM PVPEDIDOHISTORICOSITUACAO P 
                                            WHERE P.SITUACAOERP IS NOT NULL  AND PED.IDPVPEDIDO = P.IDPVPEDIDO 
                                            ORDER BY DATAHORAMOVIMENTO DESC LIMIT 1) 
                                   " : @"LEFT JOIN (
                                    SELECT 
                                          DISTINCT ON(IDPVPEDIDO) * 
                                    FROM PVPEDIDOHISTORICOSITUACAO  
                                    WHERE  PVPEDIDOHISTORICOSITUACAO.SITUACAOERP IS NOT NULL 
                                    ORDER BY 
                                        IDPVPEDIDO, 
                                        DATAHORAMOVIMENTO DESC
                                ) PHS ON PED.IDPVPEDIDO = PHS.IDPVPEDIDO 
	                              
	                                AND PHS.SITUACAOERP IS NOT NULL ") + @"
                            WHERE
                                PED.IDUSUARIOCADASTRO IN (" + string.Join(",", Parametros.ListIDUsuarioCadastro) + @")
                                AND PED.IDFILIAL IN (" + string.Join(",", Parametros.ListIDFiliais) + ")";

                // Periodo marks the start of a window that ends today. With Periodo three days
                // ago, orders registered on any of those days or today match. The time part is
                // dropped both in C# (.Date) and in SQL (DATE()).
                if (Parametros.Periodo != null)
                {
                    // When Periodo is yesterday, this equality is added on top of the BETWEEN
                    // below, so only orders registered yesterday match and today's are excluded.
                    if (Parametros.Periodo.Value.Date == Contexto.Instance.DataHoraAtual.Date.AddDays(-1))
                    {
                        oSQL.SQL += " AND DATE(PED.DATAHORACADASTRO) = DATE(@DATAHORACADASTRO)";
                    }
                    oSQL.SQL += " AND DATE(PED.DATAHORACADASTRO) BETWEEN DATE(@DATAHORACADASTRO) AND CURRENT_DATE";
                    // One parameter serves both conditions.
                    oSQL.ParamByName["DATAHORACADASTRO"] = Parametros.Periodo.Value.Date;
                }

                // The null-conditional makes a null array behave like an empty one, so no filter
                // is added.
                if (Parametros.ListPVPedidoSituacao?.Length > 0)
                {
                    // Enum values are cast to their integer codes; values with codes 1 and 2 yield
                    // IN(1,2).
                    int[] situacoes = System.Array.ConvertAll(Parametros.ListPVPedidoSituacao, value => (int)value);
                    oSQL.SQL += @" AND PED.SITUACAO IN(" + string.Join(",", situacoes) + ") ";
                }

                // This filter is independent of the list above. When both are set they are
                // combined with AND, so only situations present in both survive.
                if (Parametros.PVPedidoSituacao != null)
                {
                    oSQL.SQL += string.Format(@" AND PED.SITUACAO IN({0}) ", (int)Parametros.PVPedidoSituacao);
                }

                if (Parametros.IDFilial != null)
                {
                    oSQL.SQL += @" AND PED.IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = Parametros.IDFilial.Value;
                }

                if (Parametros.IDParceiro != null)
                {
                    oSQL.SQL += @" AND PED.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                // EXISTS keeps one row per order however many of its items match the product.
                if (Parametros.IDProduto != null)
                {
                    oSQL.SQL += @" AND EXISTS (SELECT 1 FROM PVPEDIDOITEM ITEM WHERE ITEM.IDPVPEDIDO = PED.IDPVPEDIDO AND ITEM.IDPRODUTO = @IDPRODUTO)";
                    oSQL.ParamByName["IDPRODUTO"] = Parametros.IDProduto.Value;
                }

                // Follows the same pattern as the product filter, matching on the item's delivery
                // branch instead.
                if (Parametros.IDFilialEntrega != null)
                {
                    oSQL.SQL += @" AND EXISTS (SELECT 1 FROM PVPEDIDOITEM ITEM WHERE ITEM.IDPVPEDIDO = PED.IDPVPEDIDO AND ITEM.IDFILIALENTREGA = @IDFILIALENTREGA)";
                    oSQL.ParamByName["IDFILIALENTREGA"] = Parametros.IDFilialEntrega.Value;
                }

                // This is a partial match on the order number as text. A chaveBusca of 12 becomes
                // %12%, which matches codes 12, 312 or 1205.
                if (!string.IsNullOrEmpty(Parametros.chaveBusca))
                {
                    oSQL.SQL += @" AND CAST(PED.CODIGO AS VARCHAR) LIKE @CHAVEBUSCA";
                    oSQL.ParamByName["CHAVEBUSCA"] = "%" + Parametros.chaveBusca + "%";
                }

                // ORDER BY is added only together with paging, so the page is cut from the newest
                // orders. Without both values, every matching row is returned.
                if (Parametros.StartRowIndex != null && Parametros.MaximumRows != null)
                {
                    oSQL.SQL += @" ORDER BY PED.DATAHORACADASTRO DESC";
                    oSQL.SQL += @" LIMIT @STARTROWINDEX, @MAXIMUMROWS";
                    oSQL.ParamByName["STARTROWINDEX"] = Parametros.StartRowIndex.Value;
                    oSQL.ParamByName["MAXIMUMROWS"] = Parametros.MaximumRows.Value;
                }

                // The in-memory sort makes the returned list newest-first whether or not the SQL
                // was ordered.
                return (await oSQL.OpenAsync<ContainerBuscaPVPedido>()).OrderByDescending(c => c.DataHoraCadastro).ToList();
            }
        }
    }
}
