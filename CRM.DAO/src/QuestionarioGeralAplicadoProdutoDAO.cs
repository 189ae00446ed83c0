/*
 * Saves product rows of an applied general questionnaire and lists them by parent questionnaire.
 * Saving assigns a new key from the controller only when the row is not found. It leaves every
 * other field as the caller set it and then hands the entity to the base for writing. The list
 * query selects the persistable columns under the table alias QP and filters on the parent ID,
 * which is passed as a parameter.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class QuestionarioGeralAplicadoProdutoDAO : AbstractDAO<QuestionarioGeralAplicadoProduto>
    {
        public QuestionarioGeralAplicadoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(QuestionarioGeralAplicadoProduto QuestionarioGeralAplicadoProduto)
        {
            // Unlike the image DAO, no creating user or timestamp is stamped here; for new rows
            // only the key is filled.
            if (!GetGenericExists(QuestionarioGeralAplicadoProduto))
            {
                QuestionarioGeralAplicadoProduto.IDQuestionarioGeralAplicadoProduto = Controller.GetNextID("QUESTIONARIOGERALAPLICADOPRODUTO", "", null, TransactionDB);
            }

            SaveChanges(QuestionarioGeralAplicadoProduto);
        }

        public async Task SalvarAsync(QuestionarioGeralAplicadoProduto QuestionarioGeralAplicadoProduto)
        {
            if (!await GetGenericExistsAsync(QuestionarioGeralAplicadoProduto))
            {
                QuestionarioGeralAplicadoProduto.IDQuestionarioGeralAplicadoProduto = Controller.GetNextID("QUESTIONARIOGERALAPLICADOPRODUTO", "", null, TransactionDB);
            }

            await SaveChangesAsync(QuestionarioGeralAplicadoProduto);
        }

        public async Task<List<QuestionarioGeralAplicadoProduto>> GetListByIDQustionarioGeralAplicadoAsync(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The "QP" passed to GetStringPersistableAttributes matches the alias given to the
                // table in FROM and used in the WHERE filter.
                oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("QP")} 
                             FROM QUESTIONARIOGERALAPLICADOPRODUTO QP
                             WHERE QP.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;

                return await oSQL.OpenAsync<QuestionarioGeralAplicadoProduto>();
            }
        }
    }
}
