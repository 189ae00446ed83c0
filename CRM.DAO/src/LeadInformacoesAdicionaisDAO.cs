/*
 * Reads, saves and deletes LeadInformacoesAdicionais records on top of AbstractDAO. The list
 * queries build their SQL here from the base class's persistable column list and map the rows back
 * with Open or OpenAsync. Single-record lookup, save and delete are handed straight to the base
 * class's generic helpers. Each query object is created over the TransactionDB given to the
 * constructor and disposed when its using block ends.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LeadInformacoesAdicionaisDAO : AbstractDAO<LeadInformacoesAdicionais>
    {

        #region construtor

        /// <summary>
        /// Only the transaction and the controller are passed to the base class, and both default
        /// to null.
        /// </summary>
        public LeadInformacoesAdicionaisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region métodos

        public List<LeadInformacoesAdicionais> GetLeadsInformacoesAdicionais()
        {
            // The query object is disposed when the block ends, after Open has already filled the
            // returned list.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from the entity's persistable attributes, so the SELECT
                // follows the entity mapping. There is no WHERE clause, so every row in the table
                // is returned, in no set order.
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADINFORMACOESADICIONAIS";
                return oSQL.Open<LeadInformacoesAdicionais>();
            }
        }

        public List<LeadInformacoesAdicionais> GetLeadsInformacoesAdicionaisPorIdLead(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADINFORMACOESADICIONAIS
                             WHERE IDLEAD = @IDLEAD";
                // IDLead is bound to @IDLEAD as a parameter rather than pasted into the SQL text.
                oSQL.ParamByName["IDLEAD"] = IDLead;
                return oSQL.Open<LeadInformacoesAdicionais>();
            }
        }

        /// <summary>
        /// Método que busca a lista de informações adinionais de um lead pelo ID
        /// </summary>
        /// <param name="IDLead"></param>
        /// <returns></returns>
        public async Task<List<LeadInformacoesAdicionais>> GetLeadsInformacoesAdicionaisPorIdLeadAsync(long IDLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT\r\n\t                        " + GetStringPersistableAttributes() + @"
                             FROM LEADINFORMACOESADICIONAIS
                             WHERE IDLEAD = @IDLEAD";
                oSQL.ParamByName["IDLEAD"] = IDLead;
                // Awaiting inside the using block keeps the query object alive until the rows are
                // read. Returning the task without await would let the using block dispose the
                // query while it is still running.
                return await oSQL.OpenAsync<LeadInformacoesAdicionais>(false);
            }
        }

        public LeadInformacoesAdicionais GetLeadInformacoesAdicionais(long IdLeadInformacoesAdicionais)
        {
            // The lookup by key is done entirely by the base class's GetGeneric.
            return GetGeneric(IdLeadInformacoesAdicionais);
        }

        /// <summary>
        /// Método que busca uma informação adicional de um lead pelo ID
        /// </summary>
        /// <param name="IdLeadInformacoesAdicionais"></param>
        /// <returns></returns>
        public async Task<LeadInformacoesAdicionais> GetLeadInformacoesAdicionaisAsync(long IdLeadInformacoesAdicionais)
        {
            return await GetGenericAsync(IdLeadInformacoesAdicionais);
        }

        public void Salvar(LeadInformacoesAdicionais _LeadInformacoesAdicionais)
        {
            // Whether this inserts or updates is decided by the base class's SaveChanges.
            SaveChanges(_LeadInformacoesAdicionais);
        }

        /// <summary>
        /// Método que salva informações adicionais de um lead
        /// </summary>
        /// <param name="_LeadInformacoesAdicionais"></param>
        /// <returns></returns>
        public async Task SalvarAsync(LeadInformacoesAdicionais _LeadInformacoesAdicionais)
        {
            await SaveChangesAsync(_LeadInformacoesAdicionais);
        }

        public void Excluir(long _IdLeadInformacoesAdicionais)
        {
            Remove(_IdLeadInformacoesAdicionais);
        }

        #endregion

    }
}
