using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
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
    }
}
