/*
 * Reads branch (Filial) records for a CRM data layer, mostly as lists filtered by user, company,
 * business group, packaging or work schedule. Each public method builds a SQL string, gets a query
 * object from Contexto.Util.SQLQueryNewInstance, binds named parameters and maps rows to Filial
 * with Open, OpenAsync or OpenFirstOrDefault, disposing the query in a using block. Many queries
 * share the same rules: the branch's LOCAL row must be active, and a user-to-branch link counts
 * only while today falls in its validity window, with a missing start or end date read as today.
 * Two private static helpers write SQL and parameters into a caller's query so sync and async
 * variants run the same statement. The business group and user used in several filters come from
 * Contexto.Instance, so those results depend on that shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Parceiro = CRM.Entidades.entidades.Parceiro;
using Entity = CRM.Entidades.entidades;


namespace CRM.DAO.dao {
    /// <summary>
    /// Data access for Filial rows, built on AbstractDAO&lt;Filial&gt;, which supplies
    /// TransactionDB, the generic get-by-ID methods and GetStringPersistableAttributes for column
    /// lists.
    /// </summary>
    public class FilialDAO : AbstractDAO<Filial> {
        /// <summary>
        /// Hands the transaction and controller to the base class; both may be null.
        /// </summary>
        public FilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller) {

        }

        /// <summary>
        /// Delegates to the base class's generic lookup by primary key.
        /// </summary>
        public Filial Get(long IDFilial) {
            return base.GetGeneric(IDFilial);
        }

        /// <summary>
        /// Async form of Get, awaiting the base class's generic lookup.
        /// </summary>
        public async Task<Filial> GetAsync(long IDFilial) {

            return await base.GetGenericAsync(IDFilial);

        }

        /// <summary>
        /// Returns the active branches where the user has a current web access profile, optionally
        /// narrowed to one branch and/or one partner, with the profile description and company data
        /// in each row.
        /// </summary>
        public List<Filial> GetFiliaisDoUsuarioPerfilWeb(long idUsuario, long? idFilial = null, long? IDParceiro = null) {

            // DISTINCT collapses duplicates from the joins, but a user holding two different web
            // profiles on one branch still gets two rows because DESCRICAOPERFIL differs. COALESCE
            // on both dates makes a missing start or end count as today, so a link with no end
            // date stays current from its start on.
            string strSql = @"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                           LOC.IDLOCAL AS IDLOCAL,
                                           LOC.DESCRICAO AS DESCRICAO, 
                                           PERFILACESSOWEB.DESCRICAO AS DESCRICAOPERFIL,
                                           PERFILUSUARIOFILIALWEB.IDUSUARIO AS IDUSUARIOPERFIL,
                                           EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                           EMPRESA.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                           PARCEIRO.NOME AS NOMEEMPRESA
                             FROM FILIAL 
                            INNER JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                            INNER JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                            INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                            INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = FILIAL.IDPARCEIRO)
                            INNER JOIN EMPRESA ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                            WHERE PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO
                              AND COALESCE(LOC.ATIVO, 1) = 1 
                              AND LOC.ELIMINADO = 0
                              AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) ";

            // Each optional filter is appended as text and bound later only when present, so the
            // SQL never names a parameter that is left unset.
            if (idFilial.HasValue) {
                strSql += " AND FILIAL.IDFILIAL = @IDFILIAL";
            }

            if (IDParceiro.HasValue) {
                strSql += " AND FILIAL.IDPARCEIRO = @IDPARCEIRO";
            }

            // ORDER BY must come after every optional AND clause, so it is appended last.
            strSql += " ORDER BY FILIAL.IDFILIAL ";

            // The query object is disposed when the block ends, after Open has already built the
            // list.
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = strSql;

                oSQL.ParamByName["IDUSUARIO"] = idUsuario;

                if (idFilial.HasValue) {
                    oSQL.ParamByName["IDFILIAL"] = idFilial.Value;
                }
                if (IDParceiro.HasValue) {
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro.Value;
                }
                // Rows are mapped by column alias onto Filial properties, so the AS names above
                // must match them.
                return oSQL.Open<Entity.Filial>();
            }
        }

        /// <summary>
        /// Like GetFiliaisDoUsuarioPerfilWeb, but a branch qualifies if the user is linked through
        /// either the web profile table or the pocket profile table, and the profile description
        /// columns are left out.
        /// </summary>
        public List<Filial> GetFiliaisDoUsuarioPerfilWebEMovel(long idUsuario, long? idFilial = null) {

            // LEFT JOINs keep a branch when only one of the two profile tables links it to the
            // user. The last condition then demands that the link matching the user is itself
            // current; for example, a branch with an expired web link but a current pocket link
            // still appears through the pocket side.
            string strSql = @"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                           LOC.IDLOCAL AS IDLOCAL,
                                           LOC.DESCRICAO AS DESCRICAO, 
                                           EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                           EMPRESA.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                           PARCEIRO.NOME AS NOMEEMPRESA
                             FROM FILIAL 
                            LEFT JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                            LEFT JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                            LEFT JOIN PERFILUSUARIOFILIALPOCKET ON (PERFILUSUARIOFILIALPOCKET.IDFILIAL = FILIAL.IDFILIAL) 
                            LEFT JOIN PERFILACESSOPOCKET ON (PERFILACESSOPOCKET.IDPERFILACESSOPOCKET = PERFILACESSOPOCKET.IDPERFILACESSOPOCKET) 
                            INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                            INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = FILIAL.IDPARCEIRO)
                            INNER JOIN EMPRESA ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                            WHERE (PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO
                              OR PERFILUSUARIOFILIALPOCKET.IDUSUARIO = @IDUSUARIO)
                              AND COALESCE(LOC.ATIVO, 1) = 1 
                              AND LOC.ELIMINADO = 0
                              AND ((PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO
                                    AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)))
                                OR (PERFILUSUARIOFILIALPOCKET.IDUSUARIO = @IDUSUARIO
                                    AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALPOCKET.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALPOCKET.DATAFIMVIGENCIA, CURRENT_DATE)))) ";

            // Optional branch filter, appended before ORDER BY and bound only when a value was
            // given.
            if (idFilial.HasValue) {
                strSql += " AND FILIAL.IDFILIAL = @IDFILIAL";
            }

            strSql += " ORDER BY FILIAL.IDFILIAL ";

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = strSql;

                oSQL.ParamByName["IDUSUARIO"] = idUsuario;

                if (idFilial.HasValue) {
                    oSQL.ParamByName["IDFILIAL"] = idFilial.Value;
                }
                return oSQL.Open<Entity.Filial>();
            }
        }

        /// <summary>
        /// Writes the packaging query and its parameter into the caller's query object, shared by
        /// the sync and async public methods so both run identical SQL.
        /// </summary>
        private static void GetSQLFiliaisDaEmpresaDoUsuarioPorEmbalagem(decimal? embalagem, 
                                            bool somenteCentrosDistribuicao, 
                                            bool somenteFiliaisComTabelaDePreco, 
                                            ISQLQuery oSQL) {

            // Left empty unless a packaging ID is given, so with null every packaging linked to a
            // branch in FILIALEMBALAGEM qualifies.
            string FiltroEmbalagem = "";
            if (embalagem != null)
                FiltroEmbalagem = " AND FE.IDEMBALAGEM = @IDEMBALAGEM";

            // When the flag is set, these joins keep only branches linked to a price table that is
            // current now and that has at least one current item; a null end timestamp counts as
            // still open.
            string JoinTabelaPreco = "";
            if (somenteFiliaisComTabelaDePreco) {
                JoinTabelaPreco = @"INNER JOIN PVTABELAPRECOFILIAL FTDP ON FTDP.IDFILIAL = FILIAL.IDFILIAL
                                        INNER JOIN PVTABELAPRECO TDP ON TDP.IDPVTABELAPRECO = FTDP.IDPVTABELAPRECO
                                                                    AND CURRENT_TIMESTAMP BETWEEN TDP.DATAHORAINICIOVIGENCIA AND COALESCE(TDP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                                        INNER JOIN PVTABELAPRECOITEM ITDP ON ITDP.IDPVTABELAPRECO = TDP.IDPVTABELAPRECO
                                                                         AND CURRENT_TIMESTAMP BETWEEN ITDP.DATAHORAINICIOVIGENCIA AND COALESCE(ITDP.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)";
            }

            // The three optional fragments are spliced into the template; empty strings leave the
            // statement valid. The query has no user or group condition, so the result depends
            // only on packaging, active locals, the distribution-center flag and price tables.
            // Rows are sorted by local description.
            string SQL = $@"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                            LOC.IDLOCAL AS IDLOCAL,
                                            LOC.DESCRICAO AS DESCRICAO, 
                                            EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                            EMPRESA.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                            PARCEIRO.NOME AS NOMEEMPRESA
                              FROM FILIAL 
                             INNER JOIN FILIALEMBALAGEM FE ON FE.IDFILIAL = FILIAL.IDFILIAL
                             INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FILIAL.IDLOCAL
                             INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = FILIAL.IDPARCEIRO
                             INNER JOIN EMPRESA ON EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                             {JoinTabelaPreco}
                             WHERE COALESCE(LOC.ATIVO, 1) = 1 
                               AND LOC.ELIMINADO = 0 
                               {FiltroEmbalagem}
                               {((somenteCentrosDistribuicao)? " AND COALESCE(FILIAL.CENTRODISTRIBUICAO, 0) = 1" : "")}
                             ORDER BY LOC.DESCRICAO";

            // The SQL is set before the parameter so the parameter is bound against the final
            // statement.
            oSQL.SQL = SQL;
            if (embalagem != null)
                oSQL.ParamByName["IDEMBALAGEM"] = embalagem.Value;
        }

        /// <summary>
        /// Both filters default to true, so by default only distribution centers with a current
        /// price table are returned.
        /// </summary>
        public List<Filial> GetFiliaisDaEmpresaDoUsuarioPorEmbalagem(decimal? embalagem, bool somenteCentrosDistribuicao = true, bool somenteFiliaisComTabelaDePreco = true) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                GetSQLFiliaisDaEmpresaDoUsuarioPorEmbalagem(embalagem, 
                                                           somenteCentrosDistribuicao, 
                                                           somenteFiliaisComTabelaDePreco, 
                                                           oSQL);
                // Runs the statement the helper prepared on this same query object.
                return oSQL.Open<Entity.Filial>();
            }

            
        }

        /// <summary>
        /// Async twin of GetFiliaisDaEmpresaDoUsuarioPorEmbalagem with the same defaults and SQL.
        /// </summary>
        public async Task<List<Filial>> GetFiliaisDaEmpresaDoUsuarioPorEmbalagemAsync(decimal? embalagem, 
                                                                                      bool somenteCentrosDistribuicao = true, 
                                                                                      bool somenteFiliaisComTabelaDePreco = true) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                GetSQLFiliaisDaEmpresaDoUsuarioPorEmbalagem(embalagem,
                                                           somenteCentrosDistribuicao,
                                                           somenteFiliaisComTabelaDePreco,
                                                           oSQL);
                // Awaited inside the using block so the query is not disposed while still running.
                return await oSQL.OpenAsync<Entity.Filial>();
            }


        }
       /// <summary>
       /// Branches directly linked to the user through USUARIOFILIAL, without a branch filter; the
       /// helper supplies the SQL and parameters.
       /// </summary>
       public List<Filial> GetFiliaisVinculadasAoUsuario(long IDUsuario) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetFiliaisVinculadasAoUsuario(IDUsuario, null, oSQL);
                return oSQL.Open<Filial>();
            }               
        }

        /// <summary>
        /// Branches linked to the user either through a web access profile or directly through
        /// USUARIOFILIAL, without a branch filter.
        /// </summary>
        public List<Filial> GetFiliaisVinculadasAoUsuarioEPerfilAcessoFilial(long IDUsuario) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetFiliaisVinculadasAoUsuarioEPerfilAcessoFilial(IDUsuario, null, oSQL);
                return oSQL.Open<Filial>();
            }
        }

        /// <summary>
        /// Async version of GetFiliaisVinculadasAoUsuario that can also narrow to one branch.
        /// </summary>
        public async Task<List<Filial>> GetFiliaisVinculadasAoUsuarioAsync(long IDUsuario, long? IDFilial = null) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                PreparaSQLGetFiliaisVinculadasAoUsuario(IDUsuario, IDFilial, oSQL);
                return await oSQL.OpenAsync<Filial>();
            }
        }
     
        /// <summary>
        /// Fills the query with the USUARIOFILIAL lookup for one user, limited to the business
        /// group in Contexto.Instance, to active locals and to links current today.
        /// </summary>
        private static void PreparaSQLGetFiliaisVinculadasAoUsuario(long IDUsuario, long? IDFilial, ISQLQuery oSQL) {
            var strWhereFilial = String.Empty;
            // The branch condition is added only when IDFilial has a value; otherwise every linked
            // branch passes.
            if (IDFilial.HasValue) {
                strWhereFilial = " AND FIL.IDFILIAL = @IDFILIAL";
            }

            // No DISTINCT here, so if the user has two current USUARIOFILIAL rows for the same
            // branch the branch appears twice.
            oSQL.SQL = $@"SELECT FIL.IDFILIAL, 
                                FIL.IDPARCEIRO, 
                                FIL.IDLOCAL, 
                                FIL.CENTRODISTRIBUICAO, 
                                FIL.SIGLA,
                                LOC.DESCRICAO AS DESCRICAO, 
                                EMP.IDPARCEIRO AS IDEMPRESA,
                                EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                PAR.NOME AS NOMEEMPRESA
                           FROM USUARIOFILIAL UF
	                      INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
	                      INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
	                      INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
	                      INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                          WHERE UF.IDUSUARIO = @IDUSUARIO 
                            {strWhereFilial}
                            AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            AND LOC.ATIVO = 1
	                        AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)";

            // IDFILIAL is assigned on every call, as null when no branch filter was given; the SQL
            // text only references it when strWhereFilial was added.
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            // The group comes from the shared context, so callers get branches of the group the
            // session is working in.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Branches linked through USUARIOFILIAL to any of the given users, optionally narrowed by
        /// a case-insensitive match on the local description.
        /// </summary>
        public List<Filial> GetFiliaisVinculadasByIDsUsuario(List<long> IDsUsuario, string ilike = "") {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // Stays null when no text filter is used, which also decides below whether ILIKE
                // is bound.
                string valorIlike = null;
                // An empty filter adds no SQL; any other text is upper-cased and wrapped in % so
                // it matches anywhere in the description, for example "sul" becomes "%SUL%".
                if (ilike == "") {
                    ilike = string.Empty;
                } else {
                    valorIlike = "%" + ilike.ToUpper() + "%";
                    // The parameter now holds the SQL fragment instead of the search text, which
                    // was saved in valorIlike above.
                    ilike = " AND UPPER(LOC.DESCRICAO) LIKE @ILIKE";
                }

                // The user IDs are joined with commas straight into the IN list; they are longs,
                // so only numbers reach the text. DISTINCT collapses a branch shared by several of
                // the users into one row.
                oSQL.SQL = @"SELECT DISTINCT FIL.IDFILIAL, 
                                FIL.IDPARCEIRO, 
                                FIL.IDLOCAL, 
                                FIL.CENTRODISTRIBUICAO, 
                                FIL.SIGLA,
                                LOC.DESCRICAO AS DESCRICAO, 
                                EMP.IDPARCEIRO AS IDEMPRESA,
                                EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                PAR.NOME AS NOMEEMPRESA
                           FROM USUARIOFILIAL UF
                          INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
                          INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
                          INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
                          INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                          WHERE UF.IDUSUARIO IN (" + string.Join(",", IDsUsuario) + @")
                            AND LOC.ATIVO = 1
                            " + ilike + @"
                            AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)";

                // Bound only when the LIKE fragment was added.
                if (valorIlike != null)
                    oSQL.ParamByName["ILIKE"] = valorIlike;
              
                return oSQL.Open<Filial>();
            }
        }


        /// <summary>
        /// Same inputs as PreparaSQLGetFiliaisVinculadasAoUsuario, but the result merges web
        /// profile links with direct USUARIOFILIAL links.
        /// </summary>
        private static void PreparaSQLGetFiliaisVinculadasAoUsuarioEPerfilAcessoFilial(long IDUsuario, long? IDFilial, ISQLQuery oSQL) {
            var strWhereFilial = String.Empty;
            if (IDFilial.HasValue) {
                strWhereFilial = " AND FIL.IDFILIAL = @IDFILIAL";
            }

            // UNION removes duplicate rows, so a branch linked both through a web profile and
            // directly appears once. Both halves carry the same group, active-local and validity
            // filters and the same optional branch condition.
            oSQL.SQL = $@"SELECT DISTINCT FIL.IDFILIAL, 
		                            FIL.IDPARCEIRO, 
		                            FIL.IDLOCAL, 
		                            FIL.CENTRODISTRIBUICAO, 
		                            FIL.SIGLA,
		                            LOC.DESCRICAO AS DESCRICAO, 
		                            EMP.IDPARCEIRO AS IDEMPRESA,
		                            EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
		                            PAR.NOME AS NOMEEMPRESA
	                    FROM perfilusuariofilialweb UF
	                    INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
	                    INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
	                    INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
	                    INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
	                    WHERE UF.IDUSUARIO = @IDUSUARIO 
	                    {strWhereFilial}
	                    AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
	                    AND LOC.ATIVO = 1
	                    AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
	                        UNION
	                    SELECT      FIL.IDFILIAL, 
		                            FIL.IDPARCEIRO, 
		                            FIL.IDLOCAL, 
		                            FIL.CENTRODISTRIBUICAO, 
		                            FIL.SIGLA,
		                            LOC.DESCRICAO AS DESCRICAO, 
		                            EMP.IDPARCEIRO AS IDEMPRESA,
		                            EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
		                            PAR.NOME AS NOMEEMPRESA
	                    FROM USUARIOFILIAL UF
	                    INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
	                    INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
	                    INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
	                    INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
	                    WHERE UF.IDUSUARIO = @IDUSUARIO 
	                    {strWhereFilial}
	                    AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
	                    AND LOC.ATIVO = 1
	                    AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)";

            // As in the other helper, IDFILIAL is bound even when null; one assignment serves both
            // halves of the UNION.
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        /// <summary>
        /// Loads branches by a list of IDs. A null or empty array is replaced by a one-element
        /// array holding 0, so the SQL becomes IN (0) and stays valid.
        /// </summary>
        public async Task<List<Filial>> GetByListIDFilial(long[] IDs) {

            if (IDs == null || IDs.Length == 0)
                IDs = new long[1];

            // This method and the next two pass null rather than TransactionDB to
            // SQLQueryNewInstance.
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null)) {
                // The column list comes from GetStringPersistableAttributes with alias F; IDFILIAL
                // is added explicitly after it.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}, F.IDFILIAL 
                              FROM FILIAL F 
                              WHERE F.IDFILIAL IN ({string.Join(", ", IDs)})";

                return await oSQL.OpenAsync<Filial>();
            }
        }

        /// <summary>
        /// Synchronous version of GetByListIDFilial, with the same replacement of a null or empty
        /// array by { 0 }.
        /// </summary>
        public List<Filial> GetByList(long[] IDs) {

            if (IDs == null || IDs.Length == 0)
                IDs = new long[1];

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null)) {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}, F.IDFILIAL 
                              FROM FILIAL F 
                              WHERE F.IDFILIAL IN ({string.Join(", ", IDs)})";

                return oSQL.Open<Filial>();
            }
        }

        /// <summary>
        /// Runs the same statement as GetByList; the SQL has no validity or active-status
        /// condition.
        /// </summary>
        public List<Filial> GetByListVigentes(long[] IDs) {

            if (IDs == null || IDs.Length == 0)
                IDs = new long[1];

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null)) {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}, F.IDFILIAL 
                              FROM FILIAL F 
                              WHERE F.IDFILIAL IN ({string.Join(", ", IDs)})";

                return oSQL.Open<Filial>();
            }
        }

        /// <summary>
        /// All branches whose company belongs to the context's business group and whose partner row
        /// is marked active.
        /// </summary>
        public List<Filial> GetFiliaisByGrupoEmpresarialContextoAtivo() {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // The active check is on PARCEIRO.ATIVO, not on LOCAL, so a branch with an
                // inactive local can still be returned.
                oSQL.SQL = $@"SELECT FIL.IDFILIAL,     
                                    FIL.IDPARCEIRO, 
                                    FIL.IDLOCAL, 
                                    FIL.CENTRODISTRIBUICAO, 
                                    FIL.SIGLA,
                                    LOC.DESCRICAO AS DESCRICAO, 
                                    EMP.IDPARCEIRO AS IDEMPRESA,
                                    EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                    PAR.NOME AS NOMEEMPRESA
                                FROM FILIAL FIL
                                    JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
                                    JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
                                    JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                                WHERE 
                                    EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND PAR.ATIVO = 1";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Entity.Filial>();
            }

        }

        /// <summary>
        /// Branches of the context's group with an active partner, skipping the IDs already chosen,
        /// optionally filtered by name and capped by Limit.
        /// </summary>
        public List<Filial> GetFiliaisByGrupoEmpresarialContextoAtivoNotInListaJaInseridos(long[] listaJaInseridos = null, string IlikeNomeFilial = null, int? Limit = null) {
            // A null or empty exclusion list becomes { 0 }, giving NOT IN(0), which keeps the SQL
            // valid.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
                listaJaInseridos = new long[1];

            // Empty unless a positive or negative nonzero limit is passed; null and 0 both mean no
            // limit.
            string strLimit = "";
            string valorNomeFilial = null;
            // Null and empty text both skip the name filter.
            if (IlikeNomeFilial != null && IlikeNomeFilial != "") {
                // In the web context the text is bound unchanged and matched with ILIKE, which
                // ignores case.
                if (Contexto.Instance.ContextoWeb()) {
                    valorNomeFilial = "%" + IlikeNomeFilial + "%";
                    IlikeNomeFilial = " AND LOC.DESCRICAO ILIKE @NOMEFILIAL";
                } else {
                    // Outside the web context the text is upper-cased here and LIKE is used
                    // against the description as stored, with UPPER applied to the parameter.
                    valorNomeFilial = "%" + IlikeNomeFilial.ToUpper() + "%";
                    IlikeNomeFilial = " AND LOC.DESCRICAO LIKE UPPER(@NOMEFILIAL)";
                }
            }

            // For example, Limit 20 appends " LIMIT 20" after all other clauses.
            if (Limit != null && Limit != 0)
                strLimit = " LIMIT " + Limit;

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // Excluded IDs are joined into the NOT IN list; they are longs, so only numbers
                // reach the SQL.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("FIL")},
                                LOC.DESCRICAO AS DESCRICAO
                                FROM FILIAL FIL
                                    JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
                                    JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
                                    JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                                WHERE 
                                    EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                AND PAR.ATIVO = 1
                                AND FIL.IDFILIAL NOT IN({string.Join(", ", listaJaInseridos)})";

                // The name filter and LIMIT are appended in this order so LIMIT stays the final
                // clause; either may be an empty string.
                oSQL.SQL += IlikeNomeFilial;
                oSQL.SQL += strLimit;

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                if (valorNomeFilial != null)
                    oSQL.ParamByName["NOMEFILIAL"] = valorNomeFilial;

                return oSQL.Open<Entity.Filial>();
            }
        }

        /// <summary>
        /// Looks up the distribution-center branch on a given local; returns null when that local
        /// is inactive, has no branch or the branch is not flagged as a distribution center.
        /// </summary>
        public Filial GetFilialByLocalAtivos(long IDLocal) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = @"SELECT FILIAL.IDFILIAL, 
                                     LOCAL.DESCRICAO AS DESCRICAO, 
                                     FILIAL.IDPARCEIRO, 
                                     FILIAL.IDLOCAL, 
                                     FILIAL.CENTRODISTRIBUICAO, 
                                     FILIAL.SIGLA
                                FROM FILIAL 
                               INNER JOIN LOCAL ON LOCAL.IDLOCAL = FILIAL.IDLOCAL
                               WHERE FILIAL.CENTRODISTRIBUICAO = 1 AND LOCAL.ATIVO = 1 AND
                                     FILIAL.IDLOCAL = @IDLOCAL";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;
                // Only the first row is mapped if several branches share the local.
                return oSQL.OpenFirstOrDefault<Entity.Filial>();
            }
        }
                
        /// <summary>
        /// All branches with an active local, with an optional name filter and row limit; no group
        /// condition is applied.
        /// </summary>
        public List<Filial> GetListAtivas(string IlikeNomeFilial = null, int? Limit = null) {
            string strLimit = "";
            string valorNomeFilial = null;
            // The search text is upper-cased and wrapped in %, so "norte" becomes "%NORTE%".
            if (IlikeNomeFilial != null && IlikeNomeFilial != "") {
                valorNomeFilial = "%" + IlikeNomeFilial.ToUpper() + "%";
                // Both contexts add the same LIKE UPPER fragment.
                if (Contexto.Instance.ContextoWeb())
                    IlikeNomeFilial = " AND L.DESCRICAO LIKE UPPER(@NOMEFILIAL)";
                else
                    IlikeNomeFilial = " AND L.DESCRICAO LIKE UPPER(@NOMEFILIAL)";
            }

            // Null or 0 leaves the result unlimited.
            if (Limit != null && Limit != 0)
                strLimit = " LIMIT " + Limit;

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // The local description is returned under the alias DESCRICAOFILIAL rather than
                // DESCRICAO.
                oSQL.SQL = $@" SELECT {GetStringPersistableAttributes("F")},
                                      L.DESCRICAO AS DESCRICAOFILIAL
                                 FROM FILIAL F 
                                 INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                 WHERE L.ATIVO = 1
                                       {IlikeNomeFilial}
                                 ORDER BY L.IDFILIAL";

                // LIMIT is appended after ORDER BY, where the SQL grammar requires it.
                oSQL.SQL += strLimit;

                if (valorNomeFilial != null)
                    oSQL.ParamByName["NOMEFILIAL"] = valorNomeFilial;

                return oSQL.Open<Filial>();
            }
        }

        /// <summary>
        /// Same as GetListAtivas, but restricted through PARCEIRO and EMPRESA to the business group
        /// in Contexto.Instance.
        /// </summary>
        public List<Filial> GetListAtivasByGrupoEmpresarial(string IlikeNomeFilial = null, int? Limit = null) {
            string strLimit = "";
            string valorNomeFilial = null;
            if (IlikeNomeFilial != null && IlikeNomeFilial != "") {
                valorNomeFilial = "%" + IlikeNomeFilial.ToUpper() + "%";
                if (Contexto.Instance.ContextoWeb())
                    IlikeNomeFilial = " AND L.DESCRICAO LIKE UPPER(@NOMEFILIAL)";
                else
                    IlikeNomeFilial = " AND L.DESCRICAO LIKE UPPER(@NOMEFILIAL)";
            }

            if (Limit != null && Limit != 0)
                strLimit = " LIMIT " + Limit;

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // The group ID is written directly into the SQL text instead of being bound as a
                // parameter.
                oSQL.SQL = $@" SELECT {GetStringPersistableAttributes("F")},
                                      L.DESCRICAO AS DESCRICAOFILIAL
                                 FROM FILIAL F 
                                 INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                 INNER JOIN PARCEIRO P ON P.IDPARCEIRO = F.IDPARCEIRO
                                 INNER JOIN EMPRESA E ON E.IDPARCEIRO = P.IDPARCEIRO
                                 WHERE L.ATIVO = 1 AND E.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                       {IlikeNomeFilial}
                                 ORDER BY L.IDFILIAL";

                oSQL.SQL += strLimit;

                if (valorNomeFilial != null)
                    oSQL.ParamByName["NOMEFILIAL"] = valorNomeFilial;

                return oSQL.Open<Filial>();
            }
        }

        /// <summary>
        /// Branches offered in an opportunity selector: either those of one given user or those of
        /// every active user in the current user's hierarchy, optionally limited to one region.
        /// </summary>
        public async Task<List<Filial>> GetFiliais_SeletorOportunidade(long? IDUsuario, long? IDRegiao, bool isAdministrador) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // With IDUsuario set, the IN list holds that single ID. Otherwise it holds a
                // subquery over SP_USUARIOHIERARQUIA, called with the context user and 1 or 0 for
                // isAdministrador, keeping active users (null ATIVO counts as active) who are the
                // current user or appear in the hierarchy.
                var strListaUsuarios = (IDUsuario.HasValue) ? IDUsuario.Value.ToString() : $@"SELECT DISTINCT U.IDUSUARIO
                                                                                                      FROM USUARIO U
                                                                                                      INNER JOIN SP_USUARIOHIERARQUIA({Contexto.Instance.IDUsuario}, {((isAdministrador) ? 1 : 0)}) UH ON UH.IDUSUARIO = U.IDUSUARIO
                                                                                                     WHERE COALESCE(U.ATIVO, 1) = 1
                                                                                                       AND (U.IDUSUARIO = {Contexto.Instance.IDUsuario} OR UH.IDUSUARIO IS NOT NULL)";

                var strFiltroRegiao = "";
                // The region join keeps branches linked to the region whose link has no end date
                // or ends today or later.
                if (IDRegiao.HasValue)
                    strFiltroRegiao += $@"INNER JOIN REGIAOFILIAL RFI ON RFI.IDFILIAL = FIL.IDFILIAL
                                                                          AND RFI.IDREGIAO = @IDREGIAO
                                                                          AND CURRENT_DATE <= COALESCE(RFI.DATATERMINO, CURRENT_DATE) ";

                // DISTINCT merges a branch linked to several users in the list into one row.
                oSQL.SQL = $@"SELECT DISTINCT FIL.IDFILIAL, 
                                              FIL.IDPARCEIRO, 
                                              FIL.IDLOCAL, 
                                              FIL.CENTRODISTRIBUICAO, 
                                              FIL.SIGLA,
                                              LOC.DESCRICAO AS DESCRICAO, 
                                              EMP.IDPARCEIRO AS IDEMPRESA,
                                              EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                              PAR.NOME AS NOMEEMPRESA
                                FROM USUARIOFILIAL UF
	                           INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
	                           INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
	                           INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
	                           INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                               {strFiltroRegiao}
                               WHERE UF.IDUSUARIO IN ({strListaUsuarios})
                                 AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL AND LOC.ATIVO = 1
	                             AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // IDREGIAO is bound only when the join naming it was added.
                if (IDRegiao.HasValue)
                    oSQL.ParamByName["IDREGIAO"] = IDRegiao;

                return await oSQL.OpenAsync<Filial>();
            }

        }

        /// <summary>
        /// Branches whose local description contains q, ignoring case; q defaults to empty, which
        /// yields "%%" and matches every non-null description.
        /// </summary>
        public List<Filial> GetFiliais(string q = "", bool ApenasAtivas = false) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // q is upper-cased before wrapping, so it must be non-null.
                string valorQ = "%" + q.ToUpper() + "%";
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}, LOCAL.DESCRICAO AS DESCRICAO FROM FILIAL 
                            INNER JOIN LOCAL ON LOCAL.IDLOCAL = FILIAL.IDLOCAL
                            WHERE UPPER(LOCAL.DESCRICAO) LIKE @Q";
                // Optional active filter appended after the LIKE condition.
                if (ApenasAtivas)
                    oSQL.SQL += " AND LOCAL. ATIVO = 1 ";

                oSQL.ParamByName["Q"] = valorQ;

                return oSQL.Open<Filial>();
            }
        }
               
        /// <summary>
        /// Counts every branch row in the table, with no active or group condition.
        /// </summary>
        public int GetCountFiliais() {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL = "SELECT COUNT(IDFILIAL) FROM FILIAL";               
                // The count is read as the first column of the single result row.
                return oSQL.OpenFirstOrDefault<int>();
            }
        }

        /// <summary>
        /// Returns the user's last-used branch: the newest ID_ULTIMA_FILIAL_USUARIO configuration
        /// value for the user, provided the user still has a current web-environment profile on
        /// that branch and its local is active. Returns null otherwise.
        /// </summary>
        public Filial GetFilialPorUsuario(long IDUsuario) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // The derived table picks the single configuration row with the highest
                // IDCONFIGURACAO and casts its text value to numeric so it can be compared with
                // IDFILIAL. AMBIENTE = 'W' limits profiles to those marked with that environment
                // code.
                oSQL.SQL = $@"SELECT DISTINCT  {GetStringPersistableAttributes("FILIAL")},
                                               LOC.IDLOCAL AS IDLOCAL,
                                               LOC.DESCRICAO AS DESCRICAO, 
                                               PERFILACESSOWEB.DESCRICAO AS DESCRICAOPERFIL,
                                               PERFILUSUARIOFILIALWEB.IDUSUARIO AS IDUSUARIOPERFIL
                                             FROM FILIAL 
                                            INNER JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                                            INNER JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                                            INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                                            inner join (SELECT 
                                                   VALOR FROM CONFIGURACOES 
                                             WHERE CHAVE = 'ID_ULTIMA_FILIAL_USUARIO'
                                               AND IDUSUARIO = @IDUSUARIO
                                             ORDER BY IDCONFIGURACAO DESC LIMIT 1) fc on cast(fc.valor as numeric) = FILIAL.idfilial
                                            WHERE PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO
                                              AND COALESCE(LOC.ATIVO, 1) = 1 
                                              AND LOC.ELIMINADO = 0
                                              AND PERFILACESSOWEB.AMBIENTE = 'W'
                                              AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE))";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
              
                // FirstOrDefault keeps one branch even if the user holds several matching profiles
                // on it.
                return oSQL.Open<Entity.Filial>().FirstOrDefault();
            }
        }

        /// <summary>
        /// List version of GetFilialPorUsuario for several users, without the LIMIT 1 in the
        /// derived table, so every configuration value stored for any listed user can match a
        /// branch.
        /// </summary>
        public List<Filial> GetListByListIDUsuario(List<long> ListIDUsuario) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // User IDs are joined into both IN lists; because the two conditions are
                // independent, a branch last chosen by one listed user can appear through another
                // listed user's profile.
                oSQL.SQL = $@"SELECT DISTINCT  {GetStringPersistableAttributes("FILIAL")},
                                               LOC.IDLOCAL AS IDLOCAL,
                                               LOC.DESCRICAO AS DESCRICAO, 
                                               PERFILACESSOWEB.DESCRICAO AS DESCRICAOPERFIL,
                                               PERFILUSUARIOFILIALWEB.IDUSUARIO AS IDUSUARIOPERFIL
                                             FROM FILIAL 
                                            INNER JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                                            INNER JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                                            INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                                            inner join (SELECT 
                                                   VALOR FROM CONFIGURACOES 
                                             WHERE CHAVE = 'ID_ULTIMA_FILIAL_USUARIO'
                                               AND IDUSUARIO IN({string.Join(",", ListIDUsuario)})
                                             ORDER BY IDCONFIGURACAO DESC) fc on cast(fc.valor as numeric) = FILIAL.idfilial
                                            WHERE PERFILUSUARIOFILIALWEB.IDUSUARIO IN({string.Join(",", ListIDUsuario)})
                                              AND COALESCE(LOC.ATIVO, 1) = 1 
                                              AND LOC.ELIMINADO = 0
                                              AND PERFILACESSOWEB.AMBIENTE = 'W'
                                              AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE))";

              
                return oSQL.Open<Entity.Filial>();
            }
        }

        /// <summary>
        /// Like GetFiliais, but each description is the business group's description, four spaces
        /// and the local description, for example "Grupo A    Centro".
        /// </summary>
        public async Task<List<Filial>> GetFiliaisComGrupoAsync(string q = "", bool ApenasAtivas = false) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                string valorQ = "%" + q.ToUpper() + "%";
                // The LIKE filter still tests only the local description, not the group text
                // placed in DESCRICAO.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}, GE.DESCRICAO || '    ' || L.DESCRICAO AS DESCRICAO FROM FILIAL F
                            INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO
                            INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL
                            WHERE UPPER(L.DESCRICAO) LIKE @Q";
                if (ApenasAtivas)
                    oSQL.SQL += " AND L.ATIVO = 1 ";

                oSQL.ParamByName["Q"] = valorQ;

                return await oSQL.OpenAsync<Filial>();
            }
        }

        /// <summary>
        /// One branch by ID with the group-prefixed description; null when no row matches,
        /// including when the branch lacks an EMPRESA or group row.
        /// </summary>
        public async Task<Filial> GetComGrupoNaDescricaoAsync(long IDFilial) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // IDFilial is a long, so interpolating it puts only digits into the SQL.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("F")}, GE.DESCRICAO || '    ' || L.DESCRICAO AS DESCRICAO FROM FILIAL F
                            INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                            INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO
                            INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL
                            WHERE F.IDFILIAL = {IDFilial}";

                return await oSQL.OpenFirstOrDefaultAsync<Filial>();
            }
        }

        /// <summary>
        /// Branches where the user has a current web profile, returning all persistable columns
        /// plus local ID and description.
        /// </summary>
        public List<Filial> GetFiliaisDoUsuarioPerfilWebParaPlanejamentoServico(long IDUsuario) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // The PARCEIRO and EMPRESA joins add no columns but drop branches whose partner
                // has no company row.
                oSQL.SQL = $@"SELECT DISTINCT 
                                {GetStringPersistableAttributes()},
                                LOC.IDLOCAL AS IDLOCAL,
                                LOC.DESCRICAO AS DESCRICAO
                             FROM FILIAL 
                            INNER JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                            INNER JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                            INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                            INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = FILIAL.IDPARCEIRO)
                            INNER JOIN EMPRESA ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                            WHERE PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO
                              AND COALESCE(LOC.ATIVO, 1) = 1 
                              AND LOC.ELIMINADO = 0
                              AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Entity.Filial>();
            }
        }
 
        /// <summary>
        /// Branches directly linked to the user that are not already in a current work schedule
        /// other than IDJornadaDeTrabalho, optionally filtered by description and skipping IDs
        /// already chosen.
        /// </summary>
        public List<Filial> GetFiliaisVinculadasAoUsuarioSemJornadaVigente(long IDUsuario, string Where, List<long> listaJaInseridos, long IDJornadaDeTrabalho) {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                // Null or empty Where adds no text filter; otherwise ILIKE matches it anywhere in
                // the description, ignoring case.
                var strWhere = string.Empty;
                if(!string.IsNullOrEmpty(Where)) {
                    strWhere = " AND LOC.DESCRICAO ILIKE @FILTRODESCRICAO";
                }

                var strNotIn = string.Empty;
                // listaJaInseridos must be non-null because Count is read; an empty list adds no
                // NOT IN clause.
                if(listaJaInseridos.Count > 0) {
                    strNotIn = " AND FIL.IDFILIAL NOT IN (" + string.Join(",", listaJaInseridos) + ")";
                }

                // The final NOT IN subquery removes branches tied to another schedule when both
                // the schedule and the branch link are current today. Branches only in the
                // schedule being edited stay in the list, so its current members can still be
                // shown.
                oSQL.SQL = $@"SELECT FIL.IDFILIAL, 
                                FIL.IDPARCEIRO, 
                                FIL.IDLOCAL, 
                                FIL.CENTRODISTRIBUICAO, 
                                FIL.SIGLA,
                                LOC.DESCRICAO AS DESCRICAO, 
                                EMP.IDPARCEIRO AS IDEMPRESA,
                                EMP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                PAR.NOME AS NOMEEMPRESA
                           FROM USUARIOFILIAL UF
	                      INNER JOIN FILIAL FIL ON FIL.IDFILIAL = UF.IDFILIAL
	                      INNER JOIN LOCAL LOC ON LOC.IDLOCAL = FIL.IDLOCAL
	                      INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = FIL.IDPARCEIRO
	                      INNER JOIN EMPRESA EMP ON EMP.IDPARCEIRO = PAR.IDPARCEIRO
                          WHERE UF.IDUSUARIO = @IDUSUARIO 
                            {strWhere}
                            {strNotIn}
                            AND EMP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                            AND LOC.ATIVO = 1
	                        AND CURRENT_DATE BETWEEN DATE(COALESCE(UF.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                            AND FIL.IDFILIAL NOT IN (
                                SELECT JF.IDFILIAL FROM JORNADADETRABALHOFILIAL JF
                                INNER JOIN JORNADADETRABALHO J ON J.IDJORNADADETRABALHO = JF.IDJORNADADETRABALHO
                                WHERE CURRENT_DATE BETWEEN J.DATAINICIOVIGENCIA AND COALESCE(J.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND CURRENT_DATE BETWEEN JF.DATAINICIOVIGENCIA AND COALESCE(JF.DATAFIMVIGENCIA, CURRENT_DATE)
                                AND J.IDJORNADADETRABALHO <> @IDJORNADADETRABALHO
                            )";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDJORNADADETRABALHO"] = IDJornadaDeTrabalho;
                // The % signs are added here, so the caller passes plain text, for example "sul"
                // becomes "%sul%".
                if (!string.IsNullOrEmpty(Where))
                    oSQL.ParamByName["FILTRODESCRICAO"] = "%" + Where + "%";
                
                return oSQL.Open<Entity.Filial>();
            }
        }

        /// <summary>
        /// Active, non-deleted branches of one company where the user has a current web profile,
        /// asynchronously.
        /// </summary>
        public async Task<List<Filial>> GetListFiliaisDaEmpresaDoUsuario(long IDUsuario, long IDEmpresa) {

            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // ELIMINADO is wrapped in COALESCE here, so a null counts as not deleted. The two
                // date comparisons express the same window as the BETWEEN used elsewhere, with
                // missing dates read as today.
                oSQL.SQL = $@"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                                     LOC.IDLOCAL AS IDLOCAL,
                                                     LOC.DESCRICAO AS DESCRICAO, 
                                                     PERFILACESSOWEB.DESCRICAO AS DESCRICAOPERFIL,
                                                     PERFILUSUARIOFILIALWEB.IDUSUARIO AS IDUSUARIOPERFIL,
                                                     EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                                     EMPRESA.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                                                     PARCEIRO.NOME AS NOMEEMPRESA
                                       FROM FILIAL 
                                      INNER JOIN PERFILUSUARIOFILIALWEB ON (PERFILUSUARIOFILIALWEB.IDFILIAL = FILIAL.IDFILIAL) 
                                      INNER JOIN PERFILACESSOWEB ON (PERFILACESSOWEB.IDPERFILACESSOWEB = PERFILUSUARIOFILIALWEB.IDPERFILACESSOWEB) 
                                      INNER JOIN LOCAL LOC ON (FILIAL.IDLOCAL = LOC.IDLOCAL) 
                                      INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = FILIAL.IDPARCEIRO)
                                      INNER JOIN EMPRESA ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                      WHERE (PERFILUSUARIOFILIALWEB.IDUSUARIO = @IDUSUARIO AND EMPRESA.IDPARCEIRO = @IDEMPRESA)
                                        AND COALESCE(LOC.ATIVO, 1) = 1 
                                        AND COALESCE(LOC.ELIMINADO,0) = 0
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) <= CURRENT_DATE
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) >= CURRENT_DATE ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDEMPRESA"] = IDEmpresa;

                return await oSQL.OpenAsync<Filial>();
            }

        }

    }
}
