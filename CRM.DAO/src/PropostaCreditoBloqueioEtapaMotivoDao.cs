/*
 * Reads, saves and deletes the blocking-step motive rows of a credit proposal through the
 * AbstractDAO base. Single-row reads, saving and deleting go to the base class helpers. The list
 * queries build SQL against the PROPOSTACREDITOBLOQUEIOETAPAMOTIVO table and run it through an
 * ISQLQuery opened on this DAO's TransactionDB. The sync and async list reads by motive id share
 * one preparation method, so both run the same statement.
 */
using CRM.DAO.utils.Attributes;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PropostaCreditoBloqueioEtapaMotivoDAO : AbstractDAO<PropostaCreditoBloqueioEtapaMotivo>
    {
        /// <summary>
        /// Only TransactionDB and Controller reach the base constructor; both default to null, so
        /// the DAO can be created with no arguments.
        /// </summary>
        public PropostaCreditoBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        public PropostaCreditoBloqueioEtapaMotivo Get(long IDPropostaCreditoBloqueioEtapaMotivo)
        {
            return GetGeneric(IDPropostaCreditoBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Same lookup as Get, but awaits the base helper instead of blocking.
        /// </summary>
        public async Task<PropostaCreditoBloqueioEtapaMotivo> GetAsync(long IDPropostaCreditoBloqueioEtapaMotivo)
        {
            return await GetGenericAsync(IDPropostaCreditoBloqueioEtapaMotivo);
        }


        /// <summary>
        /// Filters on the parent blocking-step id, so it returns every motive row attached to that
        /// one step, or an empty list when none exist.
        /// </summary>
        public async Task<List<PropostaCreditoBloqueioEtapaMotivo>> GetListByPropostaCreditoBloqueioEtapaAsync(long IDPropostaCreditoBloqueioEtapa)
        {
            // The return is awaited inside the using block, so the query is disposed only after
            // OpenAsync has finished reading.
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The column list comes from the entity's persistable attributes with no alias,
                // since only one table is read.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM PROPOSTACREDITOBLOQUEIOETAPAMOTIVO
                               WHERE IDPROPOSTACREDITOBLOQUEIOETAPA = @IDPROPOSTACREDITOBLOQUEIOETAPA";

                // The key is the placeholder name without the @, and the id is bound as a
                // parameter rather than pasted into the SQL text.
                oSQL.ParamByName["IDPROPOSTACREDITOBLOQUEIOETAPA"] = IDPropostaCreditoBloqueioEtapa;

                return await oSQL.OpenAsync<PropostaCreditoBloqueioEtapaMotivo>();
            }
        }

        public async Task SalvarAsync(PropostaCreditoBloqueioEtapaMotivo PropostaCreditoBloqueioEtapaMotivo)
        {
            await this.SaveChangesAsync(PropostaCreditoBloqueioEtapaMotivo);
        }

        public List<PropostaCreditoBloqueioEtapaMotivo> GetListPropostaCreditoBloqueioEtapaMotivo(long IDPropostaCreditoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoBloqueioEtapaMotivo(IDPropostaCreditoBloqueioEtapaMotivo, oSQL);
                return oSQL.Open<PropostaCreditoBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<PropostaCreditoBloqueioEtapaMotivo>> GetListPropostaCreditoBloqueioEtapaMotivoAsync(long IDPropostaCreditoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoBloqueioEtapaMotivo(IDPropostaCreditoBloqueioEtapaMotivo, oSQL);
                return await oSQL.OpenAsync<PropostaCreditoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Fills the shared ISQLQuery before the caller opens it. It filters on the motive's own id
        /// column, not the step id, so the list holds the rows whose key equals the given id.
        /// </summary>
        private void PreparaSQLGetListPropostaCreditoBloqueioEtapaMotivo(long IDPropostaCreditoBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM PROPOSTACREDITOBLOQUEIOETAPAMOTIVO
                           WHERE IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO = @IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO";

            oSQL.ParamByName["IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO"] = IDPropostaCreditoBloqueioEtapaMotivo;
        }


        public void Excluir(long IDPropostaCreditoBloqueioEtapaMotivo)
        {
            Remove(IDPropostaCreditoBloqueioEtapaMotivo);
        }
    }
}
