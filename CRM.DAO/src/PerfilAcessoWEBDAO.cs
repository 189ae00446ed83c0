/*
 * Queries access profiles in PERFILACESSOWEB, where the AMBIENTE column separates them; the
 * methods named for mobile and the smart context use 'M', the others 'W'. Each public method opens
 * a query bound to the DAO's transaction, lets inline code or a private helper write the SQL and
 * parameters, and maps rows to PerfilAcessoWEB. Sync and async pairs share one helper, so both
 * send the same SQL. The context-based queries read group, branch and user from Contexto.Instance,
 * so their results depend on the context in force at call time.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PerfilAcessoWEBDAO : AbstractDAO<PerfilAcessoWEB>
    {
        public PerfilAcessoWEBDAO(ITransactionDB TransactionDB = null,
                                        DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns every profile of both AMBIENTE values when Ilike is empty. Otherwise Ilike is
        /// reused to hold the WHERE clause, and the search text goes into the DESCRICAO parameter
        /// upper-cased and wrapped in %, so "adm" becomes "%ADM%".
        /// </summary>
        public List<PerfilAcessoWEB> GetPerfisWEB(string Ilike = "")
        {
            List<PerfilAcessoWEB> retorno = null;
            string sql = string.Empty;
            string filtroDescricao = string.Empty;
            if (Ilike != "")
            {
                filtroDescricao = $"%{Ilike.ToUpper()}%";
                Ilike = " WHERE PW.DESCRICAO ILIKE UPPER(@DESCRICAO)";
            }

            // Ilike is interpolated right after the alias PW, which is why the WHERE text starts
            // with a space.
            sql = $@"SELECT 
	                            PW.IDPARCEIRO,
                                PW.IDPERFILACESSOWEB,
                                PW.DESCRICAO,
                                PW.FORMANAGER,
                                PW.AMBIENTE
                            FROM 
	                            PERFILACESSOWEB PW{Ilike}";


            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = sql;
                if (filtroDescricao != string.Empty)
                    oSQL.ParamByName["DESCRICAO"] = filtroDescricao;
                retorno = oSQL.Open<PerfilAcessoWEB>();
            }
            if (retorno == null)
                return null;
            else
                return retorno;
        }

        public List<PerfilAcessoWEB> GetPerfilDeAcessoPorDescricao(string Descricao = "", string PerfilAcesso = "", long[] listaJaInseridos = null)
        {
            // NOT IN needs at least one value, so a null or empty exclusion list becomes {0}. That
            // gives NOT IN (0), which excludes only a profile with ID 0.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[1] { 0 };

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string filtroDescricao = string.Empty;
                if (!string.IsNullOrWhiteSpace(Descricao))
                {
                    filtroDescricao = " AND PAW.DESCRICAO ILIKE @DESCRICAO";
                }
                // The excluded IDs are joined into the SQL text, so {5, 9} gives NOT IN (5,9). The
                // results are ordered by description.
                oSQL.SQL = $@"SELECT DISTINCT {this.GetStringPersistableAttributes("PAW")}
                                FROM PERFILACESSOWEB PAW
                                WHERE PAW.AMBIENTE = @AMBIENTE
                                {filtroDescricao}
                                  AND PAW.IDPERFILACESSOWEB NOT IN ({string.Join(",",listaJaInseridos)})
                                ORDER BY PAW.DESCRICAO ";

                // A null PerfilAcesso becomes an empty string, which matches only profiles whose
                // AMBIENTE is empty. The description is not upper-cased here, because ILIKE
                // already compares without regard to case.
                oSQL.ParamByName["AMBIENTE"] = PerfilAcesso ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(Descricao))
                    oSQL.ParamByName["DESCRICAO"] = $"%{Descricao}%";

                return oSQL.Open<PerfilAcessoWEB>();
            }
        }

        /// <summary>
        /// With no ID, the first 'W' profile the database yields is returned, since the query has
        /// no ORDER BY. With an ID, the profile is found only if it is a web one.
        /// </summary>
        public PerfilAcessoWEB GetPerfilAcesso(long? IDPerfilAcessoWEB = null)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetPerfilAcesso(oSQL, IDPerfilAcessoWEB);
                return oSQL.OpenFirstOrDefault<PerfilAcessoWEB>();
            }
        }
        
        public async Task<PerfilAcessoWEB> GetPerfilAcessoAsync(long? IDPerfilAcessoWEB = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetPerfilAcesso(oSQL, IDPerfilAcessoWEB);
                return await oSQL.OpenFirstOrDefaultAsync<PerfilAcessoWEB>();
            }
        }

        /// <summary>
        /// Writes the SQL and sets both parameters on the caller's query. The caller opens it
        /// afterwards, so the optional ID clause must be appended here before that happens.
        /// </summary>
        private void PreparaSQLGetPerfilAcesso(ISQLQuery oSQL, long? IDPerfilAcessoWEB = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PERFILACESSOWEB
                           WHERE  AMBIENTE = @AMBIENTE";

            if (IDPerfilAcessoWEB.HasValue)
            {
                oSQL.SQL += " AND IDPERFILACESSOWEB = @IDPERFILACESSOWEB ";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWEB;
            }
            oSQL.ParamByName["AMBIENTE"] = "W";
        }

        /// <summary>
        /// Same as GetPerfilAcesso but with AMBIENTE fixed to 'M', so the ID of a web profile finds
        /// nothing here.
        /// </summary>
        public PerfilAcessoWEB GetPerfilAcessoMovel(long? IDPerfilAcessoWEB = null)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetPerfilAcessoMovel(oSQL, IDPerfilAcessoWEB);

                return oSQL.OpenFirstOrDefault<PerfilAcessoWEB>();
            }
        }

        public async Task<PerfilAcessoWEB> GetPerfilAcessoMovelAsync(long? IDPerfilAcessoWEB = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGetPerfilAcessoMovel(oSQL, IDPerfilAcessoWEB);

                return await oSQL.OpenFirstOrDefaultAsync<PerfilAcessoWEB>();
            }
        }

        private void PreparaSQLGetPerfilAcessoMovel(ISQLQuery oSQL, long? IDPerfilAcessoWEB = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PERFILACESSOWEB
                           WHERE AMBIENTE = @AMBIENTE ";

            if (IDPerfilAcessoWEB.HasValue)
            {
                oSQL.SQL += " AND IDPERFILACESSOWEB = @IDPERFILACESSOWEB ";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWEB;
            }
            oSQL.ParamByName["AMBIENTE"] = "M";
        }

        /// <summary>
        /// Lists the profiles assigned to any user on the context's branch, provided the branch's
        /// partner belongs to the context's business group. Results are limited to one AMBIENTE
        /// (default 'W') and can be filtered by description. DISTINCT collapses repeats when
        /// several users hold the same profile. Group and branch IDs are formatted into the text,
        /// while AMBIENTE and ILIKE are bound as parameters.
        /// </summary>
        public async Task<List<PerfilAcessoWEB>> GetPerfisByGrupoEmpresarialDaFilialDoUsuarioDeContexto(string ilike = "", string Ambiente = "W") {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                string filtroIlike = string.Empty;
                if (!string.IsNullOrEmpty(ilike)) {
                    filtroIlike = " AND PAW.DESCRICAO ILIKE @ILIKE ";
                }
                oSQL.SQL = string.Format(@"SELECT DISTINCT PAW.*  FROM PERFILACESSOWEB PAW 
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFWEB ON PAW.IDPERFILACESSOWEB = PUFWEB.IDPERFILACESSOWEB
                                INNER JOIN FILIAL F ON F.IDFILIAL = PUFWEB.IDFILIAL
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = F.IDPARCEIRO
                            WHERE P.IDGRUPOEMPRESARIAL = {0} 
                                AND F.IDFILIAL = {1}
                                AND PAW.AMBIENTE = @AMBIENTE
                                {2}
                            ORDER BY PAW.DESCRICAO", Contexto.Instance.IDGrupoEmpresarial, Contexto.Instance.IDFilial, filtroIlike);

                oSQL.ParamByName["AMBIENTE"] = Ambiente ?? string.Empty;
                if (!string.IsNullOrEmpty(ilike))
                    oSQL.ParamByName["ILIKE"] = $"%{ilike}%";

                return await oSQL.OpenAsync<PerfilAcessoWEB>();
            }
        }

        /// <summary>
        /// Finds the profile the context user holds on the context branch, using AMBIENTE 'M' when
        /// ContextoSmart() is true and 'W' otherwise. If several profiles match, the first by
        /// description is returned.
        /// </summary>
        public PerfilAcessoWEB GetPerfilUsuarioContexto(string ilike = "") {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                string ambiente = Contexto.Instance.ContextoSmart() ? "M" : "W";
                string filtroIlike = string.Empty;
                if (!string.IsNullOrEmpty(ilike)) {
                    filtroIlike = " AND PAW.DESCRICAO ILIKE @ILIKE ";
                }
                SQLGetPerfilUsuarioContexto(oSQL, ambiente, filtroIlike);
                // The helper only writes SQL. The @ILIKE value is bound here, and only when the
                // filter text that names it was passed in.
                if (!string.IsNullOrEmpty(ilike))
                    oSQL.ParamByName["ILIKE"] = $"%{ilike}%";

                return oSQL.OpenFirstOrDefault<PerfilAcessoWEB>();
            }
        }


        /// <summary>
        /// Async twin of GetPerfilUsuarioContexto; both build their SQL through
        /// SQLGetPerfilUsuarioContexto.
        /// </summary>
        public async Task<PerfilAcessoWEB> GetPerfilUsuarioContextoAsync(string ilike = "") {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                string ambiente = Contexto.Instance.ContextoSmart() ? "M" : "W";
                string filtroIlike = string.Empty;
                if (!string.IsNullOrEmpty(ilike)) {
                    filtroIlike = " AND PAW.DESCRICAO ILIKE @ILIKE ";
                }
                SQLGetPerfilUsuarioContexto(oSQL, ambiente, filtroIlike);
                if (!string.IsNullOrEmpty(ilike))
                    oSQL.ParamByName["ILIKE"] = $"%{ilike}%";

                return await oSQL.OpenFirstOrDefaultAsync<PerfilAcessoWEB>();
            }
        }

        private static void SQLGetPerfilUsuarioContexto(ISQLQuery oSQL, string Ambiente, string Ilike) {
            oSQL.SQL = string.Format(@"SELECT DISTINCT PAW.*,PUFWEB.IDUSUARIO  FROM PERFILACESSOWEB PAW 
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFWEB ON PAW.IDPERFILACESSOWEB = PUFWEB.IDPERFILACESSOWEB
                                INNER JOIN FILIAL F ON F.IDFILIAL = PUFWEB.IDFILIAL
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = F.IDPARCEIRO
                            WHERE P.IDGRUPOEMPRESARIAL = {0} 
                                AND F.IDFILIAL = {1}
                                AND PAW.AMBIENTE = '{2}'
                                AND PUFWEB.IDUSUARIO = {3}
                                {4}
                            ORDER BY PAW.DESCRICAO", Contexto.Instance.IDGrupoEmpresarial, Contexto.Instance.IDFilial, Ambiente, Contexto.Instance.IDUsuario, Ilike);
        }
    }
}
