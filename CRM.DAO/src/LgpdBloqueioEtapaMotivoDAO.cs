/*
 * Reads, saves and deletes LgpdBloqueioEtapaMotivo records, the reasons attached to an LGPD
 * blocking step. A record can be fetched by its own ID through the base class, listed by the step
 * it belongs to, or listed by its own ID with custom SQL. The sync and async forms of the last
 * query share one helper that sets the SQL and its parameter, so both always run the same
 * statement. Save and delete are handed to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LgpdBloqueioEtapaMotivoDAO : AbstractDAO<LgpdBloqueioEtapaMotivo>
    {

        #region construtor

        /// <summary>
        /// Only the transaction and the controller are passed to the base class, and both default
        /// to null.
        /// </summary>
        public LgpdBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        #endregion

        public LgpdBloqueioEtapaMotivo Get(long IDLgpdBloqueioEtapaMotivo)
        {
            return GetGeneric(IDLgpdBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Método que retorna um motivo da etapa de bloqueio pelo ID
        /// </summary>
        /// <param name="IDLgpdBloqueioEtapaMotivo"></param>
        /// <returns></returns>
        public async Task<LgpdBloqueioEtapaMotivo> GetAsync(long IDLgpdBloqueioEtapaMotivo)
        {
            // The lookup by key is done entirely by the base class's GetGenericAsync.
            return await GetGenericAsync(IDLgpdBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Método que obtém a lista dos motivos de uma etapa pelo ID da etapa informada
        /// </summary>
        /// <param name="IDLgpdBloqueioEtapa"></param>
        /// <returns></returns>
        public async Task<List<LgpdBloqueioEtapaMotivo>> GetListByIDLgpdBloqueioEtapaAsync(long IDLgpdBloqueioEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias "P" given to GetStringPersistableAttributes is the same alias used for
                // the table in FROM, so the column list and the table reference agree.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM LGPDBLOQUEIOETAPAMOTIVO P
                               WHERE P.IDLGPDBLOQUEIOETAPA = @IDLGPDBLOQUEIOETAPA";
                // The step ID is bound to @IDLGPDBLOQUEIOETAPA as a parameter rather than pasted
                // into the SQL text.
                oSQL.ParamByName["IDLGPDBLOQUEIOETAPA"] = IDLgpdBloqueioEtapa;
                return await oSQL.OpenAsync<LgpdBloqueioEtapaMotivo>(false);
            }
        }

        /// <summary>
        /// Método que salva os dados do motivo de uma etapa de bloqueio
        /// </summary>
        /// <param name="LgpdBloqueioEtapaMotivo"></param>
        /// <returns></returns>
        public async Task SalvarAsync(LgpdBloqueioEtapaMotivo LgpdBloqueioEtapaMotivo)
        {
            await SaveChangesAsync(LgpdBloqueioEtapaMotivo);
        }

        public List<LgpdBloqueioEtapaMotivo> GetListLgpdBloqueioEtapaMotivo(long IDLgpdBloqueioEtapaMotivo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The helper only fills in the SQL and the parameter. Running the query and
                // disposing it are left to this caller.
                PreparaSQLGetListLgpdBloqueioEtapaMotivo(IDLgpdBloqueioEtapaMotivo, oSQL);                
                return oSQL.Open<LgpdBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Método que busca uma lista dos motivos conforme o ID do motivo
        /// </summary>
        /// <param name="IDLgpdBloqueioEtapaMotivo"></param>
        /// <returns></returns>
        public async Task<List<LgpdBloqueioEtapaMotivo>> GetListLgpdBloqueioEtapaMotivoAsync(long IDLgpdBloqueioEtapaMotivo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The helper is shared with the sync form. A change to the query there applies to
                // both methods.
                PreparaSQLGetListLgpdBloqueioEtapaMotivo(IDLgpdBloqueioEtapaMotivo, oSQL);
                return await oSQL.OpenAsync<LgpdBloqueioEtapaMotivo>(false);
            }
        }

        private void PreparaSQLGetListLgpdBloqueioEtapaMotivo(long IDLgpdBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            // This filters on the reason's own ID column, not on the step, and returns the result
            // as a list. The alias "PBM" must match the one passed to
            // GetStringPersistableAttributes.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PBM") + @"
                               FROM LGPDBLOQUEIOETAPAMOTIVO PBM
                               WHERE PBM.IDLGPDBLOQUEIOETAPAMOTIVO = @IDLGPDBLOQUEIOETAPAMOTIVO";
            oSQL.ParamByName["IDLGPDBLOQUEIOETAPAMOTIVO"] = IDLgpdBloqueioEtapaMotivo;
        }

        public void Excluir(long IDLgpdBloqueioEtapaMotivo)
        {
            // The delete by ID is done entirely by the base class's Remove.
            Remove(IDLgpdBloqueioEtapaMotivo);
        }
    }
}
