/*
 * Declares existence, upsert and delete for UsuarioLocal. Existence is checked by the user and
 * local id pair, while delete uses the UsuarioLocal's own id.
 */
using System;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.usuariolocal;

namespace com.pelnedex.crm.contracts.usuariolocal
{
    public interface IUsuarioLocalRepository
    {
        Boolean Existe(long idUsuario, long idLocal);
        bool InsertOrUpdateUsuarioLocal(UsuarioLocal usuarioLocal);
        Boolean deleteUsuarioLocal(long idUsuarioLocal);
    }
}
