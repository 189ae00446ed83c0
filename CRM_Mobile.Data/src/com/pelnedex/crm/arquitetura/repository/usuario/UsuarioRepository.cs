/*
 * Reads and updates user data in the local SQLite database through the inherited Repository query
 * helpers, and is shared as a single object through Instance. The logged-in user is found by
 * joining DCDBID to USUARIO, while several other queries take the current user or business group
 * from MobileContext instead. Other methods list the companies, business groups, branches and
 * users linked to a user. Branch lists keep only active, non-deleted locations and profiles whose
 * validity window includes today, where a NULL bound counts as today. Flags and date columns on
 * USUARIO answer yes/no checks, a few UPDATE statements change credentials and login preferences,
 * and comma-separated id lists are cut down to numeric tokens by SomenteIds before being spliced
 * into IN clauses.
 */
using SQLite;
using com.pelnedex.crm.contracts.usuario;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using System;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Threading.Tasks;
using System.Linq;
using com.pelnedex.crm.domain.filial;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.usuariobloqueioacesso;

namespace com.pelnedex.crm.arquitetura.repository.usuario
{
    /// <summary>
    /// Repository for USUARIO and related tables. The generic save, delete and list members of the
    /// interface are not supported. Data is read through purpose-built queries and changed through
    /// specific UPDATE methods.
    /// </summary>
    public class UsuarioRepository : Repository, IUsuarioRepository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        static UsuarioRepository _Instance;
        /// <summary>
        /// Creates the repository on first access and returns that same object on every later
        /// access, so all callers share one instance.
        /// </summary>
        public static UsuarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UsuarioRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Generic save is not supported and always throws. Columns are changed through
        /// updateUsuario, updateAutologin, updateLembrarSenha and GetDespesaMensalFull instead.
        /// </summary>
        public bool Salvar(Usuario entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generic delete is not supported and always throws.
        /// </summary>
        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Listing every user is not supported. findUsuarios, findUsuariosAtivos and the
        /// destinatarios queries return filtered lists instead.
        /// </summary>
        public List<Usuario> Select()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the user joined to the DCDBID row, with DBID taken from DCDBID. Because the join
        /// is inner, a DCDBID row without a matching USUARIO gives no result. There is no ORDER BY,
        /// so if several rows match, FirstOrDefault takes whichever row SQLite returns first.
        /// </summary>
        public Usuario findUsuarioDaBase()
        {
            try
            {
                var lsUsuario = base.Select<Usuario>(@"SELECT USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA, 
                                          USUARIO.NOME, 
                                          USUARIO.EMAIL,
                                          USUARIO.AUTOLOGIN, 
                                          DCDBID.DBID AS DBID,
                                          USUARIO.LEMBRARSENHA
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO");

                // A null list is handled the same way as an empty one.
                if (lsUsuario == null)
                    return null;

                // FirstOrDefault yields null when the query returned no rows.
                return lsUsuario.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any exception becomes null, so callers cannot tell a failed query from a missing
                // user.
                return null;
            }
        }

        /// <summary>
        /// Asynchronous form of findUsuarioDaBase, with the same columns and the same null result
        /// for an empty read or an error. It differs from findUsuarioDaBaseAsync only in leaving
        /// out LICENCIADO.
        /// </summary>
        public async Task<Usuario> FindUsuarioDaBaseAsync()
        {
            try
            {
                var lsUsuario = await SelectAsync<Usuario>(@"SELECT USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA, 
                                          USUARIO.NOME, 
                                          USUARIO.EMAIL,
                                          USUARIO.AUTOLOGIN, 
                                          DCDBID.DBID AS DBID,
                                          USUARIO.LEMBRARSENHA
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO");

                if (lsUsuario == null)
                    return null;

                return lsUsuario.FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the same SQL as findUsuarioDaBaseAsync, LICENCIADO included. It returns the first
        /// row, or null when there is none or the query throws.
        /// </summary>
        public async Task<Usuario> findUsuarioDaBaseLoginAsync()
        {
            try
            {
                var lsUsuario = await SelectAsync<Usuario>(@"SELECT USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA, 
                                          USUARIO.NOME, 
                                          USUARIO.EMAIL,
                                          USUARIO.AUTOLOGIN, 
                                          DCDBID.DBID AS DBID,
                                          USUARIO.LEMBRARSENHA,
                                          USUARIO.LICENCIADO
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO");

                if (lsUsuario == null)
                    return null;

                return lsUsuario.FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the DCDBID user with LICENCIADO included, unlike FindUsuarioDaBaseAsync. It
        /// returns the first row, or null when there is none or the query throws.
        /// </summary>
        public async Task<Usuario> findUsuarioDaBaseAsync()
        {
            try
            {
                var lsUsuario = await SelectAsync<Usuario>(@"SELECT USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA, 
                                          USUARIO.NOME, 
                                          USUARIO.EMAIL,
                                          USUARIO.AUTOLOGIN, 
                                          DCDBID.DBID AS DBID,
                                          USUARIO.LEMBRARSENHA,
                                          USUARIO.LICENCIADO
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO");

                if (lsUsuario == null)
                    return null;

                return lsUsuario.FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads only LOGIN, IDUSUARIO and SENHA for the DCDBID user. No other property of the
        /// returned Usuario is filled from the database.
        /// </summary>
        public async Task<Usuario> findUsuarioDaBaseLoginESenhaAsync()
        {
            try
            {
                var lsUsuario = await SelectAsync<Usuario>(@"SELECT 
                                          USUARIO.LOGIN, 
                                          USUARIO.IDUSUARIO, 
                                          USUARIO.SENHA
                                     FROM DCDBID
                                    INNER JOIN USUARIO ON DCDBID.IDUSUARIO = USUARIO.IDUSUARIO");

                if (lsUsuario == null)
                    return null;

                return lsUsuario.FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up a user by LOGIN through a bound parameter and returns null when no row matches.
        /// ROOT and AUTOLOGIN are read here, but DBID and LEMBRARSENHA are not.
        /// </summary>
        public Usuario GetPorLogin(string login)
        {
            return Select<Usuario>(@"SELECT USUARIO.IDUSUARIO, 
                                             USUARIO.SENHA, 
                                             USUARIO.NOME, 
                                             USUARIO.LOGIN, 
                                             USUARIO.EMAIL, 
                                             USUARIO.ROOT,
                                             USUARIO.AUTOLOGIN
                                        FROM USUARIO
                                       WHERE LOGIN = ?", login).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same column set as GetPorLogin but is keyed on IDUSUARIO, and returns null when
        /// the id does not exist.
        /// </summary>
        public Usuario GetPorID(long idUsuario)
        {
            return Select<Usuario>(@"SELECT USUARIO.IDUSUARIO, 
                                            USUARIO.SENHA, 
                                            USUARIO.NOME, 
                                            USUARIO.LOGIN, 
                                            USUARIO.EMAIL, 
                                            USUARIO.ROOT,
                                            USUARIO.AUTOLOGIN
                                       FROM USUARIO
                                      WHERE IDUSUARIO = ?", idUsuario).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the password and login of one user. It stamps DATACADASTROSENHA with today's
        /// date from Contexto, with the time part dropped by .Date.
        /// </summary>
        public void updateUsuario(string login, string senha, long idUsuario)
        {
            // The argument array must follow the placeholder order: SENHA, LOGIN,
            // DATACADASTROSENHA, then IDUSUARIO in the WHERE clause.
            Execute(@"UPDATE USUARIO 
                         SET SENHA = ?, 
                             LOGIN = ?, 
                             DATACADASTROSENHA = ? 
                       WHERE IDUSUARIO = ? ", new Object[] { senha, login, Contexto.Instance.DataHoraAtual.Date, idUsuario });
        }

        /// <summary>
        /// Lists the business groups reached through the companies the user is linked to in
        /// USUARIOEMPRESA. The group id is aliased to ID and the description kept as DESCRICAO, so
        /// both map onto Item.
        /// </summary>
        public List<Item> findGruposDoUsuario(long idUsuario)
        {
            try
            {
                // DISTINCT is needed because a user linked to two companies of the same group
                // would otherwise get that group twice. This query calls connection.Query directly
                // rather than the base Select.
                return connection.Query<Item>(@"SELECT DISTINCT GRUPOEMPRESARIAL.IDGRUPOEMPRESARIAL AS ID, 
                                                       GRUPOEMPRESARIAL.DESCRICAO 
                                                  FROM GRUPOEMPRESARIAL  
                                                 INNER JOIN EMPRESA ON (EMPRESA.IDGRUPOEMPRESARIAL = GRUPOEMPRESARIAL.IDGRUPOEMPRESARIAL) 
                                                 INNER JOIN USUARIOEMPRESA ON (EMPRESA.IDPARCEIRO = USUARIOEMPRESA.IDPARCEIRO) 
                                                 WHERE USUARIOEMPRESA.IDUSUARIO = ? ", new object[] { idUsuario });
            }
            catch
            {
                // Any exception yields null rather than an empty list, so callers must check for
                // null.
                return null;
            }
        }

        /// <summary>
        /// Lists the companies linked to the user. A company's id is its IDPARCEIRO, and its name
        /// comes from PARCEIRO, since EMPRESA and PARCEIRO share that key.
        /// </summary>
        public List<Empresa> findEmpresasDoUsuario(long idUsuario)
        {
            return Select<Empresa>(@"SELECT EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                            PARCEIRO.NOME AS NOME 
                                       FROM EMPRESA  
                                      INNER JOIN USUARIOEMPRESA ON(EMPRESA.IDPARCEIRO = USUARIOEMPRESA.IDPARCEIRO) 
                                      INNER JOIN PARCEIRO ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                      WHERE USUARIOEMPRESA.IDUSUARIO = ?", idUsuario);
        }

        /// <summary>
        /// Narrows findEmpresasDoUsuario to the companies of one business group.
        /// </summary>
        public List<Empresa> findEmpresasDoGrupoDoUsuario(long idUsuario, long idGrupo)
        {
            // The order must match the placeholders: the user id for USUARIOEMPRESA first, then
            // the group id for EMPRESA.IDGRUPOEMPRESARIAL.
            var param = new object[] { idUsuario, idGrupo };

            return Select<Empresa>(@"SELECT EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                                     PARCEIRO.NOME AS NOME 
                                                FROM EMPRESA  
                                               INNER JOIN USUARIOEMPRESA ON EMPRESA.IDPARCEIRO = USUARIOEMPRESA.IDPARCEIRO
                                               INNER JOIN PARCEIRO ON EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                               WHERE USUARIOEMPRESA.IDUSUARIO = ? 
                                                 AND EMPRESA.IDGRUPOEMPRESARIAL = ?", param);
        }

        /// <summary>
        /// Lists non-root users linked to any company of the current business group from
        /// MobileContext, ordered by name and then login. There is no DISTINCT, so a user linked to
        /// two companies of the group appears once per company. A NULL ROOT fails ROOT = 0, so that
        /// user is dropped.
        /// </summary>
        public List<Usuario> findUsuariosPorGrupoEmpresarial()
        {
            return Select<Usuario>(@"SELECT USUARIO.IDUSUARIO AS IDUSUARIO,
                                            USUARIO.LOGIN AS LOGIN, 
                                            USUARIO.NOME AS NOME
                                       FROM USUARIO
                                      INNER JOIN USUARIOEMPRESA UE ON UE.IDUSUARIO = USUARIO.IDUSUARIO
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                      WHERE E.IDGRUPOEMPRESARIAL = ?
                                        AND ROOT = 0
                                      ORDER BY USUARIO.NOME, 
                                               USUARIO.LOGIN", MobileContext.Instance.getIdGrupoEmpresarial());
        }

        /// <summary>
        /// Returns the lowest IDLOCAL that the current user from MobileContext is linked to in
        /// USUARIOLOCAL and that belongs to the given parceiro. MIN over no rows is NULL, which
        /// COALESCE turns into -1, so -1 means no linked location. For linked locations 12 and 7,
        /// the result is 7.
        /// </summary>
        public long GetIDLocalUsuario_VincularAtendimentoProdutor(long idParceiro)
        {
            return ExecuteScalar<long>(@"SELECT COALESCE(MIN(USUARIOLOCAL.IDLOCAL), -1)
                                         FROM USUARIOLOCAL
                                           INNER JOIN LOCAL ON(LOCAL.IDLOCAL = USUARIOLOCAL.IDLOCAL)
                                       WHERE USUARIOLOCAL.IDUSUARIO = ? AND LOCAL.IDPARCEIRO = ? ", new object[] { MobileContext.Instance.getIdUsuario(), idParceiro });
        }

        /// <summary>
        /// Lists the branches where the user holds a web access profile, with location, profile and
        /// company details. The list can optionally be limited to a single branch.
        /// </summary>
        public List<Filial> findFiliaisDoUsuario(long idUsuario, long? idFilial = null)
        {
            var param = new Object[] { idUsuario };
           
            // Stays null when no branch is given. Concatenating null into a C# string adds
            // nothing, so only the user filter remains.
            string complemento = null;
            if (idFilial != null)
            {
                // The branch id goes after the user id because its placeholder comes second in the
                // WHERE clause.
                param = new Object[] { idUsuario, idFilial };
                complemento = " AND FILIAL.IDFILIAL = ?";
            }

            // Only active, non-deleted locations are kept: a NULL ATIVO counts as active and a
            // NULL ELIMINADO as not deleted. A NULL start or end of the profile validity is
            // replaced by today, which leaves that side open. A profile that started last month
            // with no end is included, while one that ended yesterday is not. The ORDER BY text
            // goes to the base Select as a separate argument.
            return Select<Filial>(@"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                                    LOC.IDLOCAL AS IDLOCAL,
                                                    LOC.DESCRICAO AS DESCRICAOLOCAL, 
                                                    PERFILACESSOWEB.IDPERFILACESSOWEB AS IDPERFILACESSOWEB,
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
                                     WHERE (PERFILUSUARIOFILIALWEB.IDUSUARIO = ? " + complemento + @")
                                       AND COALESCE(LOC.ATIVO, 1) = 1 
                                       AND COALESCE(LOC.ELIMINADO, 0) = 0
                                       AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE))
                                                            AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) ", param, " ORDER BY FILIAL.IDFILIAL ");
        }

        /// <summary>
        /// Works like findFiliaisDoUsuario but is fixed to one company and does not return
        /// IDPERFILACESSOWEB. When somenteCentrosDeDistribuicao is true, only branches with
        /// CENTRODISTRIBUICAO = 1 are kept, with NULL counting as 0.
        /// </summary>
        public List<Filial> findFiliaisDaEmpresaDoUsuario(long idUsuario, long idEmpresa, bool somenteCentrosDeDistribuicao = false)
        {
            // The order must follow the placeholders: the user id, then the company id.
            var param = new Object[] { idUsuario, idEmpresa };

            // The validity check compares against today with <= and >=. This gives the same result
            // as the BETWEEN form in findFiliaisDoUsuario, including treating NULL bounds as
            // today.
            return Select<Filial>(@"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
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
                                      WHERE (PERFILUSUARIOFILIALWEB.IDUSUARIO = ? AND EMPRESA.IDPARCEIRO = ?)
                                        " + (somenteCentrosDeDistribuicao ? " AND COALESCE(FILIAL.CENTRODISTRIBUICAO, 0) = 1" : "") + @"
                                        AND COALESCE(LOC.ATIVO, 1) = 1 
                                        AND COALESCE(LOC.ELIMINADO,0) = 0
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE)) <= CURRENT_DATE
                                        AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) >= CURRENT_DATE", param);
        }

        /// <summary>
        /// Asynchronous counterpart of findFiliaisDoUsuario, with the same SQL, the same optional
        /// branch filter, the same parameter order and the same ordering by IDFILIAL.
        /// </summary>
        public async Task<List<Filial>> findFiliaisDoUsuarioAsync(long idUsuario, long? idFilial = null)
        {
            var param = new Object[] { idUsuario };

            string complemento = null;
            if (idFilial != null)
            {
                param = new Object[] { idUsuario, idFilial };
                complemento = " AND FILIAL.IDFILIAL = ?";
            }

            return await SelectAsync<Filial>(@"SELECT DISTINCT FILIAL.IDFILIAL AS IDFILIAL, 
                                                    LOC.IDLOCAL AS IDLOCAL,
                                                    LOC.DESCRICAO AS DESCRICAOLOCAL, 
                                                    PERFILACESSOWEB.IDPERFILACESSOWEB AS IDPERFILACESSOWEB,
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
                                     WHERE (PERFILUSUARIOFILIALWEB.IDUSUARIO = ? " + complemento + @")
                                       AND COALESCE(LOC.ATIVO, 1) = 1 
                                       AND COALESCE(LOC.ELIMINADO,0) = 0
                                       AND CURRENT_DATE BETWEEN date(COALESCE(PERFILUSUARIOFILIALWEB.DATAINICIOVIGENCIA, CURRENT_DATE))
                                                            AND date(COALESCE(PERFILUSUARIOFILIALWEB.DATAFIMVIGENCIA, CURRENT_DATE)) ", param, " ORDER BY FILIAL.IDFILIAL ");
        }

        /// <summary>
        /// Counts DCLOGSTATE rows. Any exception returns -1, so a negative result means the read
        /// failed rather than that there are no entries.
        /// </summary>
        public int findLogStateCount()
        {
            try
            {
                return base.ExecuteScalar<int>("SELECT COUNT(1) FROM DCLOGSTATE");
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the latest DATAHORAINICIO among finished log entries, meaning those with
        /// DATAHORAFIM set, whose TIPOSINCRONIZACAO is not 1. A NULL type counts as 0, and MAX over
        /// no rows gives NULL.
        /// </summary>
        public DateTime? findDataUltimaSincronizacao()
        {
            return ExecuteScalar<DateTime?>("SELECT MAX(DATAHORAINICIO) FROM DCLOGSTATE WHERE COALESCE(TIPOSINCRONIZACAO, 0) <> 1 AND DATAHORAFIM IS NOT NULL");
        }

        /// <summary>
        /// Loads the users whose ids appear in the comma-separated idsUsuario, ordered by name. The
        /// list is cleaned by SomenteIds and concatenated into the IN clause, so no placeholders
        /// are bound and the argument array is empty.
        /// </summary>
        public List<Usuario> findUsuarios(string idsUsuario)
        {
            return Select<Usuario>(@"SELECT USUARIO.IDUSUARIO, 
                                            USUARIO.SENHA, 
                                            USUARIO.NOME, 
                                            USUARIO.LOGIN, 
                                            USUARIO.IDPARCEIRO,  
                                            USUARIO.EMAIL
                                       FROM USUARIO  
                                      WHERE IDUSUARIO IN (" + SomenteIds(idsUsuario) + @") ", new object[] { }, " ORDER BY NOME ");
        }

        /// <summary>
        /// Lists users with ATIVO = 1, ordered by name; a NULL ATIVO counts as inactive.
        /// </summary>
        public List<UsuarioMultiSelecao> findUsuariosAtivos()
        {
            return Select<UsuarioMultiSelecao>(@"SELECT USUARIO.IDUSUARIO, 
                                                        USUARIO.NOME, 
                                                        USUARIO.LOGIN
                                               
                                                   FROM USUARIO  
                                                  WHERE COALESCE(ATIVO, 0) = 1
                                                  ORDER BY NOME ");
        }
        
        /// <summary>
        /// Lists distinct non-root users linked to any company of the current business group, with
        /// NOME also returned as DESCRICAO. With a non-empty idsUsuario, only the ids kept by
        /// SomenteIds are returned; an empty or null argument lists the whole group. ROOT &lt;&gt;
        /// 1 is not true for a NULL ROOT, so those users are left out as well.
        /// </summary>
        public List<Usuario> findUsuariosDestinatarios(string idsUsuario = "")
        {
            string complemento = "";
            
            if (!String.IsNullOrEmpty(idsUsuario))
            {
                complemento = " AND IDUSUARIO IN (" + SomenteIds(idsUsuario) + ") ";
            }            

            return Select<Usuario>(@"SELECT DISTINCT U.IDUSUARIO, 
                                                     U.NOME, 
                                                     U.NOME AS DESCRICAO, 
                                                     U.LOGIN, 
                                                     U.IDPARCEIRO,  
                                                     U.EMAIL 
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                      WHERE E.IDGRUPOEMPRESARIAL = ? AND U.ROOT <> 1 " + complemento, MobileContext.Instance.getIdGrupoEmpresarial(), " ORDER BY U.NOME ");
        }

        /// <summary>
        /// Asynchronous form of findUsuariosDestinatarios, with identical SQL, id filtering and
        /// ordering.
        /// </summary>
        public async Task<List<Usuario>> findUsuariosDestinatariosAsync(string idsUsuario = "")
        {
            string complemento = "";

            if (!String.IsNullOrEmpty(idsUsuario))
            {
                complemento = " AND IDUSUARIO IN (" + SomenteIds(idsUsuario) + ") ";
            }

            return await SelectAsync<Usuario>(@"SELECT DISTINCT U.IDUSUARIO, 
                                                     U.NOME, 
                                                     U.NOME AS DESCRICAO, 
                                                     U.LOGIN, 
                                                     U.IDPARCEIRO,  
                                                     U.EMAIL 
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                      WHERE E.IDGRUPOEMPRESARIAL = ? AND U.ROOT <> 1 " + complemento, MobileContext.Instance.getIdGrupoEmpresarial(), " ORDER BY U.NOME ");
        }

        /// <summary>
        /// Runs the same query as findUsuariosDestinatarios but maps the rows to
        /// UsuarioMultiSelecao instead of Usuario.
        /// </summary>
        public List<UsuarioMultiSelecao> findUsuariosMultiSelecaoDestinatarios(string idsUsuario = "")
        {
            string complemento = "";

            if (!String.IsNullOrEmpty(idsUsuario))
            {
                complemento = " AND IDUSUARIO IN (" + SomenteIds(idsUsuario) + ") ";
            }           

            return Select<UsuarioMultiSelecao>(@"SELECT DISTINCT U.IDUSUARIO, 
                                                     U.NOME, 
                                                     U.NOME AS DESCRICAO, 
                                                     U.LOGIN, 
                                                     U.IDPARCEIRO,  
                                                     U.EMAIL 
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                      WHERE E.IDGRUPOEMPRESARIAL = ? AND U.ROOT <> 1 " + complemento, MobileContext.Instance.getIdGrupoEmpresarial(), " ORDER BY U.NOME ");
        }

        /// <summary>
        /// Cuts a comma-separated id list down to its numeric tokens so it can be pasted into an IN
        /// clause. Each piece is trimmed and kept only if it parses as a long, so " 5, x ,7"
        /// becomes "5,7". Null or empty input is returned unchanged.
        /// </summary>
        private static string SomenteIds(string ids)
        {
            if (String.IsNullOrEmpty(ids))
                return ids;

            // Only receives the TryParse output; its value is never read.
            long id;
            return String.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out id)).ToArray());
        }

        /// <summary>
        /// Returns the current user from MobileContext if that user is active, with a NULL ATIVO
        /// counting as active. An inactive user yields no row.
        /// </summary>
        public List<Usuario> findUsuarioHierarquia()
        {
            var param = new object[] { MobileContext.Instance.getIdUsuario() };

            return Select<Usuario>(@"SELECT USUARIO.IDUSUARIO,
                                            USUARIO.NOME,
                                            USUARIO.IDPARCEIRO
                                       FROM USUARIO 
                                      WHERE (ATIVO IS NULL OR ATIVO = 1) 
                                        AND (USUARIO.IDUSUARIO = ?)", param, " ORDER BY USUARIO.NOME ");
        }

        /// <summary>
        /// Reads the RESTRINGIRFILIALENTREGA flag for the user through checkBool.
        /// </summary>
        public bool checkRestringirFilialEntrega(long idUsuario)
        {
            return checkBool(idUsuario, "RESTRINGIRFILIALENTREGA");
        }

        /// <summary>
        /// Builds SQL that yields a row holding 1 only when the user exists and the given column
        /// equals 1, with NULL counting as 0. The id and the upper-cased column name are formatted
        /// into the text rather than bound, so coluna must be the name of a USUARIO column.
        /// </summary>
        public bool checkBool(long idUsuario, string coluna)
        {
            return ExecuteScalar<bool>(String.Format(@"SELECT 1 FROM USUARIO WHERE IDUSUARIO = {0} AND COALESCE({1}, 0) = 1", idUsuario, coluna.ToUpper()));
        }

        /// <summary>
        /// True when the user's seller validity has started and today falls inside it. The start
        /// date is required, and a NULL end date leaves the period open. With a start two days ago
        /// and no end, the count is 1 and the result is true.
        /// </summary>
        public bool checkVendedor(long idUsuario)
        {
            return ExecuteScalar<int>(@"SELECT COUNT(*) FROM USUARIO U   
                                                        WHERE U.IDUSUARIO = ?
                                                        AND U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) 
                                                        AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)", idUsuario) > 0;
        }

        /// <summary>
        /// Applies the same rule as checkVendedor to the technician validity columns: a start date
        /// must exist, and a NULL end leaves the period open up to today.
        /// </summary>
        public bool checkTecnicoAgronomo(long idUsuario)
        {
            return ExecuteScalar<int>(@"SELECT COUNT(*) FROM USUARIO U   
                                                        WHERE U.IDUSUARIO = ?
                                                        AND U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) 
                                                        AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)", idUsuario) > 0;
        }

        /// <summary>
        /// Stores the auto-login choice for the user as numeric 1 or 0.
        /// </summary>
        public void updateAutologin(long idUsuario, bool autologin)
        {
            Execute(@"UPDATE USUARIO 
                         SET AUTOLOGIN = ? 
                       WHERE IDUSUARIO = ? ", new object[] { (decimal)(autologin ? 1 : 0), idUsuario });
        }

        /// <summary>
        /// Stores the remember-password choice as numeric 1 or 0, in the same way as
        /// updateAutologin.
        /// </summary>
        public void updateLembrarSenha(long idUsuario, bool lembrarSenha)
        {
            Execute(@"UPDATE USUARIO 
                         SET LEMBRARSENHA = ? 
                       WHERE IDUSUARIO = ? ", new object[] { (decimal)(lembrarSenha ? 1 : 0), idUsuario });
        }

        /// <summary>
        /// Returns the user's monthly travel expense value, which is null when the column is NULL.
        /// </summary>
        public decimal? GetDespesaMensal(long IDUsuarioViagem)
        {
            return ExecuteScalar<decimal?>(@"SELECT DESPESAVIAGEMMENSAL FROM USUARIO WHERE IDUSUARIO = ?", IDUsuarioViagem);
        }

        /// <summary>
        /// Sets the user's DESPESAVIAGEMMENSAL to NULL when GetEmpresaUsuario finds no matching
        /// company, and leaves it unchanged otherwise.
        /// </summary>
        public void GetDespesaMensalFull(long idUsuario)
        {
            if (!GetEmpresaUsuario())
            {
                Execute(@"UPDATE USUARIO 
                         SET DESPESAVIAGEMMENSAL = NULL 
                       WHERE IDUSUARIO = ? ", new object[] { idUsuario });
            }
        }

        /// <summary>
        /// Checks whether any company, through its location and partner rows, has a partner name
        /// containing the fixed text in valor. That text is upper-cased and wrapped in % wildcards
        /// for LIKE.
        /// </summary>
        private bool GetEmpresaUsuario()
        {
            string valor = "EVNONIX";
            return ExecuteScalar<bool>(@"SELECT 1 FROM EMPRESA
                                                 INNER JOIN LOCAL ON LOCAL.IDPARCEIRO = EMPRESA.IDPARCEIRO
                                                 INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                            WHERE PARCEIRO.NOME LIKE '%" + valor.ToUpper() + "%' ");
        }

        /// <summary>
        /// Returns the access-block state of the DCDBID user. The LEFT JOIN gives a row even when
        /// the user has no block, with the block columns NULL and BLOQUEADO 0. BLOQUEADO is 1 when
        /// today lies between DATAINICIO and DATATERMINO inclusive, and sorting it descending puts
        /// such a row first. With one expired block and one covering today, the covering block is
        /// returned.
        /// </summary>
        public UsuarioBloqueioAcesso findUsuarioBloqueioAcesso()
        {
            try
            {
                var lsUsuarioBloqueio = Select<UsuarioBloqueioAcesso>(@"SELECT UBA.IDUSUARIOBLOQUEIOACESSO, 
                                                                     UBA.IDUSUARIO, 
                                                                     UBA.DATAINICIO, 
                                                                     UBA.DATATERMINO, 
                                                                     CASE  WHEN DATE(CURRENT_DATE) >= DATE(UBA.DATAINICIO) AND DATE(CURRENT_DATE) <= DATE(UBA.DATATERMINO)
                                                                     THEN 1 ELSE 0 END AS BLOQUEADO
                                                                FROM DCDBID
                                                                LEFT JOIN USUARIOBLOQUEIOACESSO UBA ON DCDBID.IDUSUARIO = UBA.IDUSUARIO
                                                               ORDER BY BLOQUEADO DESC");

                if (lsUsuarioBloqueio == null)
                    return null;

                return lsUsuarioBloqueio.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any exception becomes null, the same value returned when there is no row.
                return null;
            }
        }

        /// <summary>
        /// Asynchronous form of findUsuarioBloqueioAcesso, with the same query, ordering and null
        /// handling.
        /// </summary>
        public async Task<UsuarioBloqueioAcesso> findUsuarioBloqueioAcessoAsync()
        {
            try
            {
                var lsUsuarioBloqueio = await SelectAsync<UsuarioBloqueioAcesso>(@"SELECT UBA.IDUSUARIOBLOQUEIOACESSO, 
                                                                     UBA.IDUSUARIO, 
                                                                     UBA.DATAINICIO, 
                                                                     UBA.DATATERMINO, 
                                                                     CASE  WHEN DATE(CURRENT_DATE) >= DATE(UBA.DATAINICIO) AND DATE(CURRENT_DATE) <= DATE(UBA.DATATERMINO)
                                                                     THEN 1 ELSE 0 END AS BLOQUEADO
                                                                FROM DCDBID
                                                                LEFT JOIN USUARIOBLOQUEIOACESSO UBA ON DCDBID.IDUSUARIO = UBA.IDUSUARIO
                                                               ORDER BY BLOQUEADO DESC");

                if (lsUsuarioBloqueio == null)
                    return null;

                return lsUsuarioBloqueio.FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// True when the current user's ENVIAATENDIMENTOAUTOMATICO value is greater than 0.
        /// </summary>
        public bool EnviarAtendimentoAutomatico()
        {
            return ExecuteScalar<int>("SELECT ENVIAATENDIMENTOAUTOMATICO FROM USUARIO WHERE IDUSUARIO = ?", MobileContext.Instance.getIdUsuario()) > 0;
        }        
    }
}
