/*
 * Reads SSSERVICOLANCAMENTO rows for one service, newest start time first, and reads single rows
 * by key through the base class's generic lookup. The list methods share
 * PreparaSQLGetListByIDSSServico, which only sets the SQL and the IDSSSERVICO parameter. The sync
 * and async forms therefore return the same rows in the same order.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SSServicoLancamentoDAO : AbstractDAO<SSServicoLancamento>
    {
        public SSServicoLancamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<SSServicoLancamento> GetListByIDSSServico(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDSSServico(IDSSServico, oSQL);
                return oSQL.Open<SSServicoLancamento>();
            }
        }

        public async Task<List<SSServicoLancamento>> GetListByIDSSServicoAsync(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByIDSSServico(IDSSServico, oSQL);
                return await oSQL.OpenAsync<SSServicoLancamento>();
            }
        }

        private void PreparaSQLGetListByIDSSServico(long IDSSServico, ISQLQuery oSQL)
        {
            // The DESC order on DATAHORAINICIO puts the latest entry first, so a caller that takes
            // the first element gets the most recent start time.
            oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("SL")} 
                              FROM SSSERVICOLANCAMENTO SL
                                WHERE SL.IDSSSERVICO = @IDSSSERVICO
                              ORDER BY SL.DATAHORAINICIO DESC";
            oSQL.ParamByName["IDSSSERVICO"] = IDSSServico;
        }

        /// <summary>
        /// Single-row lookups write no SQL of their own; they pass the key alone to GetGenericAsync
        /// or GetGeneric on AbstractDAO.
        /// </summary>
        public async Task<SSServicoLancamento> GetAsync(long IDSSServicoLancamento)
        {
            return await GetGenericAsync(IDSSServicoLancamento);
        }

        public SSServicoLancamento Get(long IDSSServicoLancamento)
        {
            return GetGeneric(IDSSServicoLancamento);
        }
    }
}
