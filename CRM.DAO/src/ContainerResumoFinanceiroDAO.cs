/*
 * Reads a partner's financial summary from PCRESUMOFINANCEIRO, either totalled over all business
 * areas or for a single area, and maps it onto ContainerResumoFinanceiro. Unlike the other DAOs,
 * both methods run synchronously, with a query object opened on the DAO's TransactionDB.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerResumoFinanceiroDAO : AbstractDAO<ContainerResumoFinanceiro>
    {
        public ContainerResumoFinanceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Sums the payable, receivable and available-for-sale values over every summary row of the
        /// partner. Grouping by the single filtered partner gives at most one row: two area rows of
        /// 100 and 50 payable give VALORAPAGAR 150. A partner with no summary rows yields no row at
        /// all, not zeros.
        /// </summary>
        public ContainerResumoFinanceiro GetContainerResumoFinanceiroGeralPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT PCRF.IDPARCEIRO, 
                                     SUM(PCRF.VALORAPAGAR) VALORAPAGAR, 
                                     SUM(PCRF.VALORARECEBER) VALORARECEBER, 
                                     SUM(PCRF.VALORDISPONIVELPARAVENDA) VALORDISPONIVELPARAVENDA 
                                FROM PCRESUMOFINANCEIRO PCRF
                               WHERE PCRF.IDPARCEIRO = @IDPARCEIRO
                               GROUP BY PCRF.IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.OpenFirstOrDefault<ContainerResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Reads one area's values without summing. The INNER JOIN adds the area description, so a
        /// row whose area is missing from AREADENEGOCIO is not returned; if several rows match,
        /// only the first one read is used.
        /// </summary>
        public ContainerResumoFinanceiro GetContainerResumoFinanceiroPorParceiroEAreaDeNegocio(long IDParceiro, long IDAreaDeNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT PCRF.IDPARCEIRO, 
                                     PCRF.VALORAPAGAR, 
                                     PCRF.VALORARECEBER, 
                                     PCRF.VALORDISPONIVELPARAVENDA,
                                     A.DESCRICAO AS AREANEGOCIO
                                FROM PCRESUMOFINANCEIRO PCRF
                                INNER JOIN AREADENEGOCIO A ON A.IDAREADENEGOCIO = PCRF.IDAREADENEGOCIO
                               WHERE PCRF.IDPARCEIRO = @IDPARCEIRO 
                                 AND PCRF.IDAREADENEGOCIO = @IDAREADENEGOCIO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;

                return oSQL.OpenFirstOrDefault<ContainerResumoFinanceiro>();
            }
        }
    }
}
