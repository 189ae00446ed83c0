/*
 * Saves RegraEtapaFaixaTipoParceiro rows and lists those whose IDREGRAETAPA equals the given id.
 * Both list variants create a query on the inherited TransactionDB and hand it to the private
 * preparer for the SQL and parameter. They then run it either blocking or awaited inside the using
 * block.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaFaixaTipoParceiroDAO : AbstractDAO<RegraEtapaFaixaTipoParceiro>
    {

        public RegraEtapaFaixaTipoParceiroDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
        ) : base(TransactionDB, Controller) { }
        public void Salvar(RegraEtapaFaixaTipoParceiro RegraEtapaFaixaTipoParceiro)
        {
            SaveChanges(RegraEtapaFaixaTipoParceiro);
        }
        
        public List<RegraEtapaFaixaTipoParceiro> GetListRegraEtapaFaixaTipoParceiro(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListTipoParceiro(IDRegraEtapa, oSQL);

                return oSQL.Open<RegraEtapaFaixaTipoParceiro>();
            }
        }


        /// <summary>
        /// Disposal of the query follows completion of OpenAsync, because the await is inside the
        /// using block.
        /// </summary>
        public async Task<List<RegraEtapaFaixaTipoParceiro>> GetListRegraEtapaFaixaTipoParceiroAsync(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListTipoParceiro(IDRegraEtapa, oSQL);

                return await oSQL.OpenAsync<RegraEtapaFaixaTipoParceiro>();
            }
        }


        /// <summary>
        /// This only prepares the caller's query; opening and disposal stay with the caller. Keep
        /// the RETP alias the same in the select-list call and the FROM clause, and keep the
        /// parameter key equal to the placeholder name.
        /// </summary>
        private void PreparaSQLGetListTipoParceiro(long IDRegraEtapa, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT
                                {this.GetStringPersistableAttributes("RETP")}
                             FROM 
                                REGRAETAPAFAIXATIPOPARCEIRO RETP
                             WHERE 
                                RETP.IDREGRAETAPA = @IDREGRAETAPA";
            oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
        }
        
        
    }
}
