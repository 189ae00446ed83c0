/*
 * Stores and lists attachments that belong to an answer of an applied general questionnaire. Both
 * save methods fill the attachment's key from the controller's GetNextID for its table when the
 * row is not found, then write the entity through the base class. The list method returns the
 * attachments whose answer ID equals the given value, which is bound as a parameter.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class QuestionarioGeralAplicadoRespostaAnexoDAO : AbstractDAO<QuestionarioGeralAplicadoRespostaAnexo>
    {
        public QuestionarioGeralAplicadoRespostaAnexoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(QuestionarioGeralAplicadoRespostaAnexo QuestionarioGeralAplicadoRespostaAnexo)
        {
            // Only an attachment not found by the base check gets a new key; one already stored
            // keeps the key it has.
            if (!GetGenericExists(QuestionarioGeralAplicadoRespostaAnexo))
            {
                QuestionarioGeralAplicadoRespostaAnexo.IDQuestionarioGeralAplicadoRespostaAnexo =
                    Controller.GetNextID("QUESTIONARIOGERALAPLICADORESPOSTAANEXO", "", null, TransactionDB);
            }

            SaveChanges(QuestionarioGeralAplicadoRespostaAnexo);
        }

        public async Task SalvarAsync(QuestionarioGeralAplicadoRespostaAnexo QuestionarioGeralAplicadoRespostaAnexo)
        {
            // The existence check here is the synchronous GetGenericExists, so only the final
            // write is awaited.
            if (!GetGenericExists(QuestionarioGeralAplicadoRespostaAnexo))
            {
                QuestionarioGeralAplicadoRespostaAnexo.IDQuestionarioGeralAplicadoRespostaAnexo =
                    Controller.GetNextID("QUESTIONARIOGERALAPLICADORESPOSTAANEXO", "", null, TransactionDB);
            }

            await SaveChangesAsync(QuestionarioGeralAplicadoRespostaAnexo);
        }

        /// <summary>
        /// Returns a list rather than one row because the filter is on the parent answer, and
        /// several attachments can share that answer ID.
        /// </summary>
        public async Task<List<QuestionarioGeralAplicadoRespostaAnexo>> GetByIDQuestionarioGeralAplicadoRespostaAsync(long IDQuestionarioGeralAplicadoResposta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                                FROM QUESTIONARIOGERALAPLICADORESPOSTAANEXO
                                WHERE IDQUESTIONARIOGERALAPLICADORESPOSTA = @IDQUESTIONARIOGERALAPLICADORESPOSTA";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADORESPOSTA"] = IDQuestionarioGeralAplicadoResposta;

                return await oSQL.OpenAsync<QuestionarioGeralAplicadoRespostaAnexo>();
            }
        }
    }
}
