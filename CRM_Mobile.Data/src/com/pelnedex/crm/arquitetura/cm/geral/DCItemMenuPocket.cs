using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// The menu items (permissions) the logged user has in the context branch, kept in memory the
    /// way DCParametro keeps the parameters: loaded on first use and reloaded by
    /// atualizarPermissao after a change of branch or a sync.
    /// </summary>
    public static class DCItemMenuPocket
    {
        private static HashSet<long> itensMenu;

        public static void atualizarPermissao()
        {
            itensMenu = new HashSet<long>(ArquiteturaRepository.Instance
                .findItemMenuWeb(MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario())
                .Select(item => item.IDItemMenuWeb));
        }

        /// <summary>True when the user has the menu item of the permission.</summary>
        public static bool getItensMenuPermissao(DCPermissao permissao)
        {
            if (itensMenu == null)
                atualizarPermissao();
            return itensMenu.Contains((long)permissao);
        }
    }
}
