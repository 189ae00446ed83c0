/*
 * Read access to federative units (UNIDADEFEDERATIVA), the state level reached from cities, places
 * and branches. Reads by key go through AbstractDAO's GetGeneric. Lists build their column list
 * with GetStringPersistableAttributes("UF") to match the table alias. Lookups for a branch or a
 * place follow the foreign-key chain FILIAL → LOCAL → CIDADE → UNIDADEFEDERATIVA. ID filters are
 * written into the SQL text, with empty inputs either answered without a query or replaced by a
 * single 0.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class UnidadeFederativaDAO : AbstractDAO<UnidadeFederativa>
    {
        #region Construtores
        public UnidadeFederativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion

        #region GET's

        /// <summary>
        /// Delegates entirely to the base class's GetGeneric with the key.
        /// </summary>
        public UnidadeFederativa Get(long IDUnidadeFederativa)
        {
            return this.GetGeneric(IDUnidadeFederativa);

        }
        /// <summary>
        /// Async read by key through the base GetGenericAsync, passing null for its two further
        /// arguments.
        /// </summary>
        public async Task<UnidadeFederativa> GetAsync(long IDUnidadeFederativa)
        {
            return await this.GetGenericAsync(IDUnidadeFederativa, null, null);
        }

        /// <summary>
        /// An empty list returns an empty result with no query, since "IN()" would be invalid SQL.
        /// </summary>
        public List<UnidadeFederativa> GetListByListIDUnidadeFederativa(List<long> ListIDUnidadeFederativa)
        {
            if (ListIDUnidadeFederativa.Count == 0)
                return new List<UnidadeFederativa>();
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Passing "UF" makes the generated column list line up with the UF alias used in
                // FROM and WHERE.
                lSQLQry.SQL = @"SELECT " + GetStringPersistableAttributes("UF") + @"
                                FROM UNIDADEFEDERATIVA UF 
                                WHERE UF.IDUNIDADEFEDERATIVA IN(" + String.Join(",", ListIDUnidadeFederativa) + @")";
                return lSQLQry.Open<UnidadeFederativa>();
            }
        }

        /// <summary>
        /// Finds a branch's state by walking from FILIAL through LOCAL and CIDADE. A branch whose
        /// place or city link is missing yields no row.
        /// </summary>
        public UnidadeFederativa GetUnidadeFederativaDaFilial(long IDFilial)
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT
	                                UF.IDPAIS,
	                                UF.IDUNIDADEFEDERATIVA,
	                                UF.SIGLA ,
	                                UF.DESCRICAO
                                FROM
	                                UNIDADEFEDERATIVA UF
                                JOIN CIDADE CID ON	CID.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                JOIN LOCAL LO ON LO.IDCIDADE = CID.IDCIDADE
                                JOIN FILIAL FI ON FI.IDLOCAL = LO.IDLOCAL
                                WHERE
	                                FI.IDFILIAL = @IDFILIAL";

                lSQLQry.ParamByName["IDFILIAL"] = IDFilial;
                return lSQLQry.OpenFirstOrDefault<UnidadeFederativa>();
            }
        }
        #endregion

        /// <summary>
        /// Lists every federative unit, unfiltered, ordered by DESCRICAO.
        /// </summary>
        public async Task<List<UnidadeFederativa>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("UF") + @"
                              FROM 
                                UNIDADEFEDERATIVA UF
                              ORDER BY UF.DESCRICAO";
                return await oSQL.OpenAsync<UnidadeFederativa>(false);
            }
        }
        /// <summary>
        /// Case-insensitive substring search: q is upper-cased in C# and DESCRICAO in SQL, so "sa"
        /// and "SA" find the same rows. An empty q gives '%%', which matches every non-null
        /// description.
        /// </summary>
        public List<UnidadeFederativa> GetList(string q)
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("UF") + @"
                              FROM 
                                UNIDADEFEDERATIVA UF
                            WHERE UPPER(UF.DESCRICAO) LIKE '%' || @Q || '%'
                              ORDER BY UF.DESCRICAO";
                lSQLQry.ParamByName["Q"] = q.ToUpper();
                return lSQLQry.Open<UnidadeFederativa>();
            }
        }
        /// <summary>
        /// Same search as GetList, but the INNER JOIN with CIDADE keeps only states that have at
        /// least one city, and the join returns one row for each matching city.
        /// </summary>
        public List<UnidadeFederativa> GetListByCidades(string q, List<long> IDsCidades)
        {
            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string idsCidades = "";
                // Without IDs the city filter is left out; with 10 and 12 it appends " AND
                // C.IDCIDADE IN (10,12)".
                if (IDsCidades != null && IDsCidades.Count > 0)
                {
                    idsCidades = " AND C.IDCIDADE IN (" + String.Join(",", IDsCidades) + ")";
                }
                lSQLQry.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("UF") + @"
                              FROM 
                                UNIDADEFEDERATIVA UF
                                INNER JOIN CIDADE C ON C.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                            WHERE UPPER(UF.DESCRICAO) LIKE '%' || @Q || '%'
                                " + idsCidades + @"
                              ORDER BY UF.DESCRICAO";
                lSQLQry.ParamByName["Q"] = q.ToUpper();
                return lSQLQry.Open<UnidadeFederativa>();
            }
        }

        /// <summary>
        /// Same chain as GetUnidadeFederativaDaFilial minus the FILIAL step: LOCAL → CIDADE →
        /// UNIDADEFEDERATIVA.
        /// </summary>
        public UnidadeFederativa GetUnidadeFederativaDoLocal(long IDLocal)
        {

            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = @"SELECT
	                                UF.IDPAIS,
	                                UF.IDUNIDADEFEDERATIVA,
	                                UF.SIGLA ,
	                                UF.DESCRICAO
                                FROM
	                                UNIDADEFEDERATIVA UF
                                JOIN CIDADE CID ON	CID.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                                JOIN LOCAL LO ON LO.IDCIDADE = CID.IDCIDADE
                                WHERE
	                                LO.IDLOCAL = @IDLOCAL";

                lSQLQry.ParamByName["IDLOCAL"] = IDLocal;
                return lSQLQry.OpenFirstOrDefault<UnidadeFederativa>();
            }
        }

        /// <summary>
        /// Lists the states not yet in listaJaInseridos, ordered by description. Only ID,
        /// description and sigla are selected, so other fields keep their defaults.
        /// </summary>
        public  List<UnidadeFederativa> GetUnidadeFederativaPVTabelaPreco(long[] listaJaInseridos = null)
        {
            // Substituting {0} keeps "NOT IN (0)" valid SQL and excludes only ID 0. A list of 5
            // and 9 renders "NOT IN (5, 9)" because the join separator here is ", ".
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[] { 0 };

            using (ISQLQuery lSQLQry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                lSQLQry.SQL = "SELECT UF.IDUNIDADEFEDERATIVA, " +
                    "UF.DESCRICAO, " +
                    "UF.SIGLA " +
                    "FROM UNIDADEFEDERATIVA UF " +
                    "WHERE UF.IDUNIDADEFEDERATIVA NOT IN (" + String.Join(", ", listaJaInseridos) + ") " +
                    "ORDER BY DESCRICAO ASC";

                return lSQLQry.Open<UnidadeFederativa>();
            }
        }
    }

}
