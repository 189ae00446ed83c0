/*
 * Reads the distinct escoamento periods that have a value or a quantity for the selected products
 * within a month/year range.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerConsultaEscoamentoPeriodosDAO : AbstractDAO<ContainerConsultaEscoamentoPeriodo>
    {
        public ContainerConsultaEscoamentoPeriodosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }
        /// <summary>
        /// PERIODO is MM/YYYY text, so both the stored period and the bounds are converted with
        /// TO_DATE before the BETWEEN comparison; the bounds must use the same format. The product
        /// IDs are joined into the IN list from ListProdutoEntidade. Periods that have neither
        /// VALOR nor QUANTIDADE are excluded.
        /// </summary>
        public async Task<List<ContainerConsultaEscoamentoPeriodo>> GetListConsultaRelatorio(ContainerConsultaEscoamentoParam containerConsultaEscoamentoParam, long IDEscoamentoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"  SELECT DISTINCT EP.PERIODO
                                    FROM
                                    ESCOAMENTOPRODUTOPERIODO EP
                                INNER JOIN ESCOAMENTOPRODUTO EPP ON EP.IDESCOAMENTOPRODUTO = EPP.IDESCOAMENTOPRODUTO
                                WHERE EPP.IDPRODUTO IN ({string.Join(",", containerConsultaEscoamentoParam.ListProdutoEntidade.Select(x => x.IDProduto))})
                                AND TO_DATE(EP.PERIODO, 'MM/YYYY') BETWEEN TO_DATE(@MESANOINICIO, 'MM/YYYY') AND TO_DATE(@MESANOFIM, 'MM/YYYY')
                                AND (EP.VALOR IS NOT NULL OR EP.QUANTIDADE IS NOT NULL)";

                oSQL.ParamByName["MESANOINICIO"] = containerConsultaEscoamentoParam.MesAnoInicio;
                oSQL.ParamByName["MESANOFIM"] = containerConsultaEscoamentoParam.MesAnoFim;

                return await oSQL.OpenAsync<ContainerConsultaEscoamentoPeriodo>();
            }
        }
    }
}
