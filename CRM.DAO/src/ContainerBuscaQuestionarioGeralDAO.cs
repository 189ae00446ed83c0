/*
 * Lists general questionnaires for a grid, with code, description, validity dates and type,
 * optionally narrowed to one questionnaire type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerBuscaQuestionarioGeralDAO : AbstractDAO<ContainerBuscaQuestionarioGeral>
    {
        public ContainerBuscaQuestionarioGeralDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns every QUESTIONARIOGERAL row when TipoQuestionario is null. No ordering is
        /// requested, so rows come back in whatever order the database yields.
        /// </summary>
        public async Task<List<ContainerBuscaQuestionarioGeral>> GetListParaGridsQuestionarioGeralAsync(ContainerBuscaQuestionarioGeralParam ContainerBuscaQuestionarioGeralParam)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 lets the optional filter be appended with a plain AND.
                oSQL.SQL = @"SELECT Q.IDQUESTIONARIOGERAL,
                                     Q.CODIGO,
                                     Q.DESCRICAO,
                                     Q.DATAINICIOVIGENCIA,
                                     Q.DATAFIMVIGENCIA,
                                     Q.TIPOQUESTIONARIO
                                FROM QUESTIONARIOGERAL Q
                               WHERE 1 = 1 ";

                if (ContainerBuscaQuestionarioGeralParam.TipoQuestionario != null)
                {
                    oSQL.SQL += @" AND Q.TIPOQUESTIONARIO = @TIPOQUESTIONARIO";
                    // The type is bound as a parameter rather than concatenated into the SQL.
                    oSQL.ParamByName["TIPOQUESTIONARIO"] = ContainerBuscaQuestionarioGeralParam.TipoQuestionario;
                }

                return await oSQL.OpenAsync<ContainerBuscaQuestionarioGeral>();
            }
        }
    }
}
