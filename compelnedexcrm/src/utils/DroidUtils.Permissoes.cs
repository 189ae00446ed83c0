using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Menu permissions: each DCPermissao is the code of a menu item (ITEMMENUWEB) that the
    /// user's access profiles in force at the current branch grant.
    /// </summary>
    public static partial class DroidUtils
    {
        /// <summary>Whether the user has the permission; the view given is shown only when so.</summary>
        public static bool VerificaMenuPermissaoView(DCPermissao permissao, Android.Views.View view)
        {
            bool permitido = VerificaMenuPermissaoView(permissao);
            if (view != null)
                view.Visibility = permitido ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            return permitido;
        }

        public static bool VerificaMenuPermissaoView(DCPermissao permissao)
        {
            return ArquiteturaRepository.Instance
                .findItemMenuWeb(MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario())
                .Any(item => item.IDItemMenuWeb == (long)permissao);
        }
    }
}
