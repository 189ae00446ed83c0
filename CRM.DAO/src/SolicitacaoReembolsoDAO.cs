/*
 * Reads and writes SolicitacaoReembolso rows and builds two listing views of them. The first is a
 * filtered list of reimbursable atendimento services, shown whether or not a reembolso exists yet.
 * The second is an approval queue limited to requests the current user can act on. Both listings
 * take the filial and user from the shared static Contexto.Instance, so they depend on that
 * context being set before the call. Simple lookups either build their own SELECT or go through
 * PreparaSQLGet. Saving and removal are delegated to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container.AprovacaoReembolsoDespesas;
using CRM.Entidades.container.SolicitacaoReembolsoDespesa;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso a dados da entidade SolicitacaoReembolso.
    /// </summary>
    public class SolicitacaoReembolsoDAO : AbstractDAO<SolicitacaoReembolso>
    {


        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public SolicitacaoReembolsoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Fetches one request by key. GetStringPersistableAttributes is given the alias F so the
        /// column list matches the FROM clause.
        /// </summary>
        public SolicitacaoReembolso Get(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}
                                FROM SolicitacaoReembolso F
                                WHERE F.IDSolicitacaoReembolso = @IDSolicitacaoReembolso";

                SQL.ParamByName["IDSolicitacaoReembolso"] = IDSolicitacaoReembolso;
                // Gives back a single entity instead of a list; the key is expected to identify at
                // most one row.
                return SQL.OpenFirstOrDefault<SolicitacaoReembolso>();
            }
        }

        /// <summary>
        /// Async twin of Get, with the same SQL text and parameter.
        /// </summary>
        public async Task<SolicitacaoReembolso> GetAsync(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}
                                FROM SolicitacaoReembolso F
                                WHERE F.IDSolicitacaoReembolso = @IDSolicitacaoReembolso";

                oSQL.ParamByName["IDSolicitacaoReembolso"] = IDSolicitacaoReembolso;
                // Awaiting inside the using keeps the ISQLQuery alive until OpenAsync completes.
                // Returning the task without awaiting would let the block dispose the query first.
                return await oSQL.OpenFirstOrDefaultAsync<SolicitacaoReembolso>();
            }
        }

        /// <summary>
        /// Busca lista de todas as SolicitacaoReembolso ativo e não ativo.
        /// </summary>
        /// <returns></returns>
        public List<SolicitacaoReembolso> GetListSolicitacaoReembolso()
        {
            // Uses PreparaSQLGet with no key, so the query is SELECT * over the whole table.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<SolicitacaoReembolso>();
            }
        }

        /// <summary>
        /// Busca lista de todas as SolicitacaoReembolso - Async.
        /// </summary>
        /// <returns></returns>
        public async Task<List<SolicitacaoReembolso>> GetListSolicitacaoReembolsoAsync(bool apenasAtivos = false)
        {
            // Awaiting inside the using keeps the query open until all rows are read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);
                return await oSQL.OpenAsync<SolicitacaoReembolso>();
            }
        }

        /// <summary>
        /// Busca a SolicitacaoReembolso por ID.
        /// </summary>
        /// <returns>SolicitacaoReembolso</returns>
        public SolicitacaoReembolso GetSolicitacaoReembolsoPorId(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike GetSolicitacaoReembolsoPorIdAsync, this builds its own column list
                // instead of the SELECT * from PreparaSQLGet.
                oSQL.SQL = $"SELECT {GetStringPersistableAttributes("M")} FROM SolicitacaoReembolso M WHERE IDSolicitacaoReembolso = @IDSolicitacaoReembolso";
                oSQL.ParamByName["IDSolicitacaoReembolso"] = IDSolicitacaoReembolso;
                // Open returns a list, so FirstOrDefault picks the first row or null when the key
                // does not exist.
                return oSQL.Open<SolicitacaoReembolso>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Busca SolicitacaoReembolso por ID - Async.
        /// </summary>
        /// <returns>SolicitacaoReembolso</returns>
        public async Task<SolicitacaoReembolso> GetSolicitacaoReembolsoPorIdAsync(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The key is passed to PreparaSQLGet, which appends the key condition and binds
                // its parameter.
                PreparaSQLGet(oSQL, IDSolicitacaoReembolso);
                // Yields null when no row matches.
                return (await oSQL.OpenAsync<SolicitacaoReembolso>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Verifica se existe SolicitacaoReembolso com o ID informado.
        /// </summary>
        /// <returns>True/false</returns>
        public bool PossuiSolicitacaoReembolsoDescricao(long IDSolicitacaoReembolso, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The row set is whatever PreparaSQLGet builds from these arguments.
                PreparaSQLGet(oSQL, IDSolicitacaoReembolso, Descricao);
                // Returns true when that query yields at least one row.
                return oSQL.Open<SolicitacaoReembolso>().Count() > 0;
            }
        }

        /// <summary>
        /// Returns the filtered listing synchronously. All SQL text and parameters come from
        /// PreparaSqlBusca, and null filters are simply left out.
        /// </summary>
        public List<ContainerListagemSolicitacaoReembolso> GetContainerListagemComFiltros(DateTime? dataInicio, DateTime? dataFim, long? IDUsuarioSolicitante, long? IDParceiro, long? IDCultura, long? IDAtividade, SolicitacaoReembolsoSituacao? Situacao, long[] IdsUsuarioAndroid = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSqlBusca(dataInicio, dataFim, IDUsuarioSolicitante, IDParceiro, IDCultura, IDAtividade, Situacao, IdsUsuarioAndroid, oSQL);

                return oSQL.Open<ContainerListagemSolicitacaoReembolso>().ToList();
            }
        }

        /// <summary>
        /// Async version of GetContainerListagemComFiltros. It builds the same query through
        /// PreparaSqlBusca and awaits inside the using block so the query stays open while rows are
        /// read.
        /// </summary>
        public async Task<List<ContainerListagemSolicitacaoReembolso>> GetContainerListagemComFiltrosAsync(DateTime? dataInicio, DateTime? dataFim, long? IDUsuarioSolicitante, long? IDParceiro, long? IDCultura, long? IDAtividade, SolicitacaoReembolsoSituacao? Situacao, long[] IdsUsuarioAndroid = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSqlBusca(dataInicio, dataFim, IDUsuarioSolicitante, IDParceiro, IDCultura, IDAtividade, Situacao, IdsUsuarioAndroid, oSQL);

                return await oSQL.OpenAsync<ContainerListagemSolicitacaoReembolso>();
            }
        }

        /// <summary>
        /// Builds the listing query on the given ISQLQuery. Each filter that has a value adds an
        /// AND clause to strFiltros and an entry to parametros. The base WHERE restricts rows to
        /// the context filial and to the users allowed for the context user. The filter values are
        /// bound only after SQL.SQL has been assigned, and ORDER BY is appended last.
        /// </summary>
        private static void PreparaSqlBusca(DateTime? dataInicio, DateTime? dataFim, long? IDUsuarioSolicitante, long? IDParceiro, long? IDCultura, long? IDAtividade, SolicitacaoReembolsoSituacao? Situacao, long[] IdsUsuarioAndroid, ISQLQuery SQL)
        {
            #region Filtros

            var strFiltros = "";
            var parametros = new Dictionary<string, object>();

            if (dataInicio.HasValue)
            {
                strFiltros += " AND A.DATAINICIO >= @DATAINICIO";
                // The start date is cut to midnight, so activities at any time on the start day
                // match.
                parametros["DATAINICIO"] = dataInicio.Value.Date;
            }

            if (dataFim.HasValue)
            {
                // Both bounds test A.DATAINICIO. The end value is moved to 00:00 of the next day,
                // so every activity during the end day matches.
                strFiltros += " AND A.DATAINICIO < @DATAFIM";
                parametros["DATAFIM"] = dataFim.Value.Date.AddDays(1);
            }

            if (IDUsuarioSolicitante.HasValue)
            {
                // Filters on the atendimento's user, which the SELECT exposes as the requester.
                strFiltros += " AND U.IDUSUARIO = @IDUSUARIOSOLICITANTE";
                parametros["IDUSUARIOSOLICITANTE"] = IDUsuarioSolicitante.Value;
            }

            if (IDParceiro.HasValue)
            {
                strFiltros += " AND A.IDPARCEIRO = @IDPARCEIRO";
                parametros["IDPARCEIRO"] = IDParceiro.Value;
            }

            if (IDCultura.HasValue)
            {
                strFiltros += " AND C.IDCULTURA = @IDCULTURA";
                parametros["IDCULTURA"] = IDCultura.Value;
            }

            if (IDAtividade.HasValue)
            {
                strFiltros += " AND S.IDSERVICO = @IDATIVIDADE";
                parametros["IDATIVIDADE"] = IDAtividade.Value;
            }

            if (Situacao.HasValue)
            {
                // Atendimentos with no matching SOLICITACAOREEMBOLSO row compare as 0 here.
                strFiltros += " AND COALESCE(SR.SITUACAO,0) = @SITUACAO";
                // The enum is bound as its integer value, matching the numeric SITUACAO column.
                parametros["SITUACAO"] = Convert.ToInt32(Situacao.Value);
            }
            #endregion Filtros

            // By default, the users allowed are those returned by SP_USUARIOHIERARQUIA for
            // @IDUSUARIO.
            var sqlusuario = "SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIA(@IDUSUARIO)";

            // Only a Smart context with a non-null IdsUsuarioAndroid replaces the hierarchy
            // subquery. Every other case keeps it.
            if (Contexto.Instance.Tipo == contexto.TipoContexto.Smart)
            {
                if (IdsUsuarioAndroid != null)
                {
                    // Builds one placeholder per id. For example, ids [7, 9] give
                    // "@IDUSUARIOANDROID0,@IDUSUARIOANDROID1", and the loop below binds 7 and 9 to
                    // those names.
                    sqlusuario = string.Join(",", IdsUsuarioAndroid.Select((id, indice) => $"@IDUSUARIOANDROID{indice}"));
                    for (int indice = 0; indice < IdsUsuarioAndroid.Length; indice++)
                    {
                        parametros[$"IDUSUARIOANDROID{indice}"] = IdsUsuarioAndroid[indice];
                    }
                }
            }

            // Produces one row per atendimento and service pair, counting only services that are
            // reimbursable and active. The LEFT JOIN to SOLICITACAOREEMBOLSO keeps services with
            // no request yet; those show IDSOLICITACAOREEMBOLSO -1 and the NaoSolicitado
            // situation. A culture is found only through a safra whose DATAFIM is today or later,
            // or null; otherwise it shows as 'N/D'. DISTINCT removes rows repeated by the joins.
            SQL.SQL = $@"SELECT DISTINCT 
			                                COALESCE(SR.IDSOLICITACAOREEMBOLSO,-1) AS IDSOLICITACAOREEMBOLSO,
			                                A.IDATENDIMENTO,
			                                A.DATAINICIO as DATAATIVIDADE,
			                                S.IDSERVICO as IDATIVIDADE,
			                                C.IDCULTURA,
			                                A.IDPARCEIRO,
			                                U.IDUSUARIO AS IDUSUARIOSOLICITANTE,
                                            U.NOME AS USUARIOSOLICITACAONOME,
			                                P.NOME AS PARCEIRONOME,
			                                S.DESCRICAO AS ATIVIDADEDESCRICAO,
			                                COALESCE(C.DESCRICAO,'N/D') AS CULTURADESCRICAO,
                                            SR.DATAHORACADASTRO,
			                                COALESCE(SR.SITUACAO,{((int)SolicitacaoReembolsoSituacao.NaoSolicitado)}) AS SITUACAO
			                                FROM ATENDIMENTO  A
			                                 INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = A.IDATENDIMENTO
			                                 INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO AND S.MARKETINGREEMBOLSAVEL = 1 AND S.ATIVO = 1
                                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
			                                  INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
			                                 LEFT JOIN SAFRA SF ON SF.IDSAFRA = SA.IDSAFRA AND (SF.DATAFIM >= CURRENT_DATE OR SF.DATAFIM IS NULL)
			                                 LEFT JOIN CULTURA C ON C.IDCULTURA = SF.IDCULTURA
			                                 LEFT JOIN SOLICITACAOREEMBOLSO SR ON SR.IDATENDIMENTO = A.IDATENDIMENTO AND SR.IDSERVICO = S.IDSERVICO 
			 						WHERE A.IDFILIAL = @IDFILIAL AND A.IDUSUARIO IN ({sqlusuario})
			                                {strFiltros}";


            // IDFILIAL and IDUSUARIO come from the shared Contexto.Instance, not from the caller.
            // IDUSUARIO is bound even when the Android id list has replaced the hierarchy
            // subquery.
            SQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
            SQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

            // Binds every optional filter and Android id collected above under the names used in
            // the SQL text.
            foreach (var parametro in parametros)
            {
                SQL.ParamByName[parametro.Key] = parametro.Value;
            }

            // Appended after strFiltros because the filters end the WHERE clause. Rows are ordered
            // newest activity first, then by partner name.
            SQL.SQL += " ORDER BY  A.DATAINICIO DESC, P.NOME ASC";
        }

        /// <summary>
        /// Salvar SolicitacaoReembolso.
        /// </summary>
        public void Salvar(SolicitacaoReembolso SolicitacaoReembolso)
        {
            // Persistence is done entirely by the inherited SaveChanges; this method adds no
            // checks.
            SaveChanges(SolicitacaoReembolso);
        }

        /// <summary>
        /// Salvar SolicitacaoReembolso - ASYNC
        /// </summary>
        public async Task SalvarAsync(SolicitacaoReembolso SolicitacaoReembolso)
        {
            // Awaits the inherited SaveChangesAsync, so callers see any failure when they await
            // SalvarAsync.
            await SaveChangesAsync(SolicitacaoReembolso);
        }

        /// <summary>
        /// Remover
        /// </summary>
        public void Excluir(long IDSolicitacaoReembolso)
        {
            // Deletion by key is done by the inherited Remove.
            Remove(IDSolicitacaoReembolso);
        }

        /// <summary>
        /// Starts with "WHERE 1 = 1" so each optional condition can be appended with a leading AND.
        /// With a null key, the query returns every row of the table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDSolicitacaoReembolso = null, string Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = @"SELECT * FROM SolicitacaoReembolso
                           WHERE 1 = 1 ";

            if (IDSolicitacaoReembolso != null)
            {
                oSQL.SQL += " AND IDSolicitacaoReembolso = @IDSolicitacaoReembolso ";
                // The nullable key is bound as the parameter value only when it is non-null.
                oSQL.ParamByName["IDSolicitacaoReembolso"] = IDSolicitacaoReembolso;
            }


        }

        /// <summary>
        /// Busca a lista de todas as solocitações de despesas
        /// </summary>
        /// <returns>Container</returns>
        public List<ContainerAprovacaoReembolsoDespesasListagem> GetListagemSolicitacaoReembolsoAprovacao(int numeroversao = 1)
        {
            // Builds the approval queue for the context user. Only requests whose grupo
            // empresarial has an active REEMBOLSO approval rule, with a step assigned to a papel
            // the user actively holds in the atendimento's filial, are listed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                
                // Only requests whose SITUACAO is one of these seven values appear. They are
                // written into the SQL as an IN list of integers.
                List<int> listaSituacao = new List<int>
                {
                    (int)SolicitacaoReembolsoSituacao.EmAnalise,
                    (int)SolicitacaoReembolsoSituacao.Reprovado,
                    (int)SolicitacaoReembolsoSituacao.Aprovado,
                    (int)SolicitacaoReembolsoSituacao.Bloqueado,
                    (int)SolicitacaoReembolsoSituacao.Aguardandocriterioreembolso,
                    (int)SolicitacaoReembolsoSituacao.Aguardandocriteriopagamento,
                    (int)SolicitacaoReembolsoSituacao.Aguardandoconsolidacao
                };

                // INVESTIMENTOTOTAL is the sum of VALORUNITARIO times QUANTIDADE over every
                // despesa of every geral of the request. For example, despesas 10×3 and 5×2 give
                // 40. DISTINCT collapses duplicates that arise when several steps or papéis match
                // the same user. The INNER JOIN on PPU.IDFILIAL = A.IDFILIAL drops requests with
                // no matching atendimento.
                oSQL.SQL = $@" SELECT DISTINCT SR.IDSOLICITACAOREEMBOLSO AS IDSOLICITACAOREEMBOLSO,
                                                    A.DATAINICIO AS DATAATIVIDADE,
                                                    U.IDUSUARIO AS IDSOLICITANTE,
                                                    U.NOME AS SOLICITANTENOME,
                                                    P.IDPARCEIRO AS IDPARCEIRO,
                                                    P.NOME AS PARCEIRONOME,
                                                    S.IDSERVICO AS IDATIVIDADE,
                                                    S.DESCRICAO AS ATIVIDADEDESCRICAO,
                                                    SR.SITUACAO AS SITUACAO,
                                                    SRD.INVESTIMENTOTOTAL,
                                                    SR.ERROINTEGRACAO
                                                    FROM SOLICITACAOREEMBOLSO SR
                                                        LEFT JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SR.IDATENDIMENTO
                                                        LEFT JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = A.IDATENDIMENTO
                                                        LEFT JOIN SERVICO S ON S.IDSERVICO = SR.IDSERVICO 
                                                        LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                                                        LEFT JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                                                        LEFT JOIN (SELECT 
                                                                        SRG.IDSOLICITACAOREEMBOLSO,
                                                                        SUM(SRD.VALORUNITARIO*SRD.QUANTIDADE) AS INVESTIMENTOTOTAL
                                                                    FROM SOLICITACAOREEMBOLSOGERAL SRG 
                                                                        LEFT JOIN SOLICITACAOREEMBOLSODESPESAS SRD ON SRD.IDSOLICITACAOREEMBOLSOGERAL = SRG.IDSOLICITACAOREEMBOLSOGERAL 
                                                                    WHERE SRG.IDSOLICITACAOREEMBOLSO = SRG.IDSOLICITACAOREEMBOLSO GROUP BY 1) AS  SRD ON SRD.IDSOLICITACAOREEMBOLSO = SR.IDSOLICITACAOREEMBOLSO
                                                        INNER JOIN REGRAAPROVACAOMARKETING RAM ON RAM.IDGRUPOEMPRESARIAL = SR.IDGRUPOEMPRESARIAL AND 
						                                                                                RAM.TIPOAPROVACAO = {(int)EnumTipoAprovacaoMarketing.REEMBOLSO} AND 
						                                                                                RAM.ATIVO = {(int)RegistroAtivo.Ativo}
                                                        INNER JOIN REGRAAPROVACAOMARKETINGETAPA RAME ON RAME.IDREGRAAPROVACAOMARKETING = RAM.IDREGRAAPROVACAOMARKETING
                                                        INNER JOIN REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO RAMEPP ON RAMEPP.IDREGRAAPROVACAOMARKETINGETAPA = RAME.IDREGRAAPROVACAOMARKETINGETAPA
                                                        INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.ATIVO = {(int)RegistroAtivo.Ativo} AND 
                                                                                               PPU.IDPAPELPROCESSO = RAMEPP.IDPAPELPROCESSO AND 
                                                                                               PPU.IDFILIAL = A.IDFILIAL AND 
                                                                                               PPU.IDUSUARIO = @IDUSUARIO
                                                    WHERE SR.SITUACAO IN ({string.Join(",", listaSituacao)}) 
                                                    ORDER BY  A.DATAINICIO DESC, P.NOME ASC;";
                // The queue is always for the user in the shared context; callers cannot pass
                // another user.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<ContainerAprovacaoReembolsoDespesasListagem>().ToList();
            }
        }
    }
}
