/*
 * Reads and writes QUESTIONARIOGERAL_ATENDIMENTO rows, which link an applied general questionnaire
 * (QUESTIONARIOGERALAPLICADO) to a LOCALNOTAFISCAL record. Saving gives the entity a new key from
 * the controller's sequence when it still holds -1, then passes it to the base class. The lookups
 * select the persistable columns under the alias QA and filter in one of three ways: by applied
 * questionnaire; by order number through LOCALNOTAFISCAL; or by questionnaire, invoice and
 * configurator, singly or in batches. Every query is created against the TransactionDB passed to
 * the constructor.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe que implementa o acesso a base de dados referente a QuestionarioGeral_Atendimento
    /// </summary>
    public class QuestionarioGeral_AtendimentoDAO : AbstractDAO<QuestionarioGeral_Atendimento>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO.
        /// </summary>
        public QuestionarioGeral_AtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(QuestionarioGeral_Atendimento QuestionarioGeral_Atendimento)
        {
            // -1 marks an entity not yet persisted. The next QUESTIONARIOGERAL_ATENDIMENTO key is
            // fetched on the same TransactionDB, so the record always reaches SaveChanges with a
            // real ID.
            if (QuestionarioGeral_Atendimento.IDQuestionarioGeral_Atendimento == -1)
                QuestionarioGeral_Atendimento.IDQuestionarioGeral_Atendimento = DralaTraController.Instance.GetNextID("QUESTIONARIOGERAL_ATENDIMENTO", "", null, TransactionDB);
            SaveChanges(QuestionarioGeral_Atendimento);
        }

        /// <summary>
        /// The three IDs are placed directly into the SQL text. A row matches only when its applied
        /// questionnaire belongs to IDQuestionarioGeral and both its invoice and configurator IDs
        /// equal the given values.
        /// </summary>
        public async Task<List<QuestionarioGeral_Atendimento>> GetByIDQuestionarioGeralEIDLocalNotaFiscalAsync(long IDQuestionarioGeral, long IDLocalNotaFiscal, long IDConfiguradorAplicacaoQuestionarioPosVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("QA")} FROM QUESTIONARIOGERAL_ATENDIMENTO QA
                                INNER JOIN QUESTIONARIOGERALAPLICADO QGA ON QGA.IDQUESTIONARIOGERALAPLICADO = QA.IDQUESTIONARIOGERALAPLICADO
                                WHERE QGA.IDQUESTIONARIOGERAL = {IDQuestionarioGeral}
                                AND QA.IDLOCALNOTAFISCAL = {IDLocalNotaFiscal}
                                AND QA.IDCONFIGURADORQUESTIONARIO = {IDConfiguradorAplicacaoQuestionarioPosVenda}";
                return await oSQL.OpenAsync<QuestionarioGeral_Atendimento>(false);
            }
        }

        /// <summary>
        /// Batch form of the lookup above. Each list becomes a comma-separated IN clause, so [3, 7]
        /// turns into IN (3,7). The three filters are joined with AND, so a row must match one
        /// value from every list.
        /// </summary>
        public async Task<List<QuestionarioGeral_Atendimento>> GetByIDQuestionarioGeralEIDLocalNotaFiscalAsync(List<long> IDQuestionarioGeral, List<long> IDLocalNotaFiscal, List<long> IDConfiguradorAplicacaoQuestionarioPosVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string sQueryIDQuestionarioGeral = string.Join(",", IDQuestionarioGeral);
                string sQueryIDLocalNotaFiscal = string.Join(",", IDLocalNotaFiscal);
                string sQueryIDConfiguradorAplicacao = string.Join(",", IDConfiguradorAplicacaoQuestionarioPosVenda);

                // Besides the QA columns, this also returns the applied questionnaire's
                // DATAHORACADASTRO under the name DATAHORACADASTROAPLICADO. The single-ID overload
                // does not return this column.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("QA")}, QGA.DATAHORACADASTRO AS DATAHORACADASTROAPLICADO FROM QUESTIONARIOGERAL_ATENDIMENTO QA
                                INNER JOIN QUESTIONARIOGERALAPLICADO QGA ON QGA.IDQUESTIONARIOGERALAPLICADO = QA.IDQUESTIONARIOGERALAPLICADO
                                WHERE QGA.IDQUESTIONARIOGERAL IN ({sQueryIDQuestionarioGeral})
                                AND QA.IDLOCALNOTAFISCAL IN ({sQueryIDLocalNotaFiscal})
                                AND QA.IDCONFIGURADORQUESTIONARIO IN ({sQueryIDConfiguradorAplicacao})";
                return await oSQL.OpenAsync<QuestionarioGeral_Atendimento>(false);
            }
        }

        /// <summary>
        /// Unlike the other lookups, this one binds its value as a parameter and returns one entity
        /// instead of a list.
        /// </summary>
        public QuestionarioGeral_Atendimento GetByIDQuestionarioGeralAplicado(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("QA")} FROM QUESTIONARIOGERAL_ATENDIMENTO QA
                              WHERE QA.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";

                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;

                // If several rows share the applied questionnaire, only the first row read is
                // returned.
                return oSQL.OpenFirstOrDefault<QuestionarioGeral_Atendimento>();
            }
        }

        /// <summary>
        /// Matches through the invoice's NUMEROPEDIDO, so the records of every invoice carrying
        /// that order number are returned together.
        /// </summary>
        public List<QuestionarioGeral_Atendimento> GetByNumeroPedido(string NumeroPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("QA")} FROM QUESTIONARIOGERAL_ATENDIMENTO QA
                              INNER JOIN LOCALNOTAFISCAL LNF ON LNF.IDLOCALNOTAFISCAL = QA.IDLOCALNOTAFISCAL
                              WHERE LNF.NUMEROPEDIDO = @NUMEROPEDIDO";

                oSQL.ParamByName["NUMEROPEDIDO"] = NumeroPedido;

                return oSQL.Open<QuestionarioGeral_Atendimento>();
            }
        }

    }
}
