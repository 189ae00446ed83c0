using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository
    {
        /// <summary>
        /// The user's partners narrowed to one id (the name search, active and superior flags at
        /// their defaults); the form the screens call with the id alone.
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(long? idParceiro)
        {
            return findParceirosDoUsuarioEUsuarioSuperior(idParceiro, "", true, false, null, true, 0, false);
        }

        public Task<List<Parceiro>> findParceirosDoUsuarioAsync(long? idParceiro)
        {
            return findParceirosDoUsuarioEUsuarioSuperiorAsync(idParceiro, "", true, false, null, true, 0, false, null, false);
        }

        /// <summary>
        /// The partner with that id when it is one of the user's; with count only whether there is
        /// one (at most one row comes back).
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(long? idParceiro, bool count)
        {
            return findParceirosDoUsuarioEUsuarioSuperior(idParceiro, "", true, false, null, true, count ? 1 : 0, false);
        }

    
        /// <summary>
        /// The user's partners whose name matches p_value (the search the partner fields make as
        /// the user types).
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(string p_value)
        {
            return findParceirosDoUsuario(null, p_value ?? "");
        }

        /// <summary>
        /// The user's partners (narrowed to one id and name when given); with isSomenteFisica only
        /// natural persons (TIPOPESSOA 1).
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(long? idParceiro, string nome, bool? isSomenteFisica)
        {
            var parceiros = findParceirosDoUsuario(idParceiro, nome ?? "");
            return isSomenteFisica == true ? parceiros.FindAll(p => p.tipoPessoa == 1) : parceiros;
        }
    }
}
