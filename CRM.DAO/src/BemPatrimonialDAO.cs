/*
 * Loads and deletes BEMPATRIMONIAL rows tied to a partner. The synchronous and asynchronous
 * readers run the same parameterized query filtered on IDPARCEIRO. Deletion is passed to the
 * inherited Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class BemPatrimonialDAO : AbstractDAO<BemPatrimonial>
    {
        #region Construtor
        public BemPatrimonialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }
        #endregion

        public List<BemPatrimonial> GetListBemPatrimonialByIDParceiro(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The BP alias is passed to GetStringPersistableAttributes so the generated column
                // list matches the table alias used in FROM.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("BP")} 
                                FROM
                                    BEMPATRIMONIAL BP
                                WHERE 
                                    BP.IDPARCEIRO = @IDPARCEIRO";

                // The partner ID is bound as a named parameter rather than interpolated into the
                // SQL text.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<BemPatrimonial>();
            }
        }

        public async Task<List<BemPatrimonial>> GetListBemPatrimonialByIDParceiroAsync(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("BP")} 
                                FROM
                                    BEMPATRIMONIAL BP
                                WHERE 
                                    BP.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Awaiting inside the using block keeps oSQL undisposed until OpenAsync has
                // finished reading.
                return await oSQL.OpenAsync<BemPatrimonial>();
            }
        }

        /// <summary>
        /// Public wrapper that deletes an asset by its ID through the inherited Remove.
        /// </summary>
        public void Remover(long IDBem)
        {
            Remove(IDBem);
        }
    }
}
