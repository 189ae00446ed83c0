/*
 * Adds to IRepository<GrupoUsuario> a list of groups. For a given group id, it returns the members
 * as Usuario objects or as UsuarioMultiSelecao objects.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.grupousuario;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.grupousuario
{
    public interface IGrupoUsuarioRepository : IRepository<GrupoUsuario>
    {
        List<GrupoUsuario> findGrupoUsuario();
        List<Usuario> findUsuariosDoGrupoUsuario(long idGrupoUsuario);
        List<UsuarioMultiSelecao> findUsuariosMultiSelecaoDoGrupoUsuario(long idGrupoUsuario);
    }
}
