/*
 * Reads Cultura entities from the CULTURA table in several ways: by primary key through the base
 * class's generic getters, by lists of IDs, by a SAFRA ID through a join, and by description
 * filters. GetList, GetListAsync and GetListFilter share the private PreparaSQLGet. That method
 * builds a SELECT step by step, from optional filters through an ordering to a limit, on a query
 * object the caller created, and the caller then opens it. The description searches join SAFRA so
 * that only cultures with at least one active SAFRA row come back. One of them also restricts the
 * result to the group in Contexto.Instance.IDGrupoEmpresarial.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CulturaDAO : AbstractDAO<Cultura>
    {

        public CulturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public Cultura Get(long IDCultura)
        {
            return GetGeneric(IDCultura);
        }
        public async Task<Cultura> GetAsync(long IDCultura)
        {
            return await GetGenericAsync(IDCultura);
        }
        /// <summary>
        /// The IDs are written into the IN list as literal text, so [3, 7] gives IN(3,7). The
        /// caller has to pass at least one ID for the list to form valid SQL.
        /// </summary>
        public List<Cultura> GetListByListIDCultura(List<long> ListIDCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes()
                              + @" FROM CULTURA"
                              + @" WHERE IDCULTURA IN(" + String.Join(",", ListIDCultura) + ")";

                return oSQL.Open<Cultura>();
            }
        }

        /// <summary>
        /// Only writes oSQL.SQL and its parameters and never opens the query. In this class no
        /// caller passes IDCultura, so the single-ID branch is reached only through a future
        /// caller.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, bool apenasAtivas = true, long? IDCultura = null, string filtroDescricao = null, int Limite = 0)
        {
            bool orderByCodigo = true;

            // WHERE 1 = 1 lets each later filter be appended in the same way, with a leading AND.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null)
   + @" FROM CULTURA WHERE 1 = 1 ";

            if (apenasAtivas)
            {
                // COALESCE(ATIVO, 0) treats a null ATIVO as inactive, so those rows are left out
                // when apenasAtivas is true.
                oSQL.SQL += " AND COALESCE(ATIVO, 0) = 1 ";
            }

            if (IDCultura != null)
            {
                oSQL.SQL += string.Format(" AND IDCULTURA = {0}", IDCultura);
                // A request for a single ID adds no ORDER BY.
                orderByCodigo = false;

            }

            // A null or empty filter both skip this step. The text is wrapped in % so that ILIKE,
            // PostgreSQL's case-insensitive LIKE, matches it anywhere in DESCRICAO; for example,
            // "abc" becomes "%abc%".
            if (filtroDescricao != null && filtroDescricao != String.Empty)
            {
                oSQL.SQL += " AND DESCRICAO ILIKE @FILTRODESCRICAO";
                oSQL.ParamByName["FILTRODESCRICAO"] = "%" + filtroDescricao + "%";
            }

            // ORDER BY has to come before LIMIT in the SQL, so the order of these two last steps
            // matters.
            if (orderByCodigo)
            {
                oSQL.SQL += " ORDER BY CODIGO ";
            }

            // With apenasAtivas true, filter "abc" and Limite 10, the result is SELECT ... FROM
            // CULTURA WHERE 1 = 1 AND COALESCE(ATIVO, 0) = 1 AND DESCRICAO ILIKE @FILTRODESCRICAO
            // ORDER BY CODIGO LIMIT 10.
            if (Limite > 0)
            {
                oSQL.SQL += String.Format(" LIMIT {0}", Limite);
            }
        }
        /// <summary>
        /// The array elements are joined with ", " into the IN list, so {4, 9} gives IN (4, 9).
        /// C.IDCULTURA is selected once more after the persistable columns.
        /// </summary>
        public async Task<List<Cultura>> GetListByListIDCulturaAsync(long?[] idsCultura)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C")
                              + @", C.IDCULTURA
                              FROM CULTURA C 
                              WHERE C.IDCULTURA IN (" + String.Join(", ", idsCultura) + ")";

                return await oSQL.OpenAsync<Cultura>();
            }
        }

        /// <summary>
        /// Finds the culture of one SAFRA row by joining on their shared IDCULTURA column. The ID
        /// is formatted into the text, and OpenFirstOrDefault returns a single entity.
        /// </summary>
        public Cultura GetCulturaByIdSafra(long idsafra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = String.Format(@"SELECT {0}, C.IDCULTURA
                              FROM CULTURA C 
                              INNER JOIN SAFRA S USING (IDCULTURA)
                              WHERE S.IDSAFRA = ({1})", GetStringPersistableAttributes("C"), idsafra);

                return oSQL.OpenFirstOrDefault<Cultura>();
            }
        }

        public List<Cultura> GetList(bool apenasAtivas = true)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivas);
                return oSQL.Open<Cultura>();
            }
        }
        /// <summary>
        /// A LIMITE of zero or less adds no LIMIT clause. A null or empty filtroDescricao returns
        /// the same rows as GetList with the same apenasAtivas.
        /// </summary>
        public List<Cultura> GetListFilter(string filtroDescricao, bool apenasAtivas = true, int LIMITE = 0)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivas, null, filtroDescricao, LIMITE);
                return oSQL.Open<Cultura>();
            }
        }
        public async Task<List<Cultura>> GetListAsync(bool apenasAtivas = true)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivas);
                return await oSQL.OpenAsync<Cultura>();
            }
        }
        public List<Cultura> GetCulturaAtivasPorDescricao(string Descricao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Unlike PreparaSQLGet, COALESCE(C.ATIVO, 1) here counts a null ATIVO as active.
                // The LEFT JOIN together with S.IDSAFRA IS NOT NULL and S.ATIVO = 1 keeps only
                // cultures that have an active SAFRA row, and DISTINCT collapses cultures that
                // have several. This query matches with ILIKE, while the two below use LIKE.
                oSQL.SQL = @"SELECT DISTINCT C.IDCULTURA,
                                                C.DESCRICAO, 
                                                C.CODIGO
                                                FROM CULTURA C
                                                LEFT JOIN SAFRA S
                                                ON C.IDCULTURA = S.IDCULTURA
                                                WHERE COALESCE(C.ATIVO, 1) = 1  AND S.ATIVO = 1 AND S.IDSAFRA IS NOT NULL
                                                AND (UPPER(C.DESCRICAO) ILIKE @DESCRICAOFILTRO OR @DESCRICAO = '')
                                                ORDER BY CODIGO";
                // Both parameters are upper-cased to match UPPER(C.DESCRICAO). An empty Descricao
                // makes @DESCRICAO = '' true, which turns off the text filter. A null Descricao
                // throws a NullReferenceException from ToUpper before any query runs.
                oSQL.ParamByName["DESCRICAOFILTRO"] = "%" + Descricao.ToUpper() + "%";
                oSQL.ParamByName["DESCRICAO"] = Descricao.ToUpper();
                return oSQL.Open<Cultura>();
            }
        }
        public List<Cultura> GetCulturaAtivasDoGrupoEmpresarialPorDescricao(string Descricao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Applies the same rules as GetCulturaAtivasPorDescricao but also returns the two
                // unit-of-measure ID columns and restricts the result to one C.IDGRUPOEMPRESARIAL.
                oSQL.SQL = @"SELECT DISTINCT C.IDCULTURA,
                                                C.DESCRICAO, 
                                                C.CODIGO,
                                                C.IDUNIDADEMEDIDAESPACAMENTO,
                                                C.IDUNIDADEMEDIDASEMEADURA
                                                FROM CULTURA C
                                                LEFT JOIN SAFRA S
                                                ON C.IDCULTURA = S.IDCULTURA
                                                WHERE COALESCE(C.ATIVO, 1) = 1  AND S.ATIVO = 1 AND S.IDSAFRA IS NOT NULL
                                                AND (UPPER(C.DESCRICAO) LIKE @DESCRICAOFILTRO OR @DESCRICAO = '')
                                                AND C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                                ORDER BY C.CODIGO";
                oSQL.ParamByName["DESCRICAOFILTRO"] = "%" + Descricao.ToUpper() + "%";
                oSQL.ParamByName["DESCRICAO"] = Descricao.ToUpper();
                // The group ID comes from the shared Contexto.Instance rather than from an
                // argument, so the result depends on that context's current value.
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Cultura>();
            }
        }
        /// <summary>
        /// Asynchronous counterpart of GetCulturaAtivasPorDescricao with the same filters, except
        /// that it matches the upper-cased description with LIKE instead of ILIKE.
        /// </summary>
        public async Task<List<Cultura>> GetCulturaAtivasPorDescricaoAsync(string Descricao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT DISTINCT C.IDCULTURA,
                                                C.DESCRICAO, 
                                                C.CODIGO
                                                FROM CULTURA C
                                                LEFT JOIN SAFRA S
                                                ON C.IDCULTURA = S.IDCULTURA
                                                WHERE COALESCE(C.ATIVO, 1) = 1  AND S.ATIVO = 1 AND S.IDSAFRA IS NOT NULL
                                                AND (UPPER(C.DESCRICAO) LIKE @DESCRICAOFILTRO OR @DESCRICAO = '')
                                                ORDER BY C.CODIGO";
                oSQL.ParamByName["DESCRICAOFILTRO"] = "%" + Descricao.ToUpper() + "%";
                oSQL.ParamByName["DESCRICAO"] = Descricao.ToUpper();
                return await oSQL.OpenAsync<Cultura>();
            }
        }
    }
}
