/*
 * Reads, saves and deletes LeadLinhaDoTempo entries, the timeline rows kept for each lead. Every
 * list query selects the entity's persistable columns from LEADLINHADOTEMPO and sorts by
 * DATAHORACADASTRO and then TIPOOPERACAO, both descending, so the newest entries come first.
 * Single-record lookup, save and delete are handed to AbstractDAO's generic helpers. Besides
 * filtering by lead, one query selects entries by operation type and object ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LeadLinhaDoTempoDAO : AbstractDAO<LeadLinhaDoTempo>
    {

        #region construtor

        /// <summary>
        /// Only the transaction and the controller are passed to the base class, and both default
        /// to null.
        /// </summary>
        public LeadLinhaDoTempoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region métodos

        public List<LeadLinhaDoTempo> GetLeadsLinhaDoTempo()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The sort puts the newest entries first. When two entries have the same
                // DATAHORACADASTRO, the higher TIPOOPERACAO comes first: entries of types 5 and 3
                // stamped at the same moment are listed 5, then 3.
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADLINHADOTEMPO
                             ORDER BY DATAHORACADASTRO DESC, TIPOOPERACAO DESC";
                return oSQL.Open<LeadLinhaDoTempo>();
            }
        }

        public List<LeadLinhaDoTempo> GetLeadsLinhaDoTempoPorIdLead(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The filter and sort match GetLeadsLinhaDoTempoPorIdLeadAsync, so the sync and
                // async calls return the same rows in the same order.
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADLINHADOTEMPO
                             WHERE IDLEAD = @IDLEAD
                             ORDER BY DATAHORACADASTRO DESC, TIPOOPERACAO DESC";
                oSQL.ParamByName["IDLEAD"] = IDLead;
                return oSQL.Open<LeadLinhaDoTempo>();
            }
        }

        /// <summary>
        /// Método que busca uma lista LeadLinhaDoTempo pelo ID do lead
        /// </summary>
        /// <param name="IDLead"></param>
        /// <returns></returns>
        public async Task<List<LeadLinhaDoTempo>> GetLeadsLinhaDoTempoPorIdLeadAsync(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADLINHADOTEMPO
                             WHERE IDLEAD = @IDLEAD
                             ORDER BY DATAHORACADASTRO DESC, TIPOOPERACAO DESC";
                oSQL.ParamByName["IDLEAD"] = IDLead;
                // The await stays inside the using block so the query object is not disposed
                // before its rows have been read.
                return await oSQL.OpenAsync<LeadLinhaDoTempo>(false);
            }
        }

        public LeadLinhaDoTempo GetLeadLinhaDoTempo(long IdLeadLinhaDoTempo)
        {
            // The lookup by key is done entirely by the base class's GetGeneric.
            return GetGeneric(IdLeadLinhaDoTempo);
        }

        /// <summary>
        /// Método que busca um LeadLinhaDoTempo pelo ID
        /// </summary>
        /// <param name="IdLeadLinhaDoTempo"></param>
        /// <returns></returns>
        public async Task<LeadLinhaDoTempo> GetLeadLinhaDoTempoAsync(long IdLeadLinhaDoTempo)
        {
            return await GetGenericAsync(IdLeadLinhaDoTempo);
        }

        public void Salvar(LeadLinhaDoTempo _LeadLinhaDoTempo)
        {
            SaveChanges(_LeadLinhaDoTempo);
        }

        /// <summary>
        /// Método que salva um LeadLinhaDoTempo
        /// </summary>
        /// <param name="_LeadLinhaDoTempo"></param>
        /// <returns></returns>
        public async Task SalvarAsync(LeadLinhaDoTempo _LeadLinhaDoTempo)
        {
            await SaveChangesAsync(_LeadLinhaDoTempo);
        }

        public void Excluir(long _IdLeadLinhaDoTempo)
        {
            Remove(_IdLeadLinhaDoTempo);
        }

        /// <summary>
        /// Despite its name, this returns entries whose IDOBJETO equals the given ID and whose
        /// operation type is 23, not a lookup by a list of IDs.
        /// </summary>
        public List<LeadLinhaDoTempo> GetByListIDServicoAtendimento(long IDServicoAtendimento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The operation type 23 is written into the SQL text, while the object ID is bound
                // as a parameter.
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADLINHADOTEMPO
                             WHERE TIPOOPERACAO = 23 AND IDOBJETO = @IDOBJETO
                             ORDER BY DATAHORACADASTRO DESC, TIPOOPERACAO DESC";
                // The ID is bound as its decimal text, for example 1042 becomes "1042", so the
                // comparison with IDOBJETO is made against that string.
                oSQL.ParamByName["IDOBJETO"] = IDServicoAtendimento.ToString();
                return oSQL.Open<LeadLinhaDoTempo>();
            }
        }

        #endregion

    }
}
