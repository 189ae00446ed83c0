/*
 * Reads user groups and the users tied to them, scoped to the business group that MobileContext
 * reports for the current session. A single lazily created instance is shared through Instance.
 * Each query passes its SQL to the inherited Select, with the values for its ? placeholders in the
 * same order as they appear and a separate ORDER BY text. Users flagged ROOT = 1 are left out of
 * both user lists.
 */
#region Using

using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.grupousuario;
using com.pelnedex.crm.domain.grupousuario;
using com.pelnedex.crm.domain.usuario;

#endregion

namespace com.pelnedex.crm.arquitetura.repository.grupousuario
{
    public class GrupoUsuarioRepository : Repository<GrupoUsuario>, IGrupoUsuarioRepository
    {
        #region "Instancia"

        /// <summary>
        /// Holds the shared repository; stays null until Instance is first read.
        /// </summary>
        private static GrupoUsuarioRepository _Instance;
        public static GrupoUsuarioRepository Instance
        {
            get
            {
                // The first read builds the repository and later reads get that same object back.
                if (_Instance == null)
                {
                    _Instance = new GrupoUsuarioRepository();
                }
                return _Instance;
            }
        }

        #endregion

        #region "Metodos"

        /// <summary>
        /// Takes no filter: every GRUPOUSUARIO row comes back, sorted by description.
        /// </summary>
        public List<GrupoUsuario> findGrupoUsuario()
        {
            return
                Select<GrupoUsuario>(
                @"SELECT CODIGO, 
                                                 DESCRICAO, 
                                                 IDGRUPOUSUARIO 
                                            FROM GRUPOUSUARIO 
                                           ORDER BY DESCRICAO ");
        }

        /// <summary>
        /// Returns users linked through USUARIOEMPRESA to any company of the session's business
        /// group, with DISTINCT so a user linked to several such companies appears once. The
        /// idGrupoUsuario argument does not take part in the query.
        /// </summary>
        public List<Usuario> findUsuariosDoGrupoUsuario(long idGrupoUsuario)
        {
            return Select<Usuario>(
                @"SELECT DISTINCT U.IDUSUARIO AS IDUSUARIO,
                                                     U.NOME AS NOME
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                       LEFT JOIN USUARIOGRUPOUSUARIO UGU USING(IDUSUARIO)
                                      WHERE E.IDGRUPOEMPRESARIAL = ? AND U.ROOT <> 1 "
                                    , new object[]
                                          {
                                              MobileContext.Instance.getIdGrupoEmpresarial()
                                          }
                                    , " ORDER BY U.NOME ");
        }

        /// <summary>
        /// Same scope as findUsuariosDoGrupoUsuario, plus login, narrowed to one group. The UGU
        /// condition sits in WHERE, so a user with no USUARIOGRUPOUSUARIO row for idGrupoUsuario is
        /// dropped despite the LEFT JOIN. Placeholder order is business group first, then
        /// idGrupoUsuario, matching the object array.
        /// </summary>
        public List<UsuarioMultiSelecao> findUsuariosMultiSelecaoDoGrupoUsuario(long idGrupoUsuario)
        {
            return Select<UsuarioMultiSelecao>(
                @"SELECT DISTINCT 
                                                     U.IDUSUARIO AS IDUSUARIO,
                                                     U.NOME      AS NOME,
                                                     U.LOGIN     AS LOGIN
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE       USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E               ON E.IDPARCEIRO = UE.IDPARCEIRO
                                       LEFT JOIN USUARIOGRUPOUSUARIO UGU USING(IDUSUARIO)
                                      WHERE E.IDGRUPOEMPRESARIAL = ? 
                                        AND U.ROOT              <> 1
                                        AND UGU.IDGRUPOUSUARIO   = ?"
                                    , new object[]
                                          {
                                              MobileContext.Instance.getIdGrupoEmpresarial(),
                                              idGrupoUsuario

                                          }
                                    , " ORDER BY U.NOME ");
        }

        #endregion
    }
}
