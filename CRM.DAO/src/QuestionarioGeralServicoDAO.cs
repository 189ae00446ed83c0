using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for services linked to a general questionnaire. It also looks up a single
    /// service and the questionnaires applied during a service ticket.
    /// </summary>
    public class QuestionarioGeralServicoDAO : AbstractDAO<QuestionarioGeralServico>
    {
        public QuestionarioGeralServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralServico
        /// </summary>
        /// <param name="IDQuestionarioGeralServico"> Chave do registro buscado </param>
        /// <returns></returns>
        public QuestionarioGeralServico Get(Int64 IDQuestionarioGeralServico)
        {
            return base.GetGeneric(IDQuestionarioGeralServico);
        }

        /// <summary>
        /// Retorna um REGISTRO - QuestionarioGeralServico - Assíncrono
        /// </summary>
        /// <param name="IDQuestionarioGeralServico"> Id do registro </param>
        /// <returns></returns>
        public async Task<QuestionarioGeralServico> GetAsync(Int64 IDQuestionarioGeralServico)
        {
            return await base.GetGenericAsync(IDQuestionarioGeralServico);
        }

        /// <summary>
        /// Responsavel por preencher o SQLQuery com oo filtros passados
        /// </summary>
        /// <param name="oSQL"></param>
        /// <param name="IDQuestionarioGeralServico"></param>
        /// <param name="IDQuestionarioGeral"></param>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IDQuestionarioGeralServico = null, Int64? IDQuestionarioGeral = null)
        {
            // "WHERE 1 = 1" lets each optional filter be appended with a leading AND. Null filters
            // add no condition, so GetList returns every link row.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM QUESTIONARIOGERALSERVICO
                           WHERE 1 = 1 ";

            if (IDQuestionarioGeralServico.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERALSERVICO = @IDQUESTIONARIOGERALSERVICO ";
                oSQL.ParamByName["IDQUESTIONARIOGERALSERVICO"] = IDQuestionarioGeralServico.Value;
            }

            if (IDQuestionarioGeral.HasValue)
            {
                oSQL.SQL += " AND IDQUESTIONARIOGERAL = @IDQUESTIONARIOGERAL ";
                oSQL.ParamByName["IDQUESTIONARIOGERAL"] = IDQuestionarioGeral.Value;
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralServico
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralServico> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralServico>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralServico - Assíncrono
        /// </summary>
        /// <returns></returns>        
        public async Task<List<QuestionarioGeralServico>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralServico>();
            }
        }

        /// <summary>
        /// Retorna Uma entidade Servicos
        /// </summary>
        /// <param name="IDServico"></param>
        /// <returns></returns>
        public Servico GetServicosEntidade(Int64 IDServico)
        {
            // This reads SERVICOS, whose key column is IDSERVICOS, not this class's table. SELECT
            // * fills the entity by column name, and only the first row is used.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT * FROM SERVICOS WHERE IDSERVICOS = @IDSERVICOS";
                oSQL.ParamByName["IDSERVICOS"] = IDServico;

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA
                return oSQL.OpenFirstOrDefault<Servico>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralServico
        /// </summary>
        /// <returns></returns>
        public List<QuestionarioGeralServico> GetListPorQuestionarioGeral(Int64 IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                // PREENCHE "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return oSQL.Open<QuestionarioGeralServico>();
            }
        }

        /// <summary>
        /// Retorna uma lista de objetos - QuestionarioGeralServico - Assíncrono
        /// </summary>
        /// <returns></returns>
        public async Task<List<QuestionarioGeralServico>> GetListPorQuestionarioGeralAsync(Int64 IDQuestionarioGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PREPARA O SQL BASE
                PreparaSQLGet(oSQL, null, IDQuestionarioGeral);

                //ALIMENTA "Resultado" COM O RESULTADO DA CONSULTA -- LIST
                return await oSQL.OpenAsync<QuestionarioGeralServico>();
            }
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralServico
        /// </summary>
        /// <param name="QuestionarioGeralServico"></param>
        public void Salvar(QuestionarioGeralServico QuestionarioGeralServico)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!GetGenericExists(QuestionarioGeralServico))
            {
                // For a new record only the sequence id is set. Unlike the other questionnaire
                // DAOs, no creator user or timestamp is filled here, so those keep whatever the
                // caller set.
                QuestionarioGeralServico.IDQuestionarioGeralServico = Controller.GetNextID("QUESTIONARIOGERALSERVICO", "", null, TransactionDB);
            }

            base.SaveChanges(QuestionarioGeralServico);
        }

        /// <summary>
        /// Salva um objeto - QuestionarioGeralServico - Assíncrono
        /// </summary>
        /// <param name="QuestionarioGeralServico"></param>
        public async Task SalvarAsync(QuestionarioGeralServico QuestionarioGeralServico)
        {
            // VERIFICA SE É UM INSERT, CASO SEJA, PREENCHE COM VALORES PADRÕES
            if (!await GetGenericExistsAsync(QuestionarioGeralServico))
            {
                // The insert handling matches Salvar, and it uses the same sequence key.
                QuestionarioGeralServico.IDQuestionarioGeralServico = Controller.GetNextID("QUESTIONARIOGERALSERVICO", "", null, TransactionDB);
            }

            await base.SaveChangesAsync(QuestionarioGeralServico);
        }

        /// <summary>
        /// Remove um objeto - QuestionarioGeralServico
        /// </summary>
        /// <param name="IDQuestionarioGeralServico"></param>
        public void Remover(Int64 IDQuestionarioGeralServico)
        {
            base.Remove(IDQuestionarioGeralServico);
        }

        /// <summary>
        /// Pega Questionario gerais aplicados pelo ID Atendimento 
        /// </summary>
        /// <param name="IDAtendimento"></param>
        /// <returns></returns>
        public List<QuestionarioGeralAplicado> GetByIDAtendimento(long IDAtendimento)
        {
            // Returns the applied questionnaires of one ticket, each row mapped from the columns
            // of QG, QGA and QGAS together.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join on QUESTIONARIOGERALAPLICADORESPOSTA drops applied questionnaires
                // that have no response row. Its columns are not selected, so DISTINCT folds one
                // row per response into one. For example, an applied questionnaire with 3
                // responses and 1 service row for this ticket gives 1 row; with 2 service rows it
                // gives 2. Only questionnaires whose MODOGERACAOQUESTIONARIO is 1 are included.
                oSQL.SQL = @"SELECT DISTINCT QG.*, QGA.*, QGAS.* FROM ATENDIMENTO A
                                INNER JOIN QUESTIONARIOGERALAPLICADOSERVICO QGAS ON A.IDATENDIMENTO = QGAS.IDATENDIMENTO 
                                INNER JOIN QUESTIONARIOGERALAPLICADO QGA ON QGAS.IDQUESTIONARIOGERALAPLICADO = QGA.IDQUESTIONARIOGERALAPLICADO 
                                INNER JOIN QUESTIONARIOGERALAPLICADORESPOSTA QGAR ON QGAR.IDQUESTIONARIOGERALAPLICADO = QGA.IDQUESTIONARIOGERALAPLICADO 
                                INNER JOIN QUESTIONARIOGERAL QG ON QGA.IDQUESTIONARIOGERAL = QG.IDQUESTIONARIOGERAL
                                WHERE A.IDATENDIMENTO = @IDATENDIMENTO
                                AND QG.MODOGERACAOQUESTIONARIO = 1";

                // The ticket id is bound as a parameter and is the only filter value.
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

                return oSQL.Open<QuestionarioGeralAplicado>();
            }
        }


    }
}
