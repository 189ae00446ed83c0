/*
 * Reads product classes (rows of CLASSEDEPRODUTO) and their IDs by building SQL text, binding
 * named parameters through ISQLQuery.ParamByName, and mapping the rows into ClasseDeProduto,
 * EntidadeGenerica, a container type or plain longs. Classes form a tree through
 * IDCLASSEDEPRODUTOSUPERIOR, and several methods walk that tree with chained or recursive CTEs.
 * Other methods filter by business group, by user assignment (USUARIOPRODUTO), by product link
 * (PRODUTOCLASSE), by price table or by invoice item. Many synchronous methods have Async twins
 * that share a private PreparaSQL… method, so both send the same SQL. Each query opens and
 * disposes its own ISQLQuery on the DAO's TransactionDB, and the current group, user and branch
 * are read from Contexto.Instance rather than passed in.
 */
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using CRM.DAO.dao;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for ClasseDeProduto built on AbstractDAO, whose GetStringPersistableAttributes
    /// supplies the SELECT column list (qualified by the alias passed in, such as "C" or "CP") and
    /// whose GetGeneric/GetGenericAsync serve primary-key lookups.
    /// </summary>
    public class ClasseDeProdutoDAO : AbstractDAO<ClasseDeProduto>
    {
        /// <summary>
        /// Row cap set once in the constructor. Only GetListAtivasByUsuarioFilial reads it,
        /// appending LIMIT when it is greater than 0, so the default of 0 leaves every query
        /// uncapped.
        /// </summary>
        private readonly int LimitResultados;

        /// <summary>
        /// Every argument is optional; the transaction and controller go straight to the base
        /// class, and each query below opens its SQL object on that same TransactionDB.
        /// </summary>
        public ClasseDeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;

        }

        /// <summary>
        /// Primary-key lookup delegated to the base class's generic getter.
        /// </summary>
        public ClasseDeProduto Get(long IDClasseProduto)
        {
            return GetGeneric(IDClasseProduto);
        }
        /// <summary>
        /// Awaitable form of Get; it also delegates to the base class.
        /// </summary>
        public async Task<ClasseDeProduto> GetAsync(long IDClasseProduto)
        {
            return await GetGenericAsync(IDClasseProduto);
        }

        /// <summary>
        /// The IDs are joined with commas straight into the IN list. There is no early return as in
        /// GetListByListClasse, so the list must hold at least one ID for the IN clause to parse,
        /// and a null list makes string.Join throw ArgumentNullException.
        /// </summary>
        public List<ClasseDeProduto> GetListByListIDClasseProduto(List<long> ListIDClasseProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                  FROM CLASSEDEPRODUTO C
                                  WHERE IDCLASSEDEPRODUTO IN(" + string.Join(",", ListIDClasseProduto) + ")";

                return oSQL.Open<ClasseDeProduto>();

            }
        }

        /// <summary>
        /// Builds one WHERE clause from optional fragments: active flag, description search,
        /// excluded IDs, current business group and a single ID. The rows are ordered by ID, and an
        /// optional LIMIT is applied to that sorted result.
        /// </summary>
        public List<ClasseDeProduto> GetList(string IlikeNomeClasseProduto = null, int? Limit = null, long[] listaJaInseridos = null, bool VerificaGrupoEmpresarial = false, bool Ativas = true, long? IDClasseDeProduto = null)
        {

            // A null or empty exclusion list becomes a one-element array, so the NOT IN(...)
            // fragment built below always has at least one value and stays valid SQL.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }


            var sqlLimit = "";
            string valorBusca = null;

            // From here on the parameter holds a SQL fragment rather than the search text, and the
            // text moves to valorBusca. A null or empty term leaves the variable as it was, and C#
            // concatenates null as an empty string, so the query gets no search clause.
            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    // Web context: ILIKE compares without regard to case, and the term is wrapped
                    // for a substring match. For example, "caixa" is bound as "%caixa%".
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    // Other context: the term is uppercased before wrapping, so "caixa" is bound
                    // as "%CAIXA%" and compared with plain LIKE.
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            if (Limit != null && Limit != 0)
            {
                sqlLimit = " LIMIT " + Limit;
            }

            var sqlListaJaInseridos = "";
            // Because of the defaulting at the top of the method, the array is never null here, so
            // this fragment is always added.
            if (listaJaInseridos != null)
            {
                sqlListaJaInseridos = " AND C.IDCLASSEDEPRODUTO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }

            var sqlVerificaGrupoEmpresarial = "";
            if (VerificaGrupoEmpresarial)
            {
                // The current group ID from Contexto.Instance is formatted into the SQL text
                // itself, not bound as a parameter.
                sqlVerificaGrupoEmpresarial = string.Format(" AND C.IDGRUPOEMPRESARIAL = {0} ", Contexto.Instance.IDGrupoEmpresarial);
            }

            var sqlIDClasseDeProduto = "";
            if (IDClasseDeProduto != null)
            {
                // The column is unqualified, but C is the only table in the FROM clause, so it
                // resolves to C.IDCLASSEDEPRODUTO.
                sqlIDClasseDeProduto = string.Format(" AND IDCLASSEDEPRODUTO = {0}", IDClasseDeProduto);
            }

            var sqlAtiva = "";
            // This is the only fragment without a leading AND, which is why the template places it
            // directly after WHERE, ahead of the others.
            if (Ativas)
            {
                sqlAtiva = " C.ATIVO = 1 ";

            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CLASSEDEPRODUTO C
                               WHERE " + sqlAtiva + @"
                                     " + IlikeNomeClasseProduto + @"
                                     " + sqlListaJaInseridos + @"
                                     " + sqlVerificaGrupoEmpresarial + @"
                                     " + sqlIDClasseDeProduto + @"
                               ORDER BY C.IDCLASSEDEPRODUTO";
                oSQL.SQL += sqlLimit;
                // The parameter is bound only when a search fragment was added, because otherwise
                // the SQL has no @DESCRICAOBUSCA placeholder.
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Returns the active classes flagged MAQUINARIO = 1 that sit below IDClasseAtual, walking
        /// from depth Nivel down to depth totalNiveis. The walk passes only through classes that
        /// meet both filters, so an inactive or non-machinery class hides everything beneath it.
        /// </summary>
        public List<ClasseDeProduto> GetTodasAsClasseDeProdutoAbaixo(long? IDClasseAtual, int Nivel, int totalNiveis)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                string SQLComandoFinal;

                // When the start level has already reached the last level, only the direct
                // children of IDClasseAtual are read, with no CTE.
                if (Nivel >= totalNiveis)
                {
                    SQLComandoFinal = string.Format(@"SELECT {0}
                           FROM CLASSEDEPRODUTO
                          WHERE IDCLASSEDEPRODUTOSUPERIOR IN ({1})
                            AND ATIVO = 1
                            AND MAQUINARIO = 1 "
                    , GetStringPersistableAttributes(),IDClasseAtual);
                }
                else
                {
                    SQLComandoFinal = "";
                    if (Nivel < totalNiveis)
                    {
                        SQLComandoFinal = "WITH ";
                        // Builds one CTE per level, from Q{Nivel} to Q{totalNiveis}. The first CTE
                        // takes the children of IDClasseAtual, and each later CTE takes the
                        // children of the IDs in the one before it. For example, Nivel=2 and
                        // totalNiveis=4 give Q2 (children of the ID), Q3 (children of Q2) and Q4
                        // (children of Q3), which is 4−2+1 = 3 CTEs.
                        for (int i = Nivel; i <= totalNiveis; i++)
                        {
                            // Every CTE after the first needs a comma separator; without this
                            // check the WITH list would begin with a stray comma.
                            if (i != Nivel)
                                SQLComandoFinal += ", ";

                            SQLComandoFinal += string.Format(@"Q{0} AS (SELECT IDCLASSEDEPRODUTO
                                             FROM CLASSEDEPRODUTO
                                            WHERE IDCLASSEDEPRODUTOSUPERIOR IN ({1})
                                              AND ATIVO = 1
                                              AND MAQUINARIO = 1)"
                            , i, i == Nivel ? IDClasseAtual.ToString() : "SELECT IDCLASSEDEPRODUTO FROM Q" + (i - 1));
                        }
                    }

                    var strIDsDentroCTE = "";
                    // Gathers the IDs of every level with UNION ALL. With Nivel=2 and
                    // totalNiveis=4 the result is "SELECT … FROM Q2 UNION ALL SELECT … FROM Q3
                    // UNION ALL SELECT … FROM Q4". Duplicates do no harm because the result only
                    // feeds an IN test.
                    for (int i = Nivel; i <= totalNiveis; i++)
                    {
                        if (i != Nivel)
                            strIDsDentroCTE += " UNION ALL ";
                        strIDsDentroCTE += "SELECT IDCLASSEDEPRODUTO FROM Q" + i;

                    }
                    // The outer query reads the full rows for the collected IDs and applies the
                    // ATIVO and MAQUINARIO filters again. It has no ORDER BY, so the row order is
                    // whatever the database returns.
                    SQLComandoFinal += @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CLASSEDEPRODUTO
                           WHERE IDCLASSEDEPRODUTO IN (" + strIDsDentroCTE + @")
                             AND ATIVO = 1
                             AND MAQUINARIO = 1 ";
                }

                oSQL.SQL = SQLComandoFinal;

                return oSQL.Open<ClasseDeProduto>();

            }
        }

        /// <summary>
        /// Same fragment assembly as GetList without the single-ID filter, awaiting OpenAsync
        /// instead of blocking. A change to the search or exclusion logic in one of these methods
        /// has to be copied to the other to keep them in step.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListAsync(string IlikeNomeClasseProduto = null, int? Limit = null, long[] listaJaInseridos = null, bool VerificaGrupoEmpresarial = false, bool Ativas = true)
        {

            // An empty or null exclusion list is replaced so that NOT IN(...) still parses.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }


            var sqlLimit = "";
            string valorBusca = null;

            // Web context uses ILIKE with the raw term wrapped in %; the other context uppercases
            // the term and uses LIKE.
            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            if (Limit != null && Limit != 0)
            {
                sqlLimit = " LIMIT " + Limit;
            }

            var sqlListaJaInseridos = "";
            if (listaJaInseridos != null)
            {
                // This always runs because the array was defaulted above.
                sqlListaJaInseridos = " AND C.IDCLASSEDEPRODUTO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }

            var sqlVerificaGrupoEmpresarial = "";
            if (VerificaGrupoEmpresarial)
            {
                // The current group ID is formatted into the SQL text.
                sqlVerificaGrupoEmpresarial = string.Format(" AND C.IDGRUPOEMPRESARIAL = {0} ", Contexto.Instance.IDGrupoEmpresarial);
            }

            var sqlAtiva = "";
            if (Ativas)
            {
                // As in GetList, this is the one fragment written without AND, and it follows
                // WHERE directly.
                sqlAtiva = " C.ATIVO = 1 ";

            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM CLASSEDEPRODUTO C
                               WHERE " + sqlAtiva + @"
                                     " + IlikeNomeClasseProduto + @"
                                     " + sqlListaJaInseridos + @"
                                     " + sqlVerificaGrupoEmpresarial + @"
                               ORDER BY C.IDCLASSEDEPRODUTO";
                oSQL.SQL += sqlLimit;
                // The parameter is bound only when the search fragment that references it was
                // added.
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return await oSQL.OpenAsync<ClasseDeProduto>();

            }
        }

        /// <summary>
        /// Returns the rows for the given class IDs with no active or group filter. A null or empty
        /// array returns a new empty list without touching the database, which also keeps the IN
        /// clause from ever being empty.
        /// </summary>
        public List<ClasseDeProduto> GetListByListClasse(long[] IDsClasseDeProduto)
        {

            if (IDsClasseDeProduto == null || IDsClasseDeProduto.Length == 0)
            {
                return new List<ClasseDeProduto>();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                              FROM CLASSEDEPRODUTO
                              WHERE IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + ")";

                return oSQL.Open<ClasseDeProduto>();
            }
        }
        /// <summary>
        /// Async twin of GetListByListClasse with the same empty-input short-circuit and the same
        /// SQL.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListByListClasseAsync(long[] IDsClasseDeProduto)
        {

            if (IDsClasseDeProduto == null || IDsClasseDeProduto.Length == 0)
            {
                return new List<ClasseDeProduto>();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                              FROM CLASSEDEPRODUTO
                              WHERE IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + ")";

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Returns only classes that are the parent of at least one active class, matched by a
        /// substring of their description with ILIKE. The parent's own ATIVO value is not checked.
        /// A null q is bound as "%%", which matches every non-null description.
        /// </summary>
        public List<ClasseDeProduto> GetListClassesSuperiores(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @" FROM CLASSEDEPRODUTO C
                                WHERE C.IDCLASSEDEPRODUTO IN (SELECT IDCLASSEDEPRODUTOSUPERIOR FROM CLASSEDEPRODUTO WHERE ATIVO = 1)
                                    AND C.DESCRICAO ILIKE @DESCRICAOBUSCA";
                oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + q + "%";

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// A narrower GetList: active classes of the current business group, where the group is
        /// bound as a parameter, plus the optional description search, exclusion list and LIMIT.
        /// </summary>
        public List<ClasseDeProduto> GetListAtivasPorGrupoEmpresarial(string IlikeNomeClasseProduto = null, int? Limit = null, long[] listaJaInseridos = null)
        {

            // A one-element default keeps the NOT IN list from being empty.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }

            var sqlLimit = "";
            string valorBusca = null;

            // Web context uses ILIKE with the raw term; the other context uppercases the term for
            // LIKE. Either way the variable then holds the SQL fragment.
            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND C.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            // A null or zero Limit adds no cap.
            if (Limit != null && Limit != 0)
            {
                sqlLimit = " LIMIT " + Limit;
            }

            var sqlListaJaInseridos = "";
            if (listaJaInseridos != null)
            {
                sqlListaJaInseridos = " AND C.IDCLASSEDEPRODUTO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM CLASSEDEPRODUTO C
                                WHERE C.ATIVO = 1 AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                      " + IlikeNomeClasseProduto + @"
                                      " + sqlListaJaInseridos + @"
                              ORDER BY C.IDCLASSEDEPRODUTO";
                oSQL.SQL += sqlLimit;
                // Unlike GetList, the group ID goes in as @IDGRUPOEMPRESARIAL instead of being
                // formatted into the text.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Returns the active classes of the current group that sit exactly at depth Nivel, where
        /// root classes are depth 1. The result can be narrowed to the descendants of one ancestor
        /// and to a description substring. Rows whose description starts with the search term come
        /// first, then the others, each group sorted by description.
        /// </summary>
        public List<ClasseDeProduto> GetListAtivasDoGrupoEmpresarialByNivel(int Nivel, long? IDClasseDeProdutoSuperior = null, string ILike = null, int? Limit = null)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                string likeDescricao = string.Empty;
                // Without a search term every row gets rank 0, so the ORDER BY on
                // ORDENACAO_COMFILTRO still resolves and the sort falls through to DESCRICAO.
                string ordenacaoComFiltroDescricao = "0 AS ORDENACAO_COMFILTRO";
                if (!string.IsNullOrWhiteSpace(ILike))
                {
                    likeDescricao = " AND C.DESCRICAO ILIKE @DESCRICAOBUSCA";
                    // Rank 0 for descriptions that start with the term and 1 for those that only
                    // contain it. For example, with the term "fer", "FERRAMENTAS" ranks 0 and "AÇO
                    // FERRO" ranks 1.
                    ordenacaoComFiltroDescricao = @"CASE WHEN C.DESCRICAO ILIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";
                }

                // The ancestor path is built only when an ancestor filter is requested. Otherwise
                // every recursive row carries an empty string.
                string getSuperiorCSV = "'' AS SUPERIORES";
                string whereSuperior = string.Empty;
                if (IDClasseDeProdutoSuperior.HasValue)
                {
                    // Extends the parent's path with the parent's ID. A root (ID 10) has '', its
                    // child gets '|10|', and a grandchild under class 20 gets '|10|20|'. Each ID
                    // sits between two pipes, so a match on one ID cannot pick up another ID that
                    // merely contains the same digits.
                    getSuperiorCSV = "CASE WHEN SUPERIOR.SUPERIORES = '' THEN '|' ELSE SUPERIOR.SUPERIORES END || SUPERIOR.IDCLASSEDEPRODUTO || '|' AS SUPERIORES";
                    // Matches any row whose path contains the ancestor's ID between pipes. With
                    // ancestor 10, the paths '|10|' and '|10|20|' both qualify, so descendants at
                    // any depth are kept, not only direct children.
                    whereSuperior = string.Format(" AND C.SUPERIORES LIKE '%|{0}|%'", IDClasseDeProdutoSuperior.Value);
                }

                string Limitar = "";
                // A null or non-positive Limit adds no LIMIT clause.
                if ((Limit ?? 0) > 0)
                    Limitar = $" LIMIT {Limit.Value}";

                // The anchor takes the current group's active root classes at level 1. Each
                // recursive step adds active children of the same group with their parent's level
                // plus one, and stops once that would pass @NIVEL, so the tree is never walked
                // deeper than requested. An inactive class cuts off its whole subtree. The final
                // SELECT keeps only the rows at exactly @NIVEL.
                oSQL.SQL = $@"  WITH RECURSIVE CLASSES AS (
	                                SELECT
		                                1 AS NIVEL
                                        , '' AS SUPERIORES
                                        , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
	                                WHERE
		                                CLASSE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
		                                AND CLASSE.ATIVO = 1
		                                AND CLASSE.IDCLASSEDEPRODUTOSUPERIOR IS NULL
	                                UNION ALL
	                                SELECT
		                                SUPERIOR.NIVEL + 1 AS NIVEL
                                        , {getSuperiorCSV}
		                                , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
		                                JOIN CLASSES SUPERIOR
			                                ON SUPERIOR.IDCLASSEDEPRODUTO = CLASSE.IDCLASSEDEPRODUTOSUPERIOR
	                                WHERE
		                                CLASSE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
		                                AND CLASSE.ATIVO = 1
                                        AND (SUPERIOR.NIVEL + 1) <= @NIVEL
                                )
                                SELECT
	                                C.*
	                                , {ordenacaoComFiltroDescricao}
                                FROM 
	                                CLASSES C
                                WHERE
	                                C.NIVEL = @NIVEL
	                                {likeDescricao}
                                    {whereSuperior}
                                ORDER BY 
	                                ORDENACAO_COMFILTRO, 
	                                C.DESCRICAO
                                {Limitar}";

                // @NIVEL is used twice: to stop the recursion and to pick the output level.
                oSQL.ParamByName["NIVEL"] = Nivel;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (!string.IsNullOrWhiteSpace(ILike))
                {
                    // The substring pattern filters the rows, and the prefix pattern only decides
                    // the rank in ORDER BY.
                    oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + ILike + "%";
                    oSQL.ParamByName["DESCRICAOINICIO"] = ILike + "%";
                }

                return oSQL.Open<ClasseDeProduto>();
            }
        }
        /// <summary>
        /// Async twin of GetListAtivasDoGrupoEmpresarialByNivel. The SQL is written out again
        /// rather than shared, so any change to the CTE, path format or ranking must be made in
        /// both methods.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListAtivasDoGrupoEmpresarialByNivelAsync(int Nivel, long? IDClasseDeProdutoSuperior = null, string ILike = null, int? Limit = null)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                string likeDescricao = string.Empty;
                string ordenacaoComFiltroDescricao = "0 AS ORDENACAO_COMFILTRO";
                // Without a search term the rank column is a constant 0, and ordering falls to
                // DESCRICAO.
                if (!string.IsNullOrWhiteSpace(ILike))
                {
                    likeDescricao = " AND C.DESCRICAO ILIKE @DESCRICAOBUSCA";
                    ordenacaoComFiltroDescricao = @"CASE WHEN C.DESCRICAO ILIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";
                }

                string getSuperiorCSV = "'' AS SUPERIORES";
                string whereSuperior = string.Empty;
                if (IDClasseDeProdutoSuperior.HasValue)
                {
                    // The path grows as '|root|…|parent|' and is built only when an ancestor
                    // filter is requested.
                    getSuperiorCSV = "CASE WHEN SUPERIOR.SUPERIORES = '' THEN '|' ELSE SUPERIOR.SUPERIORES END || SUPERIOR.IDCLASSEDEPRODUTO || '|' AS SUPERIORES";
                    // A substring match on '|ID|' keeps descendants of the ancestor at any depth.
                    whereSuperior = string.Format(" AND C.SUPERIORES LIKE '%|{0}|%'", IDClasseDeProdutoSuperior.Value);
                }

                string Limitar = "";
                if ((Limit ?? 0) > 0)
                    Limitar = $" LIMIT {Limit.Value}";

                oSQL.SQL = $@"  WITH RECURSIVE CLASSES AS (
	                                SELECT
		                                1 AS NIVEL
                                        , '' AS SUPERIORES
                                        , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
	                                WHERE
		                                CLASSE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
		                                AND CLASSE.ATIVO = 1
		                                AND CLASSE.IDCLASSEDEPRODUTOSUPERIOR IS NULL
	                                UNION ALL
	                                SELECT
		                                SUPERIOR.NIVEL + 1 AS NIVEL
                                        , {getSuperiorCSV}
		                                , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
		                                JOIN CLASSES SUPERIOR
			                                ON SUPERIOR.IDCLASSEDEPRODUTO = CLASSE.IDCLASSEDEPRODUTOSUPERIOR
	                                WHERE
		                                CLASSE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
		                                AND CLASSE.ATIVO = 1
                                        AND (SUPERIOR.NIVEL + 1) <= @NIVEL
                                )
                                SELECT
	                                C.*
	                                , {ordenacaoComFiltroDescricao}
                                FROM 
	                                CLASSES C
                                WHERE
	                                C.NIVEL = @NIVEL
	                                {likeDescricao}
                                    {whereSuperior}
                                ORDER BY 
	                                ORDENACAO_COMFILTRO, 
	                                C.DESCRICAO
                                {Limitar}";

                oSQL.ParamByName["NIVEL"] = Nivel;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (!string.IsNullOrWhiteSpace(ILike))
                {
                    // The substring pattern filters the rows; the prefix pattern sets the rank 0/1
                    // used for ordering.
                    oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + ILike + "%";
                    oSQL.ParamByName["DESCRICAOINICIO"] = ILike + "%";
                }

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        public List<ClasseDeProduto> GetListAtivasByUsuario(long IDUsuario, string IlikeNomeClasseProduto = null)
        {
            string valorBusca = null;

            // Web context uses ILIKE with the raw term wrapped in %; the other context uppercases
            // the term and uses LIKE.
            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("CLASSE") + @"
                               FROM CLASSEDEPRODUTO CLASSE
                                WHERE CLASSE.ATIVO = 1
                                    " + IlikeNomeClasseProduto + @"
                                    AND CLASSE.IDCLASSEDEPRODUTO IN (" + GetSQLBuscaClasseProdutoDisponivelUsuario() + @")
                              ORDER BY CLASSE.DESCRICAO";
                // Must be set before Open because the embedded subquery references @IDUSUARIO.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Active classes assigned at class level (UP.IDPRODUTO IS NULL) to the current user and
        /// branch, taken from Contexto.Instance, with the assignment valid today. An open-ended
        /// DATAFIMVIGENCIA counts as valid through COALESCE with CURRENT_DATE.
        /// </summary>
        public List<ClasseDeProduto> GetListAtivasByUsuarioFilial(string IlikeNomeClasseProduto = "")
        {
            string valorBusca = null;

            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CLASSE") + @"
                               FROM CLASSEDEPRODUTO CLASSE
	                        WHERE CLASSE.ATIVO = 1
	                            AND CLASSE.IDCLASSEDEPRODUTO IN (SELECT DISTINCT
	                            UP.IDCLASSEDEPRODUTO
                              FROM USUARIOPRODUTO UP
                             WHERE UP.IDUSUARIO = @IDUSUARIO
                               AND UP.IDPRODUTO IS NULL
                               AND UP.IDFILIAL = @IDFILIAL
                               " + (IlikeNomeClasseProduto ?? string.Empty) + @"
                               AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))";

                // The cap from the constructor applies here only. The query has no ORDER BY, so
                // which rows fall under the cap is not fixed.
                if (LimitResultados > 0)
                {
                    oSQL.SQL += string.Format(" LIMIT {0}", LimitResultados);
                }

                // The user and branch come from the context, not from arguments.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Async twin of GetListAtivasByUsuario with the same SQL and the same shared availability
        /// subquery.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListAtivasByUsuarioAsync(long IDUsuario, string IlikeNomeClasseProduto = null)
        {
            string valorBusca = null;

            // The same web and other-context split for the description search.
            if (IlikeNomeClasseProduto != null && IlikeNomeClasseProduto != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    valorBusca = "%" + IlikeNomeClasseProduto + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO ILIKE UPPER(@DESCRICAOBUSCA)";
                }
                else
                {
                    valorBusca = "%" + IlikeNomeClasseProduto.ToUpper() + "%";
                    IlikeNomeClasseProduto = " AND CLASSE.DESCRICAO LIKE @DESCRICAOBUSCA"; //Firebird não tem método ILIKE para busca case-insensitive
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("CLASSE") + @"
                               FROM CLASSEDEPRODUTO CLASSE
                                WHERE CLASSE.ATIVO = 1
                                    " + IlikeNomeClasseProduto + @"
                                    AND CLASSE.IDCLASSEDEPRODUTO IN (" + GetSQLBuscaClasseProdutoDisponivelUsuario() + @")
                              ORDER BY CLASSE.DESCRICAO";
                // One binding serves both uses of @IDUSUARIO in the embedded subquery.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                if (valorBusca != null)
                    oSQL.ParamByName["DESCRICAOBUSCA"] = valorBusca;

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }



        #region Calculo Comissao

        /// <summary>
        /// Active root classes of the current group (no superior), with an optional description
        /// search that ranks prefix matches first and a LIMIT.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListAtivasDoGrupoEmpresarialSemClasseSuperiorAsync(string iLikeDescricao = null, int? Limit = null)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                string Descricao = string.Empty;
                string ordemBusca = "0 AS ORDENACAO_COMFILTRO";
                string valorBusca = null;
                // A whitespace-only term is treated as no term, so neither the filter nor the
                // parameters are added.
                if (!string.IsNullOrWhiteSpace(iLikeDescricao))
                {
                    if (Contexto.Instance.ContextoWeb())
                    {
                        // Web context: ILIKE handles case, so the term stays as typed.
                        valorBusca = iLikeDescricao;
                        Descricao = " AND CP.DESCRICAO ILIKE @DESCRICAOBUSCA";
                        ordemBusca = @"CASE WHEN CP.DESCRICAO ILIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";

                    }
                    else
                    {
                        // Other context: both sides are uppercased, since the column is wrapped in
                        // UPPER and the term is uppercased here, so "fer" matches "Ferro".
                        valorBusca = iLikeDescricao.ToUpper();
                        Descricao = " AND UPPER(CP.DESCRICAO) LIKE @DESCRICAOBUSCA";
                        ordemBusca = @"CASE WHEN UPPER(CP.DESCRICAO) LIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";
                    }
                }

                string Limitar = "";
                if ((Limit ?? 0) > 0)
                    Limitar = $" LIMIT {Limit.Value}";

                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("CP")}
                                    , {ordemBusca}
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                AND CP.ATIVO = 1
	                                AND CP.IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                    {Descricao}
                                ORDER BY
                                    ORDENACAO_COMFILTRO
                                    , CP.DESCRICAO
                                {Limitar}";


                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (valorBusca != null)
                {
                    // For the term "fer", @DESCRICAOBUSCA is "%fer%" to filter and
                    // @DESCRICAOINICIO is "fer%" to rank prefix matches 0.
                    oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + valorBusca + "%";
                    oSQL.ParamByName["DESCRICAOINICIO"] = valorBusca + "%";
                }

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Returns only the IDs of the current group's active root classes. The column is aliased
        /// CHAVELONG so that it maps onto EntidadeGenerica.ChaveLong, which is then projected into
        /// a list of longs.
        /// </summary>
        public async Task<List<long>> GetListIDsAtivasDoGrupoEmpresarialSemClasseSuperiorAsync()
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"  SELECT
	                                CP.IDCLASSEDEPRODUTO AS CHAVELONG
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                AND CP.ATIVO = 1
	                                AND CP.IDCLASSEDEPRODUTOSUPERIOR IS NULL";


                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return (await oSQL.OpenAsync<EntidadeGenerica>()).Select(x => x.ChaveLong).ToList();
            }
        }

        #endregion

        /// <summary>
        /// Returns the given class ID followed by the IDs of all its descendants, across any group
        /// and any ATIVO value. For example, if 5 has child 8, which has child 13, the result holds
        /// 5, 8 and 13. An unknown ID returns an empty list because the anchor row is missing.
        /// There is no ORDER BY, so the order of the list is not fixed.
        /// </summary>
        public List<long> GetHierarquiaByIDClasseDeProduto(long IDClasseDeProduto)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The anchor selects the starting row by ID, which is a long formatted into the
                // text. The recursive part joins each class whose superior is already in the set,
                // so each pass goes one level down until no children remain.
                oSQL.SQL = string.Format(@"WITH RECURSIVE CLASSES AS (
	                            SELECT
	                                IDCLASSEDEPRODUTO AS CHAVELONG
	                            FROM
	                                CLASSEDEPRODUTO
	                            WHERE
	                                IDCLASSEDEPRODUTO = {0}
	                            UNION ALL
	                            SELECT DISTINCT
		                            CP.IDCLASSEDEPRODUTO AS CHAVELONG
	                            FROM
	                                CLASSEDEPRODUTO CP
	                                JOIN CLASSES ANTERIOR
		                            ON ANTERIOR.CHAVELONG = CP.IDCLASSEDEPRODUTOSUPERIOR
                                )
                            SELECT CHAVELONG FROM CLASSES", IDClasseDeProduto);


                return oSQL.Open<EntidadeGenerica>().Select(x => x.ChaveLong).ToList();
            }
        }
        /// <summary>
        /// Active classes of the current group limited to the given IDs, with the same optional
        /// ranked description search and LIMIT as
        /// GetListAtivasDoGrupoEmpresarialSemClasseSuperiorAsync. The IDs are joined into the IN
        /// list, so the sequence needs at least one element for the SQL to parse.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListaAtivasDoGrupoEmpresarialByIdsClasseProduto(IEnumerable<long> IDsClasseDeProduto, string iLikeDescricao = null, int? Limit = null)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                string Descricao = string.Empty;
                string ordemBusca = "0 AS ORDENACAO_COMFILTRO";
                string valorBusca = null;
                // A whitespace-only term is treated as no search.
                if (!string.IsNullOrWhiteSpace(iLikeDescricao))
                {
                    if (Contexto.Instance.ContextoWeb())
                    {
                        valorBusca = iLikeDescricao;
                        Descricao = " AND CP.DESCRICAO ILIKE @DESCRICAOBUSCA";
                        ordemBusca = @"CASE WHEN CP.DESCRICAO ILIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";

                    }
                    else
                    {
                        // Other context: uppercase on both sides for a search that ignores case.
                        valorBusca = iLikeDescricao.ToUpper();
                        Descricao = " AND UPPER(CP.DESCRICAO) LIKE @DESCRICAOBUSCA";
                        ordemBusca = @"CASE WHEN UPPER(CP.DESCRICAO) LIKE @DESCRICAOINICIO THEN 0 ELSE 1 END AS ORDENACAO_COMFILTRO";
                    }
                }

                string Limitar = "";
                if ((Limit ?? 0) > 0)
                    Limitar = $" LIMIT {Limit.Value}";

                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("CP")}
                                    , {ordemBusca}
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
	                                AND CP.ATIVO = 1
	                                AND CP.IDCLASSEDEPRODUTO IN ({string.Join(", ", IDsClasseDeProduto)})
                                    {Descricao}
                                ORDER BY
                                    ORDENACAO_COMFILTRO
                                    , CP.DESCRICAO
                                {Limitar}";


                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (valorBusca != null)
                {
                    // The substring pattern filters and the prefix pattern ranks, as in the
                    // root-class search.
                    oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + valorBusca + "%";
                    oSQL.ParamByName["DESCRICAOINICIO"] = valorBusca + "%";
                }

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// The first active class linked to the product through PRODUTOCLASSE, or null when there
        /// is none. It shares its SQL builder with GetByProdutoAsync, so both return the same row
        /// set.
        /// </summary>
        public ClasseDeProduto GetByProduto(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetByProdutoAsync(IDProduto, oSQL);
                return oSQL.OpenFirstOrDefault<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// The query selects only IDCLASSEDEPRODUTO, so only the ID can be filled in the returned
        /// object. The result is null when the product has no active class.
        /// </summary>
        public ClasseDeProduto GetIDClasseDeProdutoByProduto(long IDProduto)
        {
            using (ISQLQuery ISQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetIDClasseDeProdutoByProduto(IDProduto, ISQL);
                return ISQL.OpenFirstOrDefault<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Awaitable twin of GetByProduto using the same prepared SQL.
        /// </summary>
        public async Task<ClasseDeProduto> GetByProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetByProdutoAsync(IDProduto, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// COALESCE(CP.ATIVO, 0) = 1 treats a null ATIVO as inactive. EXISTS returns each class at
        /// most once even if PRODUTOCLASSE repeats the link.
        /// </summary>
        private void PreparaSQLGetByProdutoAsync(long IDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("CP")}
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                COALESCE(CP.ATIVO, 0) = 1
	                                AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC
		                                   WHERE PC.IDPRODUTO = @IDPRODUTO
		                                   AND PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)";

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Same filter as the full-row builder, but it selects only the ID column.
        /// </summary>
        private void PreparaSQLGetIDClasseDeProdutoByProduto(long IDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"  SELECT
	                                CP.IDCLASSEDEPRODUTO
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                COALESCE(CP.ATIVO, 0) = 1
	                                AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC
		                                   WHERE PC.IDPRODUTO = @IDPRODUTO
		                                   AND PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)";

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Unlike the sync GetIDClasseDeProdutoByProduto, this query has no ATIVO filter, so an
        /// inactive linked class is still returned. The ID is aliased CHAVELONG for
        /// EntidadeGenerica.
        /// </summary>
        public async Task<long?> GetIDClasseDeProdutoByProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"  SELECT
	                              CP.IDCLASSEDEPRODUTO AS CHAVELONG
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE EXISTS (SELECT 1 FROM PRODUTOCLASSE PC
		                                   WHERE PC.IDPRODUTO = @IDPRODUTO
		                                   AND PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO)";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                EntidadeGenerica oBusca = await oSQL.OpenFirstOrDefaultAsync<EntidadeGenerica>();
                // OpenFirstOrDefaultAsync gives null when no row matches, and ?. then returns a
                // null long? instead of throwing.
                return oBusca?.ChaveLong;
            }
        }


        /// <summary>
        /// For one invoice item, returns the item's product class and up to three ancestors above
        /// it, as distinct ID/description pairs ordered by ID. Each level is a LEFT JOIN that
        /// requires ATIVO = 1, so the chain stops at the first missing or inactive ancestor.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListHierarquiaClassesByIDLocalNotaFiscalAsync(long IDLocalNotaFiscal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // FAMILIA is the product's own class, LINHA its parent, MARCA the grandparent and
                // GRUPO the great-grandparent. GRUPO is kept only when it is itself a root (no
                // superior), so a deeper tree yields no GRUPO row. Each non-null level becomes its
                // own row in the UNION below, and UNION removes duplicates across levels.
                oSQL.SQL = $@"WITH CLASSES AS (		     
                SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                FAMILIA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_FAMILIA,
                                FAMILIA.DESCRICAO AS DESCRICAO_FAMILIA,
                                LINHA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_LINHA,
                                LINHA.DESCRICAO AS DESCRICAO_LINHA,
                                MARCA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_MARCA,
                                MARCA.DESCRICAO AS DESCRICAO_MARCA,
                                GRUPO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_GRUPO,
                                GRUPO.DESCRICAO AS DESCRICAO_GRUPO
                            FROM LOCALNOTAFISCAL LNF
                                LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = LNF.IDPRODUTO
                                LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                AND CDP.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO FAMILIA ON FAMILIA.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND FAMILIA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO LINHA ON LINHA.IDCLASSEDEPRODUTO = FAMILIA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND LINHA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO MARCA ON MARCA.IDCLASSEDEPRODUTO = LINHA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND MARCA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO GRUPO ON GRUPO.IDCLASSEDEPRODUTO = MARCA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND GRUPO.ATIVO = 1
                                                                AND GRUPO.IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                WHERE LNF.IDLOCALNOTAFISCAL = @IDLOCALNOTAFISCAL
                )
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_FAMILIA AS IDCLASSEDEPRODUTO, DESCRICAO_FAMILIA AS DESCRICAO
                FROM CLASSES 
                WHERE IDCLASSEDEPRODUTO_FAMILIA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_LINHA AS IDCLASSEDEPRODUTO, DESCRICAO_LINHA AS DESCRICAO
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_LINHA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_MARCA AS IDCLASSEDEPRODUTO, DESCRICAO_MARCA AS DESCRICAO
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_MARCA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_GRUPO AS IDCLASSEDEPRODUTO, DESCRICAO_GRUPO AS DESCRICAO
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_GRUPO IS NOT NULL

                ORDER BY IDCLASSEDEPRODUTO";


                oSQL.ParamByName["IDLOCALNOTAFISCAL"] = IDLocalNotaFiscal;

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Multi-item version of the hierarchy lookup. It returns one (class ID, invoice item ID)
        /// pair for each class level found under each item, so the same class can appear once for
        /// each item that reaches it.
        /// </summary>
        public async Task<List<ContainerBuscaClaseProdutoHierarquia>> GetListHierarquiaClassesByListIDLocalNotaFiscalAsync(List<long> IDLocalNotaFiscal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are inlined as a comma list; an empty list would produce "IN ()", so
                // callers need to pass at least one ID.
                string ids = string.Join(",", IDLocalNotaFiscal.ToArray());

                // Same four-level LEFT JOIN chain as the single-item query. It also carries
                // LNF.IDLOCALNOTAFISCAL through the CTE so that each output row names the item it
                // came from.
                oSQL.SQL = $@"WITH CLASSES AS (		     
                SELECT DISTINCT CDP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                CDP.DESCRICAO AS DESCRICAO_CLASSEDEPRODUTO,
                                FAMILIA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_FAMILIA,
                                FAMILIA.DESCRICAO AS DESCRICAO_FAMILIA,
                                LINHA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_LINHA,
                                LINHA.DESCRICAO AS DESCRICAO_LINHA,
                                MARCA.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_MARCA,
                                MARCA.DESCRICAO AS DESCRICAO_MARCA,
                                GRUPO.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO_GRUPO,
                                GRUPO.DESCRICAO AS DESCRICAO_GRUPO,
                                LNF.IDLOCALNOTAFISCAL
                            FROM LOCALNOTAFISCAL LNF
                                LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = LNF.IDPRODUTO
                                LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                AND CDP.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO FAMILIA ON FAMILIA.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                    AND FAMILIA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO LINHA ON LINHA.IDCLASSEDEPRODUTO = FAMILIA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND LINHA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO MARCA ON MARCA.IDCLASSEDEPRODUTO = LINHA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND MARCA.ATIVO = 1
                                LEFT JOIN CLASSEDEPRODUTO GRUPO ON GRUPO.IDCLASSEDEPRODUTO = MARCA.IDCLASSEDEPRODUTOSUPERIOR
                                                                AND GRUPO.ATIVO = 1
                                                                AND GRUPO.IDCLASSEDEPRODUTOSUPERIOR IS NULL
                                WHERE LNF.IDLOCALNOTAFISCAL IN ({ids})
                )
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_FAMILIA AS IDCLASSEDEPRODUTO, IDLOCALNOTAFISCAL
                FROM CLASSES 
                WHERE IDCLASSEDEPRODUTO_FAMILIA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_LINHA AS IDCLASSEDEPRODUTO, IDLOCALNOTAFISCAL
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_LINHA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_MARCA AS IDCLASSEDEPRODUTO, IDLOCALNOTAFISCAL
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_MARCA IS NOT NULL
            UNION
                SELECT DISTINCT
                IDCLASSEDEPRODUTO_GRUPO AS IDCLASSEDEPRODUTO, IDLOCALNOTAFISCAL
                FROM CLASSES
                WHERE IDCLASSEDEPRODUTO_GRUPO IS NOT NULL

                ORDER BY IDCLASSEDEPRODUTO";


                return await oSQL.OpenAsync<ContainerBuscaClaseProdutoHierarquia>();
            }
        }

        /// <summary>
        /// Every class of the given group, active or not, ordered by description, each with the
        /// code and description of its direct superior through a self LEFT JOIN. Root classes get
        /// nulls in CODIGOSUPERIOR and DESCRICAOSUPERIOR. The group is the argument, not the
        /// context, and no description filter is applied.
        /// </summary>
        public List<ClasseDeProduto> findClasseProdutoPorDescricao(long idGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT CP.IDCLASSEDEPRODUTO,
                                                  CP.CODIGO,
                                                  CP.DESCRICAO,
                                                  CP.ATIVO,
                                                  CP.IDCLASSEDEPRODUTOSUPERIOR,
                                                  CPS.CODIGO AS CODIGOSUPERIOR,
                                                  CPS.DESCRICAO AS DESCRICAOSUPERIOR
                                             FROM CLASSEDEPRODUTO CP
                                             LEFT JOIN CLASSEDEPRODUTO CPS ON CPS.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTOSUPERIOR
                                            WHERE CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                            ORDER BY CP.DESCRICAO ";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = idGrupoEmpresarial;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// IDs of the active direct children of the given classes, from any group; grandchildren
        /// are not included. The superior IDs are inlined, so the list must be non-empty for the IN
        /// clause to parse.
        /// </summary>
        public List<long> GetIDsClasseDeProdutoInferioresAtivas(List<long> IDsClasseDeProdutoSuperiores)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                string idsSuperiores = string.Join(",", IDsClasseDeProdutoSuperiores.ToArray());
                oSQL.SQL = $@"SELECT CP.IDCLASSEDEPRODUTO AS CHAVELONG
                             FROM CLASSEDEPRODUTO CP 
                             WHERE IDCLASSEDEPRODUTOSUPERIOR IN ({idsSuperiores})
                             AND CP.ATIVO = 1";

                return oSQL.Open<EntidadeGenerica>().Select(x => x.ChaveLong).ToList();
            }
        }

        /// <summary>
        /// Same as GetIDsClasseDeProdutoInferioresAtivas but restricted to the current group,
        /// through the builder it shares with the async twin.
        /// </summary>
        public List<long> GetIDsClasseDeProdutoInferioresAtivasDoGrupoEmpresarialContexto(List<long> IDsClasseDeProdutoSuperiores)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetIDsClasseDeProdutoInferioresAtivasDoGrupoEmpresarialContexto(IDsClasseDeProdutoSuperiores, oSQL);
                return oSQL.Open<EntidadeGenerica>().Select(x => x.ChaveLong).ToList();
            }
        }


        /// <summary>
        /// Async twin that runs the same prepared SQL.
        /// </summary>
        public async Task<List<long>> GetIDsClasseDeProdutoInferioresAtivasDoGrupoEmpresarialContextoAsync(List<long> IDsClasseDeProdutoSuperiores)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetIDsClasseDeProdutoInferioresAtivasDoGrupoEmpresarialContexto(IDsClasseDeProdutoSuperiores, oSQL);
                return (await oSQL.OpenAsync<EntidadeGenerica>()).Select(x => x.ChaveLong).ToList();
            }
        }


        /// <summary>
        /// The superior IDs are inlined into IN, while the group from Contexto.Instance is bound as
        /// a parameter. Only direct children are returned.
        /// </summary>
        private void PreparaSQLGetIDsClasseDeProdutoInferioresAtivasDoGrupoEmpresarialContexto(List<long> IDsClasseDeProdutoSuperiores, ISQLQuery oSQL)
        {
            string idsSuperiores = string.Join(",", IDsClasseDeProdutoSuperiores.ToArray());

            oSQL.SQL = $@"SELECT CP.IDCLASSEDEPRODUTO AS CHAVELONG
                             FROM CLASSEDEPRODUTO CP 
                             WHERE IDCLASSEDEPRODUTOSUPERIOR IN ({idsSuperiores})
                             AND CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                             AND CP.ATIVO = 1";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

        }

        /// <summary>
        /// Runs the availability SQL on its own and keeps only the IDs. Its UNION already removes
        /// duplicates between classes assigned directly and classes reached through assigned
        /// products.
        /// </summary>
        public List<long> GetIDsClasseDeProdutoDisponivelUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = GetSQLBuscaClasseProdutoDisponivelUsuario();
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<ClasseDeProduto>().Select(x => x.IDClasseDeProduto).ToList();
            }
        }
        
        /// <summary>
        /// Classes of any product that appears in the given price table, in any group and any ATIVO
        /// state. EXISTS returns each class once even when many products of the table share it.
        /// </summary>
        public List<ClasseDeProduto> GetListByTabelaPreco(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("CP")}
                                FROM
	                                CLASSEDEPRODUTO CP
                                WHERE
	                                EXISTS (SELECT 1 
	                                FROM PRODUTOCLASSE PC
	                                JOIN PVTABELAPRECOITEM TPI
		                                ON TPI.IDPRODUTO = PC.IDPRODUTO
	                                WHERE
		                                PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
		                                AND TPI.IDPVTABELAPRECO = @IDPVTABELAPRECO)";

                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Active classes of the current group that are not in any currently valid price-table
        /// exception, minus the IDs already chosen, optionally matched by description or code. A
        /// null ATIVO counts as active here through COALESCE(…, 1), unlike the product lookups
        /// above.
        /// </summary>
        public List<ClasseDeProduto> GetClasseDeProdutoPorDescricaoExcecao(string Descricao = "", long[] listaJaInseridos = null)
        { 
            // The one-element default keeps the final NOT IN list non-empty.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[] { 0 };
            }          

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string vWhere = string.Empty;

                if (!string.IsNullOrWhiteSpace(Descricao))
                {
                    // Searches the description and code joined together. For example, DESCRICAO
                    // "PARAFUSOS" with CODIGO "12" becomes "PARAFUSOS12", which the term "sos1"
                    // matches. In the database's || concatenation a null CODIGO makes the whole
                    // value null, so such rows never match a search.
                    vWhere = " AND (CP.DESCRICAO || CP.CODIGO) ILIKE @DESCRICAOBUSCA";
                }

                // The CTE collects classes that appear in any exception whose validity covers
                // today. A null end date is replaced with CURRENT_DATE, so open-ended exceptions
                // stay in force.
                oSQL.SQL = @"WITH CLASSES_EXCECOES AS (
			                    SELECT PI.IDCLASSEDEPRODUTO
                                FROM PVEXCECAOTABELAPRECOITEM PI 
                                INNER JOIN PVEXCECAOTABELAPRECO P ON P.IDPVEXCECAOTABELAPRECO = PI.IDPVEXCECAOTABELAPRECO
                                INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PI.IDCLASSEDEPRODUTO
                                WHERE
                                    CURRENT_DATE BETWEEN P.DATAHORAINICIOVIGENCIA AND COALESCE(P.DATAHORAFIMVIGENCIA, CURRENT_DATE)
                                ORDER BY PI.IDPVEXCECAOTABELAPRECOITEM)

                                SELECT DISTINCT " + GetStringPersistableAttributes("CP") + @"
                                FROM CLASSEDEPRODUTO CP
                                WHERE CP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                    AND COALESCE(CP.ATIVO,1) = 1
                                    " + vWhere + @"
                                    AND CP.IDCLASSEDEPRODUTO NOT IN(SELECT IDCLASSEDEPRODUTO FROM CLASSES_EXCECOES)
                                    AND CP.IDCLASSEDEPRODUTO NOT IN (" + string.Join(",", listaJaInseridos) + @")
                                ORDER BY CP.DESCRICAO";


                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (!string.IsNullOrWhiteSpace(Descricao))
                    oSQL.ParamByName["DESCRICAOBUSCA"] = "%" + Descricao + "%";

                return oSQL.Open<ClasseDeProduto>();
            }

        }

        /// <summary>
        /// Looks up one class of the current group through a recursive walk from all active roots,
        /// so the row returned carries its computed level and its '|ancestor|…|' path in
        /// SUPERIORES. The result is null when the ID is not reached or belongs to another group.
        /// </summary>
        public ClasseDeProduto GetClasseComSuperiores(int Nivel, long IDClasseDeProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A constant rank keeps the same ORDENACAO_COMFILTRO column as the by-level
                // queries; with every row at 0, ordering falls to DESCRICAO.
                var ordenacaoComFiltroDescricao = "0 AS ORDENACAO_COMFILTRO";
                // The anchor takes active roots of every group, because the group filter is
                // applied only at the end. The recursive step builds the pipe-delimited ancestor
                // path the same way as the by-level query and emits only children whose level is
                // at least @NIVEL.
                oSQL.SQL = $@"  WITH RECURSIVE CLASSES AS (
	                                SELECT
		                                1 AS NIVEL
                                        , '' AS SUPERIORES
                                        , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
                                        , CLASSE.IDGRUPOEMPRESARIAL
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
	                                WHERE
                                        CLASSE.ATIVO = 1
		                                AND CLASSE.IDCLASSEDEPRODUTOSUPERIOR IS NULL
	                                UNION ALL
	                                SELECT
		                                SUPERIOR.NIVEL + 1 AS NIVEL
                                        , CASE WHEN SUPERIOR.SUPERIORES = '' THEN '|' ELSE SUPERIOR.SUPERIORES END || SUPERIOR.IDCLASSEDEPRODUTO || '|' AS SUPERIORES
		                                , CLASSE.IDCLASSEDEPRODUTO
                                        , CLASSE.DESCRICAO
                                        , CLASSE.MAQUINARIO
                                        , CLASSE.IDGRUPOEMPRESARIAL
	                                FROM
		                                CLASSEDEPRODUTO CLASSE
		                                JOIN CLASSES SUPERIOR
			                                ON SUPERIOR.IDCLASSEDEPRODUTO = CLASSE.IDCLASSEDEPRODUTOSUPERIOR
	                                WHERE
		                                CLASSE.ATIVO = 1
                                        AND (SUPERIOR.NIVEL + 1) >= @NIVEL
                                )
                                SELECT
	                                C.*
	                                , {ordenacaoComFiltroDescricao}
                                FROM 
	                                CLASSES C
                                WHERE
									C.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                    AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                ORDER BY 
	                                ORDENACAO_COMFILTRO, 
	                                C.DESCRICAO";

                oSQL.ParamByName["NIVEL"] = Nivel;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.OpenFirstOrDefault<ClasseDeProduto>();
            }
        }

        internal string GetSQLBuscaClasseProdutoDisponivelUsuario()
        {
            return $@"SELECT
	                    IDCLASSEDEPRODUTO
                    FROM
	                    USUARIOPRODUTO
                    WHERE
	                    IDCLASSEDEPRODUTO IS NOT NULL
	                    AND IDUSUARIO = @IDUSUARIO
                    UNION
                    SELECT 
	                    PC.IDCLASSEDEPRODUTO
                    FROM
	                    USUARIOPRODUTO UP
	                    JOIN PRODUTOCLASSE PC
		                    ON PC.IDPRODUTO = UP.IDPRODUTO 
                    WHERE
	                    UP.IDCLASSEDEPRODUTO IS NULL
	                    AND UP.IDUSUARIO = @IDUSUARIO";
        }

        /// <summary>
        /// The direct superior of the given class, through a self join. It returns an empty list
        /// for a root class or an unknown ID.
        /// </summary>
        public List<ClasseDeProduto> GetClasseDeProdutoSuperior(long? IDClasseProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetClasseDeProdutoSuperior(IDClasseProduto, oSQL);
                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Async twin using the same prepared SQL.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClasseDeProdutoSuperiorAsync(long? IDClasseProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetClasseDeProdutoSuperior(IDClasseProduto, oSQL);
                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// CP is the given class and CP2 its parent; only CP2's columns are selected.
        /// </summary>
        private void PreparaSQLGetClasseDeProdutoSuperior(long? IDClasseProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CP2") + @" 
                                            FROM CLASSEDEPRODUTO CP
                                           INNER JOIN CLASSEDEPRODUTO CP2 ON CP2.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTOSUPERIOR
                                           WHERE CP.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";

            oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseProduto;
        }

        /// <summary>
        /// Despite the name, the SQL returns the classes linked to the product through
        /// PRODUTOCLASSE, not their superiors, with no ATIVO filter.
        /// </summary>
        public List<ClasseDeProduto> GetClasseDeProdutoSuperiorByIDProduto(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetClasseDeProdutoSuperiorByIDProduto(IDProduto, oSQL);
                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Async twin using the same prepared SQL.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClasseDeProdutoSuperiorByIDProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetClasseDeProdutoSuperiorByIDProduto(IDProduto, oSQL);
                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        private void PreparaSQLGetClasseDeProdutoSuperiorByIDProduto(long IDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT  " + GetStringPersistableAttributes("CP") + @" 
                                            FROM PRODUTOCLASSE PC
                                           INNER JOIN CLASSEDEPRODUTO CP ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                          WHERE PC.IDPRODUTO = @IDPRODUTO";

            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
        }

        /// <summary>
        /// Classes linked to any of the given products. A null or empty array is replaced by a
        /// one-element array so the IN list stays non-empty and the SQL parses.
        /// </summary>
        public List<ClasseDeProduto> GetListByListIDProduto(long[] ListIDProduto)
        {
            if (ListIDProduto == null || ListIDProduto.Length == 0)
            {
                ListIDProduto = new long[] { 0 };
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);
                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Async twin with the same defaulting and SQL.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListByListIDProdutoAsync(long[] ListIDProduto)
        {
            if (ListIDProduto == null || ListIDProduto.Length == 0)
            {
                ListIDProduto = new long[] { 0 };
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetListByListIDProduto(ListIDProduto, oSQL);
                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// There is no DISTINCT, so a class shared by several listed products appears once for each
        /// link.
        /// </summary>
        private void PreparaSQLGetListByListIDProduto(long[] ListIDProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT  " + GetStringPersistableAttributes("CP") + @" 
                                            FROM PRODUTOCLASSE PC
                                           INNER JOIN CLASSEDEPRODUTO CP ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                          WHERE PC.IDPRODUTO  IN (" + string.Join(",", ListIDProduto) + ")";
        }

        /// <summary>
        /// Classes that have at least one CONFIGURADORICMSCLASSEDEPRODUTO row and whose description
        /// contains the key regardless of case. Only the ID and description are selected. DISTINCT
        /// collapses classes with several configurator rows.
        /// </summary>
        public List<ClasseDeProduto> GetClasseDeProdutoComVinculoConfiguradorICMS(string ChaveBusca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT  DISTINCT CP.IDCLASSEDEPRODUTO, CP.DESCRICAO 
                                            FROM CLASSEDEPRODUTO CP
                                           INNER JOIN CONFIGURADORICMSCLASSEDEPRODUTO CCP ON CCP.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                                          WHERE UPPER(CP.DESCRICAO) LIKE @CHAVEBUSCA";
                // A null ChaveBusca throws NullReferenceException at ToUpper before any query
                // runs.
                oSQL.ParamByName["CHAVEBUSCA"] = "%" + ChaveBusca.ToUpper() + "%";

                return oSQL.Open<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Distinct class IDs assigned at class level (IDPRODUTO IS NULL) to the user, restricted
        /// to UP.IDFILIAL = 1, with a null ATIVO counted as active. The user ID is a long formatted
        /// into the text, and Open&lt;long&gt; maps the single column.
        /// </summary>
        public List<long> GetClassesDeProdutoPorUsuario(long IDUsuario, string ilike = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT UP.IDCLASSEDEPRODUTO
	                                    FROM USUARIOPRODUTO UP
		                                    INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
	                                    WHERE UP.IDUSUARIO = {IDUsuario}
	                                    AND UP.IDPRODUTO IS NULL
	                                    AND UP.IDFILIAL = 1
	                                    AND COALESCE(CP.ATIVO,1) = 1";
                    

                return oSQL.Open<long>();
            }
        }

        /// <summary>
        /// Classes whose default quantity and products' conversion factors no longer match their
        /// last recorded values. The first branch catches a changed class quantity on a product
        /// that has a factor, and the second catches a changed product factor on a class that has a
        /// quantity. COALESCE to 0 means a change from null to 0 is not reported. DISTINCT
        /// collapses the repeats from joining through each product.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListParaControleQutdApresentacao()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
									DISTINCT " + GetStringPersistableAttributes("CP") + @"
                              FROM CLASSEDEPRODUTO CP 
							  INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
							  INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                              WHERE (COALESCE(CP.QUANTIDADEPADRAO, 0) <> COALESCE(CP.QUANTIDADEPADRAOULTIMAATUALIZACAO, 0) AND P.FATORCONVERSAO IS NOT NULL)
                                OR (COALESCE(P.FATORCONVERSAO, 0) <> COALESCE(P.FATORCONVERSAOULTIMAATUALIZACAO, 0) AND CP.QUANTIDADEPADRAO IS NOT NULL)";

                return await oSQL.OpenAsync<ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Selects the single class with the given ID, inlined into the text. The join to CP2 can
        /// multiply that row, and DISTINCT folds the copies back to one. The list is empty if the
        /// ID is unknown or no CP2 row meets the join condition.
        /// </summary>
        public List<ClasseDeProduto> GetListClasseDeProdutoInferior(long IDClasseDeProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT
                                  CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, 
                                  CP.DESCRICAO AS DESCRICAO, 
                                  CP.ATIVO AS ATIVO, 
                                  CP.CODIGO AS CODIGO, 
                                  CP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL, 
                                  CP.IDCLASSEDEPRODUTOSUPERIOR AS IDCLASSEDEPRODUTOSUPERIOR 
                                  FROM CLASSEDEPRODUTO CP
                                  INNER JOIN CLASSEDEPRODUTO CP2 ON CP2.IDCLASSEDEPRODUTOSUPERIOR <= CP.IDCLASSEDEPRODUTO
                                  WHERE CP.IDCLASSEDEPRODUTO = {IDClasseDeProduto}";

                return oSQL.Open<ClasseDeProduto>();
            }
        }
    }
}
