using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for documents linked to a general questionnaire. Reads use SQL built here, while
    /// saving and removal go through the base class. A record saved for the first time gets its id
    /// and creator stamps here.
    /// </summary>
    public class QuestionarioGeralDocumentoRelacionadoDAO : AbstractDAO<QuestionarioGeralDocumentoRelacionado>
    {
        /// <summary>
        /// Both arguments are optional and go to the base class unchanged. The transaction is also
        /// passed to every query and to the id sequence below.
        /// </summary>
        public QuestionarioGeralDocumentoRelacionadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralDocumentoRelacionado
        /// </summary>
        /// <param name="IDQuestionarioGeralDocumentoRelacionado"> Chave do registro buscado </param>
        /// <returns></returns>
        public QuestionarioGeralDocumentoRelacionado Get(Int64 IDQuestionarioGeralDocumentoRelacionado)
        {
            return base.GetGeneric(IDQuestionarioGeralDocumentoRelacionado);
        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralDocumentoRelacionado - Assíncrono
        /// </summary>
        /// <param name="IDQuestionarioGeralDocumentoRelacionado"> Id do registro </param>
        /// <returns></returns>
        public async Task<QuestionarioGeralDocumentoRelacionado> GetAsync(Int64 IDQuestionarioGeralDocumentoRelacionado)
        {
            return await base.GetGenericAsync(IDQuestionarioGeralDocumentoRelacionado);
        }

        /// <summary>
        /// Responsavel por preencher o SQLQuery com oo filtros passados
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDQuestionarioGeralDocumentoRelacionado"></param>
        /// <param name="IDQuestionarioGeral"></param>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDQuestionarioGeralDocumentoRelacionado = null, Int64? IDQuestionarioGeral = null)
        {
            // "WHERE 1 = 1" lets each optional filter below be appended with a leading AND without
            // checking whether it is the first condition. The column list comes from the entity's
            // persistable attributes, so it follows the entity definition.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM QUESTIONARIOGERALDOCUMENTORELACIONADO
                           WHERE 1 = 1 ";

            // Filters combine with AND, and a null argument adds no condition. With both null,
            // every row in the table is returned.
            if (IDQuestionarioGeralDocumentoRelacionado.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALDOCUMENTORELACIONADO = @IDQUESTIONARIOGERALDOCUMENTORELACIONADO ";
                // The value is bound as a named parameter rather than concatenated into the SQL
                // text. The name must match the @ placeholder appended just above.
                oSQL.ParamByName["IDQUESTIONARIOGERALDOCUMENTORELACIONADO"] = IDQuestionarioGeralDocumentoRelacionado.Value;
            }

            if (IDQuestionarioGeral.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERAL = @IDQUESTIONARIOGERAL ";
                oSQL.ParamByName["IDQUESTIONARIOGERAL"] = IDQuestionarioGeral.Value;
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralDocumentoRelacionado
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralDocumentoRelacionado> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralDocumentoRelacionado>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralDocumentoRelacionado - Assíncrono
        /// </summary>
        /// <returns></returns>        
        public async Task<List<QuestionarioGeralDocumentoRelacionado>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralDocumentoRelacionado>();
            }
        }

        /// <summary>
        /// Retorna Uma entidade DocumentoDeRelacionamento
        /// </summary>
        /// <param name="iDDocumentoDeRelacionamento"></param>
        /// <returns></returns>
        public DocumentoDeRelacionamento GetDocumentoDeRelacionamentoEntidade(Int64 iDDocumentoDeRelacionamento)
        {
            // This reads a different table from the one this class manages. SELECT * fills the
            // entity from whatever columns that table has, and only the first matching row is
            // used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT * FROM DOCUMENTODERELACIONAMENTO WHERE IDDOCUMENTODERELACIONAMENTO = @IDDOCUMENTODERELACIONAMENTO";
                oSQL.ParamByName["IDDOCUMENTODERELACIONAMENTO"] = iDDocumentoDeRelacionamento;

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA
                return oSQL.OpenFirstOrDefault<DocumentoDeRelacionamento>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralDocumentoRelacionado
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralDocumentoRelacionado> GetListPorQuestionarioGeral(Int64 IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralDocumentoRelacionado>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralDocumentoRelacionado - Assíncrono
        /// </summary>
        /// <returns></returns>
        public async Task<List<QuestionarioGeralDocumentoRelacionado>> GetListPorQuestionarioGeralAsync(Int64 IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralDocumentoRelacionado>();
            }
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralDocumentoRelacionado
        /// </summary>
        /// <param name="QuestionarioGeralDocumentoRelacionado"></param>
        public void Salvar(QuestionarioGeralDocumentoRelacionado QuestionarioGeralDocumentoRelacionado)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!GetGenericExists(QuestionarioGeralDocumentoRelacionado))
            {
                // This runs only when the record is not yet stored. The sequence value overwrites
                // any id the caller set, and it must be assigned before SaveChanges so the insert
                // carries it. Existing records keep their original creator user and timestamp.
                QuestionarioGeralDocumentoRelacionado.IDQuestionarioGeralDocumentoRelacionado = Controller.GetNextID("QUESTIONARIOGERALDOCUMENTORELACIONADO", "", null, TransactionDB);
                QuestionarioGeralDocumentoRelacionado.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralDocumentoRelacionado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // The same call serves both insert and update, depending on the existence check above.
            base.SaveChanges(QuestionarioGeralDocumentoRelacionado);
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralDocumentoRelacionado - Assíncrono
        /// </summary>
        /// <param name="QuestionarioGeralDocumentoRelacionado"></param>
        public async Task SalvarAsync(QuestionarioGeralDocumentoRelacionado QuestionarioGeralDocumentoRelacionado)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!await GetGenericExistsAsync(QuestionarioGeralDocumentoRelacionado))
            {
                // The id sequence is called synchronously even on this asynchronous path. It uses
                // the same table key as Salvar, so both save paths draw from one sequence.
                QuestionarioGeralDocumentoRelacionado.IDQuestionarioGeralDocumentoRelacionado = Controller.GetNextID("QUESTIONARIOGERALDOCUMENTORELACIONADO", "", null, TransactionDB);
                QuestionarioGeralDocumentoRelacionado.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralDocumentoRelacionado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await base.SaveChangesAsync(QuestionarioGeralDocumentoRelacionado);
        }

        /// <summary>
        /// Remove um objeto - QuestionarioGeralDocumentoRelacionado
        /// </summary>
        /// <param name="IDQuestionarioGeralDocumentoRelacionado"></param>
        public void Remover(Int64 IDQuestionarioGeralDocumentoRelacionado)
        {
            base.Remove(IDQuestionarioGeralDocumentoRelacionado);
        }


    }
}
