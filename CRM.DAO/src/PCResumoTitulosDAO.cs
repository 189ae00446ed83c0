/*
 * Reads PCRESUMOTITULOS, a title summary per partner split by business area and by an overdue
 * flag. Lines are either added up over all areas or returned for a single area.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PCResumoTitulosDAO : AbstractDAO<PCResumoTitulos>
    {
        public PCResumoTitulosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public PCResumoTitulos Get(long IDPCResumoTitulos)
        {
            return GetGeneric(IDPCResumoTitulos);
        }

        public async Task<PCResumoTitulos> GetAsync(long IDPCResumoTitulos)
        {
            return await GetGenericAsync(IDPCResumoTitulos);
        }

        /// <summary>
        /// Sums QUANTIDADE and VALOR per DESCRICAO and ORDEM across all of the partner's areas. Two
        /// areas each holding a line under the same description and order, with values 300 and 200,
        /// give one line of 500.
        /// </summary>
        public List<PCResumoTitulos> GetResumoTitulosGeralPorParceiro(long IDParceiro, bool Vencido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDPARCEIRO,
                                     DESCRICAO,
                                     ORDEM,
                                     SUM(QUANTIDADE) QUANTIDADE, 
                                     SUM(VALOR) VALOR
                                FROM PCRESUMOTITULOS
                               WHERE IDPARCEIRO = @IDPARCEIRO
                                 AND VENCIDO = @VENCIDO
                               GROUP BY IDPARCEIRO,
                                        DESCRICAO,
                                        ORDEM";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // VENCIDO is compared as an integer flag, so the bool becomes 1 or 0. Each call
                // returns either overdue lines or non-overdue lines, never both.
                oSQL.ParamByName["VENCIDO"] = Vencido ? 1 : 0;
                return oSQL.Open<PCResumoTitulos>();
            }
        }

        /// <summary>
        /// Returns the unsummed rows for one area, with the entity's persistable columns, filtered
        /// by the same overdue flag.
        /// </summary>
        public List<PCResumoTitulos> GetListResumoTitulosPorParceiroEAreaDeNegocio(long IDParceiro, long IDAreaDeNegocio, bool Vencido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PCRESUMOTITULOS
                               WHERE IDPARCEIRO = @IDPARCEIRO
                                 AND IDAREADENEGOCIO = @IDAREADENEGOCIO
                                 AND VENCIDO = @VENCIDO
                                 AND IDAREADENEGOCIO IS NOT NULL";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
                oSQL.ParamByName["VENCIDO"] = Vencido ? 1 : 0;
                return oSQL.Open<PCResumoTitulos>();
            }
        }

    }
}
