/*
 * Saves RegraEtapaFaixaTipoCondicao rows and lists them by IDREGRAETAPAFAIXATIPOPARCEIRO. The
 * blocking and awaitable list methods each open a query on the inherited TransactionDB. The
 * private preparer then fills in the SQL and parameter before the query runs, so both variants
 * always send the same statement.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaFaixaTipoCondicaoDAO : AbstractDAO<RegraEtapaFaixaTipoCondicao>
    {

        public RegraEtapaFaixaTipoCondicaoDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
        ) : base(TransactionDB, Controller) { }
        public void Salvar(RegraEtapaFaixaTipoCondicao RegraEtapaFaixaTipoCondicao)
        {
            SaveChanges(RegraEtapaFaixaTipoCondicao);
        }
        
        public List<RegraEtapaFaixaTipoCondicao> GetListRegraEtapaFaixaTipoCondicao(long IDRegraEtapaFaixaTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapaFaixaTipoCodicao(IDRegraEtapaFaixaTipoParceiro, oSQL);

                return oSQL.Open<RegraEtapaFaixaTipoCondicao>();
            }
        }


        /// <summary>
        /// The await stays inside the using block, so the query is disposed only once OpenAsync has
        /// completed.
        /// </summary>
        public async Task<List<RegraEtapaFaixaTipoCondicao>> GetListRegraEtapaFaixaTipoCondicaoAsync(long IDRegraEtapaFaixaTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapaFaixaTipoCodicao(IDRegraEtapaFaixaTipoParceiro, oSQL);

                return await oSQL.OpenAsync<RegraEtapaFaixaTipoCondicao>();
            }
        }


        /// <summary>
        /// This fills the caller's query but does not run or dispose it. The RETC alias given to
        /// GetStringPersistableAttributes must match the FROM clause, and the ParamByName key must
        /// match the @ placeholder.
        /// </summary>
        private void PreparaSQLGetListRegraEtapaFaixaTipoCodicao(long IDRegraEtapaFaixaTipoParceiro, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT
                                {this.GetStringPersistableAttributes("RETC")}
                             FROM 
                                REGRAETAPAFAIXATIPOCONDICAO RETC
                             WHERE 
                                RETC.IDREGRAETAPAFAIXATIPOPARCEIRO = @IDREGRAETAPAFAIXATIPOPARCEIRO";
            oSQL.ParamByName["IDREGRAETAPAFAIXATIPOPARCEIRO"] = IDRegraEtapaFaixaTipoParceiro;
        }
        
        
    }
}
