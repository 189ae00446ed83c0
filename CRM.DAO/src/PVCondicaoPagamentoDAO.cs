/*
 * Reads and saves payment conditions (rows of PVCONDICAOPAGAMENTO) through ISQLQuery objects from
 * Contexto.Util: each method builds SQL text, binds named parameters and maps the rows to entities
 * with Open or OpenAsync. Most queries keep only rows that are in force, meaning the current time
 * lies between the start and end timestamps, with a null end made open-ended by COALESCE. The
 * business group, user, branch, current time and the web flag come from Contexto.Instance rather
 * than from arguments, and the web flag chooses between ILIKE and UPPER/LIKE matching. Sync and
 * async pairs share private Prepara* helpers that fill the same query object. The largest search
 * first runs two queries on price tables and uses their results to shape the final condition
 * query.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using CRM.DAO.log;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Define as operações de acesso a dados do lado do
    /// servidor na classe PVCondicaoPagamento. Essas duas
    /// classes são usadas juntas, de forma que as classes
    /// que extende de AbstractBusiness usam a classe PVCondicaoPagamentoDAO
    /// para lidar com a persistência da classe PVCondicaoPagamento
    /// </summary>
    public class PVCondicaoPagamentoDAO : AbstractDAO<PVCondicaoPagamento>
    {
        /// <summary>
        /// Row cap for searches. When greater than 0,
        /// PreparaSQLGetListVigentesDoGrupoEmpresarialContexto appends it as LIMIT.
        /// BuscaCondicaoPagamentoVigenteNaTaPVTabelaPrecoAsync always places it in its LIMIT
        /// clause.
        /// </summary>
        public int LimitResultados  { get; }

        /// <summary>
        /// Construtor de PVCondicaoPagamentoDAO.
        /// </summary>
        public PVCondicaoPagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            // Set only here, since the property has no setter. The default of 0 adds no LIMIT to
            // the business-group list query.
            this.LimitResultados = LimitResultados;
        }

        /// <summary>
        /// Retorna uma lista de acordo com o parametro informado.
        /// </summary>
        /// <param name="q"> Valor passado como refencia para busca</param>
        public List<PVCondicaoPagamento> GetPVCondicoesPagamentoPorDescricao(string q, long[] listaJaInseridos = null)
        {
            // An empty or missing list becomes a one-element array holding 0, so the NOT IN clause
            // below always has at least one value. For example, null gives "NOT IN(0)" and {5, 9}
            // gives "NOT IN(5,9)". An empty "NOT IN()" would not be valid SQL.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[1];
            }
            // The pattern stays null when q is null or empty. In that case no DESCRICAO parameter
            // is bound and no description filter is added.
            string descricao = null;
            if (q != null && q != "")
            {
                // From here on, q is reused to hold the SQL filter fragment instead of the search
                // text. In the web context the text keeps its case and ILIKE matches it without
                // regard to case. For example, q = "vista" gives the pattern "%vista%".
                if (Contexto.Instance.ContextoWeb())
                {
                    descricao = "%" + q + "%";
                    q = " AND P.DESCRICAO ILIKE UPPER(@DESCRICAO)";
                }
                else
                {
                    // Outside the web context the pattern is uppercased in C# before it is bound,
                    // and the SQL applies UPPER to the parameter.
                    descricao = "%" + q.ToUpper() + "%";
                    q = " AND P.DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }
            string jaInseridos = "";
            if (listaJaInseridos != null)
            {
                // The IDs are written straight into the SQL text, joined by commas, rather than
                // bound as parameters.
                jaInseridos = " AND P.IDPVCONDICAOPAGAMENTO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }
            // The query object is created with the DAO's TransactionDB and disposed when the using
            // block ends, after the rows are read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // When q was null, string concatenation treats it as empty, so no description
                // clause appears. A row is in force when CURRENT_TIMESTAMP falls in its window. A
                // null DATAHORAFIMVIGENCIA becomes CURRENT_TIMESTAMP, so such rows stay in force
                // from their start onward.
                oSQL.SQL =
                          "SELECT " + GetStringPersistableAttributes("P") +
                          @"
                               FROM PVCONDICAOPAGAMENTO P
                                WHERE CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                      " + q + @"
                                      " + jaInseridos + @"
                              ORDER BY P.DESCRICAO";
                // The parameter is bound only when the matching clause was added above, so the SQL
                // and its parameters stay in step.
                if (descricao != null)
                {
                    oSQL.ParamByName["DESCRICAO"] = descricao;
                }
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// The default of -1 is passed to the query unchanged. The row is looked up by ID alone,
        /// with no check on the validity window or the business group.
        /// </summary>
        public PVCondicaoPagamento GetPorID(long IDPVCondicaoDePagamento = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                                FROM PVCONDICAOPAGAMENTO P 
                               WHERE P.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoDePagamento;
                return oSQL.OpenFirstOrDefault<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Counts the rows with this ID whose window includes the current time, and returns true
        /// when the count is above zero. A missing ID gives a count of 0, which returns false.
        /// </summary>
        public bool IsCondicaoPagamentoVigente(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT COUNT(P.IDPVCONDICAOPAGAMENTO)
                               FROM PVCONDICAOPAGAMENTO P 
                              WHERE P.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) AND COALESCE(P.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                int qtd = oSQL.OpenFirstOrDefault<int>();
                return qtd > 0;
            }
        }

        /// <summary>
        /// Returns whether any payment condition, in any business group, is in force at the given
        /// reference time rather than at the current time.
        /// </summary>
        public bool GetExistsCondicaoPagamentoVigenteByData(DateTime DataReferencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistisCondicaoPagamentoVigenteByData(DataReferencia, oSQL);
                int qtd = oSQL.OpenFirstOrDefault<int>();
                return qtd > 0;
            }
        }

        /// <summary>
        /// Async twin of GetExistsCondicaoPagamentoVigenteByData. It builds the same SQL through
        /// the shared helper and awaits the count.
        /// </summary>
        public async Task<bool> GetExistsCondicaoPagamentoVigenteByDataAsync(DateTime DataReferencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetExistisCondicaoPagamentoVigenteByData(DataReferencia, oSQL);
                int qtd = await oSQL.OpenFirstOrDefaultAsync<int>();
                return qtd > 0;
            }
        }

        /// <summary>
        /// A null end date is replaced by the reference date itself, so an open-ended row matches
        /// whenever its start is on or before the reference. For example, a row that starts at T1
        /// with no end, checked against a later T2, satisfies "T2 BETWEEN T1 AND T2".
        /// </summary>
        private void PreparaSQLGetExistisCondicaoPagamentoVigenteByData(DateTime DataReferencia, ISQLQuery oSQL)
        {
            oSQL.SQL =
              @"SELECT COUNT(P.IDPVCONDICAOPAGAMENTO)
                               FROM PVCONDICAOPAGAMENTO P 
                              WHERE DATETIME(@DATAREFERENCIA) 
                                    BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) 
                                    AND COALESCE(DATETIME(P.DATAHORAFIMVIGENCIA), DATETIME(@DATAREFERENCIA))";
            oSQL.ParamByName["DATAREFERENCIA"] = DataReferencia;
        }

        /// <summary>
        /// Lists every condition of the given business group, whether in force or not, ordered by
        /// description.
        /// </summary>
        public List<PVCondicaoPagamento> GetPvCondicoesPagamento(long IDGRUPOEMPRESARIAL)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              ORDER BY DESCRICAO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGRUPOEMPRESARIAL;
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Same query as GetPvCondicoesPagamento, but the business group comes from
        /// Contexto.Instance instead of an argument.
        /// </summary>
        public List<PVCondicaoPagamento> GetPvCondicoesPagamentos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              ORDER BY DESCRICAO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Keeps only the current group's conditions referenced by at least one
        /// PVTABELAPRECOCONDICAO row. The validity of that link row is not checked.
        /// </summary>
        public List<PVCondicaoPagamento> GetCondicaoPagamentoComVinculoPVTabelaPreco()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                             EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO PTPC WHERE PTPC.IDPVCONDICAOPAGAMENTO = P.IDPVCONDICAOPAGAMENTO)
                              ORDER BY DESCRICAO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// The IDs are joined with ", " and written into the IN list, so the SQL depends on what
        /// the sequence contains.
        /// </summary>
        public List<PVCondicaoPagamento> GetListByIdsCondicao(IEnumerable<long> listIDCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE IDPVCONDICAOPAGAMENTO IN (" + string.Join(", ", listIDCondicao) + @")
                              ORDER BY DESCRICAO";
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        public async Task<List<PVCondicaoPagamento>> GetListByIdsCondicaoAsync(IEnumerable<long> listIDCondicao)
        {
            // Unlike most methods here, the query object is created without arguments, so the
            // DAO's TransactionDB is not passed to it.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE IDPVCONDICAOPAGAMENTO IN (" + string.Join(", ", listIDCondicao) + @")
                              ORDER BY DESCRICAO";
                return await oSQL.OpenAsync<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Excluded IDs are defaulted to {0} as in GetPVCondicoesPagamentoPorDescricao, so the NOT
        /// IN list is never empty. Only conditions of the context business group that are in force
        /// now are returned.
        /// </summary>
        public List<PVCondicaoPagamento> GetListVigentesPVTabelaPreco(long[] listaJaInseridos = null)
        {
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[1];
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND
                       CURRENT_TIMESTAMP BETWEEN P.DATAHORAINICIOVIGENCIA AND COALESCE( P.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP ) AND
                       P.IDPVCONDICAOPAGAMENTO NOT IN (" + string.Join(", ", listaJaInseridos) + @")
                              ORDER BY DESCRICAO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// The payment terms in force linked (and in force) to the price table, by description;
        /// with Descricao only those whose description holds it, ignoring case.
        /// </summary>
        public async Task<List<PVCondicaoPagamento>> GetListVigentesPorTabelaPrecoAsync(long IDPVTabelaPreco, string Descricao = null)
        {
            // A condition qualifies only when it is in force itself and also has a link row to the
            // given price table that is in force too.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE CURRENT_TIMESTAMP BETWEEN DATETIME(P.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(P.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO TPC
                                             WHERE TPC.IDPVCONDICAOPAGAMENTO = P.IDPVCONDICAOPAGAMENTO
                                               AND TPC.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                               AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPC.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TPC.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
                // A null, empty or whitespace-only Descricao adds no filter. The clause is
                // appended after the EXISTS block, so it becomes part of the WHERE.
                if (!string.IsNullOrWhiteSpace(Descricao))
                {
                    oSQL.SQL += " AND UPPER(P.DESCRICAO) LIKE @DESCRICAO ";
                    oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
                }
                // ORDER BY must be appended last, so that the optional description filter above
                // lands inside the WHERE clause and not after the ordering.
                oSQL.SQL += " ORDER BY P.DESCRICAO";
                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                return await oSQL.OpenAsync<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// A null or empty array becomes {0}, which gives "IN (0)" and keeps the SQL valid.
        /// </summary>
        public async Task<List<PVCondicaoPagamento>> GetByListAsync(long[] IDsPVCondicaoPagamento)
        {
            if (IDsPVCondicaoPagamento == null || IDsPVCondicaoPagamento.Length == 0)
            {
                IDsPVCondicaoPagamento = new long[1];
            }
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL =
              @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVCONDICAOPAGAMENTO P
                              WHERE P.IDPVCONDICAOPAGAMENTO IN (" + string.Join(", ", IDsPVCondicaoPagamento) + @")
                              ORDER BY DESCRICAO";
                return await oSQL.OpenAsync<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Retorna uma entidade a partir do ID.
        /// </summary>
        /// <param name="IDPVCondicaoPagamento">ID da condição de pagamento</param>
        public PVCondicaoPagamento Get(long IDPVCondicaoPagamento)
        {
            // Delegates to the generic ID lookup of AbstractDAO.
            return GetGeneric(IDPVCondicaoPagamento);
        }

        public async Task<PVCondicaoPagamento> GetAsync(long IDPVCondicaoPagamento)
        {
            // Async form of Get, awaiting the generic lookup from the base class.
            return await GetGenericAsync(IDPVCondicaoPagamento);
        }

        /// <summary>
        /// Retorna uma lista de PVcondicaoPagamento dependendo da quantidade de parametros informados com os atributos da busca
        /// </summary>
        /// <param name="ContainerBuscaCondicaoPagamento">Filtros da busca: id e descrição da condição de pagamento</param>
        public List<PVCondicaoPagamento> GetListVigentesDoGrupoEmpresarialContexto(ContainerBuscaCondicaoPagamento ContainerBuscaCondicaoPagamento)
        {
            // Shares the SQL and parameter setup with the async version through
            // PreparaSQLGetListVigentesDoGrupoEmpresarialContexto.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListVigentesDoGrupoEmpresarialContexto(oSQL, ContainerBuscaCondicaoPagamento);

                return oSQL.Open<PVCondicaoPagamento>();
            }
        }
        /// <summary>
        /// Async version of GetListVigentesDoGrupoEmpresarialContexto, running the same prepared
        /// query.
        /// </summary>
        public async Task<List<PVCondicaoPagamento>> GetListVigentesDoGrupoEmpresarialContextoAsync(ContainerBuscaCondicaoPagamento ContainerBuscaCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListVigentesDoGrupoEmpresarialContexto(oSQL, ContainerBuscaCondicaoPagamento);

                return await oSQL.OpenAsync<PVCondicaoPagamento>();
            }
        }
        /// <summary>
        /// Fills oSQL in place. A null container is allowed: the ?. checks skip both optional
        /// filters, leaving the group and validity conditions. Rows are ranked by the computed
        /// ORDENACAOILIKE column, then by description. For example, searching "30" ranks "30 dias"
        /// as 0 because it starts with the text, and "Entrada + 30" as 1, so prefix matches come
        /// first.
        /// </summary>
        private void PreparaSQLGetListVigentesDoGrupoEmpresarialContexto(ISQLQuery oSQL, ContainerBuscaCondicaoPagamento ContainerBuscaCondicaoPagamento)
        {
            string filtroIdPvCondicaoPagamento = string.Empty;

            // The ID filter is added only when the container carries a value. Its parameter is
            // bound before the SQL text is assigned further down.
            if (ContainerBuscaCondicaoPagamento?.IDPVCondicaoPagamento != null)
            {
                filtroIdPvCondicaoPagamento = " AND C.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = ContainerBuscaCondicaoPagamento.IDPVCondicaoPagamento.Value;
            }
            var filtroDescricao = string.Empty;
            // With no text search, a constant 0 keeps the ORDENACAOILIKE column present, so the
            // fixed ORDER BY below still resolves.
            var retornoOrderbyDescricao = ", 0 AS ORDENACAOILIKE";
            if (!string.IsNullOrWhiteSpace(ContainerBuscaCondicaoPagamento?.ILikeDescricao))
            {
                // Two patterns are bound: a "contains" pattern for filtering and a "starts with"
                // pattern for ranking.
                if (Contexto.Instance.ContextoWeb())
                {
                    filtroDescricao = " AND C.DESCRICAO ILIKE @ILIKEDESCRICAO ";
                    retornoOrderbyDescricao = ", CASE WHEN C.DESCRICAO ILIKE @ILIKEDESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAOILIKE ";
                    oSQL.ParamByName["ILIKEDESCRICAO"] = "%" + ContainerBuscaCondicaoPagamento.ILikeDescricao + "%";
                    oSQL.ParamByName["ILIKEDESCRICAOINICIO"] = ContainerBuscaCondicaoPagamento.ILikeDescricao + "%";
                }
                else
                {
                    // Outside the web context, matching is made case-insensitive by uppercasing
                    // both the column and the bound patterns.
                    filtroDescricao = " AND UPPER(C.DESCRICAO) LIKE @ILIKEDESCRICAO ";
                    retornoOrderbyDescricao = ", CASE WHEN UPPER(C.DESCRICAO) LIKE @ILIKEDESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAOILIKE ";
                    oSQL.ParamByName["ILIKEDESCRICAO"] = "%" + ContainerBuscaCondicaoPagamento.ILikeDescricao.ToUpper() + "%";
                    oSQL.ParamByName["ILIKEDESCRICAOINICIO"] = ContainerBuscaCondicaoPagamento.ILikeDescricao.ToUpper() + "%";
                }
            }

            // Validity is checked against @DATAHORAATUAL from Contexto.Instance rather than the
            // database's CURRENT_TIMESTAMP, so the reference time comes from the application
            // context.
            oSQL.SQL =
                        @"  SELECT
	                            " + GetStringPersistableAttributes("C") + @"
                                " + retornoOrderbyDescricao + @"
                            FROM
 	                            PVCONDICAOPAGAMENTO C
                            WHERE
 	                            C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
 	                            AND @DATAHORAATUAL BETWEEN 
		                            DATETIME(C.DATAHORAINICIOVIGENCIA) 
		                            AND COALESCE(DATETIME(C.DATAHORAFIMVIGENCIA), @DATAHORAATUAL)
                                " + filtroIdPvCondicaoPagamento + @"
                                " + filtroDescricao + @"
                            ORDER BY
	                            ORDENACAOILIKE, C.DESCRICAO";
            // LIMIT must follow ORDER BY, which is why it is appended after the full statement.
            // The value is an int taken from the property, not from user text.
            if (this.LimitResultados > 0)
            {
                oSQL.SQL += $" LIMIT {this.LimitResultados} ";
            }

            // These two parameters are bound last because every variant of the SQL uses them.
            oSQL.ParamByName["DATAHORAATUAL"] = Contexto.Instance.DataHoraAtual;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Reads the PVTABELAPRECOCONDICAO rows that reference this condition, left-joined to the
        /// condition itself. SELECT * is mapped onto PVCondicaoPagamento, and the list is returned
        /// typed as object.
        /// </summary>
        public object GetCondicaoVinculada(long iDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL =
              @"SELECT *
                            FROM PVTABELAPRECOCONDICAO PTPC 
                            left join PVCONDICAOPAGAMENTO on PTPC.IDPVCONDICAOPAGAMENTO = PVCONDICAOPAGAMENTO.IDPVCONDICAOPAGAMENTO
                            WHERE PTPC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = iDPVCondicaoPagamento;
                return oSQL.Open<PVCondicaoPagamento>();
            }
        }

        /// <summary>
        /// Salva/persiste alterações no objeto em questão, seja uma
        /// inserção ou uma atualização, dependendo da situação.
        /// </summary>
        /// <param name="PVCondicaoPagamento">Objeto PVCondicaoPagamento que será
        /// salvo/persistido.</param>
        public void Salvar(PVCondicaoPagamento PVCondicaoPagamento)
        {
            // For a record not yet stored, a new ID comes from the controller's
            // PVCONDICAOPAGAMENTO sequence and the next CODIGO, and the creation time, business
            // group and user come from Contexto.Instance. An existing record keeps the values it
            // has. SaveChanges then runs in both cases.
            if (GetGenericExists(PVCondicaoPagamento) == false)
            {
                // Preenche os atributos de log
                PVCondicaoPagamento.IDPVCondicaoPagamento = Controller.GetNextID("PVCONDICAOPAGAMENTO");
                PVCondicaoPagamento.Codigo = (long)Controller.GetProxCodigo("PVCONDICAOPAGAMENTO", "CODIGO");
                PVCondicaoPagamento.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCondicaoPagamento.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVCondicaoPagamento.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(PVCondicaoPagamento);
        }

        /// <summary>
        /// Remove/exclui um objeto do banco de dados. É usado o 
        /// ID do objeto para isso.
        /// </summary>
        /// <param name="ID">ID do objeto a ser removido.</param>
        public void Remover(long ID)
        {

            // Delegates to AbstractDAO.Remove with the given ID.
            Remove(ID);
        }

        private string GetFiltrosTabelaPrecoParaBuscaCondicao(ContainerBuscaCondicaoPagamento containerBuscaCondicaoPagamento, string PVTabelaPrecoAlias = "TP", bool usarWithProdutos = false)
        {
            string filtroFilial = string.Empty;

            // Each dimension follows the same rule: the table passes when it has a current row for
            // the bound value, or when it has no current row for that dimension at all. For
            // example, a table with current branch rows 3 and 7 and @IDFILIAL = 5 fails both tests
            // and is excluded, while a table with no current branch rows passes.
            filtroFilial = @" AND (EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF
	                                WHERE TPF.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                    AND TPF.IDFILIAL = @IDFILIAL
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))

                                    OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF
                                        WHERE TPF.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
                                           AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string filtroUfDestino = string.Empty;

            // Destination state, with the same rule: a current matching row, or no current state
            // rows at all.
            filtroUfDestino = @" AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD
	                                    WHERE TPUFD.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                    AND TPUFD.IDUNIDADEFEDERATIVA = @IDUFDESTINO
	                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPUFD.DATAHORAINICIOVIGENCIA) AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))

                                        OR  NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO  TPUFD
	                                        WHERE TPUFD.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPUFD.DATAHORAINICIOVIGENCIA) AND COALESCE(TPUFD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string filtroLocalFaturamento = string.Empty;

            // Billing location, matched on IDLOCAL with the same rule.
            filtroLocalFaturamento = @" AND (EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF
	                                    WHERE TPLF.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                    AND TPLF.IDLOCAL = @IDLOCALFATURAMENTO
	                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPLF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))

                                        OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLF
	                                        WHERE TPLF.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPLF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPLF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string filtroSafra = string.Empty;

            // Harvest restriction, matched on IDSAFRA with the same rule.
            filtroSafra = @" AND (EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS
	                                WHERE TPS.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                AND TPS.IDSAFRA = @IDSAFRA
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPS.DATAHORAINICIOVIGENCIA) AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))

                                    OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS
	                                    WHERE TPS.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
	                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPS.DATAHORAINICIOVIGENCIA) AND COALESCE(TPS.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string filtroUsuario = string.Empty;

            // User restriction with the same rule. IDUSUARIO in the first subquery is not
            // qualified with the TPU alias.
            filtroUsuario = @" AND (EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU
                                            WHERE TPU.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
                                            AND IDUSUARIO = @IDUSUARIO
                                            AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP))

                                            OR NOT EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU
                                                WHERE TPU.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO
                                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE(TPU.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)))";

            string filtroTroca = string.Empty;
            // A null TABELAPRECOTROCA counts as 0. With Troca set, tables with 1 or 2 pass;
            // otherwise tables with 0 or 2 pass, so 2 qualifies in both cases.
            if (containerBuscaCondicaoPagamento.Troca)
            {
                filtroTroca = " AND COALESCE(" + PVTabelaPrecoAlias + ".TABELAPRECOTROCA,0) IN (1,2)";
            }
            else
            {
                filtroTroca = " AND COALESCE(" + PVTabelaPrecoAlias + ".TABELAPRECOTROCA,0) IN (0,2)";
            }

            // Requires at least one current item of the table whose product is in the subselect
            // text built by ProdutoDAO.GetSelectProdutosVigentesDoUsuarioProduto. An item with an
            // end date must have the current time inside its window; an item without one needs
            // only to have started.
            string filtroExistsProduto = @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOITEM TPI
                                          WHERE CASE WHEN TPI.DATAHORAFIMVIGENCIA IS NOT NULL THEN
														CURRENT_TIMESTAMP BETWEEN DATETIME(TPI.DATAHORAINICIOVIGENCIA) AND COALESCE(TPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
													ELSE DATETIME(TPI.DATAHORAINICIOVIGENCIA) <= CURRENT_TIMESTAMP END
                                           AND TPI.IDPVTABELAPRECO = " + PVTabelaPrecoAlias + @".IDPVTABELAPRECO AND
                                  TPI.IDPRODUTO IN (" + new ProdutoDAO().GetSelectProdutosVigentesDoUsuarioProduto(true, "TPI", false, false) + @"))";
            // This fragment joins the PRODUTOS CTE and names the PVT alias directly, not
            // PVTabelaPrecoAlias. It therefore fits only a statement that defines PRODUTOS and
            // aliases the price table as PVT. A null end date makes the first WHEN unknown, so the
            // ELSE start check decides.
            if (usarWithProdutos)
            {
                filtroExistsProduto = @"AND EXISTS(SELECT 1 FROM PVTABELAPRECOITEM TPI
                                        INNER JOIN PRODUTOS ON PRODUTOS.IDPRODUTO = TPI.IDPRODUTO
                                         WHERE
                                                TPI.IDPVTABELAPRECO = PVT.IDPVTABELAPRECO 

                                              AND (CASE WHEN DATETIME(TPI.DATAHORAFIMVIGENCIA) < CURRENT_TIMESTAMP THEN FALSE 

                                                ELSE DATETIME(TPI.DATAHORAINICIOVIGENCIA) <= CURRENT_TIMESTAMP END)
                                           )";
            }

            // The currency test comes first, and every later fragment carries its own leading AND.
            string condicaoBusca = " " + PVTabelaPrecoAlias + @".IDPVMOEDA = @IDPVMOEDA
                                  
                        " + filtroFilial + @"
                        " + filtroUfDestino + @"
                        " + filtroLocalFaturamento + @"
                        " + filtroSafra + @"
                        " + filtroTroca + @"
                        " + filtroUsuario + @"
                        " + filtroExistsProduto + " ";

            return condicaoBusca;
        }

        /// <summary>
        /// Retorna uma lista de PVcondicaoPagamento
        /// </summary>
        /// <param name="containerBuscaCondicaoPagamento">Filtros da busca: safra, moeda, filial de cadastro,
        /// unidade federativa de destino, local de faturamento, área de negócio e descrição</param>
        public async Task<List<PVCondicaoPagamento>> BuscaCondicaoPagamentoVigenteNaTaPVTabelaPrecoAsync(ContainerBuscaCondicaoPagamento containerBuscaCondicaoPagamento)
        {
            // Runs three statements on one query object. The first finds price tables that pass
            // the filters but have no condition links, the second counts item-condition rows, and
            // the third selects the conditions, using both earlier results to decide its joins and
            // price test.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // The PRODUTOS CTE gathers the products granted to the user at the branch, both
                // directly and through product classes. Grants must be in date and the branch's
                // location active and not eliminated. The main SELECT keeps current tables with no
                // PVTABELAPRECOCONDICAO row, found through the LEFT JOIN ... IS NULL test.
                oSQL.SQL = @"
                                WITH PRODUTOS AS (SELECT UP.IDPRODUTO FROM USUARIOPRODUTO UP 
	                                JOIN FILIAL F ON F.IDFILIAL = UP.IDFILIAL
	                                JOIN LOCAL LO ON LO.IDLOCAL = F.IDLOCAL
	                                WHERE UP.IDFILIAL = @IDFILIAL AND UP.IDUSUARIO = @IDUSUARIO AND UP.IDPRODUTO IS NOT NULL
	                                   AND (
	                                    CASE WHEN UP.DATAFIMVIGENCIA IS NULL
		                                THEN DATE(UP.DATAINICIOVIGENCIA) <= CURRENT_DATE 
		                                ELSE CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE) END)
	                                AND COALESCE(LO.ATIVO,  1 ) = 1
	                                AND COALESCE(LO.ELIMINADO,  0 ) = 0
	                                UNION ALL
	                                SELECT PC.IDPRODUTO FROM USUARIOPRODUTO UP 
		                                JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
		                                JOIN FILIAL F ON F.IDFILIAL = UP.IDFILIAL
		                                JOIN LOCAL LO ON LO.IDLOCAL = F.IDLOCAL
                                        WHERE UP.IDFILIAL = @IDFILIAL AND UP.IDUSUARIO = @IDUSUARIO
                                        AND (
	                                    CASE WHEN UP.DATAFIMVIGENCIA IS NULL
		                                THEN DATE(UP.DATAINICIOVIGENCIA) <= CURRENT_DATE 

		                                ELSE CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE) END)
	                                AND COALESCE(LO.ATIVO,  1 ) = 1
	                                AND COALESCE(LO.ELIMINADO,  0 ) = 0
                                )
                                SELECT DISTINCT PVT.* FROM PVTABELAPRECO PVT
                                           LEFT JOIN PVTABELAPRECOCONDICAO PVTC ON PVTC.IDPVTABELAPRECO = PVT.IDPVTABELAPRECO 
                                           WHERE PVTC.IDPVTABELAPRECOCONDICAO IS NULL AND
                                            CURRENT_DATE BETWEEN DATE(PVT.DATAHORAINICIOVIGENCIA) AND COALESCE(DATE(PVT.DATAHORAFIMVIGENCIA), CURRENT_DATE)     AND
                                           " + GetFiltrosTabelaPrecoParaBuscaCondicao(containerBuscaCondicaoPagamento, "PVT", true) + @"
                            ";

                // IDUSUARIO and IDFILIAL are assigned again below. The later IDFILIAL assignment
                // replaces this one, so the query uses Contexto.Instance.IDFilial rather than the
                // container's IDFilialCadastro.
                oSQL.ParamByName["IDSAFRA"] = containerBuscaCondicaoPagamento.IDSafra;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDLOCALFATURAMENTO"] = containerBuscaCondicaoPagamento.IDLocalFaturamento;
                oSQL.ParamByName["IDUFDESTINO"] = containerBuscaCondicaoPagamento.IDUFDestino;
                oSQL.ParamByName["IDFILIAL"] = containerBuscaCondicaoPagamento.IDFilialCadastro;
                oSQL.ParamByName["IDPVMOEDA"] = containerBuscaCondicaoPagamento.IDMoeda;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                // The tables themselves are not used further; only whether any came back matters.
                var pvTabelaPreco = await oSQL.OpenAsync<PVTabelaPreco>();

                // True when at least one qualifying price table has no condition link. This later
                // lets every condition pass the price test.
                var existeTabelaSemCondicao = pvTabelaPreco.Count() > 0;

                // Counts all rows of PVTABELAPRECOITEMCONDICAO, with no filter, reusing the same
                // query object.
                oSQL.SQL = "SELECT COUNT(IDPVTABELAPRECOITEMCONDICAO) AS TOTAL FROM PVTABELAPRECOITEMCONDICAO ";

                var countTrn = await oSQL.OpenAsync<int>();
                var count = 0;
                // An empty or null result leaves count at 0, which selects the branch that
                // includes the item-condition join.
                if (countTrn != null && countTrn.Count > 0)
                {
                    count = countTrn[0];
                }

                #region [ BUSCA PVCondicaoPagamento  ]
                // Optional description filter, following the same web/non-web split used elsewhere
                // in this class.
                var filtroBuscaILIKE = string.Empty;

                if (!string.IsNullOrWhiteSpace(containerBuscaCondicaoPagamento.ILikeDescricao))
                {
                    if (Contexto.Instance.ContextoWeb())
                    {
                        filtroBuscaILIKE = " AND CP.DESCRICAO ILIKE @ILIKEDESCRICAO";
                        oSQL.ParamByName["ILIKEDESCRICAO"] = "%" + containerBuscaCondicaoPagamento.ILikeDescricao + "%";
                    }
                    else
                    {
                        filtroBuscaILIKE = " AND UPPER(CP.DESCRICAO) LIKE @ILIKEDESCRICAO";
                        oSQL.ParamByName["ILIKEDESCRICAO"] = "%" + containerBuscaCondicaoPagamento.ILikeDescricao.ToUpper() + "%";
                    }
                }

                var filtroAreadeNegocio = string.Empty;
                // A null or 0 area adds no filter. Otherwise a condition passes when it is linked
                // to that area, or when it has no area links at all. The area ID is formatted into
                // the SQL text.
                if (containerBuscaCondicaoPagamento.IDAreadenegocio != null && containerBuscaCondicaoPagamento.IDAreadenegocio != 0)
                {
                    filtroAreadeNegocio = string.Format(@"
                                                AND CP.IDPVCONDICAOPAGAMENTO IN (
	                                                    SELECT AREA.IDPVCONDICAOPAGAMENTO
					                                            FROM
						                                            AREADENEGOCIOPVCONDICAOPAGAMENTO AREA
					                                            WHERE
						                                            AREA.IDAREADENEGOCIO =  {0}
				                                                    GROUP BY AREA.IDPVCONDICAOPAGAMENTO
                                                                    UNION ALL
                                                                    SELECT IDPVCONDICAOPAGAMENTO
                                                                        FROM PVCONDICAOPAGAMENTO
                                                                            WHERE IDPVCONDICAOPAGAMENTO NOT IN
                                                                        (SELECT IDPVCONDICAOPAGAMENTO FROM AREADENEGOCIOPVCONDICAOPAGAMENTO)
                                                    )
                                        ", containerBuscaCondicaoPagamento.IDAreadenegocio);
                }
                // Left-joins each condition to its current links, then to current tables that pass
                // the shared filters, then to current items and their projection and chassis
                // prices. DISTINCT folds the duplicate rows the joins produce. When count is below
                // 50000, the item-condition join and a price test are added: a condition is kept
                // when its table has a positive special price, a positive base price with no
                // special rows, or when existeTabelaSemCondicao is true. At 50000 or more, both
                // are left out.
                oSQL.SQL = string.Format(@"
                                SELECT DISTINCT {0}
	                                FROM PVCONDICAOPAGAMENTO CP
	                                LEFT JOIN PVTABELAPRECOCONDICAO TPC ON TPC.IDPVCONDICAOPAGAMENTO = CP.IDPVCONDICAOPAGAMENTO
                                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPC.DATAHORAINICIOVIGENCIA) AND COALESCE(TPC .DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
	                                LEFT JOIN PVTABELAPRECO TP ON TPC.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(TP.DATAHORAINICIOVIGENCIA) AND COALESCE(TP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                        AND {1}
                                    LEFT JOIN
                                            PVTABELAPRECOITEM TPI
                                            ON
                                                    TPI.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                    AND CASE WHEN TPI.DATAHORAFIMVIGENCIA IS NOT NULL THEN
														CURRENT_TIMESTAMP BETWEEN DATETIME(TPI.DATAHORAINICIOVIGENCIA) AND COALESCE(TPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
													ELSE DATETIME(TPI.DATAHORAINICIOVIGENCIA) <= CURRENT_TIMESTAMP END
                                    LEFT JOIN
                                            PVTABELAPRECOITEMPROJECAO TPIP
                                            ON
                                                    TPI.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPI.DATAHORAINICIOVIGENCIA) AND COALESCE(TPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                                    AND TPIP.IDPVTABELAPRECOITEM = TPI.IDPVTABELAPRECOITEM
                                    LEFT JOIN
                                            PVTABELAPRECOITEMPRECOCHASSI TPIPC
                                            ON
                                                    TPI.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPIPC.DATAHORAINICIOVIGENCIA) AND COALESCE(TPIPC.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                                    AND TPIPC.IDPVTABELAPRECOITEM = TPI.IDPVTABELAPRECOITEM
                                   {2}
                                    WHERE 
                                       (
										 CASE WHEN CP.DATAHORAFIMVIGENCIA IS NULL THEN CURRENT_TIMESTAMP >= DATETIME(CP.DATAHORAINICIOVIGENCIA)
										 ELSE CURRENT_TIMESTAMP BETWEEN DATETIME(CP.DATAHORAINICIOVIGENCIA) AND COALESCE(CP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) 
										 END
									   )
                                       {3}
                                      {4}
                                       {5}
                                        ORDER BY CP.DESCRICAO
                                        LIMIT {6}",
                                        GetStringPersistableAttributes("CP"),
                                        GetFiltrosTabelaPrecoParaBuscaCondicao(containerBuscaCondicaoPagamento, "TP", false),
                                        count < 50000 ? @" LEFT JOIN
                                            PVTABELAPRECOITEMCONDICAO TPIC
                                            ON
                                                    TPI.IDPVTABELAPRECO = TP.IDPVTABELAPRECO
                                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPI.DATAHORAINICIOVIGENCIA) AND COALESCE(TPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                                    AND TPIC.IDPVTABELAPRECOITEM = TPI.IDPVTABELAPRECOITEM " : "",
                                        filtroBuscaILIKE,
                                        count < 50000 ? @" AND
                                      (
                                              (
                                                     TP.IDPVTABELAPRECO IS NOT NULL
                                                     AND
                                                     (
                                                            (
                                                                   TPIC.PRECO IS NOT NULL
                                                                   AND TPIC.PRECO  > 0
                                                            )
                                                            OR
                                                            (
                                                                   TPIP.PRECO IS NOT NULL
                                                                   AND TPIP.PRECO > 0
                                                            )
                                                            OR
                                                            (
                                                                   TPIPC.PRECO IS NOT NULL
                                                                   AND TPIPC.PRECO > 0
                                                            ) 
                                                            OR
                                                            (
                                                                   TPI.PRECO > 0
                                                                   AND TPIC.IDPVTABELAPRECOITEMCONDICAO     IS NULL 
                                                                   AND TPIP.IDPVTABELAPRECOITEMPROJECAO     IS NULL
                                                                   AND TPIPC.IDPVTABELAPRECOITEMPRECOCHASSI IS NULL
                                                            )
                                                     )
                                              ) 
                                              OR " + (existeTabelaSemCondicao ? "TRUE" : "FALSE") + @"

                                       )" : string.Empty,
                                        filtroAreadeNegocio,
                                        LimitResultados);
                // Runs the final statement and returns the conditions ordered by description, up
                // to LimitResultados rows.
                return await oSQL.OpenAsync<PVCondicaoPagamento>();
                #endregion
            }
        }
    }
}
