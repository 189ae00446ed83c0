/*
 * Reads user records and user-related data with raw SQL. Most methods take a fresh ISQLQuery from
 * Contexto.Util.SQLQueryNewInstance, bound to the DAO's TransactionDB. They set the SQL text and
 * named parameters, open the query as a list, a first row or scalar values, and dispose it when
 * the using block ends. Sync and async pairs often share a private PreparaSQL method, so both
 * variants run identical SQL. The public PreparaSQL methods and SqlGetUsuarioPorParceiro only fill
 * in or return SQL for a caller to run. Several queries read Contexto.Instance for the context
 * type, branch, business group or logged-in user, so their results depend on that shared state.
 */
using CRM.DAO.interfaces;
using CRM.DAO.contexto;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Microsoft.EntityFrameworkCore;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace CRM.DAO.dao {
    /// <summary>
    /// Data access for Usuario on top of AbstractDAO&lt;Usuario&gt;. GetGeneric, GetGenericAsync
    /// and GetStringPersistableAttributes come from the base class. The last one supplies the
    /// column list spliced into the SELECTs; it is called with the same alias (U, US) that the FROM
    /// clause gives USUARIO, so the column references resolve.
    /// </summary>
    public class UsuarioDAO : AbstractDAO<Usuario> {
        /// <summary>
        /// TransactionDB and Controller go to the base constructor. Every query below passes
        /// this.TransactionDB to SQLQueryNewInstance, so a DAO built with a transaction runs its
        /// reads inside that transaction.
        /// </summary>
        public UsuarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Primary-key lookup delegated to the base class. No SQL is built here.
        /// </summary>
        public Usuario Get(long ID) {
            return base.GetGeneric(ID);
        }

        public List<Usuario> GetListByListIDUsuario(List<long> ListIDUsuario) {
            // The id list is joined into the IN clause. An empty list produces "IN()".
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The ids are long values, so string.Join inlines them as plain digits. For [4, 9]
                // the clause reads IN(4,9). Unlike GetListByIDUsuario, this overload takes a List,
                // uses no table alias and separates the ids without spaces.
                sql.SQL = @"  SELECT " + GetStringPersistableAttributes() + @"
                                    FROM USUARIO 
                                    WHERE IDUSUARIO IN(" + string.Join(",", ListIDUsuario) + ")";
                return sql.Open<Usuario>();
            }
        }

        /// <summary>
        /// CamposConsulta and CondicaoConsulta are forwarded unchanged to GetGenericAsync. Passing
        /// null for both leaves the choice of columns and extra condition to the base
        /// implementation.
        /// </summary>
        public async Task<Usuario> GetAsync(long ID, Expression<Func<Usuario, object>>[] CamposConsulta = null, Expression<Func<Usuario, object>> CondicaoConsulta = null)
        {
            return await GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        /// <summary>
        /// The answer depends on the context type. On Smart it is always false, and any other type
        /// throws InvalidOperationException.
        /// </summary>
        public bool isAdministrador(long IDUsuario, long IDFilial)
        {
            // Contexto.Instance.Tipo is read at call time. The same user and branch can therefore
            // give different answers depending on the context the process runs in.
            switch (Contexto.Instance.Tipo)
            {
                case TipoContexto.Web:
                    return isAdministradorWeb(IDUsuario, IDFilial);
                case TipoContexto.Smart:
                    return isAdministradorSmart(IDUsuario, IDFilial);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Same dispatch as isAdministrador. Only the Web branch awaits a query. The Smart branch
        /// returns its constant result synchronously inside the async method, and other context
        /// types throw before anything is awaited.
        /// </summary>
        public async Task<bool> isAdministradorAsync(long IDUsuario, long IDFilial)
        {
            switch (Contexto.Instance.Tipo)
            {
                case TipoContexto.Web:
                    return await isAdministradorWebAsync(IDUsuario, IDFilial);
                case TipoContexto.Smart:
                    return isAdministradorSmart(IDUsuario, IDFilial);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// One query per call. The user and branch ids are formatted into the SQL text as numbers.
        /// The result is one COALESCEd FORMANAGER value per matching profile row, reduced to a
        /// single bool below.
        /// </summary>
        private bool isAdministradorWeb(long IDUsuario, long IDFilial) {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // COALESCE turns a null FORMANAGER into 1, so a profile without the flag set
                // counts as manager. Only web-environment profiles ('W') for that user and branch
                // are considered.
                sql.SQL = string.Format(@"SELECT COALESCE(PA.FORMANAGER, 1)
                                FROM PERFILACESSOWEB PA
                               INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDPERFILACESSOWEB = PA.IDPERFILACESSOWEB 
                               WHERE PW.IDUSUARIO = {0}
                                 AND PW.IDFILIAL = {1}
                                 AND PA.AMBIENTE = 'W'", IDUsuario, IDFilial);
                // Example: a user with three web profiles on the branch whose FORMANAGER values
                // are 0, null and 0 yields [0, 1, 0] after COALESCE, so the method returns true.
                // Values 0 and 0 yield [0, 0], and the result is false.
                List<long> lista = sql.Open<long>();

                // No rows means no administrator profile for that user and branch.
                if (lista == null)
                    return false;

                // Administrator as soon as any of the user's profiles on the branch yields 1.
                return lista.Any(x => { return x == 1; });
            }
        }

        /// <summary>
        /// Same SQL as isAdministradorWeb, built by string interpolation instead of string.Format.
        /// The result is opened asynchronously and reduced the same way.
        /// </summary>
        private async Task<bool> isAdministradorWebAsync(long IDUsuario, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT COALESCE(PA.FORMANAGER, 1)
                                FROM PERFILACESSOWEB PA
                               INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDPERFILACESSOWEB = PA.IDPERFILACESSOWEB 
                               WHERE PW.IDUSUARIO = {IDUsuario}
                                 AND PW.IDFILIAL = {IDFilial}
                                 AND PA.AMBIENTE = 'W'";
                List<long> admin = await oSQL.OpenAsync<long>();

                // The null check and Any are combined. No rows, a null list and a list of only
                // zeros all give false, and a single 1 anywhere gives true.
                return admin != null && admin.Any(x => x == 1);
            }
        }

        /// <summary>
        /// Never touches the database. Whatever ids are passed, the Smart path reports no
        /// administrator.
        /// </summary>
        private bool isAdministradorSmart(long IDUsuario, long IDFilial) {
            // return false, pois no futuro vamos precisar dos parametros.
            return false;
        }

        /// <summary>
        /// Keeps only users whose ATIVO is 1 and ROOT is 0. A null in either column makes the SQL
        /// comparison unknown, so those users are left out rather than defaulted. Full Usuario rows
        /// are returned, not just ids.
        /// </summary>
        public List<Usuario> GetListIDUsuariosAtivos()
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"  SELECT " + GetStringPersistableAttributes() + @"
                                    FROM USUARIO 
                                    WHERE ATIVO = 1 
                                    AND ROOT = 0";
                return sql.Open<Usuario>();
            }
        }

        /// <summary>
        /// Same lookup as GetListByListIDUsuario, but it takes an array and qualifies the columns
        /// with alias U. The ids are inlined as digits; {2, 5} gives IN (2, 5).
        /// </summary>
        public List<Usuario> GetListByIDUsuario(long[] IDsUsuario) {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                               FROM USUARIO U
                              WHERE U.IDUSUARIO IN (" + string.Join(", ", IDsUsuario) + ")";
                return sql.Open<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of GetListByIDUsuario with the same SQL text. Only the open call differs.
        /// </summary>
        public async Task<List<Usuario>> GetListByIDUsuarioAsync(long[] IDsUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                               FROM USUARIO U
                              WHERE U.IDUSUARIO IN (" + string.Join(", ", IDsUsuario) + ")";
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Email is bound as a parameter and compared with =, so the match is exact as far as the
        /// database's string comparison goes. A list is returned because nothing in the query stops
        /// two users from sharing an email.
        /// </summary>
        public async Task<List<Usuario>> GetUsuarioPorEmailAsync(string Email)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                               FROM USUARIO U
                              WHERE U.EMAIL = @EMAIL ";
                oSQL.ParamByName["EMAIL"] = Email;
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// A user qualifies when ATIVO is 1 and at least one active PAPELPROCESSOUSUARIO row on the
        /// given branch carries one of the listed roles. EXISTS returns each user once, however
        /// many of its roles match. Role ids are inlined as digits, while the branch is a bound
        /// parameter.
        /// </summary>
        public async Task<List<Usuario>> GetListAtivosByPapelProcessoPorFilialAsync(long[] IDsPapelProcesso, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"  SELECT
                                    " + GetStringPersistableAttributes("US") + @"
                                FROM
                                    USUARIO US
                                WHERE
                                    US.ATIVO = 1
                                    AND EXISTS (SELECT 1 FROM PAPELPROCESSOUSUARIO PPU
                                                WHERE PPU.ATIVO = 1
                                                AND PPU.IDUSUARIO = US.IDUSUARIO
                                                AND PPU.IDFILIAL = @IDFILIAL
                                                AND PPU.IDPAPELPROCESSO IN (" + string.Join(", ", IDsPapelProcesso) + @"))";

                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Same filter as GetListAtivosByPapelProcessoPorFilialAsync, plus a date test that
        /// compares each role row with the order's latest block record.
        /// </summary>
        public async Task<List<Usuario>> GetListAtivosByPapelProcessoPorFilialFinalizadoAsync(long[] IDsPapelProcesso, long IDFilial, long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The scalar subquery takes the newest DATAHORA in PVPEDIDOBLOQUEIOETAPA for the
                // order. If the order has no block rows, COALESCE substitutes the role row's own
                // DATAHORACADASTRO and the comparison is true. Example: latest block at 10:00. A
                // role registered at 09:00 is kept, and one registered at 11:00 is dropped.
                oSQL.SQL = @"  SELECT
                                    " + GetStringPersistableAttributes("US") + @"
                                FROM
                                    USUARIO US
                                WHERE
                                    US.ATIVO = 1
                                    AND EXISTS (SELECT 1 FROM PAPELPROCESSOUSUARIO PPU
                                                WHERE PPU.ATIVO = 1
                                                AND PPU.IDUSUARIO = US.IDUSUARIO
                                                AND PPU.IDFILIAL = @IDFILIAL
                                                AND PPU.IDPAPELPROCESSO IN (" + string.Join(", ", IDsPapelProcesso) + @")
                                                AND COALESCE((SELECT BLO.DATAHORA	                               
                                                    FROM
                                                        PVPEDIDOBLOQUEIOETAPA BLO
                                                    WHERE
                                                        BLO.IDPVPEDIDO = @IDPVPEDIDO
                                                        ORDER BY DATAHORA DESC LIMIT 1),PPU.DATAHORACADASTRO) >= PPU.DATAHORACADASTRO 
                                                )";

                // Both the branch and the order id are bound parameters. Only the role ids are
                // inlined into the SQL text.
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                // IDPVPEDIDO is referenced only inside the block subquery, so it decides which
                // block time applies but does not itself filter users.
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Like the branch-specific variant but with the branch optional. The role-id list is still
        /// inlined, and no block-time test is made.
        /// </summary>
        public async Task<List<Usuario>> GetListAtivosByPapelProcessoAsync(long[] IDsPapelProcesso, long? IDFilial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string where = string.Empty;

                // With no branch, process roles on any branch count.
                if (IDFilial.HasValue)
                {
                    where = $"AND PPU.IDFILIAL = {IDFilial}";
                }

                // The optional branch fragment is placed inside the EXISTS subquery, so it
                // restricts which role rows count, not the users directly. For IDFilial 7 the
                // fragment reads AND PPU.IDFILIAL = 7; for null it is empty.
                oSQL.SQL = @"  SELECT
                                    " + GetStringPersistableAttributes("US") + @"
                                FROM
                                    USUARIO US
                                WHERE
                                    US.ATIVO = 1
                                    AND EXISTS (SELECT 1 FROM PAPELPROCESSOUSUARIO PPU
                                                WHERE PPU.ATIVO = 1
                                                AND PPU.IDUSUARIO = US.IDUSUARIO
                                                AND PPU.IDPAPELPROCESSO IN (" + string.Join(", ", IDsPapelProcesso) + @")
                                                " + where + @")
                                                ";

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Procedimento responsável por pegar todos os usuários do Seletor.
        /// </summary>
        /// <param name="IDUsuario">ID do Usuario que será tratada as hierarquias abaixo</param>
        /// <returns>Retorna os Usuários</returns>
        public List<Usuario> GetUsuariosPorUsuarioSuperior_SeletorRelatorioPrevisaoVendasHistorico(
            long IDUsuario, 
            SituacaoUsuarioEnum Situacao,
            bool IsAdmin,
            string q)
        {
            // Three conditions apply together: the user is reached through the hierarchy function,
            // the ATIVO value fits the requested situation, and q appears in the name or login,
            // ignoring case through ILIKE. GROUP BY on id, name, login and email collapses
            // repeated hierarchy rows. ORDER BY sorts the result by name.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SP_USUARIOHIERARQUIA is called with three arguments here (user, admin flag, 0),
                // unlike the one-argument form used by the hierarchy selectors.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                                FROM USUARIO U
                               INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, @ISADMIN, 0) UH ON UH.IDUSUARIO = U.IDUSUARIO
                               WHERE (@ATIVO = 2 OR COALESCE(U.ATIVO, 1) = @ATIVO)
                                 AND (U.IDUSUARIO = @IDUSUARIO OR UH.IDUSUARIO IS NOT NULL)
                                 AND (U.NOME ILIKE ('%' || @Q || '%') OR U.LOGIN ILIKE ('%' || @Q || '%'))
                               GROUP BY U.IDUSUARIO, 
                                        U.NOME, 
                                        U.LOGIN, 
                                        U.EMAIL
                               ORDER BY U.NOME";
                // IDUSUARIO is used twice, as the function argument and in the WHERE, and is bound
                // once for both.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                // The enum is sent as its underlying integer. The SQL treats 2 as "all" and the
                // other values as the ATIVO value to match.
                oSQL.ParamByName["ATIVO"] = Convert.ToInt32(Situacao);
                // The admin flag is sent to the SQL function as 1 or 0 rather than as a boolean.
                oSQL.ParamByName["ISADMIN"] = IsAdmin ? 1 : 0;
                // A null q becomes an empty string. The pattern then reduces to '%%', which
                // matches every non-null name or login, so no text filter applies.
                oSQL.ParamByName["Q"] = q ?? string.Empty;

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Reads only the partner's name and code, aliased PARCEIRO_NOME and PARCEIRO_CODIGO so
        /// they map onto Usuarioparceiro. The user id is formatted into the SQL. With several
        /// partner links only the first returned row is kept, and with none the result is the
        /// default.
        /// </summary>
        public async Task<Usuarioparceiro> GetUsuarioParceiroAsync(long iDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = string.Format(
                    @"SELECT PARCEIRO.NOME AS PARCEIRO_NOME, 
                                     PARCEIRO.CODIGO AS PARCEIRO_CODIGO 
                                FROM USUARIOPARCEIRO 
                                INNER JOIN PARCEIRO USING (IDPARCEIRO)
                                WHERE IDUSUARIO={0}", iDUsuario);

                return await oSQL.OpenFirstOrDefaultAsync<Usuarioparceiro>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetUsuarioParceiroAsync with the same SQL. Same first-row-or-default
        /// behaviour.
        /// </summary>
        public Usuarioparceiro GetUsuarioParceiro(long iDUsuario)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                sql.SQL = string.Format(
                    @"SELECT PARCEIRO.NOME AS PARCEIRO_NOME, 
                                     PARCEIRO.CODIGO AS PARCEIRO_CODIGO 
                                FROM USUARIOPARCEIRO 
                                INNER JOIN PARCEIRO USING (IDPARCEIRO)
                                WHERE IDUSUARIO={0}", iDUsuario);

                return sql.OpenFirstOrDefault<Usuarioparceiro>();
            }
        }

        /// <summary>
        /// Returns the first user holding the work post, with every column, or the default when
        /// nobody holds it. Callers can test the result against null to learn whether the post is
        /// taken.
        /// </summary>
        public Usuario ExistePostoVinculadoAoUsuario(long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT *
                                FROM USUARIO
                                WHERE IDPOSTODETRABALHO = {0}", IDPostoDeTrabalho);

                return oSQL.OpenFirstOrDefault<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of ExistePostoVinculadoAoUsuario with identical SQL.
        /// </summary>
        public async Task<Usuario> ExistePostoVinculadoAoUsuarioAsync(long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"SELECT *
                                FROM USUARIO
                                WHERE IDPOSTODETRABALHO = {0}", IDPostoDeTrabalho);

                return await oSQL.OpenFirstOrDefaultAsync<Usuario>();
            }
        }

        /// <summary>
        /// Builds the user for the running context. Besides the usual fields it returns the DCDBID
        /// link as IDUSUARIOPOCKET. Because of the LEFT JOIN, that field is null when the user has
        /// no DCDBID row.
        /// </summary>
        public Usuario GetUsuarioContexto(long IDUsuario)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // ROOT and ATIVO default to 0 and 1 when null. DISTINCT collapses the extra rows
                // produced by the hierarchy join.
                sql.SQL =
               @"SELECT DISTINCT U.IDUSUARIO, 
                                             U.SENHA, 
                                             U.NOME, 
                                             U.LOGIN, 
                                             COALESCE(U.ROOT, 0) AS ROOT,
                                             DBID.IDUSUARIO AS IDUSUARIOPOCKET,
                                             U.EMAIL, 
                                             COALESCE(U.ATIVO, 1) AS ATIVO,
                                             SOLICITARSENHA,
                                             U.VENDEPRODUTOSEMPRECO
                               FROM USUARIO U
                               LEFT JOIN DCDBID DBID USING(IDUSUARIO)
                               LEFT JOIN USUARIOHIERARQUIA UH USING(IDUSUARIO)
                              WHERE IDUSUARIO = @IDUSUARIO";
                sql.ParamByName["IDUSUARIO"] = IDUsuario;

                // The unqualified IDUSUARIO in the WHERE is the column that USING merges across
                // USUARIO, DCDBID and USUARIOHIERARQUIA, so it always refers to the user's id.
                return sql.OpenFirstOrDefault<Usuario>();
            }
        }

        /// <summary>
        /// Lists sellers of the context's business group whose seller validity covers today and who
        /// are not in listaJaInseridos. IlikeNomeVendedor changes role inside the method: it enters
        /// as the search text and leaves holding the SQL fragment.
        /// </summary>
        public List<Usuario> GetVendedorSemVinculoPVTabelaPreco(string IlikeNomeVendedor = null, int? Limit = null, long[] listaJaInseridos = null)
        {

            // A one-element array holds 0, so the NOT IN clause always has at least one id and
            // only excludes id 0 when nothing has been inserted yet.
            if (listaJaInseridos == null || listaJaInseridos.Length == 0)
            {
                listaJaInseridos = new long[1];
            }

            string _limit = "";
            string nomeVendedor = null;

            // On web the match uses ILIKE. Elsewhere the value is upper-cased and compared with
            // LIKE against NOME as stored, so that branch only matches names stored in upper case.
            if (IlikeNomeVendedor != null && IlikeNomeVendedor != "")
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    nomeVendedor = IlikeNomeVendedor;
                    // From here on IlikeNomeVendedor holds SQL, and the raw search text lives only
                    // in nomeVendedor, which is bound later.
                    IlikeNomeVendedor = " AND U.NOME ILIKE ('%' || @NOMEVENDEDOR || '%')";
                }
                else
                {
                    nomeVendedor = IlikeNomeVendedor.ToUpper();
                    IlikeNomeVendedor = " AND U.NOME LIKE UPPER('%' || @NOMEVENDEDOR || '%')";
                }

            }

            // Null and 0 both mean no LIMIT clause.
            if (Limit.HasValue && Limit != 0)
            {
                // Limit 20 gives the text " LIMIT 20".
                _limit = " LIMIT " + Limit.ToString();
            }


            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // A seller linked to several companies of the group is listed once because of
                // DISTINCT. The id is also returned as CODIGO. A null end date is replaced by
                // today, so open-ended sellers pass the BETWEEN, while a null start date fails it.
                // Example: listaJaInseridos {12, 40} yields NOT IN(12, 40).
                sql.SQL = @"SELECT DISTINCT U.IDUSUARIO,
                                    U.IDUSUARIO AS CODIGO,
                                    U.NOME,
                                    U.DATAINICIOVIGENCIAVENDEDOR, 
                                    U.DATAFIMVIGENCIAVENDEDOR
                                FROM USUARIO U
                            INNER JOIN USUARIOEMPRESA UE ON UE.IDUSUARIO = U.IDUSUARIO
                            INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                            WHERE E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL                                              
                                AND U.IDUSUARIO NOT IN(" + string.Join(", ", listaJaInseridos) + @")
                                AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)";

                // The name filter and LIMIT are appended in this order after the WHERE clause, so
                // LIMIT must stay last.
                sql.SQL += IlikeNomeVendedor;

                sql.SQL += _limit;


                // The business group comes from Contexto.Instance, so the same call returns
                // different sellers for different groups.
                sql.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                // The parameter is bound only when the name filter was added to the SQL.
                if (nomeVendedor != null)
                {
                    sql.ParamByName["NOMEVENDEDOR"] = nomeVendedor;
                }

                // The name filter is appended before the limit, and both follow the fixed WHERE
                // clause. Neither fragment ever introduces a WHERE of its own.
                return sql.Open<Usuario>();
            }
        }

        /// <summary>
        /// Vai buscar inclusive os usuarios inativos no retorno
        /// </summary>
        public List<Usuario> GetUsuariosHierarquiaComInativosByUsuario(long IDUsuario)
        {
            // The preparer runs an extra query of its own, the admin check for the context user,
            // before this query object is opened.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetUsuariosHierarquiaComInativosByUsuario(IDUsuario, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Returns id, name and email of every user reached by SP_USUARIOHIERARQUIA from IDUsuario,
        /// one row per user ordered by id. The SQL is shared with
        /// GetUsuariosHierarquiaByUsuarioAsync.
        /// </summary>
        public List<Usuario> GetUsuariosHierarquiaByUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetUsuariosHierarquiaByUsuario(IDUsuario, oSQL);

                return oSQL.Open<Usuario>();
            }
        }
        /// <summary>
        /// Only the branch is passed here. The preparer takes the hierarchy root from the context
        /// user, not from an argument.
        /// </summary>
        public List<Usuario> GetUsuariosHierarquiaByUsuarioByFilial(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetUsuariosHierarquiaByUsuarioAndByFilial(IDFilial, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        public List<long> GetUsuariosIDsHierarquiaByUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SP_USUARIOHIERARQUIA is called with the id inlined and a single argument. Only
                // ids are returned, in ascending order.
                oSQL.SQL = $@"SELECT DISTINCT U.IDUSUARIO
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA({IDUsuario}) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
                                         U.IDUSUARIO
                                     ORDER BY
                                         U.IDUSUARIO; ";
                // Open<long> maps the single selected column to a plain list of ids.
                return oSQL.Open<long>();
            }
        }

        /// <summary>
        /// With the defaults there is no name search, no branch filter and a cap of 30 rows; limit
        /// -1 removes the cap. filiais is a comma-separated string of branch ids.
        /// </summary>
        public async Task<List<Usuario>> GetUsuariosHierarquiaByUsuarioSeletor(long IDUsuario, string pesquisa = null, int limit = 30, string filiais = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetUsuariosHierarquiaByUsuarioPesquisaLimite(IDUsuario, oSQL, pesquisa, limit, filiais);

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of GetUsuariosHierarquiaByUsuario, using the same preparer.
        /// </summary>
        public async Task<List<Usuario>> GetUsuariosHierarquiaByUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetUsuariosHierarquiaByUsuario(IDUsuario, oSQL);

                return await oSQL.OpenAsync<Usuario>();
            }
        }
        

        /// <summary>
        /// Shared by the sync and async BuscaSPUsuarioHierarquia, so both variants always run the
        /// same SQL.
        /// </summary>
        private void PreparaSQLGetBuscaSPUsuarioHierarquiaAsync(ISQLQuery oSQL, long IDUsuario, decimal? InicioDominio, decimal? FinalDominio, bool IsADM = false)
        {
            // For an administrator the membership condition is dropped, so every active user is
            // returned regardless of the domain range. Otherwise a user is returned when it is
            // IDUsuario itself or has a hierarchy row inside the range.
            var sqlAdministrador = IsADM? "" : " AND (U.IDUSUARIO = @IDUSUARIO OR UH.IDUSUARIO IS NOT NULL)";

            // The domain bounds sit in the LEFT JOIN's ON clause, not in the WHERE. Users without
            // a matching hierarchy row therefore still come through with UH columns null, and the
            // non-admin fragment decides whether they stay. Example: bounds 10 and 20 match a row
            // spanning 12..18, but not one spanning 8..18. Users whose ATIVO is null count as
            // active.
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                     FROM USUARIO U 
                                     LEFT JOIN USUARIOHIERARQUIA UH ON UH.IDUSUARIO = U.IDUSUARIO 
                                               AND UH.INICIODOMINIO >= @INICIODOMINIO AND UH.FINALDOMINIO <= @FINALDOMINIO 
                                     WHERE COALESCE(U.ATIVO, 1) = 1
                                       " + sqlAdministrador;



            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            // A null bound makes the ON comparison unknown, so no hierarchy row joins. A
            // non-administrator then gets back only IDUsuario itself, and only if that user is
            // active.
            oSQL.ParamByName["INICIODOMINIO"] = InicioDominio;
            oSQL.ParamByName["FINALDOMINIO"] = FinalDominio;
        }

        /// <summary>
        /// Synchronous entry point. SQL and parameters come from the shared preparer.
        /// </summary>
        public List<Usuario> BuscaSPUsuarioHierarquia(long IDUsuario, decimal? InicioDominio, decimal? FinalDominio, bool IsADM = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetBuscaSPUsuarioHierarquiaAsync(oSQL, IDUsuario, InicioDominio, FinalDominio, IsADM);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Async entry point over the same preparer as BuscaSPUsuarioHierarquia.
        /// </summary>
        public async Task<List<Usuario>> BuscaSPUsuarioHierarquiaAsync(long IDUsuario, decimal? InicioDominio, decimal? FinalDominio, bool IsADM = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetBuscaSPUsuarioHierarquiaAsync(oSQL, IDUsuario, InicioDominio, FinalDominio, IsADM);

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Returns the direct superiors of IDUsuario. UH is the user's own hierarchy row, and SUH
        /// is the row it points to through IDUSUARIOHIERARQUIASUPERIOR. Root users are excluded on
        /// both sides, and only active superiors are kept.
        /// </summary>
        private void PreparaSQLGetBuscaUsuariosHierarquiaAndroid(long IDUsuario, ISQLQuery oSQL)
        {
            // The query starts from the user's own hierarchy rows, so a user with no
            // USUARIOHIERARQUIA row gets an empty list. A user with several rows can have several
            // direct superiors, and DISTINCT merges repeats.
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                     FROM USUARIOHIERARQUIA UH 
                                     INNER JOIN USUARIOHIERARQUIA SUH ON UH.IDUSUARIOHIERARQUIASUPERIOR = SUH.IDUSUARIOHIERARQUIA 
                                      INNER JOIN USUARIO U ON U.IDUSUARIO = SUH.IDUSUARIO 
                                     WHERE UH.IDUSUARIO = @IDUSUARIO  
                                       AND UH.IDUSUARIO NOT IN (SELECT IDUSUARIO FROM USUARIO WHERE ROOT = 1) 
                                       AND SUH.IDUSUARIO NOT IN (SELECT IDUSUARIO FROM USUARIO WHERE ROOT = 1)
                                       AND COALESCE(U.ATIVO, 1) = 1 ";

            // Only the starting user is a parameter. The root-user exclusions are subqueries
            // evaluated by the database.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Synchronous wrapper around PreparaSQLGetBuscaUsuariosHierarquiaAndroid.
        /// </summary>
        public List<Usuario> BuscaUsuariosHierarquiaAndroid(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetBuscaUsuariosHierarquiaAndroid(IDUsuario, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Async wrapper over the same preparer.
        /// </summary>
        public async Task<List<Usuario>> BuscaUsuariosHierarquiaAndroidAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetBuscaUsuariosHierarquiaAndroid(IDUsuario, oSQL);

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        public void PreparaSQLGetBuscaUsuariosPrimeiroNivelHierarquiaAndroid (long IDUsuario, ISQLQuery oSQL)
        {
            // Returns only the user's own hierarchy rows with their domain bounds, which callers
            // can pass to the range-based queries.
            oSQL.SQL = @"SELECT UH.IDUSUARIO, INICIODOMINIO, FINALDOMINIO FROM USUARIOHIERARQUIA UH WHERE UH.IDUSUARIO = @IDUSUARIO";

            // The id is bound as a parameter. A user with several hierarchy rows yields one row
            // per range.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Only IDUSUARIO, INICIODOMINIO and FINALDOMINIO are selected, so the returned Usuario
        /// objects carry just those values and their other properties stay unset.
        /// </summary>
        public List<Usuario> BuscaUsuariosPrimeiroNivelHierarquiaAndroid(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetBuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of BuscaUsuariosPrimeiroNivelHierarquiaAndroid.
        /// </summary>
        public async Task<List<Usuario>> BuscaUsuariosPrimeiroNivelHierarquiaAndroidAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetBuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario, oSQL); 

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// The range test is the reverse of BuscaTodosUsuariosAbaixoHierarquiaAndroid: a row
        /// matches when it encloses [InicioDominio, FinalDominio]. Example: bounds 10..20 are
        /// enclosed by a row 5..30, which matches, but not by 12..18, which does not. Users with id
        /// 0, the caller IDUsuario and inactive users are dropped.
        /// </summary>
        public List<Usuario> BuscaTodosUsuariosHierarquiaAndroid(long IDUsuario, decimal? InicioDominio, decimal? FinalDominio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @" 
                                    FROM USUARIO U
                                    INNER JOIN USUARIOHIERARQUIA UH ON UH.IDUSUARIO = U.IDUSUARIO AND UH.INICIODOMINIO <= @INICIODOMINIO AND UH.FINALDOMINIO >= @FINALDOMINIO
                                    WHERE COALESCE(U.ATIVO, 1) = 1 AND U.IDUSUARIO != 0 AND U.IDUSUARIO != @IDUSUARIO";

                // A null bound makes the ON comparison unknown for every row, so the result is
                // empty.
                oSQL.ParamByName["INICIODOMINIO"] = InicioDominio;
                oSQL.ParamByName["FINALDOMINIO"] = FinalDominio;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Sets SQL and parameters on a query owned by the caller. The caller opens and disposes
        /// it.
        /// </summary>
        public void PreparaSQLGetBuscaTodosUsuariosAbaixoHierarquiaAndroid(decimal? InicioDominio, decimal? FinalDominio, ISQLQuery oSQL)
        {
            // A row matches when it lies inside [InicioDominio, FinalDominio]. With 10..20, a row
            // 12..18 matches and 5..30 does not. Inactive users and the user with id 0 are
            // excluded, and a null bound matches nothing.
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @" 
                                    FROM USUARIO U
                                    INNER JOIN USUARIOHIERARQUIA UH ON UH.IDUSUARIO = U.IDUSUARIO AND UH.INICIODOMINIO >= @INICIODOMINIO AND UH.FINALDOMINIO <= @FINALDOMINIO
                                    WHERE COALESCE(U.ATIVO, 1) = 1 AND U.IDUSUARIO != 0";

            oSQL.ParamByName["INICIODOMINIO"] = InicioDominio;
            oSQL.ParamByName["FINALDOMINIO"] = FinalDominio;
        }

        /// <summary>
        /// Synchronous wrapper that creates, opens and disposes the query filled by the public
        /// preparer.
        /// </summary>
        public List<Usuario> BuscaTodosUsuariosAbaixoHierarquiaAndroid(decimal? InicioDominio, decimal? FinalDominio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetBuscaTodosUsuariosAbaixoHierarquiaAndroid(InicioDominio, FinalDominio, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Async wrapper over the same public preparer.
        /// </summary>
        public async Task<List<Usuario>> BuscaTodosUsuariosAbaixoHierarquiaAndroidAsync(decimal? InicioDominio, decimal? FinalDominio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetBuscaTodosUsuariosAbaixoHierarquiaAndroid(InicioDominio, FinalDominio, oSQL);

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        private void PreparaSQLGetUsuariosHierarquiaByUsuario(long IDUsuario, ISQLQuery oSQL)
        {
            // DISTINCT and GROUP BY on IDUSUARIO both give one row per user in the hierarchy,
            // ordered by id.
            oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME,U.EMAIL
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
                                         U.IDUSUARIO	                                     
                                     ORDER BY
                                         U.IDUSUARIO";
            // The id is bound as a parameter and passed as the single argument of the hierarchy
            // function.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }
        private void PreparaSQLGetUsuariosHierarquiaByUsuarioAndByFilial(long IDFIlial, ISQLQuery oSQL)
        {
            // USUARIOFILIAL links each hierarchy user to branches, and FILIAL is joined to confirm
            // the branch exists. A user linked to the branch more than once still appears once
            // because of GROUP BY.
            oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME,U.EMAIL
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     INNER JOIN USUARIOFILIAL U2  ON U2.IDUSUARIO  = UH.IDUSUARIO
                                     INNER JOIN FILIAL F ON F.IDFILIAL = U2.IDFILIAL 
                                     WHERE F.IDFILIAL = @IDFILIAL
                                     GROUP BY
                                         U.IDUSUARIO	                                     
                                     ORDER BY
                                         U.IDUSUARIO";
            // The hierarchy root is always the user in the current context, not a caller argument.
            // IDFIlial only narrows that hierarchy to users linked to the branch.
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            // With an IDFilial that no hierarchy user is linked to, the joins leave no rows and
            // the result is empty.
            oSQL.ParamByName["IDFILIAL"] = IDFIlial;
        }

        private void PreparaSQLGetUsuariosHierarquiaComInativosByUsuario(long IDUsuario, ISQLQuery oSQL)
        {
            // The admin flag comes from the context's user and branch, not from IDUsuario, so the
            // same IDUsuario can yield different rows for different logged-in users.
            bool administrador = isAdministrador(Contexto.Instance.IDUsuario, Contexto.Instance.IDFilial);
            // If isAdministrador throws for an unsupported context type, this SQL is never set and
            // the exception reaches the caller of GetUsuariosHierarquiaComInativosByUsuario.
            oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME,U.EMAIL
                                     FROM
	                                     USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, @ADMINISTRADOR, 0) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
	                                     U.IDUSUARIO	                                     
                                     ORDER BY
	                                     U.IDUSUARIO";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
            // A false admin check, which every Smart context returns, binds 0.
            oSQL.ParamByName["ADMINISTRADOR"] = administrador ? 1 : 0;
        }

        /// <summary>
        /// pesquisa is matched against UPPER(NOME) and is upper-cased before it is bound, so the
        /// match ignores case. A null or empty pesquisa adds no filter.
        /// </summary>
        private void PreparaSQLGetUsuariosHierarquiaByUsuarioPesquisaLimite(long IDUsuario, ISQLQuery oSQL, string pesquisa = null, int limit = 30, string filiais = "")
        {
            // Stays empty when there is no search text, so the WHERE 1 = 1 below stands alone.
            string pWhere = "";
            if (!String.IsNullOrEmpty(pesquisa))
            {
                pWhere = " AND UPPER(U.NOME) LIKE ('%' || @PESQUISA || '%') ";
            }
            string pFiltroFilial = "";
            string pFilialInner = "";
            if (!String.IsNullOrEmpty(filiais))
            {
                // The branch join can repeat a user once per linked branch. DISTINCT and GROUP BY
                // on the id collapse those rows back to one.
                pFilialInner = @" INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO ";

                // Only the comma-separated entries that parse as long are kept. For example, "3, x
                // ,7" becomes "3,7".
                string idsFiliais = string.Join(",", filiais.Split(',').Select(x => x.Trim()).Where(x => long.TryParse(x, out _)));

                // Only numeric entries reach the SQL text, so the branch list is inlined without
                // parameters.
                pFiltroFilial = @" AND UF.IDFILIAL IN (" + idsFiliais  + @") ";
            }
            string pLimitSql = string.Empty;

            // -1 representa ilimitado
            if (limit != -1)
            {
                // Any value other than -1 is inlined. For example, 30 gives LIMIT 30, and 0 gives
                // LIMIT 0, which returns no rows.
                pLimitSql = $"LIMIT {limit}";
            }

            // "WHERE 1 = 1" lets each optional filter start with AND.
            oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO 
                                     " + pFilialInner + @"
                                     WHERE 1 = 1
                                     " + pWhere + @"
                                     " + pFiltroFilial + @"
                                     GROUP BY
                                         U.IDUSUARIO	                                     
                                     ORDER BY
                                         U.IDUSUARIO
                                     " + pLimitSql + @"";
            // IDUSUARIO is always bound because the hierarchy function call is always present.
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

            if (!String.IsNullOrEmpty(pesquisa))
            {
                // PESQUISA is bound only when the fragment that references it was added, which
                // keeps the parameters in step with the SQL.
                oSQL.ParamByName["PESQUISA"] = pesquisa.ToUpper();
            }
        }

        /// <summary>
        /// Reads a fixed column list. Unlike GetUsuarioContexto there is no COALESCE, so ROOT comes
        /// back exactly as stored, including null. The first row or the default is returned.
        /// </summary>
        public Usuario GetPorID(long IDUsuario)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                sql.SQL =
               @"SELECT USUARIO.IDUSUARIO, 
                                            USUARIO.SENHA, 
                                            USUARIO.NOME, 
                                            USUARIO.LOGIN, 
                                            USUARIO.EMAIL, 
                                            USUARIO.ROOT,
                                            USUARIO.VENDEPRODUTOSEMPRECO
                                       FROM USUARIO
                                      WHERE IDUSUARIO = @IDUSUARIO";
                sql.ParamByName["IDUSUARIO"] = IDUsuario;

                return sql.OpenFirstOrDefault<Usuario>();
            }
        }


        /// <summary>
        /// Returns only the first matching user. When the pattern matches several logins, which one
        /// wins depends on the row order the database returns.
        /// </summary>
        public Usuario GetPorLogin(string Login)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE USUARIO.LOGIN LIKE @LOGIN";
                // LIKE is used instead of =, so a login containing % or _ acts as a wildcard. A
                // null login becomes ''.
                oSQL.ParamByName["LOGIN"] = Login ?? string.Empty;
                return oSQL.OpenFirstOrDefault<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of GetPorLogin with the same SQL and the same null handling.
        /// </summary>
        public async Task<Usuario> GetPorLoginAsync(string Login)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE USUARIO.LOGIN LIKE @LOGIN";
                // LIKE is used instead of =, so a login containing % or _ acts as a wildcard. A
                // null login becomes ''.
                oSQL.ParamByName["LOGIN"] = Login ?? string.Empty;
                return await oSQL.OpenFirstOrDefaultAsync<Usuario>();
            }
        }

        public Usuario GetRoot()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Only the first root user found is returned, or null if there is none.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE USUARIO.ROOT = 1";
                return oSQL.OpenFirstOrDefault<Usuario>();
            }
        }

        /// <summary>
        /// Async twin of GetRoot with identical SQL.
        /// </summary>
        public async Task<Usuario> GetRootAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE USUARIO.ROOT = 1";
                return await oSQL.OpenFirstOrDefaultAsync<Usuario>();
            }
        }

        /// <summary>
        /// Lists branches of one company where the user holds a web profile valid today, with
        /// location, profile and company data on each row. DISTINCT removes exact duplicates, but a
        /// branch where the user has two profiles still yields two rows because DESCRICAOPERFIL
        /// differs. With somenteCentrosDeDistribuicao, only branches whose CENTRODISTRIBUICAO is 1
        /// remain, and null counts as 0.
        /// </summary>
        public List<Filial> findFiliaisDaEmpresaDoUsuario(long idUsuario, long idEmpresa, bool somenteCentrosDeDistribuicao = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                                     LOC.IDLOCAL AS IDLOCAL,
                                                     LOC.DESCRICAO AS DESCRICAOLOCAL, 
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
                                        " + (somenteCentrosDeDistribuicao ? " AND COALESCE(FILIAL.CENTRODISTRIBUICAO, 0) = 1" : "") + @"
                                        AND COALESCE(LOC.ATIVO, 1) = 1 
                                        AND LOC.ELIMINADO = 0
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) <= CURRENT_DATE
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) >= CURRENT_DATE";
                // Validity check: a null start or end date is replaced by today, so open-ended
                // profiles count. date() drops the time part, so a profile ending today still
                // matches. Locations must be active (null counts as active) and not eliminated.
                oSQL.ParamByName["IDUSUARIO"] = idUsuario;
                oSQL.ParamByName["IDEMPRESA"] = idEmpresa;
                return oSQL.Open<Filial>();
            }
        }

        
        /// <summary>
        /// Returns true only when the work post is already linked to at least one user other than
        /// IDUsuario. An id of -1 returns false before any query is run.
        /// </summary>
        public bool VerificaUnicidadePostoDeTrabalhoPorUsuario(long IDPostoDeTrabalho, long IDUsuario)
        {
            // The query object is created before the -1 check and is disposed when that early
            // return leaves the using block.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (IDPostoDeTrabalho == -1)
                {
                    return false;
                }

                // Only IDUSUARIO is selected, which is all the comparison below needs.
                oSQL.SQL = string.Format(@"SELECT IDUSUARIO FROM USUARIO WHERE IDPOSTODETRABALHO = {0}", IDPostoDeTrabalho);
                List<Usuario> usuarios = oSQL.Open<Usuario>();

                foreach (Usuario usuario in usuarios)
                {
                    // If IDUsuario itself holds the post, the answer is false even when other
                    // users hold it too.
                    if (usuario.IDUsuario == IDUsuario)
                    {
                        return false;
                    }
                }

                // Example: the post is held by users 3 and 8. For IDUsuario 8 the loop returns
                // false; for IDUsuario 5 it finishes and returns true. With no holders Count is 0
                // and the result is false.
                return usuarios.Count > 0;
            }
        }

        /// <summary>
        /// Lists active users ordered by name, optionally filtered by name, excluding ids already
        /// chosen and capped by Limit.
        /// </summary>
        public List<Usuario> GetListAtivas(string filtroNome = null, int? Limit = null, long[] listaJaInseridos = null)
        {
            string pFiltroNome = "";
            // The web context uses ILIKE. Other contexts upper-case both sides with UPPER and
            // LIKE, so either way the match ignores case.
            if (!String.IsNullOrEmpty(filtroNome))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    pFiltroNome = " AND U.NOME ILIKE ('%' || @FILTRONOME || '%')";
                }
                else
                {
                    pFiltroNome = " AND UPPER(U.NOME) LIKE UPPER('%' || @FILTRONOME || '%')";
                }
            }
            String _limit = "";
            // Null and 0 both mean no LIMIT clause.
            if (Limit.HasValue & Limit != 0)
            {
                // Limit 50 gives " LIMIT 50". It is placed after ORDER BY, so the cap applies to
                // the name-sorted list.
                _limit = " LIMIT " + Limit.ToString();
            }

            // An empty or null list becomes a single 0 entry, so the NOT IN clause is always
            // present and only excludes id 0 by default.
            if ((listaJaInseridos == null || listaJaInseridos.Length == 0))
            {
                listaJaInseridos = new long[1];
            }

            String _listaJaInseridos = "";
            // After the substitution above, listaJaInseridos is never null here, so the NOT IN
            // fragment is always added. For {4, 9} it reads NOT IN(4,9).
            if (listaJaInseridos != null)
            {
                _listaJaInseridos = " AND U.IDUSUARIO NOT IN(" + string.Join(",", listaJaInseridos) + ")";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @" SELECT " + GetStringPersistableAttributes("U") + @"
                                 FROM USUARIO U 
                                WHERE U.ATIVO = 1
                                      " + pFiltroNome + @"
                                      " + _listaJaInseridos + @"
                                ORDER BY U.NOME
                                " + _limit;

                if (!String.IsNullOrEmpty(filtroNome))
                {
                    // FILTRONOME is bound only when the name fragment was added to the SQL.
                    oSQL.ParamByName["FILTRONOME"] = filtroNome;
                }

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Users holding the given web profile on the context's branch, with a validity covering
        /// today and ATIVO = 1, ordered by name. Null start or end dates are treated as today.
        /// </summary>
        public async Task<List<Usuario>> GetPorPerfilAcessoWEBAsync(long IDPerfilAcessoWEB, string filtro)
        {
            string pFiltro = "";
            if (!String.IsNullOrEmpty(filtro))
            {
                // Same filter on name or login. ILIKE is used on web, and UPPER with LIKE
                // elsewhere.
                if (Contexto.Instance.ContextoWeb())
                {
                    pFiltro = " AND (U.NOME ILIKE ('%' || @FILTRO || '%') OR U.LOGIN ILIKE ('%' || @FILTRO || '%'))";
                }
                else
                {
                    pFiltro = " AND (UPPER(U.NOME) LIKE UPPER('%' || @FILTRO || '%') OR UPPER(U.LOGIN) LIKE UPPER('%' || @FILTRO || '%'))";
                }                
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                                FROM PERFILUSUARIOFILIALWEB PUFW
                               INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO
                               WHERE PUFW.IDPERFILACESSOWEB = @IDPERFILACESSOWEB
                                 AND PUFW.IDFILIAL = @IDFILIAL
                                 AND CURRENT_DATE BETWEEN COALESCE(PUFW.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE)
                                 AND U.ATIVO = 1
                                     " + pFiltro + @"
                               ORDER BY U.NOME";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWEB;
                // The branch is read from Contexto.Instance, not from an argument, so the caller's
                // current branch decides the result.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                if (!String.IsNullOrEmpty(filtro))
                {
                    // FILTRO is bound only when the fragment referencing it exists.
                    oSQL.ParamByName["FILTRO"] = filtro;
                }

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetPorPerfilAcessoWEBAsync. It builds the same SQL and bindings and
        /// opens them synchronously.
        /// </summary>
        public List<Usuario> GetPorPerfilAcessoWEB(long IDPerfilAcessoWEB, string filtro)
        {
            string pFiltro = "";
            if (!String.IsNullOrEmpty(filtro))
            {
                // Same filter on name or login. ILIKE is used on web, and UPPER with LIKE
                // elsewhere.
                if (Contexto.Instance.ContextoWeb())
                {
                    pFiltro = " AND (U.NOME ILIKE ('%' || @FILTRO || '%') OR U.LOGIN ILIKE ('%' || @FILTRO || '%'))";
                }
                else
                {
                    pFiltro = " AND (UPPER(U.NOME) LIKE UPPER('%' || @FILTRO || '%') OR UPPER(U.LOGIN) LIKE UPPER('%' || @FILTRO || '%'))";
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @"
                                FROM PERFILUSUARIOFILIALWEB PUFW
                               INNER JOIN USUARIO U ON U.IDUSUARIO = PUFW.IDUSUARIO
                               WHERE PUFW.IDPERFILACESSOWEB = @IDPERFILACESSOWEB
                                 AND PUFW.IDFILIAL = @IDFILIAL
                                 AND CURRENT_DATE BETWEEN COALESCE(PUFW.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE)
                                 AND U.ATIVO = 1
                                     " + pFiltro + @"
                               ORDER BY U.NOME";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWEB;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                if (!String.IsNullOrEmpty(filtro))
                {
                    oSQL.ParamByName["FILTRO"] = filtro;
                }

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Finds active users who registered at least one projection on an item of the given price
        /// table. The table, item, projection, user chain yields one row per projection, and
        /// DISTINCT reduces that to one per user. The PRODUTO join keeps only items whose product
        /// row exists.
        /// </summary>
        public async Task<List<Usuario>> GetPorPVTabelaPreco(long IDPVTabelaPreco, string filtro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                FROM PVTABELAPRECO TABELA
                                INNER JOIN PVTABELAPRECOITEM ITEM ON ITEM.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                INNER JOIN PRODUTO P ON P.IDPRODUTO = ITEM.IDPRODUTO
                                INNER JOIN PVTABELAPRECOITEMPROJECAO PROJ ON PROJ.IDPVTABELAPRECOITEM = ITEM.IDPVTABELAPRECOITEM
                                INNER JOIN USUARIO U ON PROJ.IDUSUARIOCADASTRO = U.IDUSUARIO
                                WHERE TABELA.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                AND U.ATIVO = 1
                                ORDER BY U.NOME";
                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Active users holding any web profile whose permissions include the menu item listed in
        /// the IN clause. A user reached through several profiles or branches appears once because
        /// of DISTINCT.
        /// </summary>
        public async Task<List<Usuario>> GetUsuariosAcessoQuestionarioAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                FROM  USUARIO U
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFW ON U.IDUSUARIO = PUFW.IDUSUARIO
                                INNER JOIN PERFILACESSOWEB PAW ON PUFW.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB
                                INNER JOIN PERMISSAOWEB PW ON PAW.IDPERFILACESSOWEB = PW.IDPERFILACESSOWEB
                                WHERE  U.ATIVO = 1 and PW.IDITEMMENUWEB IN (755)";

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        public async Task<List<Usuario>> GetListAtivosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A user with ATIVO null is not returned, because the comparison with 1 is
                // unknown.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE ATIVO = 1";
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// q defaults to an empty string. Passing null throws at ToUpper.
        /// </summary>
        public List<Usuario> GetListAtivos(string q = "")
        {
            // A null q is not substituted here, so the default empty string is the only way to
            // skip the name filter.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // descricao combines name and login, for example "Ana (ana.s)".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @", NOME || ' (' || LOGIN || ')' AS descricao
                                FROM USUARIO
                               WHERE ATIVO = 1 AND UPPER(NOME) LIKE ('%' || @Q || '%')";
                // q is upper-cased to match UPPER(NOME). An empty q matches every active user.
                oSQL.ParamByName["Q"] = q.ToUpper();
                return oSQL.Open<Usuario>();
            }
        }

        public async Task<List<Usuario>> GetListInativosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only ATIVO = 0. A user whose ATIVO is null is returned neither here nor by
                // GetListAtivosAsync.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM USUARIO
                               WHERE ATIVO = 0 ";
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        public List<Usuario> GetAtivosPorEmpresas(List<long> IDEmpresa, string q = "")
        {
            // An empty list returns an empty result without querying, so no "IN ()" clause is ever
            // built.
            if (!IDEmpresa.Any())
            {
                return new List<Usuario>();
            }

            // Company ids are inlined as digits, so {1, 2} gives IN(1,2). The name filter and
            // descricao work as in GetListAtivos, with the columns qualified by U.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @", U.NOME || ' (' || U.LOGIN || ')' AS descricao
                                FROM USUARIO U 
                                INNER JOIN USUARIOEMPRESA UE ON UE.IDUSUARIO = U.IDUSUARIO
                               WHERE U.ATIVO = 1 
                                    AND UE.IDPARCEIRO IN(" + string.Join(",", IDEmpresa) + @")
                                    AND UPPER(U.NOME) LIKE ('%' || @Q || '%')";
                // q defaults to an empty string. Passing null throws at ToUpper.
                oSQL.ParamByName["Q"] = q.ToUpper();
                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Despite its name, this returns no data. It only makes sure propriedadeponto has an
        /// idusuario column.
        /// </summary>
        public async Task GetCampoIdUsuario()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                try
                {
                    oSQL.SQL = string.Format($"SELECT * FROM pragma_table_info('propriedadeponto') where name = 'idusuario'");

                    if (oSQL.Open<EntidadeGenerica>().Count == 0)
                    {
                        oSQL.SQL = string.Format($"ALTER TABLE propriedadeponto ADD COLUMN idusuario INTEGER;");
                        oSQL.ExecSQL();
                    }
                }
                catch
                {
                    // Any exception, from the check or from the ALTER, is swallowed and the task
                    // completes normally. The caller cannot tell whether the column was added.
                    return;
                }
            }

        }

        public List<Usuario> GetusuarioSuperior(long IDUsuario, bool dadosParaEnvioEmail = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Same self-join as the Android superior lookup: it returns the ids of the direct
                // superiors and excludes root users on both sides.
                oSQL.SQL = @"SELECT DISTINCT SUH.IDUSUARIO AS IDUSUARIO
                                    FROM USUARIOHIERARQUIA UH
                                    INNER JOIN USUARIOHIERARQUIA SUH ON UH.IDUSUARIOHIERARQUIASUPERIOR = SUH.IDUSUARIOHIERARQUIA
                                    WHERE UH.IDUSUARIO = @IDUSUARIO 
                                    AND UH.IDUSUARIO NOT IN (SELECT IDUSUARIO FROM USUARIO WHERE ROOT = 1)
                                    AND SUH.IDUSUARIO NOT IN (SELECT IDUSUARIO FROM USUARIO WHERE ROOT = 1)";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                // Only the IDUSUARIO column is selected, so each Usuario here carries just its id.
                List<Usuario> ListaUsuario = oSQL.Open<Usuario>();

                // Without dadosParaEnvioEmail only the ids come back, and the other properties
                // stay unfilled.
                if (!dadosParaEnvioEmail)
                    return ListaUsuario;

                string strIDsUsuario = string.Empty;

                // Stops here when no superior exists, so the second query never gets an empty IN
                // list.
                if (ListaUsuario == null || ListaUsuario.Count == 0)
                    return new List<Usuario>();

                // Example: superiors 5 and 9 give "5,9", which is inlined into the IN list of the
                // second query.
                strIDsUsuario = string.Join(",", ListaUsuario.Select(x => x.IDUsuario));

                
                // Reuses the same query object with a new SQL text to load the full rows for the
                // ids found above.
                oSQL.SQL = string.Format(@"SELECT 

                                        U.IDUSUARIO, 
                                        U.SENHA, 
                                        U.NOME, 
                                        U.LOGIN, 
                                        U.EMAIL, 
                                        U.DEPARTAMENTO, 
                                        U.PRAZOVENCIMENTOSENHA,
                                        COALESCE(U.ROOT, 0) AS ROOT,
                                        COALESCE(U.ATIVO, 1) AS ATIVO,
                                        U.NOTIFICACAONAOFECHAMENTO,
                                        U.NOTIFICACAOSOLICITACAO,
                                        U.NOTIFICACAONOTAOPORTUNIDADE,
                                        U.USUARIOGERENTE
                                       FROM USUARIO U WHERE U.IDUSUARIO IN ({0})", strIDsUsuario);

                // The second query adds department, password deadline, notification flags and
                // USUARIOGERENTE. ROOT and ATIVO are defaulted as in GetUsuarioContexto, and
                // inactive superiors are not filtered out.
                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Superiors come from SP_USUARIOHIERARQUIASUPERIORES rather than the self-join used by
        /// GetusuarioSuperior, and only active ones are kept. The columns match the email variant
        /// of GetusuarioSuperior except USUARIOGERENTE.
        /// </summary>
        public List<Usuario> GetusuariosSuperiores(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT U.IDUSUARIO, 
                                    U.SENHA, 
                                    U.NOME, 
                                    U.LOGIN, 
                                    U.EMAIL, 
                                    U.DEPARTAMENTO, 
                                    U.PRAZOVENCIMENTOSENHA,
                                    COALESCE(U.ROOT, 0) AS ROOT,
                                    COALESCE(U.ATIVO, 1) AS ATIVO,
                                    U.NOTIFICACAONAOFECHAMENTO,
                                    U.NOTIFICACAOSOLICITACAO,
                                    U.NOTIFICACAONOTAOPORTUNIDADE
                                FROM USUARIO U
                                WHERE COALESCE(U.ATIVO, 1) = 1 AND U.IDUSUARIO IN (SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIASUPERIORES(@IDUSUARIO))";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuario>();
            }
        }

        public List<Usuario> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // descricao combines name and login, for example "Ana (ana.s)".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @", NOME || ' (' || LOGIN || ')' AS descricao
                                FROM USUARIO";
                // Returns every user, active or not, with no filter or ordering.
                return oSQL.Open<Usuario>();
            }
        }

        public List<Usuario> GetListPorParceiro(List<long> IDsParceiros)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Appends the main SELECT to the WITH prefix, and the result is every column of
                // the users in that set.
                sql.SQL = SqlGetUsuarioPorParceiro(IDsParceiros) + @"
                              SELECT * FROM USUARIO WHERE IDUSUARIO IN (SELECT * FROM USUARIOS)";

                // A null or empty list drops the partner filter, so the result covers every user
                // reachable through any location.
                return sql.Open<Usuario>();
            }
        }

        public async Task<List<Usuario>> GetListPorParceiroAsync(long IdParceiro, string q = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The CTE is restricted to one partner, and the main SELECT then filters names
                // with ILIKE, ignoring case.
                oSQL.SQL = SqlGetUsuarioPorParceiro(new List<long>() { IdParceiro }) + @"
                              SELECT * FROM USUARIO WHERE IDUSUARIO IN (SELECT * FROM USUARIOS) AND NOME ILIKE ('%' || @Q || '%') ";
                // null becomes '', which matches every name.
                oSQL.ParamByName["Q"] = q ?? string.Empty;

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        public async Task<List<Usuario>> GetListPorLocalAsync(long? IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Passing null for partners and false for ApenasLocaisAtivos means only the
                // location filter applies, and inactive locations are included.
                oSQL.SQL = SqlGetUsuarioPorParceiro(null, IDLocal, false) + @"
                              SELECT * FROM USUARIO WHERE IDUSUARIO IN (SELECT * FROM USUARIOS) ";

                // A null IDLocal removes the location filter as well, so the set then spans all
                // locations.
                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Builds only the WITH USUARIOS (...) prefix, not a full statement, and callers must
        /// concatenate a SELECT after it. A null or empty IDsParceiros and a null IDLocal each
        /// leave their filter out, so the set widens to every partner or location.
        /// </summary>
        public string SqlGetUsuarioPorParceiro(List<long> IDsParceiros, long? IDLocal = null, bool ApenasLocaisAtivos = true)
        {
            string pIDsParceirosWhere = "";
            // Applies the partner filter only when there is at least one id, so an empty list
            // never turns into an "IN ()" clause.
            if (IDsParceiros != null && IDsParceiros.Count > 0)
            {
                // Partner ids are inlined as digits; {3, 4} yields " AND L.IDPARCEIRO IN (3,4) ".
                pIDsParceirosWhere = @" AND L.IDPARCEIRO IN (" + string.Join(",", IDsParceiros) + ") ";
            }


            string pIDLocalWhere = "";
            if (IDLocal.HasValue)
            {
                // The nullable value is concatenated as its number, so IDLocal 15 yields " AND
                // L.IDLOCAL = 15 ".
                pIDLocalWhere = @" AND L.IDLOCAL = " + IDLocal + @" ";
            }


            // With ApenasLocaisAtivos false, locations whose ATIVO is 0 still count, while
            // L.ELIMINADO = 0 is always required in every branch of the union.
            string pApenasLocaisAtivosWhere = "";
            if (ApenasLocaisAtivos)
            {
                // The same fragment is spliced into all four branches, so the active-location rule
                // applies to every path at once.
                pApenasLocaisAtivosWhere = @" AND COALESCE(L.ATIVO, 1) = 1 ";
            }

            // The CTE named USUARIOS unions four ways a user can reach a location: a direct
            // USUARIOLOCAL link, a region whose cities send to partners, a region linked to the
            // location, or a branch with ENVIAUSUARIOS = 1. UNION removes duplicates, so a user
            // reached by several paths appears once. Callers append their own SELECT that reads
            // FROM USUARIOS, so the CTE must stay named USUARIOS with its single idusuario column.
            string join = @"WITH USUARIOS AS (

                                    SELECT DISTINCT U.idusuario FROM USUARIO U
                                     INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                     WHERE 1 = 1 " + pIDsParceirosWhere + " " + pIDLocalWhere + @"
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
 
                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       " + pApenasLocaisAtivosWhere + @" AND L.ELIMINADO = 0
                                    UNION
                                    SELECT DISTINCT  U.idusuario FROM USUARIO U
                                     INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                     INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                     WHERE 1 = 1 " + pIDsParceirosWhere + " " + pIDLocalWhere + @"
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       " + pApenasLocaisAtivosWhere + @" AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT U.idusuario FROM USUARIO U
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                    WHERE 1 = 1 " + pIDsParceirosWhere + " " + pIDLocalWhere + @"
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      " + pApenasLocaisAtivosWhere + @" AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT  U.idusuario FROM USUARIO U
                                    INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                    WHERE 1 = 1 " + pIDsParceirosWhere + " " + pIDLocalWhere + @"
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      " + pApenasLocaisAtivosWhere + @" AND L.ELIMINADO = 0
                                )";

            // Besides the location link, every branch requires the user to be a technician or a
            // seller whose validity covers today. The start date must be set, and a null end date
            // counts as today. The link rows themselves must also be valid today.
            return join;
        }

        /// <summary>
        /// Calls the hierarchy function with 0 for both extra arguments, unlike
        /// PreparaSQLGetUsuariosHierarquiaComInativosByUsuario, which passes the context user's
        /// admin flag. Only id and name are read.
        /// </summary>
        private void PreparaSQLGetListHierarquiaByUsuarioInclusiveInativos(long IDUsuario, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, 0, 0) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
                                         U.IDUSUARIO	                                     
                                     ORDER BY
                                         U.IDUSUARIO";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Builds the same SQL and binding as the synchronous preparer, so both public variants
        /// return the same rows.
        /// </summary>
        private async Task PreparaSQLGetListHierarquiaByUsuarioInclusiveInativosAsync(long IDUsuario, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO, 0, 0) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     GROUP BY
                                         U.IDUSUARIO	                                     
                                     ORDER BY
                                         U.IDUSUARIO";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        /// <summary>
        /// Synchronous entry point that fills the query through the shared preparer and opens it.
        /// </summary>
        public List<Usuario> GetListHierarquiaByUsuarioInclusiveInativos(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListHierarquiaByUsuarioInclusiveInativos(IDUsuario, oSQL);
                            
                return oSQL.Open<Usuario>();
            }
        }

        public async Task<List<Usuario>> GetListHierarquiaByUsuarioInclusiveInativosAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                await PreparaSQLGetListHierarquiaByUsuarioInclusiveInativosAsync(IDUsuario, oSQL);

                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Users linked through USUARIOEMPRESA to any partner in the context's business group, each
        /// with a descricao like GetList. DISTINCT collapses users linked to several partners of
        /// the group, since their rows are identical.
        /// </summary>
        public List<Usuario> GetUsuarioPorLoginOuNomePorGrupoEmpresarialContexto()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes() + @", USUARIO.NOME || ' (' || USUARIO.LOGIN || ')' AS descricao
                                FROM USUARIO 
                               INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                               INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = UE.IDPARCEIRO        
                               WHERE PARCEIRO.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Users with at least one USUARIOPARCEIRO row, whatever its validity dates, each listed
        /// once.
        /// </summary>
        public List<Usuario> GetListComUsuarioParceiro()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("U") + @"
                                FROM USUARIO U 
                                INNER JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO ";

                return oSQL.Open<Usuario>();
            }
        }


        /// <summary>
        /// Collects login, name, email, job title, access profile, phone, city and state for one
        /// user on one branch. The web profile must be valid today on that branch. TELEFONE prefers
        /// the individual's mobile when the linked partner is a PESSOAFISICA, then the company
        /// phone for a PESSOAJURIDICA, and otherwise ''. LIMIT 1 keeps a single row when several
        /// profiles or partner links match.
        /// </summary>
        public ContainerNPS GetDadosNPS(long IDUsuario, long IDFilial, bool ContextoMobile)
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The environment letter is picked from ContextoMobile ('M' or 'W') and inlined.
                // Every other value goes through parameters.
                sql.SQL = String.Format(@"SELECT U.LOGIN,
                                        U.NOME,
	                                    U.EMAIL, 
	                                    PR.DESCRICAO AS CARGO,
	                                    PAW.DESCRICAO AS PERFILDEACESSO,
	                                    CASE WHEN PFC.IDPESSOAFISICA IS NOT NULL THEN PFC.CELULAR
		                                    WHEN PJ.IDPESSOAJURIDICA IS NOT NULL THEN PJ.NUMEROTELEFONE
		                                    ELSE '' END AS TELEFONE,
	                                    C.DESCRICAO AS CIDADE,
	                                    UF.DESCRICAO AS ESTADO
	                                    FROM USUARIO U
	                                    INNER JOIN PERFILUSUARIOFILIALWEB PUFW ON U.IDUSUARIO = PUFW.IDUSUARIO AND PUFW.IDFILIAL = @IDFILIAL AND DATE(CURRENT_DATE) BETWEEN DATE(COALESCE(PUFW.DATAINICIOVIGENCIA,CURRENT_DATE)) AND DATE(COALESCE(PUFW.DATAFIMVIGENCIA,CURRENT_DATE))
	                                    INNER JOIN PERFILACESSOWEB PAW ON PUFW.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB AND PAW.AMBIENTE = '{0}'
	                                    LEFT JOIN PROFISSAO PR ON U.IDPROFISSAO = PR.IDPROFISSAO 
	                                    LEFT JOIN USUARIOPARCEIRO UP ON U.IDUSUARIO = UP.IDUSUARIO AND DATE(CURRENT_DATE) BETWEEN DATE(COALESCE(UP.DATAINICIOVIGENCIA,CURRENT_DATE)) AND DATE(COALESCE(UP.DATAFIMVIGENCIA,CURRENT_DATE))
	                                    LEFT JOIN PARCEIRO P ON UP.IDPARCEIRO = P.IDPARCEIRO
	                                    LEFT JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
	                                    LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PF.IDPESSOAFISICA = PFC.IDPESSOAFISICA
	                                    LEFT JOIN PESSOAJURIDICA PJ ON P.IDPARCEIRO = PJ.IDPESSOAJURIDICA
	                                    LEFT JOIN LOCAL L ON P.IDLOCALPADRAO = L.IDLOCAL
	                                    LEFT JOIN CIDADE C ON L.IDCIDADE = C.IDCIDADE
	                                    LEFT JOIN UNIDADEFEDERATIVA UF ON C.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
	                                    WHERE U.IDUSUARIO = @IDUSUARIO 
                                LIMIT 1", ContextoMobile ? 'M' : 'W');
                // The user and the branch are bound parameters. The branch also restricts which
                // profile rows join.
                sql.ParamByName["IDUSUARIO"] = IDUsuario;
                sql.ParamByName["IDFILIAL"] = IDFilial;

                return sql.OpenFirstOrDefault<ContainerNPS>();
            }
        }

        public async Task<Usuario> GetUsuarioDaBaseAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The preparer binds no parameters, so the query text alone decides the row.
                PreparaSQLGetUsuarioDaBase(oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<Usuario>();
            }
        }

        public Usuario GetUsuarioDaBase()
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same preparer as the async variant, opened synchronously.
                PreparaSQLGetUsuarioDaBase(sql);
                return sql.OpenFirstOrDefault<Usuario>();
            }
        }

        private void PreparaSQLGetUsuarioDaBase(ISQLQuery oSQL)
        {
            // No WHERE clause is used, and OpenFirstOrDefault takes the first DCDBID row joined to
            // its user.
            oSQL.SQL = @"SELECT USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA, 
                                          USUARIO.NOME, 
                                          USUARIO.EMAIL,
                                          USUARIO.AUTOLOGIN, 
                                          DCDBID.DBID AS DBID,
                                          USUARIO.LEMBRARSENHA
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO";
        }

        public async Task<List<Usuario>> GetAllComPerfilAsync()
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetAllComPerfil(sql);
                // Same SQL as GetAllComPerfil, built by the shared preparer.
                return sql.Open<Usuario>();
            }
        }

        public List<Usuario> GetAllComPerfil()
        {
            using (ISQLQuery sql = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetAllComPerfil(sql);
                return sql.Open<Usuario>();
            }
        }

        /// <summary>
        /// Every user with a profile whose FORMANAGER is 1, plus a constant 'A' in PERFIL. GROUP BY
        /// U.IDUSUARIO yields one row per user. Unlike the admin checks, a null FORMANAGER does not
        /// count here, and profile validity and environment are not checked.
        /// </summary>
        private void PreparaSQLGetAllComPerfil(ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("U") + @", 'A' AS PERFIL
                                 FROM USUARIO U
	                                    INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDUSUARIO = U.IDUSUARIO
	                                    INNER JOIN PERFILACESSOWEB PA ON PA.IDPERFILACESSOWEB = PW.IDPERFILACESSOWEB
	                                WHERE PA.FORMANAGER = 1 GROUP BY U.IDUSUARIO";
        }

        /// <summary>
        /// Smart always returns false, and any other context type throws InvalidOperationException.
        /// </summary>
        public bool VerificaAdministrador(long IDUsuario)
        {
            switch (Contexto.Instance.Tipo)
            {
                case TipoContexto.Web:
                    // Only the Web path queries the database.
                    return VerificaSePossuiAdministradorWeb(IDUsuario);
                case TipoContexto.Smart:
                    return false;  // Toda requisicao no mobile tem que retornar false, pois é a mesma tabela perfil = 1 e não pode epcioonar o caractere.
                default:
                    throw new InvalidOperationException();
            }
        }

        private bool VerificaSePossuiAdministradorWeb(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike isAdministradorWeb, this query does not filter by branch or environment,
                // so any profile the user holds anywhere counts. A null FORMANAGER counts as 1
                // here too.
                oSQL.SQL = string.Format(@"SELECT COALESCE(PA.FORMANAGER, 1)
                                FROM PERFILACESSOWEB PA
                               INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDPERFILACESSOWEB = PA.IDPERFILACESSOWEB 
                               WHERE PW.IDUSUARIO = {0}", IDUsuario);
                // Example: profiles with FORMANAGER 0 on one branch and null on another give [0,
                // 1], so the user counts as administrator.
                List<long> lista = oSQL.Open<long>();

                if (lista == null)
                    return false;

                return lista.Any(x => { return x == 1; });
            }
        }

        /// <summary>
        /// Active users with a manager profile for environment 'W' that is valid today. A null
        /// start date falls back to today through COALESCE, and a null end date also counts as
        /// today. Results are ordered by name, one row per user.
        /// </summary>
        public List<Usuario> BuscarUsuariosComPerfilAdministrador(string filtro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The text filter matches name and profile description together, for example "Ana
                // - Gerente". A null filter becomes '' and matches all.
                oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME AS NOME
                                            FROM USUARIO U
                                            INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN COALESCE(DATE(PW.DATAINICIOVIGENCIA), current_date, null) AND COALESCE(DATE(PW.DATAFIMVIGENCIA), CURRENT_DATE)
                                            INNER JOIN PERFILACESSOWEB PA ON PA.IDPERFILACESSOWEB = PW.IDPERFILACESSOWEB 
                                            WHERE PA.FORMANAGER = 1 AND PA.AMBIENTE = 'W' AND U.ATIVO = 1
                                            AND (U.NOME || ' - ' || PA.DESCRICAO) ILIKE ('%' || @FILTRO || '%') ORDER BY NOME ";
                // null is mapped to an empty string, which matches every row.
                oSQL.ParamByName["FILTRO"] = filtro ?? string.Empty;

                return oSQL.Open<Usuario>();
            }
        }

        public async Task<List<Usuario>> BuscarUsuariosComPerfilAdministradorAsync(string filtro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Unlike the sync variant, this query has no U.ATIVO = 1 condition, so inactive
                // users are included.
                oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME AS NOME
                                            FROM USUARIO U
                                            INNER JOIN PERFILUSUARIOFILIALWEB PW ON PW.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN COALESCE(DATE(PW.DATAINICIOVIGENCIA), current_date, null) AND COALESCE(DATE(PW.DATAFIMVIGENCIA), CURRENT_DATE)
                                            INNER JOIN PERFILACESSOWEB PA ON PA.IDPERFILACESSOWEB = PW.IDPERFILACESSOWEB 
                                            WHERE PA.FORMANAGER = 1 AND PA.AMBIENTE = 'W' 
                                            AND (U.NOME || ' - ' || PA.DESCRICAO) ILIKE ('%' || @FILTRO || '%') ORDER BY NOME ";
                // As in the sync variant, null becomes '' and the filter then matches every row.
                oSQL.ParamByName["FILTRO"] = filtro ?? string.Empty;

                return await oSQL.OpenAsync<Usuario>();
            }
        }

        /// <summary>
        /// Maps user ERP keys to partner or link ERP keys through USUARIOPARCEIRO links valid
        /// today. Each key is quoted with single quotes doubled, so O'Neil becomes 'O''Neil', and a
        /// null key becomes ''. A link whose start date is null fails the &gt;= test and is
        /// excluded. A user with several valid links yields one CHAVE/VALOR pair per link.
        /// </summary>
        public async Task<List<EntidadeGenerica>> GetParceiroPorChaveERPUsuarioListAsync(List<string> ChaveERPUsuarioList, bool BuscaVinculoUsuarioParceiro = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string pNomeRetorno = "P.CHAVEERP";

                if(BuscaVinculoUsuarioParceiro)
                {
                    pNomeRetorno = "UP.CHAVEERP";
                }

                // BuscaVinculoUsuarioParceiro chooses whether VALOR is the link's ERP key or the
                // partner's. CHAVE is always the user's ERP key.
                oSQL.SQL = @"SELECT U.CHAVEERP AS CHAVE, " + pNomeRetorno + @" AS VALOR FROM PARCEIRO P
                        INNER JOIN USUARIOPARCEIRO UP ON P.IDPARCEIRO = UP.IDPARCEIRO
                        INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                        WHERE U.CHAVEERP IN (" + string.Join(",", ChaveERPUsuarioList.Select(x => "'" + x?.Replace("'", "''") + "'")) + @")
                        AND CURRENT_DATE >= UP.DATAINICIOVIGENCIA AND CURRENT_DATE <= COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)";

                return await oSQL.OpenAsync<EntidadeGenerica>();
            }
        }
    }
}
