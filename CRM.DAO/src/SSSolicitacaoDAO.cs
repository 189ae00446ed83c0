/*
 * Reads service requests (SSSOLICITACAO rows) for lookups, lists and reports, and saves them.
 * Several queries compute a display SITUACAO from the agenda window and from how many of the
 * request's services are in status 3. Each public method opens an ISQLQuery from
 * Util.SQLQueryNewInstance on the DAO's TransactionDB inside a using block, sets the SQL and any
 * named parameters, and maps the rows through Open or OpenFirstOrDefault or their async forms.
 * Sync and async pairs build their SQL in one shared private method, so both run the same query.
 * Branch and business-group filters are read from the shared Contexto.Instance.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SSSolicitacaoDAO : AbstractDAO<SSSolicitacao>
    {

        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO.
        /// </summary>
        public SSSolicitacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public SSSolicitacao Get(Int64 IDSSSolicitacao)
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDSSSolicitacao, oSQL);
                // Uses the same SQL as GetAsync, built by PreparaSQLGet, so both return the same
                // computed SITUACAO.
                return oSQL.OpenFirstOrDefault<SSSolicitacao>();
            }
        }

        public async Task<SSSolicitacao> GetAsync(Int64 IDSSSolicitacao)
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDSSSolicitacao, oSQL);
                // The await sits inside the using block, so the query is disposed only after the
                // read has finished.
                return await oSQL.OpenFirstOrDefaultAsync<SSSolicitacao>();
            }
        }

        /// <summary>
        /// Builds the single-request query with the computed SITUACAO and binds its id. The caller
        /// owns and disposes oSQL.
        /// </summary>
        private void PreparaSQLGet(Int64 IDSSSolicitacao, ISQLQuery oSQL)
        {

            // Drops the stored SITUACAO from the generated column list because the SELECT adds its
            // own computed SITUACAO column. If the generated text does not contain exactly this
            // string, including the trailing comma, nothing is removed.
            string status = GetStringPersistableAttributes("S").Replace("S.SITUACAO AS SITUACAO,", "");

            // TS joins all of this request's services and TSF only those in status 3. The CASE is
            // checked in order: 2 when the distinct counts match and the agenda end has passed; 3
            // when now lies inside the agenda window and the stored status is not 2, 5 or 7; 6
            // when the end has passed with the same status exclusion; otherwise the stored value.
            // Example: 4 services with 3 of them in status 3, an end that has passed and stored
            // status 1 gives 6. With no agenda row, every comparison is null and the stored value
            // is kept.
            oSQL.SQL = $@"WITH TOTALSERVICO AS (
                                SELECT 
                                    SE.IDSSSOLICITACAO,
                                    SE.IDSSSERVICO, 
                                    SE.SITUACAO  
                                FROM SSSERVICO SE
                                WHERE SE.IDSSSOLICITACAO = @IDSSSOLICITACAO)
                            
                            SELECT DISTINCT {status},
                                S.IDPRODUTOMAQUINA AS IDMAQUINA,
                                A.DATAHORAINICIO AS AGENDADATAHORAINICIO,
                                A.DATAHORAFIM AS AGENDADATAHORAFIM,
                                (CASE 
				  				WHEN COUNT(DISTINCT TS.IDSSSERVICO) = COUNT(DISTINCT TSF.IDSSSERVICO) AND A.DATAHORAFIM < CURRENT_TIMESTAMP THEN 2
	                            WHEN A.DATAHORAINICIO < CURRENT_TIMESTAMP AND A.DATAHORAFIM > CURRENT_TIMESTAMP AND S.SITUACAO NOT IN (2,5,7) THEN 3
	                            WHEN A.DATAHORAFIM < CURRENT_TIMESTAMP AND S.SITUACAO NOT IN (2,5,7) THEN 6
	                                ELSE S.SITUACAO END) AS SITUACAO
                                FROM SSSOLICITACAO S
                                LEFT JOIN AGENDA A ON A.IDSSSOLICITACAO = S.IDSSSOLICITACAO
                                LEFT JOIN TOTALSERVICO TS ON TS.IDSSSOLICITACAO = S.IDSSSOLICITACAO
							    LEFT JOIN TOTALSERVICO TSF ON TSF.IDSSSOLICITACAO = S.IDSSSOLICITACAO AND TSF.SITUACAO = 3
                                WHERE S.IDSSSOLICITACAO = @IDSSSOLICITACAO
								GROUP BY S.IDSSSOLICITACAO, A.DATAHORAINICIO, A.DATAHORAFIM";
            // The parameter appears both in the CTE and in the outer WHERE, and binding it once by
            // name fills both places.
            oSQL.ParamByName["IDSSSOLICITACAO"] = IDSSSolicitacao;
        }

        /// <summary>
        /// Lists requests of the current branch and business group with the same computed SITUACAO
        /// as Get. A null ListUsuario adds no user filter.
        /// </summary>
        public List<SSSolicitacao> GetByList(long[] ListUsuario = null)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                string addSQLUsuario = "";

                if (ListUsuario != null)
                {
                    // Keeps requests created by one of the users, or whose responsible work post
                    // has one of them. The ids are joined as text, so {4, 9} becomes "IN (4, 9)".
                    addSQLUsuario = " AND (SS.IDUSUARIOINCLUSAO IN (" + String.Join(", ", ListUsuario) + ") OR USUARIO.IDUSUARIO IN (" + String.Join(", ", ListUsuario) + "))";
                }

                // This CTE covers the services of every request. The USUARIO join can repeat a
                // request once per user, but COUNT(DISTINCT ...) counts each service only once.
                // GROUP BY leaves one row per request and agenda window.
                oSQL.SQL = $@"
                            WITH TOTALSERVICO AS (
                                    SELECT 
                                        SE.IDSSSOLICITACAO, 
                                        SE.IDSSSERVICO, 
                                        SE.SITUACAO  
                                    FROM SSSERVICO SE
					                INNER JOIN SSSOLICITACAO SO ON SO.IDSSSOLICITACAO = SE.IDSSSOLICITACAO)
                            
                            SELECT DISTINCT 
                                SS.IDSSSOLICITACAO,
                                SS.CODIGO,
                                SS.DOCUMENTODEORIGEM,
                                SS.IDPARCEIRO,
                                SS.IDTIPOSDESOLICITACAODESERVICO,
                                SS.IDPRODUTOMAQUINA AS IDMAQUINA,
                                SS.MAQUINAPARADA,
                                SS.IDCONTATO,
                                SS.IDLOCAL,
                                SS.IDTIPODEATENDIMENTO,
                                SS.IDPOSTODETRABALHORESPONSAVEL,
                                 (CASE 
				  				    WHEN COUNT(DISTINCT TS.IDSSSERVICO) = COUNT(DISTINCT TSF.IDSSSERVICO) AND A.DATAHORAFIM < CURRENT_TIMESTAMP THEN 2
	                                WHEN A.DATAHORAINICIO < CURRENT_TIMESTAMP AND A.DATAHORAFIM > CURRENT_TIMESTAMP AND SS.SITUACAO NOT IN (2,5,7) THEN 3
	                                WHEN A.DATAHORAFIM < CURRENT_TIMESTAMP AND SS.SITUACAO NOT IN (2,5,7) THEN 6 
	                                    ELSE SS.SITUACAO END) AS SITUACAO 
                            FROM SSSOLICITACAO SS
							LEFT JOIN TOTALSERVICO TS ON TS.IDSSSOLICITACAO = SS.IDSSSOLICITACAO
							LEFT JOIN TOTALSERVICO TSF ON TSF.IDSSSOLICITACAO = SS.IDSSSOLICITACAO AND TSF.SITUACAO = 3
                            LEFT JOIN POSTODETRABALHO ON SS.IDPOSTODETRABALHORESPONSAVEL = POSTODETRABALHO.IDPOSTODETRABALHO
                            LEFT JOIN USUARIO ON USUARIO.IDPOSTODETRABALHO = POSTODETRABALHO.IDPOSTODETRABALHO
                            LEFT JOIN AGENDA A ON A.IDSSSOLICITACAO = SS.IDSSSOLICITACAO
                            WHERE SS.IDFILIAL = {Contexto.Instance.IDFilial}
                            AND SS.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                            {addSQLUsuario}
                            GROUP BY SS.IDSSSOLICITACAO, A.DATAHORAINICIO, A.DATAHORAFIM";

                return oSQL.Open<SSSolicitacao>();
            }
        }

        /// <summary>
        /// When IsEmpty reports the array as empty, an empty list is returned without querying.
        /// </summary>
        public async Task<List<SSSolicitacao>> GetByListIDSSServicoAsync(long[] ListIDSSServico)
        {

            if (ListIDSSServico.IsEmpty())
            {
                return new List<SSSolicitacao>();
            }

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                // DISTINCT collapses a request that owns several of the listed services into one
                // row. The machine column is aliased IDMAQUINA, as in the other queries.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("S")}, IDPRODUTOMAQUINA AS IDMAQUINA
                            FROM SSSOLICITACAO S
                            INNER JOIN SSSERVICO SE ON S.IDSSSOLICITACAO = SE.IDSSSOLICITACAO
                            WHERE SE.IDSSSERVICO IN ({String.Join(",", ListIDSSServico)})";

                return await oSQL.OpenAsync<SSSolicitacao>();
            }
        }

        /// <summary>
        /// Returns distinct machine id and product description pairs for machines named by a
        /// request. The inner join to SSSERVICO keeps only requests that have at least one service.
        /// No branch filter is applied.
        /// </summary>
        public async Task<List<ContainerSSMaquina>> GetByListMaquinarioAsync()
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"SELECT DISTINCT M.IDMAQUINA AS IDMAQUINA, P.DESCRICAO AS DESCRICAO 
		                        FROM SSSOLICITACAO S
		                        INNER JOIN MAQUINA M ON S.IDPRODUTOMAQUINA = M.IDMAQUINA 
		                        INNER JOIN PRODUTO P ON M.IDPRODUTO = P.IDPRODUTO
		                        INNER JOIN SSSERVICO SSS ON SSS.IDSSSOLICITACAO = S.IDSSSOLICITACAO";

                return await oSQL.OpenAsync<ContainerSSMaquina>();
            }
        }

        /// <summary>
        /// Lists requests of a work post that have no agenda row yet: the LEFT JOIN with IDAGENDA
        /// IS NULL keeps only unscheduled requests.
        /// </summary>
        public List<SSSolicitacao> GetListByIDPostoDeTrabalho(Int64 IDPostoDeTrabalho, string ilike)
        {

            string addWhere = string.Empty;

            if (!string.IsNullOrEmpty(ilike))
            {
                // Matches case-insensitively against the same "CODIGO - description" text that is
                // returned as CODIGOTIPOSOLICITACAO.
                addWhere = $" AND (S.CODIGO || ' - ' || TSS.DESCRICAO) ILIKE @ILIKE";
            }

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("S")},
                                S.CODIGO || ' - ' || TSS.DESCRICAO AS CODIGOTIPOSOLICITACAO
		                        FROM SSSOLICITACAO S
                                INNER JOIN TIPOSDESOLICITACAODESERVICO TSS ON TSS.IDTIPOSDESOLICITACAODESERVICO = S.IDTIPOSDESOLICITACAODESERVICO
                                LEFT JOIN AGENDA A ON A.IDSSSOLICITACAO = S.IDSSSOLICITACAO
                                WHERE S.IDPOSTODETRABALHORESPONSAVEL = @IDPOSTODETRABALHORESPONSAVEL
                                AND A.IDAGENDA IS NULL
                                {addWhere}";

                oSQL.ParamByName["IDPOSTODETRABALHORESPONSAVEL"] = IDPostoDeTrabalho;
                // The same IsNullOrEmpty test that added the condition decides this, so the
                // parameter is bound only when the SQL uses it. The % wrapping matches anywhere,
                // so "bomba" matches "SS12 - Troca de bomba".
                if (!string.IsNullOrEmpty(ilike))
                    oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";

                return oSQL.Open<SSSolicitacao>();
            }
        }

        /// <summary>
        /// Returns one row per agenda entry starting on the given day for the work post, so a
        /// request booked twice that day appears twice. It filters on the stored SITUACAO, not the
        /// computed one.
        /// </summary>
        public List<SSSolicitacao> GetSolicitaçõesServicoAgenda(DateTime data, Int64 IDPostoTrabalho)
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {

                // The day's bounds are built as text from 00:00:00 to 23:59:00 inclusive, so a
                // start after 23:59:00 falls outside the range.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("S")}, A.DATAHORAINICIO AS AGENDADATAHORAINICIO, A.DATAHORAFIM AS AGENDADATAHORAFIM, A.IDAGENDA
                                FROM SSSOLICITACAO S
                                    INNER JOIN AGENDA A ON A.IDSSSOLICITACAO = S.IDSSSOLICITACAO
                                    WHERE A.DATAHORAINICIO BETWEEN '{data.ToString("yyyy-MM-dd")} 00:00:00' 
                                        AND '{data.ToString("yyyy-MM-dd")} 23:59:00' 
                                        AND S.IDPOSTODETRABALHORESPONSAVEL = {IDPostoTrabalho}
                                        AND S.SITUACAO = {(int)SSSolicitacao_Situacao.Aguardando_Execucao}";

                return oSQL.Open<SSSolicitacao>();
            }
        }

        /// <summary>
        /// -1 is the default and means no work-post filter. Any other value, including 0, adds the
        /// condition.
        /// </summary>
        public List<SSSolicitacao> GetListSSSolicitacaosPorSituacao(SSSolicitacao_Situacao _Situacao, Int64 IDPostoTrabalho = -1)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                string addWhere = "";

                if (IDPostoTrabalho != -1)
                {
                    addWhere += $" AND S.IDPOSTODETRABALHORESPONSAVEL = {IDPostoTrabalho}";
                }

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("S")} FROM SSSOLICITACAO S
                                WHERE S.SITUACAO = {(int)_Situacao} {addWhere}";

                return oSQL.Open<SSSolicitacao>();
            }
        }

        public void AtualizaSituacaoSolicitacao(SSSolicitacao SSSolicitacao)
        {
            // Hands the whole entity to the base SaveChanges.
            SaveChanges(SSSolicitacao);
        }

        /// <summary>
        /// Returns the request linked to the given agenda entry, found through
        /// AGENDA.IDSSSOLICITACAO.
        /// </summary>
        public SSSolicitacao GetByIDAgenda(Int64 IDAgenda)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("s")} FROM SSSOLICITACAO S
                                INNER JOIN AGENDA A ON A.IDSSSOLICITACAO = S.IDSSSOLICITACAO
                                WHERE A.IDAGENDA = @IDAGENDA";
                oSQL.ParamByName["IDAGENDA"] = IDAgenda;

                return oSQL.OpenFirstOrDefault<SSSolicitacao>();
            }
        }

        /// <summary>
        /// Report query. Each argument left null drops its condition. The SQL is built by
        /// SQLSSSolicitacaosByFiltroRelatorio, which the async variant shares.
        /// </summary>
        public List<SSSolicitacao> GetSSSolicitacaosByFiltroRelatorio(
            DateTime? PeriodoInicial,
            DateTime? PeriodoFinal,
            Int64? IDFilial,
            Int64? IDParceiro,
            Int64? IDPostoDeTrabalho)
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLSSSolicitacaosByFiltroRelatorio(oSQL, PeriodoInicial, PeriodoFinal, IDFilial, IDParceiro, IDPostoDeTrabalho);
                return oSQL.Open<SSSolicitacao>();
            }
        }

        public async Task<List<SSSolicitacao>> GetSSSolicitacaosByFiltroRelatorioAsync(
            DateTime? PeriodoInicial,
            DateTime? PeriodoFinal,
            Int64? IDFilial,
            Int64? IDParceiro,
            Int64? IDPostoDeTrabalho)
        {

            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                SQLSSSolicitacaosByFiltroRelatorio(oSQL, PeriodoInicial, PeriodoFinal, IDFilial, IDParceiro, IDPostoDeTrabalho);
                return await oSQL.OpenAsync<SSSolicitacao>();
            }
        }

        /// <summary>
        /// Appends one " AND ..." clause for each argument that has a value. Only the
        /// business-group filter is always applied.
        /// </summary>
        private void SQLSSSolicitacaosByFiltroRelatorio(
            ISQLQuery oSQL,
            DateTime? PeriodoInicial,
            DateTime? PeriodoFinal,
            Int64? IDFilial,
            Int64? IDParceiro,
            Int64? IDPostoDeTrabalho)
        {

            var addSQLFiltros = string.Empty;

            if (PeriodoInicial.HasValue)
            {
                // Only the date part of each bound is sent as text. Any time in the DateTime
                // values is dropped.
                addSQLFiltros += " AND SS.DATAHORAINCLUSAO >= '" + PeriodoInicial.Value.ToString("yyyy-MM-dd") + "'";
            }

            if (PeriodoFinal.HasValue)
            {
                addSQLFiltros += " AND SS.DATAHORAINCLUSAO <= '" + PeriodoFinal.Value.ToString("yyyy-MM-dd") + "'";
            }

            if (IDFilial.HasValue)
            {
                // This filters on the branch that created the request (IDFILIALINCLUSAO), not on
                // IDFILIAL as GetByList does.
                addSQLFiltros += $" AND SS.IDFILIALINCLUSAO = {IDFilial.Value}";
            }

            if (IDParceiro.HasValue)
            {
                addSQLFiltros += $" AND SS.IDPARCEIRO = {IDParceiro.Value}";
            }

            if (IDPostoDeTrabalho.HasValue)
            {
                addSQLFiltros += $" AND SS.IDPOSTODETRABALHORESPONSAVEL = {IDPostoDeTrabalho.Value}";
            }

            // DISTINCT with ORDER BY CODIGO yields each request once, sorted by its code.
            oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("SS")} FROM SSSOLICITACAO SS
                                    WHERE SS.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                    {addSQLFiltros}
                                    ORDER BY SS.CODIGO";
        }
    }
}
