using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the answer options of a general-questionnaire question, including matrix
    /// row, matrix column and score.
    /// </summary>
    public class QuestionarioGeralQuestaoOpcaoDAO : AbstractDAO<QuestionarioGeralQuestaoOpcao>
    {
        public QuestionarioGeralQuestaoOpcaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralQuestaoOpcao
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestaoOpcao"> Chave do registro buscado </param>
        /// <returns></returns>
        public QuestionarioGeralQuestaoOpcao Get(Int64 IDQuestionarioGeralQuestaoOpcao)
        {
            return base.GetGeneric(IDQuestionarioGeralQuestaoOpcao);
        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralQuestaoOpcao - Assíncrono
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestaoOpcao"> Id do registro </param>
        /// <returns></returns>
        public async Task<QuestionarioGeralQuestaoOpcao> GetAsync(Int64 IDQuestionarioGeralQuestaoOpcao)
        {
            return await base.GetGenericAsync(IDQuestionarioGeralQuestaoOpcao);
        }

        /// <summary>
        /// Responsavel por preencher o SQLQuery com oo filtros passados
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDQuestionarioGeralQuestaoOpcao"></param>
        /// <param name="IDQuestionarioGeralQuestao"></param>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDQuestionarioGeralQuestaoOpcao = null, Int64? IDQuestionarioGeralQuestao = null)
        {
            // Unlike the sibling DAOs, this column list is written by hand. LINHA and COLUNA are
            // aliased to LINHAMATRIZ and COLUNAMATRIZ so they map onto the entity's matrix
            // properties. A column added to the entity stays empty on reads until it is also
            // listed here.
            oSQL.SQL = @"SELECT QUESTIONARIOGERALQUESTAOOPCAO.IDQUESTIONARIOGERALQUESTAOOPCAO AS IDQUESTIONARIOGERALQUESTAOOPCAO,
                                 QUESTIONARIOGERALQUESTAOOPCAO.IDQUESTIONARIOGERALQUESTAO AS IDQUESTIONARIOGERALQUESTAO, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.ORDEM AS ORDEM, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.DESCRICAOOPCAO AS DESCRICAOOPCAO, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.LINHA AS LINHAMATRIZ, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.COLUNA AS COLUNAMATRIZ, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.DATAHORACADASTRO AS DATAHORACADASTRO, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.IDUSUARIOCADASTRO AS IDUSUARIOCADASTRO, 
                                 QUESTIONARIOGERALQUESTAOOPCAO.PONTUACAO AS PONTUACAO
                            FROM QUESTIONARIOGERALQUESTAOOPCAO
                           WHERE 1 = 1  ";

            // Filter columns are left unqualified, which works only while the query reads a single
            // table.
            if (IDQuestionarioGeralQuestaoOpcao.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALQUESTAOOPCAO = @IDQUESTIONARIOGERALQUESTAOOPCAO ";
                oSQL.ParamByName["IDQUESTIONARIOGERALQUESTAOOPCAO"] = IDQuestionarioGeralQuestaoOpcao.Value;
            }

            // This restricts results to the options of one question; with no filter, every option
            // in the table is returned. No ORDER BY is applied, so callers that need ORDEM order
            // must sort the list themselves.
            if (IDQuestionarioGeralQuestao.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALQUESTAO = @IDQUESTIONARIOGERALQUESTAO ";
                oSQL.ParamByName["IDQUESTIONARIOGERALQUESTAO"] = IDQuestionarioGeralQuestao.Value;
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestaoOpcao
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralQuestaoOpcao> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralQuestaoOpcao>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestaoOpcao - Assíncrono
        /// </summary>
        /// <returns></returns>        
        public async Task<List<QuestionarioGeralQuestaoOpcao>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralQuestaoOpcao>();
            }
        }
        
        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestaoOpcao
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralQuestaoOpcao> GetListPorQuestionarioGeralQuestao(Int64 IDQuestionarioGeralQuestao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeralQuestao);
                
                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralQuestaoOpcao>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestaoOpcao - Assíncrono
        /// </summary>
        /// <returns></returns>
        public async Task<List<QuestionarioGeralQuestaoOpcao>> GetListPorQuestionarioGeralQuestaoAsync(Int64 IDQuestionarioGeralQuestao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeralQuestao);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralQuestaoOpcao>();
            }
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralQuestaoOpcao
        /// </summary>
        /// <param name="QuestionarioGeralQuestaoOpcao"></param>
        public void Salvar(QuestionarioGeralQuestaoOpcao QuestionarioGeralQuestaoOpcao)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!GetGenericExists(QuestionarioGeralQuestaoOpcao))
            {
                // This runs only for a record not yet stored. The sequence id overwrites any id
                // already set and must precede SaveChanges so the insert carries it. Existing
                // options keep their creator user and timestamp.
                QuestionarioGeralQuestaoOpcao.IDQuestionarioGeralQuestaoOpcao = Controller.GetNextID("QUESTIONARIOGERALQUESTAOOPCAO", "", null, TransactionDB);
                QuestionarioGeralQuestaoOpcao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralQuestaoOpcao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            base.SaveChanges(QuestionarioGeralQuestaoOpcao);
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralQuestaoOpcao - Assíncrono
        /// </summary>
        /// <param name="QuestionarioGeralQuestaoOpcao"></param>
        public async Task SalvarAsync(QuestionarioGeralQuestaoOpcao QuestionarioGeralQuestaoOpcao)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!await GetGenericExistsAsync(QuestionarioGeralQuestaoOpcao))
            {
                // Defaults and sequence key match Salvar, so both save paths draw from one
                // sequence. GetNextID is called synchronously here.
                QuestionarioGeralQuestaoOpcao.IDQuestionarioGeralQuestaoOpcao = Controller.GetNextID("QUESTIONARIOGERALQUESTAOOPCAO", "", null, TransactionDB);
                QuestionarioGeralQuestaoOpcao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralQuestaoOpcao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await base.SaveChangesAsync(QuestionarioGeralQuestaoOpcao);
        }

        /// <summary>
        /// Remove um objeto - QuestionarioGeralQuestaoOpcao
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestaoOpcao"></param>
        public void Remover(Int64 IDQuestionarioGeralQuestaoOpcao)
        {
            // The option is removed by key through the base class.
            base.Remove(IDQuestionarioGeralQuestaoOpcao);
        }


    }
}
