/*
 * Declares the user storage contract, extending IRepository<Usuario>. It loads the user held in
 * the local base and looks users up by login. It lists the groups, companies and branches tied to
 * a user id. It also writes the login, password, autologin and remember-password settings. Several
 * user lists take their ids packed into a single string rather than a collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.usuariobloqueioacesso;
using System;

namespace com.pelnedex.crm.contracts.usuario
{
    public interface IUsuarioRepository : IRepository<Usuario>
    {
        Usuario findUsuarioDaBase();
        Task<Usuario> FindUsuarioDaBaseAsync();

        Usuario GetPorLogin(string login);

        List<Item> findGruposDoUsuario(long idUsuario);
        /// <summary>
        /// idFilial is optional and nullable, and the synchronous and Task-returning forms share
        /// the same parameters.
        /// </summary>
        List<Filial> findFiliaisDoUsuario(long idUsuario, long? idFilial = null);
        Task<List<Filial>> findFiliaisDoUsuarioAsync(long idUsuario, long? idFilial = null);
        List<Empresa> findEmpresasDoUsuario(long idUsuario);
        void updateUsuario(string login, string senha, long idUsuario);

        List<Empresa> findEmpresasDoGrupoDoUsuario(long idUsuario, long idGrupo);
        List<Filial> findFiliaisDaEmpresaDoUsuario(long idUsuario, long idEmpresa, bool somenteCentrosDeDistribuicao = false);
        List<Usuario> findUsuariosPorGrupoEmpresarial();

        DateTime? findDataUltimaSincronizacao();
        /// <summary>
        /// findUsuarios requires the id string, while both recipient reads default it to an empty
        /// string.
        /// </summary>
        List<Usuario> findUsuarios(string idsUsuario);
        List<Usuario> findUsuariosDestinatarios(string idsUsuario = "");
        List<UsuarioMultiSelecao> findUsuariosMultiSelecaoDestinatarios(string idsUsuario = "");

        List<Usuario> findUsuarioHierarquia();

        bool checkVendedor(long idUsuario);
        bool checkTecnicoAgronomo(long idUsuario);

        void updateAutologin(long idUsuario, bool autologin);
        void updateLembrarSenha(long idUsuario, bool lembrarSenha);
        UsuarioBloqueioAcesso findUsuarioBloqueioAcesso();

        void GetDespesaMensalFull(long idUsuario);
    }
}
