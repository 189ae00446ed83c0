/*
 * Lists, saves and deletes the answers recorded for an applied general questionnaire. The list
 * query returns all answers whose parent ID matches the parameter. Saving treats a row not found
 * by the base existence check as new. Such a row gets a key from GetNextID for the answer table,
 * the current user's ID and the current time, and then the base writes it. Deletion goes by the
 * answer's own primary key.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class QuestionarioGeralAplicadoRespostaDAO : AbstractDAO<QuestionarioGeralAplicadoResposta>
    {
        public QuestionarioGeralAplicadoRespostaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Although the name has no Async suffix, this method is asynchronous and returns a Task
        /// that callers must await.
        /// </summary>
        public async Task<List<QuestionarioGeralAplicadoResposta>> GetListByIDQuestionarioGeralAplicado(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                                FROM QUESTIONARIOGERALAPLICADORESPOSTA
                                WHERE IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;

                return await oSQL.OpenAsync<QuestionarioGeralAplicadoResposta>();
            }
        }

        public async Task SalvarAsync(QuestionarioGeralAplicadoResposta QuestionarioGeralAplicadoResposta)
        {
            // Audit fields are stamped only for new rows, so editing an answer leaves unchanged
            // who recorded it and when.
            if (!GetGenericExists(QuestionarioGeralAplicadoResposta))
            {
                QuestionarioGeralAplicadoResposta.IDQuestionarioGeralAplicadoResposta = Controller.GetNextID("QUESTIONARIOGERALAPLICADORESPOSTA", "", null, TransactionDB);
                QuestionarioGeralAplicadoResposta.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralAplicadoResposta.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(QuestionarioGeralAplicadoResposta);
        }

        /// <summary>
        /// Removes a single answer by its own key, not all answers of a questionnaire, and runs
        /// synchronously, unlike the other methods here.
        /// </summary>
        public void Excluir(long IDQuestionarioGeralAplicadoResposta)
        {
            Remove(IDQuestionarioGeralAplicadoResposta);
        }
    }
}
