/*
 * Extends IRepository<UsuarioFilial> with two reads: a branch list that takes no user id, and a
 * single lookup by branch id.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.usuariofilial;

namespace com.pelnedex.crm.contracts.usuariofilial
{
    public interface IUsuarioFilialRepository : IRepository<UsuarioFilial>
    {
        List<UsuarioFilial> findFiliaisDoUsuario();
        UsuarioFilial GetPorIDFilial(long idFilialEntrega);
    }
}
