using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the questions of a general questionnaire. Reads use dynamic SQL, save and
    /// removal go through the base class, and a first save assigns a sequence id and creator
    /// stamps.
    /// </summary>
    public class QuestionarioGeralQuestaoDAO : AbstractDAO<QuestionarioGeralQuestao>
    {
        public QuestionarioGeralQuestaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralQuestao
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestao"> Chave do registro buscado </param>
        /// <returns></returns>
        public QuestionarioGeralQuestao Get(Int64 IDQuestionarioGeralQuestao)
        {
            return base.GetGeneric(IDQuestionarioGeralQuestao);
        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralQuestao - Assíncrono
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestao"> Id do registro </param>
        /// <returns></returns>
        public async Task<QuestionarioGeralQuestao> GetAsync(Int64 IDQuestionarioGeralQuestao)
        {
            return await base.GetGenericAsync(IDQuestionarioGeralQuestao);
        }

        /// <summary>
        /// Responsavel por preencher o SQLQuery com oo filtros passados
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDQuestionarioGeralQuestao"></param>
        /// <param name="IDQuestionarioGeral"></param>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDQuestionarioGeralQuestao = null, Int64? IDQuestionarioGeral = null)
        {
            // "WHERE 1 = 1" lets each optional filter be appended with a leading AND. The column
            // list follows the entity's persistable attributes.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM QUESTIONARIOGERALQUESTAO
                           WHERE 1 = 1 ";

            // Null filters add no condition. GetList passes neither, so it returns every question
            // of every questionnaire.
            if (IDQuestionarioGeralQuestao.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALQUESTAO = @IDQUESTIONARIOGERALQUESTAO ";
                oSQL.ParamByName["IDQUESTIONARIOGERALQUESTAO"] = IDQuestionarioGeralQuestao.Value;
            }

            if (IDQuestionarioGeral.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERAL = @IDQUESTIONARIOGERAL ";
                oSQL.ParamByName["IDQUESTIONARIOGERAL"] = IDQuestionarioGeral.Value;
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestao
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralQuestao> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralQuestao>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestao - Assíncrono
        /// </summary>
        /// <returns></returns>        
        public async Task<List<QuestionarioGeralQuestao>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralQuestao>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestao
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralQuestao> GetListPorQuestionarioGeral(Int64 IDQuestionarioGeral)
        {
            // This returns only questions whose IDQUESTIONARIOGERAL equals the argument. No ORDER
            // BY is applied, so row order is whatever the database returns.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralQuestao>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralQuestao - Assíncrono
        /// </summary>
        /// <returns></returns>
        public async Task<List<QuestionarioGeralQuestao>> GetListPorQuestionarioGeralAsync(Int64 IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralQuestao>();
            }
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralQuestao
        /// </summary>
        /// <param name="QuestionarioGeralQuestao"></param>
        public void Salvar(QuestionarioGeralQuestao QuestionarioGeralQuestao)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!GetGenericExists(QuestionarioGeralQuestao))
            {
                // This runs only for a record not yet stored. The sequence id replaces any
                // caller-supplied id and must be set before SaveChanges so the insert uses it. The
                // key "QUESTIONARIOGERALQUESTAO" is shared with SalvarAsync; changing it in only
                // one place would split new ids across two sequences.
                QuestionarioGeralQuestao.IDQuestionarioGeralQuestao = Controller.GetNextID("QUESTIONARIOGERALQUESTAO", "", null, TransactionDB);
                QuestionarioGeralQuestao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralQuestao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            base.SaveChanges(QuestionarioGeralQuestao);
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralQuestao - Assíncrono
        /// </summary>
        /// <param name="QuestionarioGeralQuestao"></param>
        public async Task SalvarAsync(QuestionarioGeralQuestao QuestionarioGeralQuestao)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!await GetGenericExistsAsync(QuestionarioGeralQuestao))
            {
                // Insert defaults are the same as in Salvar, and the sequence call here is
                // synchronous.
                QuestionarioGeralQuestao.IDQuestionarioGeralQuestao = Controller.GetNextID("QUESTIONARIOGERALQUESTAO", "", null, TransactionDB);
                QuestionarioGeralQuestao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralQuestao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await base.SaveChangesAsync(QuestionarioGeralQuestao);
        }

        /// <summary>
        /// Remove um objeto - QuestionarioGeralQuestao
        /// </summary>
        /// <param name="IDQuestionarioGeralQuestao"></param>
        public void Remover(Int64 IDQuestionarioGeralQuestao)
        {
            // The question is removed by key through the base class; its options are not touched
            // by this method.
            base.Remove(IDQuestionarioGeralQuestao);
        }


    }
}
