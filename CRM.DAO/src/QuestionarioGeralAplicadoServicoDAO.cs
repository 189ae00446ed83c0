/*
 * Saves and reads the service rows linked to an applied general questionnaire. Saving awaits the
 * existence check, fills the key from the controller's GetNextID only for rows not found, and then
 * writes through the base. One query fetches a single row by parent questionnaire. The other lists
 * rows by IDATENDIMENTO, or every row when that ID is null.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class QuestionarioGeralAplicadoServicoDAO : AbstractDAO<QuestionarioGeralAplicadoServico>
    {
        public QuestionarioGeralAplicadoServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public async Task SalvarAsync(QuestionarioGeralAplicadoServico QuestionarioGeralAplicadoServico)
        {
            if (!await GetGenericExistsAsync(QuestionarioGeralAplicadoServico))
            {
                QuestionarioGeralAplicadoServico.IDQuestionarioGeralAplicadoServico = Controller.GetNextID("QUESTIONARIOGERALAPLICADOSERVICO", "", null, TransactionDB);
            }

            await SaveChangesAsync(QuestionarioGeralAplicadoServico);
        }

        /// <summary>
        /// OpenFirstOrDefaultAsync yields at most one row. The query has no ORDER BY, so if several
        /// rows share the questionnaire ID, which one comes back is not fixed, and no match gives
        /// the default.
        /// </summary>
        public async Task<QuestionarioGeralAplicadoServico> GetPorIDQuestionarioGeralAplicadoAsync(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM QUESTIONARIOGERALAPLICADOSERVICO
                           WHERE IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;

                return await oSQL.OpenFirstOrDefaultAsync<QuestionarioGeralAplicadoServico>();
            }
        }

        public async Task<List<QuestionarioGeralAplicadoServico>> GetPorIDAtendimentoAsync(long? IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM QUESTIONARIOGERALAPLICADOSERVICO";
                if (IDAtendimento.HasValue)
                {
                    // The leading space keeps WHERE from running into the table name at the end of
                    // the base statement.
                    oSQL.SQL += " WHERE IDATENDIMENTO = @IDATENDIMENTO";
                    oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                }

                return await oSQL.OpenAsync<QuestionarioGeralAplicadoServico>();
            }
        }
    }
}
