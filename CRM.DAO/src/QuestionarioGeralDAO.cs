using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for QUESTIONARIOGERAL rows (the general questionnaires).
    /// </summary>
    public class QuestionarioGeralDAO : AbstractDAO<QuestionarioGeral>
    {
        public QuestionarioGeralDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public QuestionarioGeral Get(long IDQuestionarioGeral)
        {
            return GetGeneric(IDQuestionarioGeral);
        }

        public Task<QuestionarioGeral> GetAsync(long IDQuestionarioGeral)
        {
            return GetGenericAsync(IDQuestionarioGeral);
        }

        /// <summary>The questionnaires of one kind (TIPOQUESTIONARIO), or all when none, by description.</summary>
        public async Task<List<QuestionarioGeral>> GetListAsync(int? TipoQuestionario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM QUESTIONARIOGERAL";
                if (TipoQuestionario.HasValue)
                {
                    oSQL.SQL += " WHERE TIPOQUESTIONARIO = @TIPOQUESTIONARIO";
                    oSQL.ParamByName["TIPOQUESTIONARIO"] = TipoQuestionario.Value;
                }
                oSQL.SQL += " ORDER BY DESCRICAO";
                return await oSQL.OpenAsync<QuestionarioGeral>();
            }
        }
    }
}
