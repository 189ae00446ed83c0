/*
 * Reads and writes price tables (PVTABELAPRECO) and answers the lookups that decide which tables
 * apply to a sale: by currency, branch, seller, destination state or city, billing location,
 * payment condition, harvest, partner type, business area and product. Every query opens its own
 * ISQLQuery from Contexto.Util on the DAO's TransactionDB, sets the SQL text and named parameters,
 * and maps rows with Open or OpenFirstOrDefault, so all calls run inside whatever transaction the
 * DAO was built with. Synchronous and asynchronous public methods share private PreparaSQL
 * builders, so both forms issue identical SQL. Each GetListIDs* method takes a candidate set of
 * table IDs and returns the subset passing one rule, and its output is again a valid input, so the
 * rules can be applied one after another. The history-report selectors share one join string and
 * the filter fragments from AjustaCondicoesSeletor, and most of them fall back to an unfiltered
 * text search when the filtered query returns nothing.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Validity windows follow one pattern throughout: a row is current when now lies between its
    /// start and COALESCE(end, now), so a null end never expires. Queries that test CURRENT_DATE
    /// against DATE(...) values compare whole days, so a row ending earlier today still counts
    /// until the day is over. Queries that test CURRENT_TIMESTAMP compare against the current
    /// moment instead. Get, GetAsync, Salvar and Excluir delegate to the generic helpers
    /// GetGeneric, GetGenericAsync, GetGenericExists, SaveChanges and Remove.
    /// </summary>
    public class PVTabelaPrecoDAO : AbstractDAO<PVTabelaPreco>
    {
        /// <summary>
        /// Shared join chain for the history-report selectors. It links each table (alias TABELA)
        /// to its items, their products, the items' projections, the user who registered each
        /// projection, and the table's currency. All joins are INNER, so a table appears only once
        /// it has at least one item with a projection. Any query that appends this must alias
        /// PVTABELAPRECO as TABELA, and it may then refer to ITEM, P, PROJ, U and MOEDA.
        /// </summary>
        public string JoinsComVinculoPVTabelaPrecoItemProjecao = @" INNER JOIN PVTABELAPRECOITEM ITEM ON ITEM.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
            INNER JOIN PRODUTO P ON P.IDPRODUTO = ITEM.IDPRODUTO
            INNER JOIN PVTABELAPRECOITEMPROJECAO PROJ ON PROJ.IDPVTABELAPRECOITEM = ITEM.IDPVTABELAPRECOITEM
            INNER JOIN USUARIO U ON PROJ.IDUSUARIOCADASTRO = U.IDUSUARIO
            INNER JOIN PVMOEDA MOEDA ON MOEDA.IDPVMOEDA = TABELA.IDPVMOEDA ";

        /// <summary>
        /// Both arguments are optional and go straight to the base. TransactionDB is then handed to
        /// every SQLQueryNewInstance call below, so a DAO built with a transaction runs all of its
        /// queries inside it.
        /// </summary>
        public PVTabelaPrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Loads one table by primary key through the generic base lookup.
        /// </summary>
        public PVTabelaPreco Get(long ID) => GetGeneric(ID);

        /// <summary>
        /// Asynchronous form of Get, using the async generic lookup.
        /// </summary>
        public async Task<PVTabelaPreco> GetAsync(long ID) => await GetGenericAsync(ID);

        /// <summary>
        /// Inserts or updates a table. Creation stamps are filled only when the entity does not
        /// exist yet. On update, whatever stamp values the object already holds are saved as they
        /// are.
        /// </summary>
        public void Salvar(PVTabelaPreco PVTabelaPreco)
        {
            // When GetGenericExists reports false, the entity is new. It is then stamped with the
            // current time, business group and user taken from Contexto.Instance.
            if (!GetGenericExists(PVTabelaPreco))
            {
                PVTabelaPreco.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPreco.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
                PVTabelaPreco.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            // Saving runs in both branches and after the stamping, so a new row is inserted with
            // its stamps already set.
            base.SaveChanges(PVTabelaPreco);
        }

        /// <summary>
        /// Deletes by ID through Remove. Nothing here checks whether sales orders still reference
        /// the table; GetJaUtilizadaEmPedidoDeVenda answers that question separately.
        /// </summary>
        public void Excluir(long IDPVTabelaPreco) => Remove(IDPVTabelaPreco);

        /// <summary>
        /// Returns the table linked to a discount rule, or null when no table is. If several tables
        /// share the rule, the first row returned is used, and with no ORDER BY that choice is not
        /// fixed. The select list omits DATAHORACADASTRO, TIPODESCONTOPADRAO and the
        /// calculation-mode columns, so those properties are not read here.
        /// </summary>
        public PVTabelaPreco GetPorRegraDesconto(long IDRegraDesconto)
        {
            string strSQL = @"SELECT P.IDPVTABELAPRECO,
                                    P.IDGRUPOEMPRESARIAL,
                                    P.CODIGO,
                                    P.DESCRICAO,
                                    P.IDPVMOEDA,
                                    P.TABELAPRECOFRETECONDICAO,
                                    P.DATAHORAINICIOVIGENCIA,
                                    P.DATAHORAFIMVIGENCIA,
                                    P.IDUSUARIOCADASTRO
                               FROM PVTABELAPRECO P 
                              WHERE P.IDREGRADESCONTO = @IDREGRADESCONTO";
            // The query object is disposed when the using block ends. Returning from inside the
            // block works because OpenFirstOrDefault has already built the result object.
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = strSQL;
                cmd.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Loads one table with the discount-type and calculation-mode columns, plus the currency
        /// description as DESCRICAOPVMOEDA. The INNER JOIN on PVMOEDA means a table whose IDPVMOEDA
        /// has no currency row is not found, and the result is null.
        /// </summary>
        public PVTabelaPreco GetObjeto(long ID)
        {
            string strSQL = @"SELECT P.IDPVTABELAPRECO,
                                    P.IDGRUPOEMPRESARIAL,
                                    P.CODIGO,
                                    P.DESCRICAO,
                                    P.IDPVMOEDA,
                                    P.TABELAPRECOFRETECONDICAO,
                                    P.DATAHORAINICIOVIGENCIA,
                                    P.DATAHORAFIMVIGENCIA,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    P.TIPODESCONTOPADRAO,
                                    P.ANTECIPACAOMODALIDADECALCULO,
                                    P.POSTECIPACAOMODALIDADECALCULO,
                                    MO.DESCRICAO AS DESCRICAOPVMOEDA
                               FROM PVTABELAPRECO P 
                                    INNER JOIN PVMOEDA MO ON (MO.IDPVMOEDA = P.IDPVMOEDA)
                              WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO";
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = strSQL;
                cmd.ParamByName["IDPVTABELAPRECO"] = ID;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Lists tables current today for a currency, together with their current scope links. Each
        /// current condition, seller, branch, billing-location state and destination state becomes
        /// a column of its own. A table with two current branches and one seller therefore yields
        /// two rows, one per branch. A table with no current links yields one row with those
        /// columns null.
        /// </summary>
        public List<PVTabelaPreco> GetTabelaPrecoVigentePorMoeda(long IDPVMoeda)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The validity test for each link table sits in its LEFT JOIN ON clause rather
                // than in WHERE, so an expired link only blanks its columns instead of dropping
                // the table. The billing location is reached through LOCAL and CIDADE so that the
                // city's state can be exposed as IDUNIDADEFEDERATIVALOCALFATURAMENTO. DISTINCT
                // removes repeated rows, and the output is ordered by table ID.
                cmd.SQL = @"SELECT DISTINCT
                                P.IDPVTABELAPRECO,
                                P.IDGRUPOEMPRESARIAL,
                                P.CODIGO,
                                P.DESCRICAO,
                                P.IDPVMOEDA,
                                P.TABELAPRECOFRETECONDICAO,
                                P.DATAHORAINICIOVIGENCIA,
                                P.DATAHORAFIMVIGENCIA,
                                P.IDUSUARIOCADASTRO,
                                P.DATAHORACADASTRO,
                                TPC.IDPVCONDICAOPAGAMENTO IDCONDICAOPAGAMENTO,
                                TPU.IDUSUARIO IDUSUARIOVENDEDOR,
                                TPF.IDFILIAL IDFILIAL,
                                CIDADE.IDUNIDADEFEDERATIVA IDUNIDADEFEDERATIVALOCALFATURAMENTO,
                                TPUD.IDUNIDADEFEDERATIVA IDUNIDADEFEDERATIVADESTINO,
                                P.TIPODESCONTOPADRAO,
                                P.ANTECIPACAOMODALIDADECALCULO,
                                P.POSTECIPACAOMODALIDADECALCULO
                            FROM
                                PVTABELAPRECO P
                            INNER JOIN PVMOEDA M
                                    ON M.IDPVMOEDA = P.IDPVMOEDA
                            LEFT JOIN PVTABELAPRECOCONDICAO TPC 
                                ON TPC.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPC.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPC.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
                            LEFT JOIN PVTABELAPRECOUSUARIO TPU 
                                ON TPU.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPU.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
                            LEFT JOIN PVTABELAPRECOFILIAL TPF 
                                ON	TPF.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPF.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
                            LEFT JOIN PVTABELAPRECOLOCALFATURAMENTO TPLF 
                                ON	TPLF.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPLF.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPLF.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                            LEFT JOIN LOCAL 
                                ON	LOCAL.IDLOCAL = TPLF.IDLOCAL
                            LEFT JOIN CIDADE 
                                ON	CIDADE.IDCIDADE = LOCAL.IDCIDADE
                            LEFT JOIN PVTABELAPRECOUFDESTINO TPUD 
                                ON	TPUD.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPUD.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPUD.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                            WHERE
                                M.IDPVMOEDA = @IDPVMOEDA
                                AND CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                            ORDER BY
                                P.IDPVTABELAPRECO ";
                cmd.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                // Every row becomes its own PVTabelaPreco, including the aliased link columns, so
                // the list can hold several objects for the same table.
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Search for table management in which every filter in the parameter object is optional; a
        /// null filter adds neither its join nor its WHERE test. Each join string and its later AND
        /// test are guarded by the same null check, so the two must be changed together. A test
        /// added without its join would refer to an alias the query never defines.
        /// </summary>
        public List<ContainerBuscaPVTabelaPreco> GetPVTabelasPreco(ContainerBuscaPVTabelaPrecoParam ContainerBuscaPVTabelaPrecoParam)
        {
            string strSQLPVTabelaPrecoItem = string.Empty;
            // Alias B is needed only for the product filter. Without a product the items are not
            // joined, so they do not multiply the rows.
            if (ContainerBuscaPVTabelaPrecoParam.IDProduto != null)
            {
                strSQLPVTabelaPrecoItem = @"LEFT JOIN PVTABELAPRECOITEM B ON A.IDPVTABELAPRECO = B.IDPVTABELAPRECO ";
            }

            string strSQLPVTabelaPrecoCondicao = string.Empty;
            // With a payment condition, alias C carries the condition link. H and D are joined on
            // that condition as well, but the WHERE below tests only C.
            if (ContainerBuscaPVTabelaPrecoParam.IDPVCondicaoPagamento != null)
            {
                strSQLPVTabelaPrecoCondicao = @"LEFT JOIN PVTABELAPRECOCONDICAO C ON A.IDPVTABELAPRECO = C.IDPVTABELAPRECO ";
                strSQLPVTabelaPrecoCondicao += @"LEFT JOIN PVTABELAPRECOCONDICAOTABELAFRETE H ON H.IDPVTABELAPRECOCONDICAO = C.IDPVTABELAPRECOCONDICAO ";
                strSQLPVTabelaPrecoCondicao += @"LEFT JOIN PVCONDICAOPAGAMENTO D ON C.IDPVCONDICAOPAGAMENTO = D.IDPVCONDICAOPAGAMENTO ";
            }

            string strSQLPVTabelaPrecoTabelaFrete = string.Empty;
            // The freight filter joins E, the direct table-to-freight link, and G, the freight
            // table reached through E.
            if (ContainerBuscaPVTabelaPrecoParam.IDTabelaPrecoFrete != null)
            {
                strSQLPVTabelaPrecoTabelaFrete = @"LEFT JOIN PVTABELAPRECOTABELAFRETE E ON A.IDPVTABELAPRECO = E.IDPVTABELAPRECO ";
                strSQLPVTabelaPrecoTabelaFrete += @"LEFT JOIN TABELAPRECOFRETE G ON G.IDTABELAPRECOFRETE = E.IDTABELAPRECOFRETE ";
            }

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 lets each optional filter begin with AND. DISTINCT collapses the
                // extra rows the optional LEFT JOINs create, for example a table with three items
                // for the product. VIGENTE is computed in SQL from the table's timestamp window:
                // it is true for an open-ended table that has started, and false for one that has
                // ended or not yet begun.
                cmd.SQL = @"SELECT DISTINCT A.IDPVTABELAPRECO IDPVTABELAPRECO,
	                                 A.IDGRUPOEMPRESARIAL IDGRUPOEMPRESARIAL,
	                                 A.CODIGO CODIGO,
	                                 A.DESCRICAO DESCRICAO,
	                                 A.IDPVMOEDA IDPVMOEDA,
	                                 F.DESCRICAO DESCRICAOPVMOEDA,
	                                 A.DATAHORAINICIOVIGENCIA DATAHORAINICIOVIGENCIA,
	                                 A.DATAHORAFIMVIGENCIA DATAHORAFIMVIGENCIA,
	                                 A.IDUSUARIOCADASTRO IDUSUARIOCADASTRO,
                                     CURRENT_TIMESTAMP BETWEEN DATETIME(A.DATAHORAINICIOVIGENCIA) AND COALESCE(A.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE
	                                 FROM PVTABELAPRECO A
                              LEFT JOIN PVMOEDA F ON A.IDPVMOEDA = F.IDPVMOEDA
                             " + strSQLPVTabelaPrecoItem + @"
                             " + strSQLPVTabelaPrecoCondicao + @"
                             " + strSQLPVTabelaPrecoTabelaFrete + @"              
                              WHERE 1 = 1";
                // B is a LEFT JOIN, but testing B.IDPRODUTO in WHERE drops every table with no
                // item for the product, so this filter behaves like an inner join.
                if (ContainerBuscaPVTabelaPrecoParam.IDProduto != null)
                {
                    cmd.SQL += " AND B.IDPRODUTO = @IDPRODUTO";
                    cmd.ParamByName["IDPRODUTO"] = ContainerBuscaPVTabelaPrecoParam.IDProduto;
                }

                if (ContainerBuscaPVTabelaPrecoParam.IDPVCondicaoPagamento != null)
                {
                    cmd.SQL += " AND C.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                    cmd.ParamByName["IDPVCONDICAOPAGAMENTO"] = ContainerBuscaPVTabelaPrecoParam.IDPVCondicaoPagamento;
                }

                if (ContainerBuscaPVTabelaPrecoParam.IDTabelaPrecoFrete != null)
                {
                    // Both parameter names receive the same freight ID, so a table matches when
                    // either E or G carries it. G is reached only through E, so a table with no E
                    // row matches neither test.
                    cmd.SQL += " AND (E.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE OR G.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETECONDICAO)";
                    cmd.ParamByName["IDTABELAPRECOFRETECONDICAO"] = ContainerBuscaPVTabelaPrecoParam.IDTabelaPrecoFrete;
                    cmd.ParamByName["IDTABELAPRECOFRETE"] = ContainerBuscaPVTabelaPrecoParam.IDTabelaPrecoFrete;
                }
                // Rows map to ContainerBuscaPVTabelaPreco, which carries DESCRICAOPVMOEDA and
                // VIGENTE alongside the table columns.
                return cmd.Open<ContainerBuscaPVTabelaPreco>();
            }
        }

        /// <summary>
        /// Lists tables current today whose description contains Busca. A null or empty Busca lists
        /// every current table.
        /// </summary>
        public List<PVTabelaPreco> GetListVigentes(string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentes(Busca, oSQL);
                return oSQL.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Runs the same query as GetListVigentes. The await stays inside the using block so the
        /// query object is not disposed before its rows are read.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListVigentesAsync(string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListVigentes(Busca, oSQL);
                return await oSQL.OpenAsync<PVTabelaPreco>(false);
            }
        }

        /// <summary>
        /// Fills oSQL with the current-table query. The search argument is reused: on entry it
        /// holds the user's text, and after the branch it holds the SQL fragment appended at the
        /// end. The BUSCA parameter is set only when that fragment refers to it.
        /// </summary>
        public void PreparaSQLGetListVigentes(string IlikeNomeTabelaPreco, ISQLQuery oSQL)
        {
            // Null or empty text skips the filter. The argument is then appended unchanged, and
            // appending null or an empty string adds nothing to the SQL.
            if (IlikeNomeTabelaPreco != null && IlikeNomeTabelaPreco != "")
            {
                // In the web context the text goes to ILIKE, which ignores case. For example,
                // 'abc' is bound as '%abc%' and matches any description containing it in any case.
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.ParamByName["BUSCA"] = "%" + IlikeNomeTabelaPreco + "%";
                    IlikeNomeTabelaPreco = " AND TP.DESCRICAO ILIKE @BUSCA";
                }
                else
                {
                    // Outside the web context the text is upper-cased in C#, then passed through
                    // UPPER again in SQL, and compared with LIKE against the description as
                    // stored. For example, 'abc' becomes '%ABC%'.
                    oSQL.ParamByName["BUSCA"] = "%" + IlikeNomeTabelaPreco.ToUpper() + "%";
                    IlikeNomeTabelaPreco = " AND TP.DESCRICAO LIKE UPPER(@BUSCA)";
                }
            }
            // The select list comes from GetStringPersistableAttributes with alias TP. The
            // validity test compares whole days. The optional search clause is appended last so
            // that it extends the WHERE.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TP") + @" FROM PVTABELAPRECO TP
                          WHERE CURRENT_DATE BETWEEN DATE(TP.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TP.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                          " + IlikeNomeTabelaPreco;
        }

        /// <summary>
        /// Returns the two given tables wherever each has an item for the product and a link to the
        /// branch. No validity dates are checked. There is no DISTINCT, so a table with several
        /// matching items or branch-link rows appears once per matching pair.
        /// </summary>
        public List<PVTabelaPreco> GetPVTabelaPrecoByIDAndIDProdutoItem(long IDPVTabelaPrecoOrcamento, long IDPVTabelaPrecoPotencial, long IDProduto, long IDFilial)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL =@"SELECT {0} FROM PVTABELAPRECO PVTB 
	                                INNER JOIN PVTABELAPRECOITEM PVTBI ON PVTBI.IDPVTABELAPRECO = PVTB.IDPVTABELAPRECO
                                    INNER JOIN PVTABELAPRECOFILIAL PVTBF ON PVTBF.IDPVTABELAPRECO = PVTB.IDPVTABELAPRECO
	                                WHERE PVTB.IDPVTABELAPRECO IN({1}, {2}) AND PVTBI.IDPRODUTO = {3} AND PVTBF.IDFILIAL = {4}";
                // string.Format fills in the column list and writes the four numbers as literals;
                // IN({1}, {2}) becomes, for example, IN(12, 15). Passing the same ID twice only
                // repeats it in the list.
                cmd.SQL = string.Format(cmd.SQL, GetStringPersistableAttributes("PVTB"), IDPVTabelaPrecoOrcamento, IDPVTabelaPrecoPotencial, IDProduto, IDFilial);
                return cmd.Open<PVTabelaPreco>();
            }
        }



        /// <summary>
        /// Loads the tables for the given IDs regardless of their validity. The IDs are joined with
        /// ', ' into the IN list as literal numbers, so {3, 7} gives IN (3, 7). IDs with no
        /// matching row are simply absent from the result.
        /// </summary>
        public List<PVTabelaPreco> GetListByListPVTabelaPreco(IEnumerable<long> ListaIDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListPVTabelaPreco(ListaIDPVTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>();
            }
        }


        /// <summary>
        /// Like GetListByListPVTabelaPreco, but keeps only tables current today. IDs that are out
        /// of date or unknown are missing from the result, and the order is whatever the database
        /// returns.
        /// </summary>
        public List<PVTabelaPreco> GetListByListPVTabelaPrecoVigentes(IEnumerable<long> ListaIDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @" 
                             FROM PVTABELAPRECO P
                             WHERE  P.IDPVTABELAPRECO IN (" + string.Join(", ", ListaIDPVTabelaPreco) + @") 
                            AND CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )";
                return oSQL.Open<PVTabelaPreco>();
            }
        }



        /// <summary>
        /// Async counterpart of GetListByListPVTabelaPreco. It writes the same SQL inline instead
        /// of calling PreparaSQLGetListByListPVTabelaPreco, so a change to one copy must be
        /// repeated in the other. Tables are returned regardless of validity.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListByListPVTabelaPrecoAsync(IEnumerable<long> ListaIDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
                                    " + GetStringPersistableAttributes("P") + @" 
                             FROM
                                 PVTABELAPRECO P
                             WHERE
                                 P.IDPVTABELAPRECO IN (" + string.Join(", ", ListaIDPVTabelaPreco) + @") ";
                return await oSQL.OpenAsync<PVTabelaPreco>(false);
            }
        }

        /// <summary>
        /// Builds the by-ID query, with no date filter, used by the synchronous list method.
        /// </summary>
        private void PreparaSQLGetListByListPVTabelaPreco(IEnumerable<long> ListaIDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT
                                    " + GetStringPersistableAttributes("P") + @" 
                             FROM
                                 PVTABELAPRECO P
                             WHERE
                                 P.IDPVTABELAPRECO IN (" + string.Join(", ", ListaIDPVTabelaPreco) + @")";
        }

        /// <summary>
        /// Lists tables of the current business group that are current today and not among the
        /// already-chosen IDs. Results can optionally be filtered by description and capped by
        /// Limit. A null, empty or zero option means no restriction.
        /// </summary>
        public List<PVTabelaPreco> GetTabelaPrecoVigenteByGrupoEmpresarialContextoAtivoNotInListaJaInseridos(long[] listaJaInseridos = null, string IlikeNomeTabelaPreco = null, int? Limit = null)
        {
            // NOT IN needs at least one value, so a missing or empty exclusion list becomes {0}.
            // That value excludes nothing as long as no table has ID 0.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };
            var strPagination = "";
            string strBusca = null;
            // Same web/desktop split as PreparaSQLGetListVigentes, except that the pattern is kept
            // in strBusca. It is bound further down, once the query object has been created.
            if (IlikeNomeTabelaPreco != null && IlikeNomeTabelaPreco != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    strBusca = "%" + IlikeNomeTabelaPreco + "%";
                    IlikeNomeTabelaPreco = " AND P.DESCRICAO ILIKE @BUSCA";
                }
                else
                {
                    strBusca = "%" + IlikeNomeTabelaPreco.ToUpper() + "%";
                    IlikeNomeTabelaPreco = " AND P.DESCRICAO LIKE UPPER(@BUSCA)";
                }
            }
            // A Limit of null or 0 leaves the result unbounded. Any other value, for example 20,
            // appends ' LIMIT 20', written into the SQL as text rather than bound as a parameter.
            if (Limit != null && Limit != 0)
            {
                strPagination = " LIMIT " + Limit;

            }

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The business group is bound as a parameter from Contexto.Instance, while the
                // exclusion list is written in as literal numbers joined with ', '.
                cmd.SQL = @"SELECT
                                    " + GetStringPersistableAttributes("P") + @"                           
                             FROM
                                 PVTABELAPRECO P
                             WHERE
                                     P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                 AND CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                                 AND P.IDPVTABELAPRECO NOT IN(" + string.Join(", ", listaJaInseridos) + @")"; ;
                // Order matters here: the search clause extends WHERE and must come before LIMIT,
                // which has to end the statement.
                cmd.SQL += IlikeNomeTabelaPreco;
                cmd.SQL += strPagination;
                cmd.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // BUSCA is bound only when the search clause was appended, which keeps the
                // parameters in step with the SQL.
                if (strBusca != null)
                    cmd.ParamByName["BUSCA"] = strBusca;
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Lists tables current today that also have a current link to the given branch, minus the
        /// already-chosen IDs, optionally filtered by description. There is no DISTINCT, so a table
        /// with two current links to the same branch appears twice.
        /// </summary>
        public List<PVTabelaPreco> GetTabelaPrecosPorFilialVigente(long IDFilial, long[] listaJaInseridos = null, string IlikeNomeTabelaPreco = null)
        {
            // Uses the same {0} replacement as above, so NOT IN always receives a value.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };
            string strBusca = null;
            if (IlikeNomeTabelaPreco != null && IlikeNomeTabelaPreco != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    strBusca = "%" + IlikeNomeTabelaPreco + "%";
                    IlikeNomeTabelaPreco = " AND P.DESCRICAO ILIKE @BUSCA";
                }
                else
                {
                    strBusca = "%" + IlikeNomeTabelaPreco.ToUpper() + "%";
                    IlikeNomeTabelaPreco = " AND P.DESCRICAO LIKE UPPER(@BUSCA)";
                }
            }

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Both the branch link P2 and the table itself must be current, and each is tested
                // by whole day.
                cmd.SQL = @"SELECT {0}  FROM PVTABELAPRECO P 
		                        INNER JOIN PVTABELAPRECOFILIAL P2 ON P2.IDPVTABELAPRECO = P.IDPVTABELAPRECO 
			                        WHERE P2.IDFILIAL  = {1}
			                        AND CURRENT_DATE BETWEEN DATE(P2.DATAHORAINICIOVIGENCIA) AND COALESCE (DATE(P2.DATAHORAFIMVIGENCIA), CURRENT_DATE)
			                        AND CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )
			                        AND P.IDPVTABELAPRECO NOT IN({2})";
                // string.Format inserts the column list, the branch ID and the joined exclusion
                // list. The search clause is appended after formatting, at the end of WHERE.
                cmd.SQL = string.Format(cmd.SQL, GetStringPersistableAttributes("P"), IDFilial, string.Join(", ", listaJaInseridos));
                cmd.SQL += IlikeNomeTabelaPreco;
                if (strBusca != null)
                    cmd.ParamByName["BUSCA"] = strBusca;
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns tables current today that also have a current branch link, a current link to the
        /// destination state, and at least one current item. DISTINCT keeps one row per table even
        /// when several items or links qualify, and rows are ordered by ID.
        /// </summary>
        public List<PVTabelaPreco> GetVigentePorFilialEntregaUFDestino(long IDFilial, long IdUnidadeFederativa)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The link tables are tested against CURRENT_TIMESTAMP, while the table itself is
                // tested against CURRENT_DATE. For the destination state, a null start is replaced
                // by the current timestamp, so a link with no start date counts as already
                // started.
                cmd.SQL = @"SELECT DISTINCT P.IDPVTABELAPRECO,
                                             P.IDGRUPOEMPRESARIAL,
                                             P.CODIGO,
                                             P.DESCRICAO,
                                             P.IDPVMOEDA,
                                             P.TABELAPRECOFRETECONDICAO,
                                             P.DATAHORAINICIOVIGENCIA,
                                             P.DATAHORAFIMVIGENCIA,
                                             P.IDUSUARIOCADASTRO,
                                             P.DATAHORACADASTRO,	
                                             P.TIPODESCONTOPADRAO,
                                             P.ANTECIPACAOMODALIDADECALCULO,
                                             P.POSTECIPACAOMODALIDADECALCULO
                               FROM PVTABELAPRECO P
                              INNER JOIN PVTABELAPRECOFILIAL TPF ON TPF.IDPVTABELAPRECO = P.IDPVTABELAPRECO 
                                                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              INNER JOIN PVTABELAPRECOUFDESTINO TPUD ON TPUD.IDPVTABELAPRECO = P.IDPVTABELAPRECO 
                                                                    AND CURRENT_TIMESTAMP BETWEEN DATETIME(COALESCE(TPUD.DATAHORAINICIOVIGENCIA, CURRENT_TIMESTAMP)) AND COALESCE(TPUD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              INNER JOIN PVTABELAPRECOITEM PTPI ON PTPI.IDPVTABELAPRECO = P.IDPVTABELAPRECO 
                                                               AND CURRENT_TIMESTAMP BETWEEN DATETIME(PTPI.DATAHORAINICIOVIGENCIA) AND COALESCE(PTPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                              WHERE CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )
                                AND TPF.IDFILIAL = @IDFILIAL
                                AND TPUD.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA
                              ORDER BY P.IDPVTABELAPRECO";
                cmd.ParamByName["IDFILIAL"] = IDFilial;
                cmd.ParamByName["IDUNIDADEFEDERATIVA"] = IdUnidadeFederativa;
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns tables current now for a branch whose destination-state link covers the given
        /// city's state. Each table must also have at least one current item with PRECO above zero
        /// and CUSTOUNITARIO above zero. The optional table ID narrows the check to that single
        /// table.
        /// </summary>
        public List<PVTabelaPreco> GetVigentePorFilialEntregaCidadeDestino(long IDFilial, long IDCidadeDestino, long? IDPVTabelaPreco = null)
        {
            // The city is matched through CIDADE joined on the destination state, so any city of a
            // linked state qualifies. For example, with state 5 linked, every city whose
            // IDUNIDADEFEDERATIVA is 5 finds the table. Unlike the state-only variant, the table
            // itself is tested against CURRENT_TIMESTAMP.
            var strSQL = @"SELECT DISTINCT TP.IDPVTABELAPRECO,
                                            TP.IDGRUPOEMPRESARIAL,
                                            TP.CODIGO,
                                            TP.DESCRICAO,
                                            TP.IDPVMOEDA,
                                            TP.TABELAPRECOFRETECONDICAO,
                                            TP.DATAHORAINICIOVIGENCIA,
                                            TP.DATAHORAFIMVIGENCIA,
                                            TP.IDUSUARIOCADASTRO,
                                            TP.DATAHORACADASTRO,	
                                            TP.TIPODESCONTOPADRAO,
                                            TP.ANTECIPACAOMODALIDADECALCULO,
                                            TP.POSTECIPACAOMODALIDADECALCULO
                              FROM PVTABELAPRECO TP 
                             INNER JOIN PVTABELAPRECOFILIAL TPF ON TPF.IDPVTABELAPRECO = TP.IDPVTABELAPRECO 
                                                               AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE(TPF.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                             INNER JOIN PVTABELAPRECOUFDESTINO TPUD ON TPUD.IDPVTABELAPRECO = TP.IDPVTABELAPRECO 
                                                                   AND CURRENT_TIMESTAMP BETWEEN DATETIME(COALESCE(TPUD.DATAHORAINICIOVIGENCIA, CURRENT_TIMESTAMP)) AND COALESCE(TPUD.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                             INNER JOIN CIDADE CID ON CID.IDUNIDADEFEDERATIVA = TPUD.IDUNIDADEFEDERATIVA
                             INNER JOIN PVTABELAPRECOITEM PTPI ON PTPI.IDPVTABELAPRECO = TP.IDPVTABELAPRECO 
                                                              AND CURRENT_TIMESTAMP BETWEEN DATETIME(PTPI.DATAHORAINICIOVIGENCIA) AND COALESCE(PTPI.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                             WHERE CURRENT_TIMESTAMP BETWEEN DATETIME(TP.DATAHORAINICIOVIGENCIA) AND COALESCE(TP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                               AND TPF.IDFILIAL = @IDFILIAL
                               AND CID.IDCIDADE = @IDCIDADE
                               AND PTPI.PRECO > 0
                               AND PTPI.CUSTOUNITARIO > 0";

            // The extra filter and its parameter are added under the same HasValue test, so they
            // always appear together.
            if (IDPVTabelaPreco.HasValue)
                strSQL += " AND TP.IDPVTABELAPRECO = @IDPVTABELAPRECO";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = strSQL;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDCIDADE"] = IDCidadeDestino;
                if (IDPVTabelaPreco.HasValue)
                    oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco.Value;
                return oSQL.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Lists tables a seller at a branch may use for a product, optionally filtered by
        /// description.
        /// </summary>
        public List<PVTabelaPreco> GetListDisponiveisParaFilialEParaUsuario(long IDFilial, long IDUsuario, long IDProduto, string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListDisponiveisParaFilialEParaUsuario(IDFilial, IDUsuario, IDProduto, Busca, oSQL);
                return oSQL.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Async form sharing the same SQL builder. Awaiting inside the using block keeps the query
        /// object alive until its rows are read.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListDisponiveisParaFilialEParaUsuarioAsync(long IDFilial, long IDUsuario, long IDProduto, string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListDisponiveisParaFilialEParaUsuario(IDFilial, IDUsuario, IDProduto, Busca, oSQL);
                return await oSQL.OpenAsync<PVTabelaPreco>(false);
            }
        }

        /// <summary>
        /// A table qualifies when it is current now, has a current item for the product, and passes
        /// two separate checks, one for sellers and one for branches. For each check, the table
        /// must either have no current link of that kind at all or have a current link to the given
        /// seller or branch. Example: a table linked only to seller 8 is listed for seller 8 and
        /// skipped for seller 9, while a table with no seller links is listed for both.
        /// </summary>
        private void PreparaSQLGetListDisponiveisParaFilialEParaUsuario(long IDFilial, long IDUsuario, long IDProduto, string Busca, ISQLQuery oSQL)
        {
            string strFiltroBusca = string.Empty;

            // Unlike the web/desktop split elsewhere, both sides are upper-cased here, so matching
            // ignores case in every context.
            if (!string.IsNullOrEmpty(Busca))
            {
                strFiltroBusca = " AND UPPER(TAB.DESCRICAO) LIKE @BUSCA";
                oSQL.ParamByName["BUSCA"] = "%" + Busca.ToUpper() + "%";
            }

            oSQL.SQL = @" SELECT
	                            " + GetStringPersistableAttributes("TAB") + @"
                            FROM
	                            PVTABELAPRECO TAB
                            WHERE 
                             CURRENT_TIMESTAMP BETWEEN
	                            DATETIME(TAB.DATAHORAINICIOVIGENCIA)
	                            AND COALESCE(DATETIME(TAB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
				                AND (NOT EXISTS (SELECT 1 FROM PVTABELAPRECOUSUARIO SUB
		                            WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            AND CURRENT_TIMESTAMP BETWEEN
			                            DATETIME(SUB.DATAHORAINICIOVIGENCIA)
			                            AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
	                            OR EXISTS (SELECT 1 FROM PVTABELAPRECOUSUARIO SUB
		                            WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            AND CURRENT_TIMESTAMP BETWEEN
			                            DATETIME(SUB.DATAHORAINICIOVIGENCIA)
			                            AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
		                            AND SUB.IDUSUARIO = @IDUSUARIO))

	                             AND (NOT EXISTS (SELECT 1 FROM PVTABELAPRECOFILIAL SUB
		                            WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            AND CURRENT_TIMESTAMP BETWEEN
			                            DATETIME(SUB.DATAHORAINICIOVIGENCIA)
			                            AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))
	                             OR EXISTS (SELECT 1 FROM PVTABELAPRECOFILIAL SUB
		                            WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            AND CURRENT_TIMESTAMP BETWEEN
			                            DATETIME(SUB.DATAHORAINICIOVIGENCIA)
			                            AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
		                            AND SUB.IDFILIAL = @IDFILIAL))

				                AND (EXISTS (SELECT 1 FROM PVTABELAPRECOITEM PVTPI
						            WHERE PVTPI.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
						            AND PVTPI.IDPRODUTO  = @IDPRODUTO
						            AND CURRENT_TIMESTAMP BETWEEN
		                                    DATETIME(PVTPI.DATAHORAINICIOVIGENCIA)
		                                    AND COALESCE(DATETIME(PVTPI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)))
                                 " + strFiltroBusca;

            // The three parameters are bound after the SQL text is assigned. The query refers to
            // each of them, so every one must be set.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Returns some other table, one whose ID differs from the given one, that has the payment
        /// condition linked directly, or null when none does. Validity dates are ignored, and when
        /// several tables match, the first row returned is used.
        /// </summary>
        public PVTabelaPreco GetByIDPVCondicaoPagamentoDifIDPVTabelaPreco(long IDPVTabelPreco, long IDPVCondicaoPagamento)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOCONDICAO PTPC ON PTPC.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }


        /// <summary>
        /// Same lookup as the previous one, except that the condition is linked at item level
        /// through PVTABELAPRECOITEMCONDICAO instead of on the table.
        /// </summary>
        public PVTabelaPreco GetByIDPVCondicaoPagamentoProjecaoDifIDPVTabelaPreco(long IDPVTabelPreco, long IDPVCondicaoPagamento)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOITEM PTI ON PTI.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                JOIN PVTABELAPRECOITEMCONDICAO PTIC ON PTIC.IDPVTABELAPRECOITEM = PTI.IDPVTABELAPRECOITEM
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTIC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table linked to the branch, ignoring validity dates; the first row
        /// found, or null.
        /// </summary>
        public PVTabelaPreco GetByIDFilialDifIDPVTabelaPreco(long IDPVTabelPreco, long IDFilial)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOFILIAL PTPF ON PTPF.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPF.IDFILIAL = @IDFILIAL";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDFILIAL"] = IDFilial;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table linked to the seller, ignoring validity dates; the first row
        /// found, or null.
        /// </summary>
        public PVTabelaPreco GetByIDUsuarioDifIDPVTabelaPreco(long IDPVTabelPreco, long IDUsuario)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOUSUARIO PTPU ON PTPU.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPU.IDUSUARIO = @IDUSUARIO";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDUSUARIO"] = IDUsuario;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table linked to the destination state, ignoring validity dates; the
        /// first row found, or null.
        /// </summary>
        public PVTabelaPreco GetByIDUnidadeFederativaDifIDPVTabelaPreco(long IDPVTabelPreco, long IDUnidadefederativa)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOUFDESTINO PTPUF ON PTPUF.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPUF.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDUNIDADEFEDERATIVA"] = IDUnidadefederativa;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table linked to the billing location. The value is bound as
        /// IDLOCALFATURAMENTO and compared with the link's IDLOCAL column.
        /// </summary>
        public PVTabelaPreco GetByIDLocalDifIDPVTabelaPreco(long IDPVTabelPreco, long IDLocalFaturamento)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOLOCALFATURAMENTO PTPLF ON PTPLF.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPLF.IDLOCAL = @IDLOCALFATURAMENTO";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDLOCALFATURAMENTO"] = IDLocalFaturamento;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table linked directly to the freight table through
        /// PVTABELAPRECOTABELAFRETE.
        /// </summary>
        public PVTabelaPreco GetByIDTabelaPrecoFreteDifIDPVTabelaPreco(long IDPVTabelPreco, long IDTabelaPrecoFrete)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOTABELAFRETE PTPF ON PTPF.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Returns another table whose payment-condition link carries the freight table, reached
        /// through PVTABELAPRECOCONDICAOTABELAFRETE. Direct freight links are not considered in
        /// this query.
        /// </summary>
        public PVTabelaPreco GetByIDTabelaPrecoFreteCondicaoDifIDPVTabelaPreco(long IDPVTabelPreco, long IDTabelaPrecoFrete)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT " + GetStringPersistableAttributes("PTP") + @"
                                FROM PVTABELAPRECO PTP
                                JOIN PVTABELAPRECOCONDICAO PTPC ON PTPC.IDPVTABELAPRECO = PTP.IDPVTABELAPRECO
                                JOIN PVTABELAPRECOCONDICAOTABELAFRETE PTPCF ON PTPCF.IDPVTABELAPRECOCONDICAO = PTPC.IDPVTABELAPRECOCONDICAO    
                                WHERE PTP.IDPVTABELAPRECO != @IDPVTABELAPRECO AND 
                                      PTPCF.IDTABELAPRECOFRETE = @IDTABELAPRECOFRETE";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
                cmd.ParamByName["IDTABELAPRECOFRETE"] = IDTabelaPrecoFrete;
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Finds a table that has an item for the product with the payment condition attached at
        /// item level. Only IDPVTABELAPRECO is selected, so only that column is read into the
        /// returned object. No validity dates are checked, and with several matches the first row
        /// returned is used.
        /// </summary>
        public async Task<PVTabelaPreco> GetByIDTabelaPrecoPorPlanoSafraAsync(long IDPVCondicaoPagamento, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT ITEM.IDPVTABELAPRECO
	                            FROM PVTABELAPRECOITEM ITEM
	                            INNER JOIN PVTABELAPRECOITEMCONDICAO COND ON COND.IDPVTABELAPRECOITEM = ITEM.IDPVTABELAPRECOITEM
	                            WHERE COND.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
	                              AND IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                return await oSQL.OpenFirstOrDefaultAsync<PVTabelaPreco>(false);
            }
        }

        /// <summary>
        /// Reports whether at least one sales-order item points at the table.
        /// </summary>
        public bool GetJaUtilizadaEmPedidoDeVenda(long IDPVTabelaPreco)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The outer query yields the single value 1 only when the table exists and the
                // EXISTS finds a PVPEDIDOITEM row for it.
                cmd.SQL = @"  SELECT 1
                                FROM 
                                    PVTABELAPRECO P
                                WHERE 
                                    EXISTS (SELECT 1 FROM PVPEDIDOITEM PI WHERE PI.IDPVTABELAPRECO = P.IDPVTABELAPRECO)
                                    AND P.IDPVTABELAPRECO = @IDPVTABELAPRECO";

                cmd.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                // OpenFirstOrDefault<bool> reads that 1 as true. With no row it returns the
                // default, false, which is also the answer for an unknown table ID.
                return cmd.OpenFirstOrDefault<bool>();
            }
        }

        /// <summary>
        /// Lists tables current today, in a currency, with at least one item priced above zero,
        /// that a seller at a branch may use. An IDPVMoeda of 0 or -1 drops the currency clause, so
        /// every currency is listed.
        /// </summary>
        public List<PVTabelaPreco> GetTabelaPrecoVigentePorMoedaFilialVendedor(long IDPVMoeda, long IDFilial, long IDUsuario)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Seller rule: the table passes when it has no current seller link (the TPU row is
                // absent) or a current link to this seller. Branch rule: TPF.IDFILIAL must equal
                // the branch, or TPF.IDFILIAL NOT IN all of the table's branch rows must hold. The
                // NOT IN test is true only when TPF is null and the table has no branch rows of
                // any date, because NULL NOT IN an empty set is true. A table whose branch links
                // have all expired therefore fails both tests. GROUP BY and ORDER BY use column
                // positions.
                cmd.SQL = @"SELECT DISTINCT
                                P.IDPVTABELAPRECO,
                                P.CODIGO,
                                P.DESCRICAO,
                                P.IDPVMOEDA,
                                P.DATAHORAINICIOVIGENCIA,
                                P.DATAHORAFIMVIGENCIA,
                                TPU.IDUSUARIO IDUSUARIOVENDEDOR,
                                TPF.IDFILIAL IDFILIAL
                            FROM
                                PVTABELAPRECO P
                            INNER JOIN PVMOEDA M
                                    ON M.IDPVMOEDA = P.IDPVMOEDA
                            INNER JOIN PVTABELAPRECOITEM ITEM ON ITEM.IDPVTABELAPRECO = P.IDPVTABELAPRECO AND ITEM.PRECO > 0
                            LEFT JOIN PVTABELAPRECOUSUARIO TPU 
                                ON TPU.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPU.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPU.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
                            LEFT JOIN PVTABELAPRECOFILIAL TPF 
                                ON	TPF.IDPVTABELAPRECO = P.IDPVTABELAPRECO
                                AND CURRENT_DATE BETWEEN DATE(TPF.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(TPF.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
                            WHERE
                                ((TPU.IDPVTABELAPRECOUSUARIO IS NULL OR TPU.IDUSUARIO = @IDUSUARIO) AND ((TPF.IDFILIAL NOT IN (SELECT IDFILIAL FROM PVTABELAPRECOFILIAL WHERE IDPVTABELAPRECO = P.IDPVTABELAPRECO)) OR TPF.IDFILIAL = @IDFILIAL)) " +
                                (IDPVMoeda != -1 && IDPVMoeda != 0 ? " AND M.IDPVMOEDA = @IDPVMOEDA " : "") +
                                " AND CURRENT_DATE BETWEEN DATE(P.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(P.DATAHORAFIMVIGENCIA), CURRENT_DATE )" +
                                @"
                                GROUP BY  1,7,8 
                                ORDER BY  3 ASC, 1 ";
                // Parameters are bound by name, so the currency value is set even when its clause
                // is left out.
                cmd.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                cmd.ParamByName["IDUSUARIO"] = IDUsuario;
                cmd.ParamByName["IDFILIAL"] = IDFilial;
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Ranks the tables that may price a product for a full sale context: currency, payment
        /// condition, seller, branch, destination state and billing-location state. Each table must
        /// be current now, in the currency, and have a current item for the product. Rows come back
        /// most specific first.
        /// </summary>
        public List<ContainerBuscaTabelaPreco> GetListByContainerBuscaTabelaPrecoBuscaPreco(ContainerBuscaTabelaPrecoBuscaPreco containerBuscaTabelaPrecoBuscaPreco)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // For each scope, the CTE turns the table's link into a value to compare with the
                // context. A current link equal to the context returns that value, an expired one
                // returns -1, a link to something else returns that other ID, and no link returns
                // the context value itself. Example with branch 3: linked to 3 and current gives 3
                // (kept), linked to 4 gives 4 (dropped), no link gives 3 (kept), linked to 3 but
                // expired gives -1 (dropped). COMBINACOES counts non-null links, from 0 to 5.
                cmd.SQL = @"WITH TABELAPRECOGERAL AS (
	                            SELECT DISTINCT
	                            TAB.IDPVTABELAPRECO
	                            , CASE 
		                            WHEN TABCON.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO THEN
		                            CASE WHEN CURRENT_TIMESTAMP BETWEEN DATETIME(TABCON.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TABCON.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP) 
			                            THEN TABCON.IDPVCONDICAOPAGAMENTO
			                            ELSE -1
		                            END
		                            ELSE COALESCE(TABCON.IDPVCONDICAOPAGAMENTO, @IDPVCONDICAOPAGAMENTO) 
	                            END AS IDPVCONDICAOPAGAMENTO
	                            , CASE 
		                            WHEN TABUSER.IDUSUARIO = @IDUSUARIO THEN
			                            CASE WHEN CURRENT_TIMESTAMP BETWEEN DATETIME(TABUSER.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TABUSER.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
			                            THEN TABUSER.IDUSUARIO
			                            ELSE -1
		                            END
		                            ELSE COALESCE(TABUSER.IDUSUARIO, @IDUSUARIO)
	                            END AS IDUSUARIO
	                            , CASE 
		                            WHEN TABFILIAL.IDFILIAL = @IDFILIAL THEN
			                            CASE WHEN CURRENT_TIMESTAMP BETWEEN DATETIME(TABFILIAL.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TABFILIAL.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
			                            THEN TABFILIAL.IDFILIAL
			                            ELSE -1
		                            END
		                            ELSE COALESCE(TABFILIAL.IDFILIAL, @IDFILIAL)
	                            END AS IDFILIAL
	                            , CASE
		                            WHEN TABDESTINO.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA THEN
			                            CASE WHEN CURRENT_TIMESTAMP BETWEEN DATETIME(TABDESTINO.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TABDESTINO.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
			                            THEN TABDESTINO.IDUNIDADEFEDERATIVA
			                            ELSE -1
		                            END
		                            ELSE COALESCE(TABDESTINO.IDUNIDADEFEDERATIVA, @IDUNIDADEFEDERATIVA)
	                            END AS IDUFDESTINO
	                            , CASE 
		                            WHEN TABCIDADE.IDUNIDADEFEDERATIVA = @IDUFLOCALFAT
		                            	 AND TABCIDADE.IDCIDADE = TABLOCAL.IDCIDADE 
		                            	 AND TABLOCAL.IDLOCAL = TABLOCALFAT.IDLOCAL THEN
			                            CASE WHEN CURRENT_TIMESTAMP BETWEEN DATETIME(TABLOCALFAT.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TABLOCALFAT.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
			                            THEN TABCIDADE.IDUNIDADEFEDERATIVA
			                            ELSE -1
		                            END
		                            ELSE COALESCE(TABCIDADE.IDUNIDADEFEDERATIVA, @IDUFLOCALFAT) 
	                            END AS IDLOCAL
	                            , (CASE WHEN TABCON.IDPVCONDICAOPAGAMENTO IS NOT NULL THEN 1 ELSE 0 END
		                            + CASE WHEN TABUSER.IDUSUARIO IS NOT NULL THEN 1 ELSE 0 END
		                            + CASE WHEN TABFILIAL.IDFILIAL IS NOT NULL THEN 1 ELSE 0 END
		                            + CASE WHEN TABDESTINO.IDUNIDADEFEDERATIVA IS NOT NULL THEN 1 ELSE 0 END
		                            + CASE WHEN TABLOCAL.IDLOCAL IS NOT NULL THEN 1 ELSE 0 END) AS COMBINACOES
	                            FROM
		                            PVTABELAPRECO TAB
		                            LEFT JOIN PVTABELAPRECOCONDICAO TABCON
			                            ON TABCON.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            LEFT JOIN PVTABELAPRECOUSUARIO TABUSER
			                            ON TABUSER.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            LEFT JOIN PVTABELAPRECOFILIAL TABFILIAL
			                            ON TABFILIAL.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            LEFT JOIN PVTABELAPRECOUFDESTINO TABDESTINO
			                            ON TABDESTINO.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
		                            LEFT JOIN PVTABELAPRECOLOCALFATURAMENTO TABLOCALFAT
			                            ON TABLOCALFAT.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                                    LEFT JOIN LOCAL TABLOCAL 
										ON TABLOCAL.IDLOCAL = TABLOCALFAT.IDLOCAL
										LEFT JOIN CIDADE TABCIDADE
											ON TABCIDADE.IDCIDADE = TABLOCAL.IDCIDADE

	                            WHERE
		                            TAB.IDPVMOEDA = @IDPVMOEDA
		                            AND CURRENT_TIMESTAMP BETWEEN DATETIME(TAB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TAB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
		                            AND EXISTS (SELECT 1 FROM PVTABELAPRECOITEM TPI
					                            WHERE TPI.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                            AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPI.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(TPI.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
					                            AND TPI.IDPRODUTO = @IDPRODUTO))
                            SELECT
	                            TABELAPRECOGERAL.*,
                                CASE WHEN TABELAPRECOGERAL.COMBINACOES = 5 THEN 1 ELSE 0 END AS COMBINACAOCOMPLETA
                            FROM
	                            TABELAPRECOGERAL
                            WHERE
	                            (IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO OR IDPVCONDICAOPAGAMENTO IS NOT NULL)
	                            AND IDUSUARIO = @IDUSUARIO
	                            AND IDFILIAL = @IDFILIAL
	                            AND IDUFDESTINO = @IDUNIDADEFEDERATIVA 
	                            AND IDLOCAL = @IDUFLOCALFAT
                            ORDER BY
	                            COMBINACOES DESC";

                // A missing payment condition becomes -1. The outer test on IDPVCONDICAOPAGAMENTO
                // accepts any non-null value, so, unlike the other four scopes, a table linked to
                // another condition or to an expired one is still returned. The condition only
                // affects the reported column and COMBINACOES. @IDUFLOCALFAT receives the
                // container's IDlocal and is compared with the billing city's state held in the
                // IDLOCAL column.
                cmd.ParamByName["IDPVCONDICAOPAGAMENTO"] = containerBuscaTabelaPrecoBuscaPreco.IDPVCondicaoPagamento ?? -1;
                cmd.ParamByName["IDUSUARIO"] = containerBuscaTabelaPrecoBuscaPreco.IDUsuario;
                cmd.ParamByName["IDFILIAL"] = containerBuscaTabelaPrecoBuscaPreco.IDFilial;
                cmd.ParamByName["IDUNIDADEFEDERATIVA"] = containerBuscaTabelaPrecoBuscaPreco.IDUFDestino;
                cmd.ParamByName["IDUFLOCALFAT"] = containerBuscaTabelaPrecoBuscaPreco.IDlocal;
                cmd.ParamByName["IDPVMOEDA"] = containerBuscaTabelaPrecoBuscaPreco.IDPVMoeda;
                cmd.ParamByName["IDPRODUTO"] = containerBuscaTabelaPrecoBuscaPreco.IDProduto;

                // The CTE produces one row per combination of link rows, so a single table can
                // appear more than once. ORDER BY COMBINACOES DESC puts the most-linked rows
                // first, and COMBINACAOCOMPLETA is 1 only when all five scopes are linked.
                return cmd.Open<ContainerBuscaTabelaPreco>();
            }
        }

        /// <summary>
        /// Filters the given IDs down to tables in the currency, ignoring validity dates.
        /// </summary>
        public List<long> GetListIDsComMoeda(IEnumerable<long> IDsTabelaPreco, long IDMoeda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComMoeda(IDsTabelaPreco, IDMoeda, oSQL);
                // Each mapped row supplies only its ID, since the select list holds just
                // IDPVTABELAPRECO. The result is a plain ID list in no defined order.
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form. The await stays inside using so the query object lives until its rows have
        /// been read.
        /// </summary>
        public async Task<List<long>> GetListIDsComMoedaAsync(IEnumerable<long> IDsTabelaPreco, long IDMoeda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComMoeda(IDsTabelaPreco, IDMoeda, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// The IDs are written into IN as literals and the currency is bound. For example, IDs {3,
        /// 7} with currency 2 keep whichever of 3 and 7 use currency 2.
        /// </summary>
        private void PreparaSQLGetListIDsComMoeda(IEnumerable<long> IDsTabelaPreco, long IDMoeda, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                            FROM
                                PVTABELAPRECO TAB
                            WHERE
                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
                                AND TAB.IDPVMOEDA = @IDPVMOEDA";
            oSQL.ParamByName["IDPVMOEDA"] = IDMoeda;
        }

        /// <summary>
        /// Returns the given IDs that have no current payment-condition link. A table whose
        /// condition links have all expired counts as having none.
        /// </summary>
        public async Task<List<long>> GetListIDsSemCondicaoVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // NOT EXISTS applies the timestamp window to PVTABELAPRECOCONDICAO rows, so only
                // current links block a table.
                oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";

                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Returns the given IDs whose tables are open to the payment condition.
        /// </summary>
        public List<long> GetListIDsComCondicaoVigente(IEnumerable<long> IDsTabelaPreco, long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComCondicaoVigente(IDsTabelaPreco, IDPVCondicaoPagamento, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing PreparaSQLGetListIDsComCondicaoVigente.
        /// </summary>
        public async Task<List<long>> GetListIDsComCondicaoVigenteAsync(IEnumerable<long> IDsTabelaPreco, long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComCondicaoVigente(IDsTabelaPreco, IDPVCondicaoPagamento, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// A table passes when it has a current link to the condition, or when it has no condition
        /// link at all. The second test ignores dates. A table whose only condition links are
        /// expired, or point to other conditions, therefore passes neither test.
        /// </summary>
        private void PreparaSQLGetListIDsComCondicaoVigente(IEnumerable<long> IDsTabelaPreco, long IDPVCondicaoPagamento, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND (EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
						                                AND SUB.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO)
                                          
                                                OR NOT EXISTS (SELECT 1 FROM PVTABELAPRECOCONDICAO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO )); ";

            oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
        }

        /// <summary>
        /// Filters the given IDs by the table's TABELAPRECOTROCA setting.
        /// </summary>
        public List<long> GetListIDsTrocaVigente(IEnumerable<long> IDsTabelaPreco, bool Troca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsTrocaVigente(IDsTabelaPreco, Troca, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsTrocaVigenteAsync(IEnumerable<long> IDsTabelaPreco, bool Troca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsTrocaVigente(IDsTabelaPreco, Troca, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        private void PreparaSQLGetListIDsTrocaVigente(IEnumerable<long> IDsTabelaPreco, bool Troca, ISQLQuery oSQL)
        {
            string strwherefinal = string.Empty;

            // Value 2 passes either way. Otherwise, Troca true needs 1 and Troca false needs 0,
            // with null read as 0. Example: a table with null passes when Troca is false and fails
            // when Troca is true.
            if (Troca)
            {
                strwherefinal = @" AND (TAB.TABELAPRECOTROCA = 2 OR COALESCE(TAB.TABELAPRECOTROCA, 0) = 1)";
            }
            else
            {
                strwherefinal = @" AND (TAB.TABELAPRECOTROCA = 2 OR COALESCE(TAB.TABELAPRECOTROCA, 0) = 0)";
            }

            // Only the IN list and the TABELAPRECOTROCA test apply; validity dates are not
            // checked.
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                " + strwherefinal;
        }

        /// <summary>
        /// Returns the given IDs that have no current seller link, meaning tables not restricted to
        /// particular sellers.
        /// </summary>
        public List<long> GetListIDsSemVendedorVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemVendedorVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemVendedorVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemVendedorVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// NOT EXISTS looks only at current PVTABELAPRECOUSUARIO rows, so a table whose seller
        /// links have all expired passes.
        /// </summary>
        private void PreparaSQLGetListIDsSemVendedorVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOUSUARIO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that have a current link to the seller.
        /// </summary>
        public List<long> GetListIDsComVendedorVigente(IEnumerable<long> IDsTabelaPreco, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComVendedorVigente(IDsTabelaPreco, IDUsuario, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsComVendedorVigenteAsync(IEnumerable<long> IDsTabelaPreco, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComVendedorVigente(IDsTabelaPreco, IDUsuario, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// A current link to another seller does not count. Tables with no seller link at all are
        /// not returned here; GetListIDsSemVendedorVigente covers those.
        /// </summary>
        private void PreparaSQLGetListIDsComVendedorVigente(IEnumerable<long> IDsTabelaPreco, long IDUsuario, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOUSUARIO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
						                                AND SUB.IDUSUARIO = @IDUSUARIO)";

            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Returns the given IDs that have no current branch link.
        /// </summary>
        public List<long> GetListIDsSemFilialVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemFilialVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemFilialVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemFilialVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// The window test ignores expired branch links, so they do not block a table.
        /// </summary>
        private void PreparaSQLGetListIDsSemFilialVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOFILIAL SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that have no current harvest link.
        /// </summary>
        public List<long> GetListIDsSemSafraVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemSafraVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemSafraVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemSafraVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// NOT EXISTS over current PVTABELAPRECOSAFRA rows; expired harvest links do not block a
        /// table.
        /// </summary>
        private void PreparaSQLGetListIDsSemSafraVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOSAFRA SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that have a current link to the harvest. When a stock cycle is
        /// given, a current link to any harvest of that cycle also counts.
        /// </summary>
        public List<long> GetListIDsComSafraVigente(IEnumerable<long> IDsTabelaPreco, long IDSafra, long? IDEstoqueCiclo = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComSafraVigente(IDsTabelaPreco, IDSafra, oSQL, IDEstoqueCiclo);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form. Here IDSafra may be null, and the builder turns null into -1.
        /// </summary>
        public async Task<List<long>> GetListIDsComSafraVigenteAsync(IEnumerable<long> IDsTabelaPreco, long? IDSafra, long? IDEstoqueCiclo = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComSafraVigente(IDsTabelaPreco, IDSafra, oSQL, IDEstoqueCiclo);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// SAFRA is joined inside the EXISTS so that the linked harvest's stock cycle can be
        /// tested.
        /// </summary>
        private void PreparaSQLGetListIDsComSafraVigente(IEnumerable<long> IDsTabelaPreco, long? IDSafra, ISQLQuery oSQL, long? IDEstoqueCiclo = null)
        {
            string strFilterIDEstoqueCiclo = string.Empty;

            // With a cycle, a link passes when its harvest belongs to the cycle or is the given
            // harvest; for example, cycle 4 with harvest 10 accepts harvest 10 and every harvest
            // whose IDESTOQUECICLO is 4. Without a cycle, only the given harvest passes.
            if (IDEstoqueCiclo != null)
            {
                strFilterIDEstoqueCiclo = @" AND (S.IDESTOQUECICLO = @IDESTOQUECICLO OR SUB.IDSAFRA = @IDSAFRA)";
            }
            else
            {
                strFilterIDEstoqueCiclo = @" AND SUB.IDSAFRA = @IDSAFRA";
            }

            // Validity is checked on the link row, not on the harvest. The chosen filter is
            // appended inside the EXISTS, before its closing parenthesis.
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOSAFRA SUB
                                                INNER JOIN SAFRA S ON S.IDSAFRA = SUB.IDSAFRA
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                                    " + strFilterIDEstoqueCiclo + @")";

            // Null values become -1, so both parameters always carry a value.
            oSQL.ParamByName["IDSAFRA"] = IDSafra ?? -1;
            oSQL.ParamByName["IDESTOQUECICLO"] = IDEstoqueCiclo ?? -1;
        }

        /// <summary>
        /// Returns the given IDs that have no current partner-type link. With
        /// VemDaTelaConsultaPrecoEstoque true, no partner-type filter is applied, and every given
        /// ID that exists is returned.
        /// </summary>
        public List<long> GetListIDsSemTipoParceiroVigente(IEnumerable<long> IDsTabelaPreco, bool VemDaTelaConsultaPrecoEstoque = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (VemDaTelaConsultaPrecoEstoque)
                    PreparaSQLGetListIDsSemTipoParceiroVigenteParaConsultaPrecoEstoque(IDsTabelaPreco, oSQL);
                else
                    PreparaSQLGetListIDsSemTipoParceiroVigente(IDsTabelaPreco, oSQL);
                // These queries alias the ID as CHAVELONG and read it through
                // EntidadeGenerica.ChaveLong. The SQL alias and the mapped type must match.
                return oSQL.Open<EntidadeGenerica>()
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form with the same choice of builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemTipoParceiroVigenteAsync(IEnumerable<long> IDsTabelaPreco, bool VemDaTelaConsultaPrecoEstoque = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (VemDaTelaConsultaPrecoEstoque)
                    PreparaSQLGetListIDsSemTipoParceiroVigenteParaConsultaPrecoEstoque(IDsTabelaPreco, oSQL);
                else
                    PreparaSQLGetListIDsSemTipoParceiroVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<EntidadeGenerica>(false))
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// No partner-type test at all; only the existence of each table row is checked.
        /// </summary>
        private void PreparaSQLGetListIDsSemTipoParceiroVigenteParaConsultaPrecoEstoque(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS CHAVELONG
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")";
        }

        /// <summary>
        /// NOT EXISTS over current PVTABELAPRECOTIPOPARCEIRO rows.
        /// </summary>
        private void PreparaSQLGetListIDsSemTipoParceiroVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS CHAVELONG
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOTIPOPARCEIRO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs whose tables are open to any of the partner types.
        /// </summary>
        public List<long> GetListIDsComTipoParceiroVigente(IEnumerable<long> IDsTabelaPreco, long[] IDsTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComTipoParceiroVigente(IDsTabelaPreco, IDsTipoParceiro, oSQL);
                return oSQL.Open<EntidadeGenerica>()
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsComTipoParceiroVigenteAsync(IEnumerable<long> IDsTabelaPreco, long[] IDsTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComTipoParceiroVigente(IDsTabelaPreco, IDsTipoParceiro, oSQL);
                return (await oSQL.OpenAsync<EntidadeGenerica>(false))
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// A table passes with a current link to one of IDsTipoParceiro, or with zero current
        /// partner-type links. Example: types {1, 2} keep a table linked to 2 and a table whose
        /// only links have expired, and drop a table linked only to 3. Both ID lists are written in
        /// as literals.
        /// </summary>
        private void PreparaSQLGetListIDsComTipoParceiroVigente(IEnumerable<long> IDsTabelaPreco, long[] IDsTipoParceiro, ISQLQuery oSQL)
        {

            oSQL.SQL = @"SELECT TAB.IDPVTABELAPRECO AS CHAVELONG
                            FROM PVTABELAPRECO TAB
                           WHERE TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                         AND (EXISTS (SELECT 1 
                                            FROM PVTABELAPRECOTIPOPARCEIRO SUB
					                           WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                             AND CURRENT_TIMESTAMP BETWEEN DATETIME(SUB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
					                             AND SUB.IDTIPOPARCEIRO IN (" + string.Join(", ", IDsTipoParceiro) + @"))
                                              OR (SELECT COUNT(1) 
                                                    FROM PVTABELAPRECOTIPOPARCEIRO SUB
					                               WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                 AND CURRENT_TIMESTAMP BETWEEN DATETIME(SUB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)) = 0)";
        }

        /// <summary>
        /// Returns the given IDs that have a current link to the branch.
        /// </summary>
        public List<long> GetListIDsComFilialVigente(IEnumerable<long> IDsTabelaPreco, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComFilialVigente(IDsTabelaPreco, IDFilial, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsComFilialVigenteAsync(IEnumerable<long> IDsTabelaPreco, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComFilialVigente(IDsTabelaPreco, IDFilial, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Only tables explicitly linked to the branch pass. Tables without branch restrictions
        /// come from GetListIDsSemFilialVigente.
        /// </summary>
        private void PreparaSQLGetListIDsComFilialVigente(IEnumerable<long> IDsTabelaPreco, long IDFilial, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOFILIAL SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
						                                AND SUB.IDFILIAL = @IDFILIAL)";
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }

        /// <summary>
        /// Returns the given IDs that have no current destination-state link.
        /// </summary>
        public List<long> GetListIDsSemUfDestinoVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemUfDestinoVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemUfDestinoVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemUfDestinoVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// NOT EXISTS over current PVTABELAPRECOUFDESTINO rows.
        /// </summary>
        private void PreparaSQLGetListIDsSemUfDestinoVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOUFDESTINO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that have a current link to the destination state.
        /// </summary>
        public List<long> GetListIDsComUFDestinoVigente(IEnumerable<long> IDsTabelaPreco, long IDUnidadeFederativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComUFDestinoVigente(IDsTabelaPreco, IDUnidadeFederativa, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsComUFDestinoVigenteAsync(IEnumerable<long> IDsTabelaPreco, long IDUnidadeFederativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComUFDestinoVigente(IDsTabelaPreco, IDUnidadeFederativa, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Tables with no state links at all are not returned here.
        /// </summary>
        private void PreparaSQLGetListIDsComUFDestinoVigente(IEnumerable<long> IDsTabelaPreco, long IDUnidadeFederativa, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOUFDESTINO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
						                                AND SUB.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA)";

            oSQL.ParamByName["IDUNIDADEFEDERATIVA"] = IDUnidadeFederativa;
        }

        /// <summary>
        /// Returns the given IDs that have no current billing-location link.
        /// </summary>
        public List<long> GetListIDsSemLocalVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemLocalVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsSemLocalVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemLocalVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// NOT EXISTS over current PVTABELAPRECOLOCALFATURAMENTO rows.
        /// </summary>
        private void PreparaSQLGetListIDsSemLocalVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that have a current link to the billing location.
        /// </summary>
        public List<long> GetListIDsComLocalVigente(IEnumerable<long> IDsTabelaPreco, long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComLocalVigente(IDsTabelaPreco, IDLocal, oSQL);
                return oSQL.Open<PVTabelaPreco>()
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// Async form sharing the same builder.
        /// </summary>
        public async Task<List<long>> GetListIDsComLocalVigenteAsync(IEnumerable<long> IDsTabelaPreco, long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComLocalVigente(IDsTabelaPreco, IDLocal, oSQL);
                return (await oSQL.OpenAsync<PVTabelaPreco>(false))
                           .Select(x => x.IDPVTabelaPreco)
                           .ToList();
            }
        }

        /// <summary>
        /// The link is compared with the location ID itself, whereas
        /// GetListByContainerBuscaTabelaPrecoBuscaPreco compares the state of the location's city.
        /// </summary>
        private void PreparaSQLGetListIDsComLocalVigente(IEnumerable<long> IDsTabelaPreco, long IDLocal, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS IDPVTABELAPRECO
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND EXISTS (SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
						                                AND SUB.IDLOCAL = @IDLOCAL)";

            oSQL.ParamByName["IDLOCAL"] = IDLocal;
        }

        /// <summary>
        /// Returns the given IDs that have no current business-area link, read through CHAVELONG.
        /// </summary>
        public async Task<List<long>> GetListIDsSemAreaNegocioVigenteAsync(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemAreaNegocioVigente(IDsTabelaPreco, oSQL);
                return (await oSQL.OpenAsync<EntidadeGenerica>(false))
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// Synchronous form sharing the same builder.
        /// </summary>
        public List<long> GetListIDsSemAreaNegocioVigente(IEnumerable<long> IDsTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsSemAreaNegocioVigente(IDsTabelaPreco, oSQL);
                return oSQL.Open<EntidadeGenerica>()
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// NOT EXISTS over current PVTABELAPRECOAREANEGOCIO rows.
        /// </summary>
        private void PreparaSQLGetListIDsSemAreaNegocioVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"  SELECT
	                                TAB.IDPVTABELAPRECO AS CHAVELONG
                                FROM
	                                PVTABELAPRECO TAB
                                WHERE
	                                TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                                AND NOT EXISTS (SELECT 1 FROM PVTABELAPRECOAREANEGOCIO SUB
					                                WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                AND CURRENT_TIMESTAMP BETWEEN
						                                DATETIME(SUB.DATAHORAINICIOVIGENCIA)
						                                AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP))";
        }

        /// <summary>
        /// Returns the given IDs that match the business areas. The flag decides whether tables
        /// with no area restriction also pass.
        /// </summary>
        public async Task<List<long>> GetListIDsComAreaNegocioVigenteAsync(IEnumerable<long> IDsTabelaPreco, long[] IDsAreaNegocio, bool ConsultarApenasTabelasPorAreaNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComAreaNegocioVigente(IDsTabelaPreco, oSQL, IDsAreaNegocio, ConsultarApenasTabelasPorAreaNegocio);
                return (await oSQL.OpenAsync<EntidadeGenerica>(false))
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// Synchronous form sharing the same builder.
        /// </summary>
        public List<long> GetListIDsComAreaNegocioVigente(IEnumerable<long> IDsTabelaPreco, long[] IDsAreaNegocio, bool ConsultarApenasTabelasPorAreaNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsComAreaNegocioVigente(IDsTabelaPreco, oSQL, IDsAreaNegocio, ConsultarApenasTabelasPorAreaNegocio);
                return oSQL.Open<EntidadeGenerica>()
                           .Select(x => x.ChaveLong)
                           .ToList();
            }
        }

        /// <summary>
        /// Builds one of two queries, chosen by the flag and the number of areas.
        /// </summary>
        private void PreparaSQLGetListIDsComAreaNegocioVigente(IEnumerable<long> IDsTabelaPreco, ISQLQuery oSQL, long[] IDsAreaNegocio, bool ConsultarApenasTabelasPorAreaNegocio = false)
        {
            // Strict mode needs both exactly one area and the flag. Count() on the array equals
            // its Length, and & evaluates both sides. With two or more areas the flag has no
            // effect.
            if (IDsAreaNegocio.Count() == 1 & ConsultarApenasTabelasPorAreaNegocio)
            {
                // Strict mode keeps only tables with a current link to the single area.
                oSQL.SQL = @"SELECT TAB.IDPVTABELAPRECO AS CHAVELONG
                            FROM PVTABELAPRECO TAB
                           WHERE TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                         AND (EXISTS (SELECT 1 
                                            FROM PVTABELAPRECOAREANEGOCIO SUB
					                           WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                             AND CURRENT_TIMESTAMP BETWEEN DATETIME(SUB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
					                             AND SUB.IDAREANEGOCIO IN (" + string.Join(", ", IDsAreaNegocio) + @")))";
            }
            else
            {
                // Lenient mode keeps tables with a current link to any listed area, or with no
                // current area link at all. Example: areas {5, 6} keep tables linked to 6 and
                // tables without area links.
                oSQL.SQL = @"SELECT TAB.IDPVTABELAPRECO AS CHAVELONG
                            FROM PVTABELAPRECO TAB
                           WHERE TAB.IDPVTABELAPRECO IN (" + string.Join(", ", IDsTabelaPreco) + @")
	                         AND (EXISTS (SELECT 1 
                                            FROM PVTABELAPRECOAREANEGOCIO SUB
					                           WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                             AND CURRENT_TIMESTAMP BETWEEN DATETIME(SUB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)
					                             AND SUB.IDAREANEGOCIO IN (" + string.Join(", ", IDsAreaNegocio) + @"))
                                              OR (SELECT COUNT(1) 
                                                    FROM PVTABELAPRECOAREANEGOCIO SUB
					                               WHERE SUB.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
					                                 AND CURRENT_TIMESTAMP BETWEEN DATETIME(SUB.DATAHORAINICIOVIGENCIA) AND COALESCE(DATETIME(SUB.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)) = 0)";
            }
        }

        /// <summary>
        /// Lists the users who registered projections on price-table items, restricted by the
        /// report's filters and by Pesquisa in the user's name. There is no fallback here, so no
        /// match gives an empty list.
        /// </summary>
        public List<Usuario> GetUsuarioVinculoTabelaPrecoItemProjecao(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // AjustaCondicoesSeletor fills the five fragments by ref and returns the
                // date-range fragment. Fragments left empty add nothing to the SQL.
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                // Only projections whose start is at or before NOW() count. The fragments follow
                // in a fixed order, each beginning with AND, so WHERE 1 = 1 keeps the statement
                // valid when none of them is set.
                cmd.SQL = @"SELECT DISTINCT
                            U.IDUSUARIO, U.NOME
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            
                            WHERE 1 = 1
                            AND U.NOME ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                // All four parameters are bound whether or not their fragment is present. Pesquisa
                // is wrapped in %, so an empty or null Pesquisa gives '%%', which matches every
                // non-null name.
                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                return cmd.Open<Usuario>();
            }
        }

        /// <summary>
        /// Lists payment conditions linked to tables that pass the report filters, searched by
        /// description. When none match, every condition whose description matches is listed
        /// instead.
        /// </summary>
        public List<PVCondicaoPagamento> GetCondicaoPagamentoRelatorioHistoricoPVTabelaPrecoFiltro(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                // Requires a table-level condition link through PVTABELAPRECOCONDICAO; item-level
                // condition links play no part here.
                cmd.SQL = @"SELECT DISTINCT
                            CP.IDPVCONDICAOPAGAMENTO, CP.DESCRICAO 
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOCONDICAO TPC ON TPC.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
							INNER JOIN PVCONDICAOPAGAMENTO CP ON CP.IDPVCONDICAOPAGAMENTO = TPC.IDPVCONDICAOPAGAMENTO
                            
                            WHERE 1 = 1
                            AND CP.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                // The count of this first result decides which path is taken.
                var retorno = cmd.Open<PVCondicaoPagamento>();

                // An empty filtered result falls back to a plain search over PVCONDICAOPAGAMENTO
                // that ignores every report filter, so the list is non-empty whenever any
                // description matches the text.
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    // The same command object is reused with new SQL, and the PESQUISA parameter
                    // it needs is still bound.
                    cmd.SQL = @"SELECT DISTINCT
                            CP.IDPVCONDICAOPAGAMENTO, CP.DESCRICAO 
                            FROM PVCONDICAOPAGAMENTO CP
                            WHERE 1 = 1
                            AND CP.DESCRICAO ILIKE @PESQUISA";
                    retorno = cmd.Open<PVCondicaoPagamento>();

                    return retorno;
                }
            }
        }

        /// <summary>
        /// Lists freight tables linked directly to tables that pass the report filters, falling
        /// back to all freight tables matching the text.
        /// </summary>
        public List<TabelaPrecoFrete> GetTabelaFreteRelatorioHistoricoPVTabelaPrecoFiltro(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                cmd.SQL = @"SELECT DISTINCT
                            TPF.IDTABELAPRECOFRETE, TPF.DESCRICAO
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOTABELAFRETE TPTF ON TPTF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                            INNER JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = TPTF.IDTABELAPRECOFRETE
                            
                            WHERE 1 = 1
                            AND TPF.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                // An empty filtered result triggers the plain search over TABELAPRECOFRETE.
                var retorno = cmd.Open<TabelaPrecoFrete>();
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            TPF.IDTABELAPRECOFRETE, TPF.DESCRICAO
                            FROM TABELAPRECOFRETE TPF
                            WHERE 1 = 1
                            AND TPF.DESCRICAO ILIKE @PESQUISA";
                    retorno = cmd.Open<TabelaPrecoFrete>();
                    return retorno;
                }

            }
        }

        /// <summary>
        /// Lists sellers linked to tables that pass the report filters. VENDEDOR is a second
        /// USUARIO alias, separate from U, the user who registered the projection. The IDUsuario
        /// filter and this list therefore refer to different links.
        /// </summary>
        public List<Usuario> GetSeletorVendedor(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                cmd.SQL = @"SELECT DISTINCT
                            VENDEDOR.IDUSUARIO, VENDEDOR.NOME
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOUSUARIO TPU ON TPU.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO 
							INNER JOIN USUARIO VENDEDOR ON VENDEDOR.IDUSUARIO = TPU.IDUSUARIO
                            
                            WHERE 1 = 1
                            AND VENDEDOR.NOME ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                var retorno = cmd.Open<Usuario>();
                // When no linked seller matches, every user whose name matches is offered.
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            VENDEDOR.IDUSUARIO, VENDEDOR.NOME
                            FROM USUARIO VENDEDOR
                            WHERE 1 = 1
                            AND VENDEDOR.NOME ILIKE @PESQUISA";
                    retorno = cmd.Open<Usuario>();
                    return retorno;
                }

            }
        }

        /// <summary>
        /// Lists branches linked to tables that pass the report filters, named by their LOCAL
        /// description.
        /// </summary>
        public List<Filial> GetSeletorFilial(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                // The branch's display name comes from LOCAL through F.IDLOCAL, and is aliased
                // DESCRICAOFILIAL so it maps onto Filial.
                cmd.SQL = @"SELECT DISTINCT
                            F.IDFILIAL, L.DESCRICAO AS DESCRICAOFILIAL
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOFILIAL TPFILIAL ON TPFILIAL.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
							INNER JOIN FILIAL F ON F.IDFILIAL = TPFILIAL.IDFILIAL 
                            INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            
                            WHERE 1 = 1
                            AND L.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                var retorno = cmd.Open<Filial>();
                // The fallback lists every branch whose location description matches.
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            F.IDFILIAL, L.DESCRICAO AS DESCRICAOFILIAL
                            FROM FILIAL F
                            INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            WHERE 1 = 1
                            AND L.DESCRICAO ILIKE @PESQUISA";
                    retorno = cmd.Open<Filial>();
                    return retorno;
                }

            }
        }



        /// <summary>
        /// Lists destination states linked to tables that pass the report filters, searched by
        /// SIGLA.
        /// </summary>
        public List<UnidadeFederativa> GetSeletorUFDestino(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                cmd.SQL = @"SELECT DISTINCT
                            UF.IDUNIDADEFEDERATIVA, UF.SIGLA
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOUFDESTINO TPUFD ON TPUFD.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
							INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = TPUFD.IDUNIDADEFEDERATIVA 
                            
                            WHERE 1 = 1
                            AND UF.SIGLA ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                var retorno = cmd.Open<UnidadeFederativa>();
                // The fallback searches all states by SIGLA.
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            UF.IDUNIDADEFEDERATIVA, UF.SIGLA
                            FROM UNIDADEFEDERATIVA UF
                            WHERE 1 = 1
                            AND UF.SIGLA ILIKE @PESQUISA";
                    retorno = cmd.Open<UnidadeFederativa>();
                    return retorno;
                }

            }
        }

        /// <summary>
        /// Lists billing locations linked to tables that pass the report filters, searched by
        /// description, falling back to all locations.
        /// </summary>
        public List<Local> GetSeletorLocalFaturamento(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                cmd.SQL = @"SELECT DISTINCT
                            LFAT.IDLOCAL, LFAT.DESCRICAO
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOLOCALFATURAMENTO TPLF ON TPLF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
							INNER JOIN LOCAL LFAT ON LFAT.IDLOCAL = TPLF.IDLOCAL
                            WHERE 1 = 1
                            AND LFAT.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                var retorno = cmd.Open<Local>();
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            LFAT.IDLOCAL, LFAT.DESCRICAO
                            FROM LOCAL LFAT
                            WHERE 1 = 1
                            AND LFAT.DESCRICAO ILIKE @PESQUISA";
                    retorno = cmd.Open<Local>();
                    return retorno;
                }

            }
        }

        /// <summary>
        /// Lists harvests linked to tables that pass the report filters, falling back to all
        /// harvests whose description matches.
        /// </summary>
        public List<Safra> GetSeletorSafra(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                cmd.SQL = @"SELECT DISTINCT
                            S.IDSAFRA, S.DESCRICAO
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            INNER JOIN PVTABELAPRECOSAFRA TPS ON TPS.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
							INNER JOIN SAFRA S ON S.IDSAFRA = TPS.IDSAFRA 
                            
                            WHERE 1 = 1
                            AND S.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;


                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                var retorno = cmd.Open<Safra>();
                if (retorno.Count > 0)
                    return retorno;
                else
                {
                    cmd.SQL = @"SELECT DISTINCT
                            S.IDSAFRA, S.DESCRICAO
                            FROM SAFRA S
                            WHERE 1 = 1
                            AND S.DESCRICAO ILIKE @PESQUISA";
                    retorno = cmd.Open<Safra>();
                    return retorno;
                }

            }
        }

        /// <summary>
        /// Lists the tables that pass the report filters, searched by description. TABELA.* returns
        /// every column of PVTABELAPRECO, and there is no fallback.
        /// </summary>
        public List<PVTabelaPreco> GetSeletorTabelaPreco(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam)
        {
            string SQLIDPVTabelaPreco = string.Empty;
            string SQLIDUsuario = string.Empty;
            string SQLIDProduto = string.Empty;
            string SQLIDsClasseProduto = string.Empty;
            string SQLFiltros = string.Empty;

            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string joinSQL = AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam, ref SQLIDPVTabelaPreco, ref SQLIDUsuario, ref SQLIDProduto, ref SQLIDsClasseProduto, ref SQLFiltros);

                // DISTINCT over TABELA.* collapses the repeats caused by the item and projection
                // joins, leaving one row per table.
                cmd.SQL = @"SELECT DISTINCT
                            TABELA.*
                            FROM PVTABELAPRECO TABELA
                            " + JoinsComVinculoPVTabelaPrecoItemProjecao + @"
                            WHERE 1 = 1
                            AND TABELA.DESCRICAO ILIKE @PESQUISA
                            " + SQLIDPVTabelaPreco + @"
                            AND PROJ.DATAHORAINICIOVIGENCIA <= NOW()
                            " + SQLIDProduto + " " + SQLIDUsuario + " " + SQLIDsClasseProduto + " " + SQLFiltros + @"
                            " + joinSQL;

                cmd.ParamByName["IDTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                cmd.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                cmd.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                cmd.ParamByName["PESQUISA"] = "%" + ContainerBuscaHistoricoPVTabelaPrecoParam.Pesquisa + "%";

                return cmd.Open<PVTabelaPreco>();
            }
        }


        /// <summary>
        /// Turns the report parameter object into SQL fragments. Single IDs (table, registering
        /// user, product) become tests on bound parameters, skipped when null or -1. ID lists
        /// become EXISTS or IN tests with the IDs written in as literals, skipped when empty. The
        /// return value is the date-range test, and every fragment starts with AND so it can follow
        /// WHERE 1 = 1.
        /// </summary>
        private string AjustaCondicoesSeletor(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam, ref string SQLIDPVTabelaPreco, ref string SQLIDUsuario, ref string SQLIDProduto, ref string SQLIDsClasseProduto, ref string SQLFiltros)
        {
            var joinSQL = string.Empty;
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco != -1)
            {
                SQLIDPVTabelaPreco = " AND TABELA.IDPVTABELAPRECO = @IDTABELAPRECO";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario != -1)
            {
                // U is the user who registered the projection in the shared join chain, not a
                // seller. COALESCE maps a null ID to 0 before the comparison.
                SQLIDUsuario = " AND (COALESCE(U.IDUSUARIO, 0) = @IDUSUARIO)";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto != -1)
            {
                // P is the item's product from the shared join chain.
                SQLIDProduto = " AND (COALESCE(P.IDPRODUTO, 0) = @IDPRODUTO)";
            }

            // A product passes when it belongs to any listed class; for example, classes {2, 9}
            // become IN(2,9).
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsClasseDeProduto.IsNotEmpty())
            {
                SQLIDsClasseProduto = @" AND EXISTS(SELECT 1 FROM PRODUTOCLASSE PCLASSE
                                                        WHERE PCLASSE.IDPRODUTO = P.IDPRODUTO
                                             AND PCLASSE.IDCLASSEDEPRODUTO IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsClasseDeProduto) + @")) ";
            }

            // SQLFiltros accumulates with +=, so several lists combine with AND: for every list
            // given, the table must match at least one of its IDs. Unlike the lookups used at sale
            // time, these EXISTS tests ignore validity dates.
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsCondicaoDePagamento.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOCONDICAO TPC
                                                        WHERE TPC.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPC.IDPVCONDICAOPAGAMENTO IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsCondicaoDePagamento) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPrecoFrete.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOTABELAFRETE TPTF
                                                        WHERE TPTF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPTF.IDTABELAPRECOFRETE IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPrecoFrete) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsVendedor.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU
                                                        WHERE TPU.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPU.IDUSUARIO IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsVendedor) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsFilial.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF
                                                        WHERE TPF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPF.IDFILIAL IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsFilial) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsUF.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO TPUF
                                                        WHERE TPUF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPUF.IDUNIDADEFEDERATIVA IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsUF) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsLocalFaturamento.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLFAT
                                                        WHERE TPLFAT.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPLFAT.IDLOCAL IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsLocalFaturamento) + @")) ";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsSafra.IsNotEmpty())
            {
                SQLFiltros += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS
                                                        WHERE TPS.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPS.IDSAFRA IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsSafra) + @")) ";
            }

            // A plain IN test on the table ID, without EXISTS.
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPreco.IsNotEmpty())
            {
                SQLFiltros += " AND TABELA.IDPVTABELAPRECO IN(" + string.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPreco) + @") ";
            }

            joinSQL = string.Empty;
            // The date fragment is produced only when both dates are set; a start date without an
            // end date adds nothing.
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.DataInicioVigencia != null)
            {
                if (ContainerBuscaHistoricoPVTabelaPrecoParam.DataFimVigencia != null)
                {
                    // Compares the projection's registration time, not its validity window, from
                    // the start of the first day to 23:59:59 of the last. The dates are written
                    // with ToShortDateString, which follows the current culture's short date
                    // pattern, so the database has to read that format.
                    joinSQL = @" AND PROJ.DATAHORACADASTRO BETWEEN '" + ContainerBuscaHistoricoPVTabelaPrecoParam.DataInicioVigencia.Value.ToShortDateString() + " 00:00:00' AND '" + ContainerBuscaHistoricoPVTabelaPrecoParam.DataFimVigencia.Value.ToShortDateString() + " 23:59:59' ";
                }
            }

            // The returned string is a WHERE fragment, and every caller appends it last.
            return joinSQL;

        }

        /// <summary>
        /// Returns the given table when it has a current link to both the branch and the user,
        /// otherwise null. The validity tests sit in the LEFT JOIN ON clauses, but the WHERE tests
        /// on PVTBF.IDFILIAL and PVTBU.IDUSUARIO discard rows where either link is missing, so both
        /// links are required.
        /// </summary>
        public PVTabelaPreco GetTabelaPrecoForMarketing(long IDPVTabelaPreco, long IDUsuario, long IDFilial)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT {0} FROM PVTABELAPRECO PVTB 
	                            LEFT JOIN PVTABELAPRECOFILIAL PVTBF ON PVTBF.IDPVTABELAPRECO = PVTB.IDPVTABELAPRECO
                                    AND CURRENT_DATE BETWEEN DATE(PVTBF.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(PVTBF.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
	                            LEFT JOIN PVTABELAPRECOUSUARIO PVTBU ON PVTBU.IDPVTABELAPRECO  = PVTB.IDPVTABELAPRECO 
                                    AND CURRENT_DATE BETWEEN DATE(PVTBU.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(PVTBU.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
	                            WHERE PVTB.IDPVTABELAPRECO = {1}
                                    AND PVTBF.IDFILIAL = {2} 
                                    AND PVTBU.IDUSUARIO = {3} ";
                // The three IDs are formatted in as literals. The argument order IDPVTabelaPreco,
                // IDFilial, IDUsuario matches {1}, {2}, {3}, not the order of the method's
                // parameters.
                cmd.SQL = string.Format(cmd.SQL, GetStringPersistableAttributes("PVTB"), IDPVTabelaPreco, IDFilial, IDUsuario);
                return cmd.OpenFirstOrDefault<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Of the two given tables, returns those with a current branch link and an item for the
        /// product. There is no DISTINCT, so a table appears once for each matching pair of branch
        /// link and item.
        /// </summary>
        public List<PVTabelaPreco> GetPVTabelaPrecoPorMarketingDependencia(long IDPVTabelaPrecoOrcamento, long IDPVTabelaPrecoPotencial, long IDProduto, long IDFilial, long IDUsuario)
        {
            using (ISQLQuery cmd = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                cmd.SQL = @"SELECT {0} FROM PVTABELAPRECO PVTB 
	                            INNER JOIN PVTABELAPRECOFILIAL PVTBF ON PVTBF.IDPVTABELAPRECO = PVTB.IDPVTABELAPRECO
                                    AND CURRENT_DATE BETWEEN DATE(PVTBF.DATAHORAINICIOVIGENCIA) AND COALESCE( DATE(PVTBF.DATAHORAFIMVIGENCIA),	CURRENT_DATE )
	                            INNER JOIN PVTABELAPRECOITEM PVTBI ON PVTBI.IDPVTABELAPRECO = PVTB.IDPVTABELAPRECO
                                WHERE PVTB.IDPVTABELAPRECO IN ({1},{2})
                                    AND PVTBF.IDFILIAL = {3} 
                                    AND PVTBI.IDPRODUTO = {4}";
                // The format arguments are table, table, branch, product, filling {1} to {4} in
                // that order.
                cmd.SQL = string.Format(cmd.SQL, GetStringPersistableAttributes("PVTB"), IDPVTabelaPrecoOrcamento, IDPVTabelaPrecoPotencial, IDFilial, IDProduto);
                return cmd.Open<PVTabelaPreco>();
            }
        }

        /// <summary>
        /// Of the given tables, those with an item for a product of the class.
        /// </summary>
        public async Task<List<long>> GetListIDsComProdutoDaClasseAsync(IEnumerable<long> IDsTabelaPreco, long IDClasseDeProduto)
        {
            // The sequence is materialized once, so it is enumerated only a single time and the
            // count and indexes used by the parameter loop stay stable.
            var IDs = IDsTabelaPreco.ToList();
            // An empty input returns an empty list without touching the database, because IN needs
            // at least one value.
            if (IDs.Count == 0)
                return new List<long>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Each ID gets its own placeholder, so three IDs produce IN (@T0,@T1,@T2).
                // DISTINCT keeps one row per table however many of its items belong to the class.
                // Item validity dates are not checked.
                oSQL.SQL = $@"SELECT DISTINCT I.IDPVTABELAPRECO
                                FROM PVTABELAPRECOITEM I
                               INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = I.IDPRODUTO
                               WHERE PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                 AND I.IDPVTABELAPRECO IN ({string.Join(",", IDs.Select((_, i) => "@T" + i))})";
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                // Binds T0 to Tn-1 in the same order the placeholders were generated, so
                // placeholder i always receives IDs[i].
                for (int i = 0; i < IDs.Count; i++)
                    oSQL.ParamByName["T" + i] = IDs[i];
                // The single column of each row is read directly as a long.
                return await oSQL.OpenAsync<long>();
            }
        }
    }
}
