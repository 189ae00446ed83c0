/*
 * Loads standalone questionnaire configurator rows, either one by its ID or all of them, in
 * blocking and awaitable forms. Each of the four readers opens a query object over the DAO's
 * transaction and lets PreparaSQLGet build the statement. The single-row readers pass the
 * requested ID, while the list readers pass -1 so that no ID condition is added. The query object
 * is disposed once the result is read.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorQuestionarioAvulsoDAO : AbstractDAO<ConfiguradorQuestionarioAvulso>
    {
        /// <summary>
        /// Result limit taken from the constructor argument, zero when the caller gives none.
        /// </summary>
        private readonly int LimitResultados;
        public ConfiguradorQuestionarioAvulsoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
           : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        public ConfiguradorQuestionarioAvulso Get(long IDConfiguradorQuestionarioAvulso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDConfiguradorQuestionarioAvulso, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorQuestionarioAvulso>();
            }
        }

        public async Task<ConfiguradorQuestionarioAvulso> GetAsync(long IDConfiguradorQuestionarioAvulso)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDConfiguradorQuestionarioAvulso, oSQL);
                // The await stays inside the using block so the query object is not disposed
                // before the row is read.
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorQuestionarioAvulso>();
            }
        }

        public List<ConfiguradorQuestionarioAvulso> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // -1 is the value PreparaSQLGet treats as "no ID filter", so this returns every
                // row in the table.
                this.PreparaSQLGet(-1, oSQL);
                return oSQL.Open<ConfiguradorQuestionarioAvulso>();
            }
        }

        public async Task<List<ConfiguradorQuestionarioAvulso>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(-1, oSQL);
                return await oSQL.OpenAsync<ConfiguradorQuestionarioAvulso>();
            }
        }

        private void PreparaSQLGet(long IDConfiguradorQuestionarioAvulso, ISQLQuery oSQL)
        {
            // WHERE 1 = 1 lets the optional ID condition be appended with a plain AND, whether or
            // not it is added.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CQA") + @"
                            FROM CONFIGURADORQUESTIONARIOAVULSO CQA
                           WHERE 1 = 1 ";

            // Only -1 means "no filter"; any other ID, zero included, is matched exactly, so
            // Get(0) returns nothing when no such row exists.
            if (IDConfiguradorQuestionarioAvulso != -1)
            {
                oSQL.SQL += " AND CQA.IDCONFIGURADORQUESTIONARIOAVULSO = @IDCONFIGURADORQUESTIONARIOAVULSO ";
                // The parameter name matches the @ placeholder in the clause appended just above.
                oSQL.ParamByName["IDCONFIGURADORQUESTIONARIOAVULSO"] = IDConfiguradorQuestionarioAvulso;
            }
        }
    }
}
