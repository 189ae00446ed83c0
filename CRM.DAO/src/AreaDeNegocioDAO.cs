/*
 * Queries business areas (AREADENEGOCIO) in several ways: by ID, active ones, those tied to a
 * forecast configurator of the current business group, those in a user's portfolio (carteira)
 * within the current branch and validity window, and those linked to a user. Synchronous and
 * asynchronous pairs share their SQL, either through the private Prepara helpers that fill an
 * ISQLQuery before it is opened or by repeating the same text. Branch and group come from
 * Contexto.Instance, so results depend on the caller's session context. An optional search term
 * adds a case-insensitive substring filter on DESCRICAO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AreaDeNegocioDAO : AbstractDAO<Areadenegocio>
    {
        public AreaDeNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public Areadenegocio Get(long IDAreaDeNegocio)
        {
            return GetGeneric(IDAreaDeNegocio);
        }

        public async Task<Areadenegocio> GetAsync(long IDAreaDeNegocio)
        {
            return await GetGenericAsync(IDAreaDeNegocio);
        }

        /// <summary>
        /// Selects every persistable column of areas flagged ATIVO = 1; rows whose flag is null or
        /// any other value are excluded.
        /// </summary>
        public async Task<List<Areadenegocio>> GetListAtivasAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"
                    SELECT " + GetStringPersistableAttributes() + @" FROM AREADENEGOCIO WHERE ATIVO = 1
                    ";

                return await oSQL.OpenAsync<Areadenegocio>();
            }
        }

        public List<Areadenegocio> GetListAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"
                    SELECT " + GetStringPersistableAttributes() + @" FROM AREADENEGOCIO WHERE ATIVO = 1
                    ";

                return oSQL.Open<Areadenegocio>();
            }
        }

        public async Task<List<Areadenegocio>> GetListConfiguradorForecastAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT is needed because one area can be linked to many configurator rows.
                // Only configurators of the context's IDGrupoEmpresarial count, and that value is
                // written into the SQL text rather than bound.
                oSQL.SQL = $@"
                    SELECT DISTINCT {GetStringPersistableAttributes("A")} FROM AREADENEGOCIO A
                       INNER JOIN FORECASTCONFIGURADOR_AREANEG_CLASSPROD F ON A.IDAREADENEGOCIO = F.IDAREADENEGOCIO
                       INNER JOIN FORECASTCONFIGURADOR FC ON FC.IDFORECASTCONFIGURADOR = F.IDFORECASTCONFIGURADOR
                       WHERE FC.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}";

                return await oSQL.OpenAsync<Areadenegocio>();
            }
        }

        /// <summary>
        /// Builds the query with PreparaSqlGetListCarteiraByIDUsuario on the same ISQLQuery and
        /// then opens it, so the parameters set by the helper are still present.
        /// </summary>
        public List<Areadenegocio> GetListNaCarteiraByIDUsuario(long IDUsuario, string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSqlGetListCarteiraByIDUsuario(IDUsuario, Busca, oSQL);

                return oSQL.Open<Areadenegocio>();
            }
        }

        public List<Areadenegocio> GetListNaCarteiraByIDsUsuario(long[] IDsUsuario, string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSqlGetListCarteiraByIDsUsuario(IDsUsuario, Busca, oSQL);

                return oSQL.Open<Areadenegocio>();
            }
        }

        public async Task<List<Areadenegocio>> GetListNaCarteiraByIDUsuarioAsync(long IDUsuario, string Busca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSqlGetListCarteiraByIDUsuario(IDUsuario, Busca, oSQL);

                return await oSQL.OpenAsync<Areadenegocio>();
            }
        }

        /// <summary>
        /// Fills oSQL with the SQL and parameters for areas in the user's portfolio, and must run
        /// before Open or OpenAsync. BUSCA is bound only when a search term is given, matching the
        /// clause it adds.
        /// </summary>
        private void PreparaSqlGetListCarteiraByIDUsuario(long IDUsuario, string Busca, ISQLQuery oSQL)
        {
            String SQLAdicionalFiltroBusca = String.Empty;

            if (!String.IsNullOrEmpty(Busca))
            {
                SQLAdicionalFiltroBusca = " AND A.DESCRICAO ILIKE @BUSCA";
                // The term is wrapped in % wildcards so it matches anywhere in the description,
                // e.g. "milho" becomes %milho%, and ILIKE ignores case.
                oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";
            }

            // A portfolio row counts while the current time lies between its start and end. A null
            // FIMVIGENCIA is replaced by the current time, which leaves the window open-ended.
            // DISTINCT collapses areas that appear in several matching portfolio rows.
            oSQL.SQL = @"
                    SELECT DISTINCT " + GetStringPersistableAttributes("A") + @" FROM AREADENEGOCIO A
                        INNER JOIN AREADENEGOCIOCARTEIRA ANC ON ANC.IDAREADENEGOCIO = A.IDAREADENEGOCIO
                        WHERE ANC.IDUSUARIO = @IDUSUARIO
                        AND ANC.IDFILIAL = @IDFILIAL
                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(ANC.INICIOVIGENCIA) AND COALESCE(DATETIME(ANC.FIMVIGENCIA), CURRENT_TIMESTAMP)
                        " + SQLAdicionalFiltroBusca;


            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
        }

        /// <summary>
        /// Same query as the single-user version, but the user IDs are joined into an IN list as
        /// literal numbers, e.g. {3, 7} gives IN (3, 7). Only the branch and the search term are
        /// bound as parameters.
        /// </summary>
        private void PreparaSqlGetListCarteiraByIDsUsuario(long[] IDsUsuario, string Busca, ISQLQuery oSQL)
        {
            String SQLAdicionalFiltroBusca = String.Empty;

            if (!String.IsNullOrEmpty(Busca))
            {
                SQLAdicionalFiltroBusca = " AND A.DESCRICAO ILIKE @BUSCA";
                oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";
            }

            oSQL.SQL = @"
                    SELECT DISTINCT " + GetStringPersistableAttributes("A") + @" FROM AREADENEGOCIO A
                        INNER JOIN AREADENEGOCIOCARTEIRA ANC ON ANC.IDAREADENEGOCIO = A.IDAREADENEGOCIO
                        WHERE ANC.IDUSUARIO  IN (" + string.Join(", ", IDsUsuario) + @")
                        AND ANC.IDFILIAL = @IDFILIAL
                        AND CURRENT_TIMESTAMP BETWEEN DATETIME(ANC.INICIOVIGENCIA) AND COALESCE(DATETIME(ANC.FIMVIGENCIA), CURRENT_TIMESTAMP)
                        " + SQLAdicionalFiltroBusca;


            oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
        }

        /// <summary>
        /// A null or empty array returns a new empty list without opening a query, so no IN ()
        /// clause is ever built.
        /// </summary>
        public async Task<List<Areadenegocio>> GetListByListIDAsync(long[] IDs)
        {
            if (IDs == null || IDs.Length == 0)
            {
                return new List<Areadenegocio>();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"
                    SELECT " + GetStringPersistableAttributes("A") + @" 
                        FROM AREADENEGOCIO A
                       WHERE A.IDAREADENEGOCIO IN (" + string.Join(", ", IDs) + @")";

                return await oSQL.OpenAsync<Areadenegocio>();
            }
        }

        /// <summary>
        /// Returns the areas linked to the user through USUARIOAREADENEGOCIO, sorted by
        /// description. Only the link ID, the area ID and the description are selected, so the
        /// mapped objects hold no other column values.
        /// </summary>
        public List<Areadenegocio> GetAreasNegocioUsuario(long IDUsuario, string Busca = null)
        {
            string SQLAdicionalFiltroBusca = string.Empty;

            if (!string.IsNullOrEmpty(Busca))
            {
                // The search clause is appended after the join condition; with an inner join it
                // filters the result just as a WHERE would. The matching BUSCA parameter is bound
                // later under the same test.
                SQLAdicionalFiltroBusca = " AND A.DESCRICAO ILIKE @BUSCA";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT UA.IDUSUARIOAREADENEGOCIO,
                                         A.IDAREADENEGOCIO,
                                         A.DESCRICAO
                                   FROM AREADENEGOCIO A
                                  INNER JOIN USUARIOAREADENEGOCIO UA ON UA.IDAREADENEGOCIO = A.IDAREADENEGOCIO
                                         AND UA.IDUSUARIO = @IDUSUARIO
                                        " + SQLAdicionalFiltroBusca + @"
                                  ORDER BY DESCRICAO";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                if (!string.IsNullOrEmpty(Busca))
                {
                    oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";
                }

                return oSQL.Open<Areadenegocio>();
            }
        }

        /// <summary>
        /// Asynchronous copy of GetAreasNegocioUsuario with the same SQL, filter and ordering.
        /// </summary>
        public async Task<List<Areadenegocio>> GetAreasNegocioUsuarioAsync(long IDUsuario, string Busca = null)
        {
            string SQLAdicionalFiltroBusca = string.Empty;

            if (!string.IsNullOrEmpty(Busca))
            {
                SQLAdicionalFiltroBusca = " AND A.DESCRICAO ILIKE @BUSCA";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT UA.IDUSUARIOAREADENEGOCIO,
                                         A.IDAREADENEGOCIO,
                                         A.DESCRICAO
                                   FROM AREADENEGOCIO A
                                  INNER JOIN USUARIOAREADENEGOCIO UA ON UA.IDAREADENEGOCIO = A.IDAREADENEGOCIO
                                         AND UA.IDUSUARIO = @IDUSUARIO
                                        " + SQLAdicionalFiltroBusca + @"
                                  ORDER BY DESCRICAO";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                if (!string.IsNullOrEmpty(Busca))
                {
                    oSQL.ParamByName["BUSCA"] = "%" + Busca + "%";
                }

                return await oSQL.OpenAsync<Areadenegocio>();
            }
        }
    }
}
