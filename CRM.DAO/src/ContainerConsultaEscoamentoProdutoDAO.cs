/*
 * Returns per-product totals for one partner outflow record and one period. The partner id and
 * period come from the period object, and the product filter comes from the parameter container.
 * The period rows are grouped by product description and price-table description. The LEFT JOIN
 * keeps products that have no price table and groups them under a null table description. Products
 * that share a description fall into the same group.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Sums value and quantity per product and price table for one partner and one period.
    /// </summary>
    public class ContainerConsultaEscoamentoProdutoDAO : AbstractDAO<ContainerConsultaEscoamentoProduto>
    {
        public ContainerConsultaEscoamentoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Only ListProdutoEntidade is read from the parameter container. Its ids are spliced in as
        /// text, so the list must be non-empty.
        /// </summary>
        public async Task<List<ContainerConsultaEscoamentoProduto>> GetListConsultaRelatorio(ContainerConsultaEscoamentoParam containerConsultaEscoamentoParam, ContainerConsultaEscoamentoPeriodo periodo)
        {
            // The query object is disposed after the rows are read.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The unit value is total value divided by total quantity, for example 1000 / 40 =
                // 25. It falls back to 0 unless both sums are positive, which avoids dividing by
                // zero.
                oSQL.SQL = $@"  SELECT 
                                    P.DESCRICAO AS PRODUTODESCRICAO,
                                    PV.DESCRICAO AS PVTABELAPRECODESCRICAO,
                                    CASE 
					                    WHEN SUM(EPP.VALOR) > 0 AND SUM(EPP.QUANTIDADE) > 0 THEN
						                    (SUM(EPP.VALOR) / SUM(EPP.QUANTIDADE)) 
					                    ELSE
						                    0
					                    END AS VALORUNITARIO, 
                                    SUM(EPP.VALOR) AS VALORTOTAL,
                                    SUM(EPP.QUANTIDADE) AS QUANTIDADE
                                FROM
                                    ESCOAMENTOPRODUTO EP
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = EP.IDPRODUTO
                                LEFT JOIN PVTABELAPRECO PV ON PV.IDPVTABELAPRECO = EP.IDPVTABELAPRECO
                                INNER JOIN ESCOAMENTOPRODUTOPERIODO EPP ON EP.IDESCOAMENTOPRODUTO = EPP.IDESCOAMENTOPRODUTO
                                INNER JOIN ESCOAMENTOPARCEIRO EPR ON EP.IDESCOAMENTOPARCEIRO = EPR.IDESCOAMENTOPARCEIRO
                                WHERE EP.IDPRODUTO IN ({string.Join(",", containerConsultaEscoamentoParam.ListProdutoEntidade.Select(x => x.IDProduto))})
                                AND EPP.PERIODO = @PERIODO
                                AND EPR.IDESCOAMENTOPARCEIRO = @IDESCOAMENTOPARCEIRO
					            GROUP BY P.DESCRICAO, PV.DESCRICAO";

                // The period is matched by text equality, so it must use the same format as the
                // stored PERIODO, for example "03/2024".
                oSQL.ParamByName["PERIODO"] = periodo.Periodo;
                // The caller must set IDEscoamentoParceiro on periodo, because it restricts the
                // sums to that one partner record.
                oSQL.ParamByName["IDESCOAMENTOPARCEIRO"] = periodo.IDEscoamentoParceiro;

                // If every VALOR in a group is null, VALORTOTAL comes back null. VALORUNITARIO is
                // then 0, because null > 0 is not true and the ELSE branch is taken.
                return await oSQL.OpenAsync<ContainerConsultaEscoamentoProduto>();
            }
        }
    }
}
