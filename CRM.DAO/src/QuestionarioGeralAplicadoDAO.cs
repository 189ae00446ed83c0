/*
 * Persists and queries QUESTIONARIOGERALAPLICADO records, each tied to a QUESTIONARIOGERAL and
 * optionally to a CAMPODEMONSTRATIVO, together with their answers and service links. Simple loads,
 * deletes and saves go through the generic AbstractDAO helpers. The listing and report methods
 * build SQL text, bind named parameters on an ISQLQuery and map the rows into entity or container
 * types. Every query is created from the TransactionDB given at construction, so all calls on one
 * instance share it. Where a private builder produces SQL, its public callers append extra clauses
 * after it, so the builder's text must end where further AND conditions can follow.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for a single entity type: the type argument given to AbstractDAO fixes the
    /// entity that GetGeneric, SaveChanges and Remove work with.
    /// </summary>
    public class QuestionarioGeralAplicadoDAO
        : AbstractDAO<QuestionarioGeralAplicado>
    {
        /// <summary>
        /// Both arguments are optional and are passed straight to the base. Controller is used
        /// later by the save methods to draw new IDs, and TransactionDB is handed to every SQL
        /// query and to GetNextID.
        /// </summary>
        public QuestionarioGeralAplicadoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        #region ÁREA DE GETS

        /// <summary>
        /// Loads one record by key through the base generic getter; what comes back for an unknown
        /// key depends on GetGeneric.
        /// </summary>
        public QuestionarioGeralAplicado Get(Int64 IDQuestionarioGeralAplicado)
        {
            return GetGeneric(IDQuestionarioGeralAplicado);
        }

        /// <summary>
        /// Asynchronous counterpart of Get, going through GetGenericAsync.
        /// </summary>
        public async Task<QuestionarioGeralAplicado> GetAsync(Int64 IDQuestionarioGeralAplicado)
        {
            return await GetGenericAsync(IDQuestionarioGeralAplicado);
        }

        #endregion

        #region ÁREA DE SALVAR

        /// <summary>
        /// Inserts or updates depending on GetGenericExists. For a record not yet stored, a new key
        /// comes from the controller's sequence named QUESTIONARIOGERALAPLICADO, and the creating
        /// user and creation time are stamped from Contexto. Existing records keep those values. In
        /// both cases the update time is refreshed before saving.
        /// </summary>
        public async Task SalvarAsync(QuestionarioGeralAplicado QuestionarioGeralAplicado)
        {
            if (!GetGenericExists(QuestionarioGeralAplicado))
            {
                // TransactionDB is passed so the ID is requested through the same transaction
                // object this DAO uses for its own work.
                QuestionarioGeralAplicado.IDQuestionarioGeralAplicado = Controller.GetNextID("QUESTIONARIOGERALAPLICADO", "", TransactionDB: TransactionDB);
                QuestionarioGeralAplicado.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralAplicado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // Runs on every save, so on an update this is the only audit field that changes.
            QuestionarioGeralAplicado.DataHoraAtualizacao = Contexto.Instance.DataHoraAtual;

            await SaveChangesAsync(QuestionarioGeralAplicado);
        }

        /// <summary>
        /// Synchronous twin of SalvarAsync with the same insert-or-update steps; a change to one
        /// should be mirrored in the other.
        /// </summary>
        public void Salvar(QuestionarioGeralAplicado QuestionarioGeralAplicado)
        {
            if (!GetGenericExists(QuestionarioGeralAplicado))
            {
                QuestionarioGeralAplicado.IDQuestionarioGeralAplicado = Controller.GetNextID("QUESTIONARIOGERALAPLICADO", "", TransactionDB: TransactionDB);
                QuestionarioGeralAplicado.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                QuestionarioGeralAplicado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            QuestionarioGeralAplicado.DataHoraAtualizacao = Contexto.Instance.DataHoraAtual;

            SaveChanges(QuestionarioGeralAplicado);
        }

        #endregion

        #region ÁREA DE LISTAGEM

        /// <summary>
        /// Selects every persistable column of the table. With ids null or empty, all rows are
        /// returned. Otherwise the keys are joined into an IN list; for example, ids [3, 7] appends
        /// WHERE IDQUESTIONARIOGERALAPLICADO IN (3,7).
        /// </summary>
        public List<QuestionarioGeralAplicado> GetList(List<long> ids = null)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT
                                {0}
                                FROM QUESTIONARIOGERALAPLICADO", GetStringPersistableAttributes());

                if (ids != null && ids.Count > 0)
                {
                    oSQL.SQL += " WHERE IDQUESTIONARIOGERALAPLICADO IN (" + string.Join(",", ids) + ")";
                }

                return oSQL.Open<QuestionarioGeralAplicado>();
            }
        }

        #endregion

        #region ÁREA DE EXCLUSÃO

        /// <summary>
        /// Deletes by key through the base Remove.
        /// </summary>
        public void Excluir(Int64 IDQuestionarioGeralAplicado)
        {
            Remove(IDQuestionarioGeralAplicado);
        }

        #endregion

        #region ÁREA DE LISTAGEM PERSONALIZADA

        private string SQLGetListResponderAvaliacaoCampoDemonstrativo(ContainerFiltroResponderAvaliacaoCampoDemonstrativo Filtro)
        {
            string SQL = @"SELECT 
		                QGA.IDQUESTIONARIOGERALAPLICADO,
		                CD.CODIGO || ' - ' || QG.DESCRICAO AS CAMPODEMONSTRATIVOCODIGO,
		                CD.IDPARCEIRO ,
		                PAR.NOME AS PARCEIRONOME,
		                CD.IDPROPRIEDADE,
		                PROP.DESCRICAO AS PROPRIEDADEDESCRICAO,
		                QGA.SITUACAO,
                        QGA.IDQUESTIONARIOGERAL,
		                CDP.IDPRODUTO,
		                PROD.DESCRICAO AS PRODUTODESCRICAO,
		                CD.IDPEDIDO,
		                PED.CODIGO AS PEDIDOCODIGO,
                        PROP.AREATOTAL AS AREATOTALPROPRIEDADE,
                        CD.AREACAMPODEMONSTRATIVO AS AREACAMPO,
                        CD.IDCAMPODEMONSTRATIVO,
                        S.IDSAFRA,
                        S.DESCRICAO AS SAFRADESCRICAO,
                        QGA.IDUSUARIOCADASTRO,
                        QGA.DATAHORAATUALIZACAO,
                        U.NOME AS USUARIONOME
	                FROM QUESTIONARIOGERALAPLICADO QGA
		                INNER JOIN CAMPODEMONSTRATIVO CD ON QGA.IDCAMPODEMONSTRATIVO = CD.IDCAMPODEMONSTRATIVO
		                INNER JOIN PARCEIRO PAR ON CD.IDPARCEIRO = PAR.IDPARCEIRO
		                INNER JOIN PROPRIEDADE PROP ON CD.IDPROPRIEDADE = PROP.IDPROPRIEDADE
		                INNER JOIN QUESTIONARIOGERAL QG ON QG.IDQUESTIONARIOGERAL = QGA.IDQUESTIONARIOGERAL
                        INNER JOIN USUARIO U ON U.IDUSUARIO = COALESCE(CD.IDUSUARIORESPONSAVEL, CD.IDUSUARIOCADASTRO)
		                LEFT JOIN CAMPODEMONSTRATIVOPRODUTO CDP ON QGA.IDCAMPODEMONSTRATIVOPRODUTO = CDP.IDCAMPODEMONSTRATIVOPRODUTO
		                LEFT JOIN PRODUTO PROD ON CDP.IDPRODUTO = PROD.IDPRODUTO
		                LEFT JOIN PEDIDO PED ON CD.IDPEDIDO = PED.IDPEDIDO
                        LEFT JOIN SAFRA S ON S.IDSAFRA = CD.IDSAFRA
                    WHERE (@SITUACAO = 0 OR @SITUACAO = QGA.SITUACAO) 
                        AND (@PARCEIRO = -1 OR @PARCEIRO = CD.IDPARCEIRO) ";

            // The user restriction applies only when FiltrarPorUsuarioCadastro is true. A
            // non-empty hierarchy list matches either the registering or the responsible user
            // against the whole list; for example, [4,9] gives IN (4,9) for both columns. An empty
            // list narrows the rows to the current user through @IDUSUARIO. When the flag is
            // false, only a space is appended.
            if (Filtro.IDsUsuariosHierarquia.Count > 0)
            {
                SQL += Filtro.FiltrarPorUsuarioCadastro ? @" AND (CD.IDUSUARIOCADASTRO IN (" + String.Join(",", Filtro.IDsUsuariosHierarquia) + ") OR CD.IDUSUARIORESPONSAVEL IN (" + String.Join(",", Filtro.IDsUsuariosHierarquia) + "))" : " ";
            }
            else
            {
                SQL += Filtro.FiltrarPorUsuarioCadastro ? @" AND (CD.IDUSUARIOCADASTRO = @IDUSUARIO OR CD.IDUSUARIORESPONSAVEL = @IDUSUARIO)" : " ";
            }

            // The product condition is added only when a product ID is given; the -1 check inside
            // it mirrors the partner sentinel.
            if (Filtro.IDProduto != null)
                SQL += @" AND (@PRODUTO = -1 OR @PRODUTO = CDP.IDPRODUTO)";

            return SQL;
        }

        public List<ContainerListaResponderAvaliacaoCampoDemonstrativo> GetListResponderAvaliacaoCampoDemonstrativo(ContainerFiltroResponderAvaliacaoCampoDemonstrativo Filtro)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLGetListResponderAvaliacaoCampoDemonstrativo(Filtro);

                oSQL.ParamByName["SITUACAO"] = Filtro.Situacao;
                oSQL.ParamByName["PARCEIRO"] = (Filtro.IDParceiro != null) ? Filtro.IDParceiro.Value : -1;
                oSQL.ParamByName["PRODUTO"] = (Filtro.IDProduto != null) ? Filtro.IDProduto.Value : -1;

                if (Filtro.FiltrarPorUsuarioCadastro)
                    oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<ContainerListaResponderAvaliacaoCampoDemonstrativo>();
            }
        }

        /// <summary>
        /// Same as the synchronous version but reads the result with OpenAsync; parameter binding
        /// must stay identical in both.
        /// </summary>
        public async Task<List<ContainerListaResponderAvaliacaoCampoDemonstrativo>> GetListResponderAvaliacaoCampoDemonstrativoAsync(ContainerFiltroResponderAvaliacaoCampoDemonstrativo Filtro)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQLGetListResponderAvaliacaoCampoDemonstrativo(Filtro);

                oSQL.ParamByName["SITUACAO"] = Filtro.Situacao;
                oSQL.ParamByName["PARCEIRO"] = (Filtro.IDParceiro != null) ? Filtro.IDParceiro.Value : -1;
                oSQL.ParamByName["PRODUTO"] = (Filtro.IDProduto != null) ? Filtro.IDProduto.Value : -1;

                if (Filtro.FiltrarPorUsuarioCadastro)
                    oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return await oSQL.OpenAsync<ContainerListaResponderAvaliacaoCampoDemonstrativo>();
            }
        }

        /// <summary>
        /// Returns the first record for the campo, or the OpenFirstOrDefaultAsync default when none
        /// exists. The query has no ORDER BY, so when one campo has several records, which one
        /// comes first is not fixed by this SQL.
        /// </summary>
        public async Task<QuestionarioGeralAplicado> GetPorCampoDemonstrativoAsync(Int64 IDCampoDemonstrativo)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                                FROM QUESTIONARIOGERALAPLICADO
                                WHERE IDCAMPODEMONSTRATIVO = {IDCampoDemonstrativo}";

                return await oSQL.OpenFirstOrDefaultAsync<QuestionarioGeralAplicado>();
            }
        }

        /// <summary>
        /// List variant of GetPorCampoDemonstrativoAsync, returning every record for the campo.
        /// </summary>
        public async Task<List<QuestionarioGeralAplicado>> GetListPorCampoDemonstrativoAsync(Int64 IDCampoDemonstrativo)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                                FROM QUESTIONARIOGERALAPLICADO
                                WHERE IDCAMPODEMONSTRATIVO = {IDCampoDemonstrativo}";

                return await oSQL.OpenAsync<QuestionarioGeralAplicado>();
            }
        }

        /// <summary>
        /// Produces one report row per answer of the given applied questionnaire, restricted to the
        /// given campo. Left joins give matrix answers their line and column labels and order, and
        /// give multiple-choice answers their option label; other answer types carry nulls there.
        /// DISTINCT drops duplicate rows. Ordering by question, then matrix line, then column lays
        /// the answers out in questionnaire order.
        /// </summary>
        public async Task<List<ContainerRelatorioCampoDemonstrativoAvaliacoes>> PreparaDadosRelatorioCampoDemonstrativoAsync(long IDQuestionarioGeralAplicado, long IDCampoDemonstrativo)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT 
                                GERAL.IDQUESTIONARIOGERAL, 
                                GERAL.DESCRICAO AS QUESTIONARIO_DESCRICAO,
                                QUESTAO.TIPOOPCAO, 
                                QUESTAO.DESCRICAO AS QUESTAO,
                                RESPOSTA.IDQUESTIONARIOGERALAPLICADORESPOSTA, 
                                RESPOSTA.RESPOSTA, 
                                LINHAMATRIZ.DESCRICAOOPCAO AS LINHA, 
                                COLUNAMATRIZ.DESCRICAOOPCAO AS COLUNA,
                                COLUNAMATRIZ.ORDEM AS ORDEM_COLUNA, 
                                LINHAMATRIZ.ORDEM AS ORDEM_LINHA,
                                MULTIPLASOPCOES.IDQUESTIONARIOGERALQUESTAO,
                                MULTIPLASOPCOES.DESCRICAOOPCAO AS MULTIPLASOPCOES,
                                APLICADO.SITUACAO AS STATUSAVALIACAO,
                                QUESTAO.ORDEM
                            FROM QUESTIONARIOGERAL GERAL
                                INNER JOIN QUESTIONARIOGERALAPLICADO APLICADO ON APLICADO.IDQUESTIONARIOGERAL = GERAL.IDQUESTIONARIOGERAL
                                INNER JOIN QUESTIONARIOGERALQUESTAO QUESTAO ON QUESTAO.IDQUESTIONARIOGERAL = GERAL.IDQUESTIONARIOGERAL
                                INNER JOIN QUESTIONARIOGERALAPLICADORESPOSTA RESPOSTA ON RESPOSTA.IDQUESTIONARIOGERALQUESTAO = QUESTAO.IDQUESTIONARIOGERALQUESTAO AND RESPOSTA.IDQUESTIONARIOGERALAPLICADO = APLICADO.IDQUESTIONARIOGERALAPLICADO
				                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO LINHAMATRIZ ON LINHAMATRIZ.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDOPCAOLINHAMATRIZ
				                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO COLUNAMATRIZ ON COLUNAMATRIZ.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDOPCAOCOLUNAMATRIZ
				                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO MULTIPLASOPCOES ON MULTIPLASOPCOES.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDQUESTIONARIOGERALQUESTAOOPCAO 
                            WHERE RESPOSTA.IDQUESTIONARIOGERALAPLICADO = {IDQuestionarioGeralAplicado} AND APLICADO.IDCAMPODEMONSTRATIVO = {IDCampoDemonstrativo}
                                ORDER BY QUESTAO.ORDEM, LINHAMATRIZ.ORDEM, COLUNAMATRIZ.ORDEM";

                return await oSQL.OpenAsync<ContainerRelatorioCampoDemonstrativoAvaliacoes>();
            }

        }

        /// <summary>
        /// Same projection and ordering as PreparaDadosRelatorioCampoDemonstrativoAsync but without
        /// the campo condition, so the applied questionnaire is selected by its key alone.
        /// </summary>
        public async Task<List<ContainerRelatorioCampoDemonstrativoAvaliacoes>> PreparaDadosRelatorioQuestionarioAsync(long IDQuestionarioGeralAplicado)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT
                                GERAL.IDQUESTIONARIOGERAL,
                                GERAL.DESCRICAO AS QUESTIONARIO_DESCRICAO,
                                QUESTAO.TIPOOPCAO,
                                QUESTAO.DESCRICAO AS QUESTAO,
                                RESPOSTA.IDQUESTIONARIOGERALAPLICADORESPOSTA,
                                RESPOSTA.RESPOSTA,
                                LINHAMATRIZ.DESCRICAOOPCAO AS LINHA,
                                COLUNAMATRIZ.DESCRICAOOPCAO AS COLUNA,
                                COLUNAMATRIZ.ORDEM AS ORDEM_COLUNA,
                                LINHAMATRIZ.ORDEM AS ORDEM_LINHA,
                                MULTIPLASOPCOES.IDQUESTIONARIOGERALQUESTAO,
                                MULTIPLASOPCOES.DESCRICAOOPCAO AS MULTIPLASOPCOES,
                                APLICADO.SITUACAO AS STATUSAVALIACAO,
                                QUESTAO.ORDEM
                            FROM QUESTIONARIOGERAL GERAL
                                INNER JOIN QUESTIONARIOGERALQUESTAO QUESTAO ON QUESTAO.IDQUESTIONARIOGERAL = GERAL.IDQUESTIONARIOGERAL
                                INNER JOIN QUESTIONARIOGERALAPLICADORESPOSTA RESPOSTA ON RESPOSTA.IDQUESTIONARIOGERALQUESTAO = QUESTAO.IDQUESTIONARIOGERALQUESTAO
                                INNER JOIN QUESTIONARIOGERALAPLICADO APLICADO ON APLICADO.IDQUESTIONARIOGERAL = GERAL.IDQUESTIONARIOGERAL AND RESPOSTA.IDQUESTIONARIOGERALAPLICADO = APLICADO.IDQUESTIONARIOGERALAPLICADO
                                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO LINHAMATRIZ ON LINHAMATRIZ.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDOPCAOLINHAMATRIZ
                                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO COLUNAMATRIZ ON COLUNAMATRIZ.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDOPCAOCOLUNAMATRIZ
                                LEFT JOIN QUESTIONARIOGERALQUESTAOOPCAO MULTIPLASOPCOES ON MULTIPLASOPCOES.IDQUESTIONARIOGERALQUESTAOOPCAO = RESPOSTA.IDQUESTIONARIOGERALQUESTAOOPCAO
                            WHERE RESPOSTA.IDQUESTIONARIOGERALAPLICADO = {IDQuestionarioGeralAplicado}
                                ORDER BY QUESTAO.ORDEM, LINHAMATRIZ.ORDEM, COLUNAMATRIZ.ORDEM";

                return await oSQL.OpenAsync<ContainerRelatorioCampoDemonstrativoAvaliacoes>();
            }
        }

        public List<ContainerListaResponderAvaliacaoCampoDemonstrativo> GetListResponderAvaliacaoRelatorioQuestionario(
                long IDQuestionarioGeral,
                Int64? IDUsuario,
                List<long> ListIDsUsuario,
                Nullable<DateTime> datainicio = null,
                Nullable<DateTime> datafim = null
            )
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The builder's text ends inside a WHERE clause, so each later addition starts
                // with AND.
                oSQL.SQL = SQLGetListResponderAvaliacaoRelatorioQuestionario(IDUsuario);

                if (ListIDsUsuario.Count > 0)
                {
                    oSQL.SQL += @" AND QGA.IDUSUARIOCADASTRO IN (" + String.Join(",", ListIDsUsuario) + ")";
                }

                oSQL.ParamByName["IDQUESTIONARIOGERAL"] = IDQuestionarioGeral;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = IDUsuario;

                // The date range applies only when a start is given. A missing end falls back to
                // CURRENT_TIMESTAMP through COALESCE, so a start alone returns records updated
                // from then up to now. An end given without a start is ignored.
                if (datainicio != null)
                {
                    oSQL.SQL += @" AND QGA.DATAHORAATUALIZACAO BETWEEN DATETIME(@DATAINICIO) AND COALESCE(DATETIME(@DATAFIM), CURRENT_TIMESTAMP)";
                    oSQL.ParamByName["DATAINICIO"] = datainicio;
                    oSQL.ParamByName["DATAFIM"] = datafim;
                }

                return oSQL.Open<ContainerListaResponderAvaliacaoCampoDemonstrativo>();
            }
        }

        private string SQLGetListResponderAvaliacaoRelatorioQuestionario(Int64? IDUsuario)
        {
            string SQL = @"SELECT 
		                QGA.IDQUESTIONARIOGERALAPLICADO,
		                QGA.SITUACAO,
                        QGA.IDQUESTIONARIOGERAL,
                        QGA.IDUSUARIOCADASTRO,
                        QGA.DATAHORAATUALIZACAO,
                        U.NOME AS USUARIONOME,
                        QGA.IDCAMPODEMONSTRATIVO
	                FROM QUESTIONARIOGERALAPLICADO QGA
		                INNER JOIN QUESTIONARIOGERAL QG ON QG.IDQUESTIONARIOGERAL = QGA.IDQUESTIONARIOGERAL
                        INNER JOIN USUARIO U ON U.IDUSUARIO = QGA.IDUSUARIOCADASTRO
                       WHERE QGA.IDQUESTIONARIOGERAL = @IDQUESTIONARIOGERAL
                        ";

            if (IDUsuario != null)
                SQL += @"AND QGA.IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO";

            return SQL;
        }

        /// <summary>
        /// Looks up the applied questionnaire linked, through QUESTIONARIOGERALAPLICADOSERVICO, to
        /// the given attendance and questionnaire, where that attendance belongs to the given
        /// partner. It returns the first match or the default. A null IDServico leaves the service
        /// unconstrained.
        /// </summary>
        public async Task<QuestionarioGeralAplicado> VerficaQuestionariosServicoAsync(Int64 IDAtendimento, Int64 IDParceiro, Int64 IDQuestionarioGeral, Int64? IDServico)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = PreparaGetSQLVerficaQuestionariosServico(IDAtendimento, IDParceiro, IDQuestionarioGeral, IDServico);

                return await oSQL.OpenFirstOrDefaultAsync<QuestionarioGeralAplicado>();
            }
        }

        /// <summary>
        /// Synchronous form. Its IDServico is not nullable, so here the service condition is always
        /// added.
        /// </summary>
        public QuestionarioGeralAplicado VerficaQuestionariosServico(Int64 IDAtendimento, Int64 IDParceiro, Int64 IDQuestionarioGeral, Int64 IDServico)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = PreparaGetSQLVerficaQuestionariosServico(IDAtendimento, IDParceiro, IDQuestionarioGeral, IDServico);

                return oSQL.OpenFirstOrDefault<QuestionarioGeralAplicado>();
            }
        }

        /// <summary>
        /// Builds the lookup with the argument values written directly into the text. The service
        /// link table is joined to ATENDIMENTO to check the partner, and WHERE 1 = 1 lets every
        /// condition be written with a leading AND. There is no ORDER BY, so which row the
        /// first-or-default readers return among several is not fixed.
        /// </summary>
        private string PreparaGetSQLVerficaQuestionariosServico(Int64 IDAtendimento, Int64 IDParceiro, Int64 IDQuestionarioGeral, Int64? IDServico)
        {
            string SQL = $@"SELECT QGAS.IDQUESTIONARIOGERALAPLICADOSERVICO, QGA.IDQUESTIONARIOGERAL, QGA.IDQUESTIONARIOGERALAPLICADO, QGA.SITUACAO, QGAS.IDSERVICO, QGA.DATAHORACADASTRO 
                                FROM QUESTIONARIOGERALAPLICADO QGA
                                LEFT JOIN QUESTIONARIOGERALAPLICADOSERVICO QGAS ON QGAS.IDQUESTIONARIOGERALAPLICADO=QGA.IDQUESTIONARIOGERALAPLICADO
                                INNER JOIN ATENDIMENTO A ON QGAS.IDATENDIMENTO=A.IDATENDIMENTO
                                    WHERE 1 = 1
                                        AND QGAS.IDATENDIMENTO = {IDAtendimento}
                                        AND IDQUESTIONARIOGERAL = {IDQuestionarioGeral} 
                                        AND A.IDPARCEIRO = {IDParceiro}";

            if (IDServico != null)
                SQL += $@" AND QGAS.IDSERVICO = {IDServico}";

            return SQL;
        }
        #endregion
    }
}
