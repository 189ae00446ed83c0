/*
 * Reads, saves and deletes image rows tied to an applied general questionnaire, using the shared
 * generic data-access base. The two list queries and their async twins all build their SELECT
 * through one private helper, which adds a filter on the parent questionnaire only when an ID is
 * passed. Saving first checks whether the row already exists. A row not found gets a key from the
 * controller's GetNextID for this table, plus the current user's ID and the current time, before
 * the base writes it. Each query opens its own SQL object on the DAO's TransactionDB and disposes
 * it when done.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class QuestionarioGeralAplicadoImagemDAO : AbstractDAO<QuestionarioGeralAplicadoImagem>
    {
        /// <summary>
        /// Both arguments default to null and go straight to the base constructor, which holds the
        /// TransactionDB and Controller used by every query and save below.
        /// </summary>
        public QuestionarioGeralAplicadoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public QuestionarioGeralAplicadoImagem Get(long IDQuestionarioGeralAplicadoImagem)
        {
            return GetGeneric(IDQuestionarioGeralAplicadoImagem);
        }

        public async Task<QuestionarioGeralAplicadoImagem> GetAsync(long IDQuestionarioGeralAplicadoImagem)
        {
            return await GetGenericAsync(IDQuestionarioGeralAplicadoImagem);
        }

        /// <summary>
        /// "WHERE 1 = 1" lets the optional filter be appended as " AND ...", so the statement is
        /// valid with or without it. With a null ID every image row is selected. With, say, 15, the
        /// condition is added and 15 is bound as a parameter instead of being written into the SQL
        /// text.
        /// </summary>
        void PreparaSQLGet(ISQLQuery oSQL, long? IDQuestionarioGeralAplicado = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                           FROM QUESTIONARIOGERALAPLICADOIMAGEM
                          WHERE 1 = 1 ";

            if(IDQuestionarioGeralAplicado.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO ";
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;
            }
        }

        public List<QuestionarioGeralAplicadoImagem> GetList()
        {
            // The query object lives only for this call, and the using block disposes it even when
            // Open throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<QuestionarioGeralAplicadoImagem>();
            }
        }

        public async Task<List<QuestionarioGeralAplicadoImagem>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<QuestionarioGeralAplicadoImagem>();
            }
        }

        /// <summary>
        /// Passing the ID to the helper limits the result to images of that one applied
        /// questionnaire.
        /// </summary>
        public List<QuestionarioGeralAplicadoImagem> GetListPorQuestionarioGeralAplicado(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDQuestionarioGeralAplicado);
                return oSQL.Open<QuestionarioGeralAplicadoImagem>();
            }
        }

        public async Task<List<QuestionarioGeralAplicadoImagem>> GetListPorQuestionarioGeralAplicadoAsync(long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDQuestionarioGeralAplicado);
                return await oSQL.OpenAsync<QuestionarioGeralAplicadoImagem>();
            }
        }

        public void Salvar(QuestionarioGeralAplicadoImagem QuestionarioGeralAplicadoImagem)
        {
            // The key, creating user and creation time are set only for a row not found by the
            // base check, so saving an existing row again keeps its key and audit fields.
            if (!GetGenericExists(QuestionarioGeralAplicadoImagem))
            {
                // GetNextID is given the DAO's TransactionDB, so the new key is requested on the
                // same transaction that the save uses.
                QuestionarioGeralAplicadoImagem.IDQuestionarioGeralAplicadoImagem = Controller.GetNextID("QUESTIONARIOGERALAPLICADOIMAGEM", "", null, TransactionDB);
                QuestionarioGeralAplicadoImagem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralAplicadoImagem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(QuestionarioGeralAplicadoImagem);
        }

        public async Task SalvarAsync(QuestionarioGeralAplicadoImagem QuestionarioGeralAplicadoImagem)
        {
            // Same steps as Salvar, with the existence check and the write both awaited.
            if (!await GetGenericExistsAsync(QuestionarioGeralAplicadoImagem))
            {
                QuestionarioGeralAplicadoImagem.IDQuestionarioGeralAplicadoImagem = Controller.GetNextID("QUESTIONARIOGERALAPLICADOIMAGEM", "", null, TransactionDB);
                QuestionarioGeralAplicadoImagem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralAplicadoImagem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(QuestionarioGeralAplicadoImagem);
        }

        /// <summary>
        /// Deletes one image by its own primary key through the base Remove.
        /// </summary>
        public void Remover(long IDQuestionarioGeralAplicadoImagem)
        {
            Remove(IDQuestionarioGeralAplicadoImagem);
        }
    }
}
