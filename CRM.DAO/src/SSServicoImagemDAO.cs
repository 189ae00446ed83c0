/*
 * Loads the SSSERVICOIMAGEM rows attached to one service, found by its IDSSSERVICO, in a blocking
 * and an awaitable form that share one SQL builder.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SSServicoImagemDAO : AbstractDAO<SSServicoImagem>
    {
        public SSServicoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Opens and disposes its own query; awaiting inside the using block keeps the query alive
        /// until all image rows are read.
        /// </summary>
        public async Task<List<SSServicoImagem>> GetListByIDSServicoAsync(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetByIDSServico(IDSSServico, oSQL);
                return await oSQL.OpenAsync<SSServicoImagem>();
            }
        }

        /// <summary>
        /// Returns every image row of the service in no set order, because the shared SQL has no
        /// ORDER BY.
        /// </summary>
        public List<SSServicoImagem> GetListByIDSServico(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetByIDSServico(IDSSServico, oSQL);
                return oSQL.Open<SSServicoImagem>();
            }
        }

        /// <summary>
        /// Only prepares the SQL and parameter. The caller opens the query,
        /// which lets the sync and async methods share it.
        /// </summary>
        private void PreparaSQLGetByIDSServico(long IDSSServico, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("SI") }
                                FROM SSSERVICOIMAGEM SI
                              WHERE SI.IDSSSERVICO = @IDSSSERVICO";
            oSQL.ParamByName["IDSSSERVICO"] = IDSSServico;
        }
    }
}
