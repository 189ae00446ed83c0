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
        public static bool VerificaMenuPermissaoView(DCPermissao permissao)
        {
            return ArquiteturaRepository.Instance
                .findItemMenuWeb(MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario())
                .Any(item => item.IDItemMenuWeb == (long)permissao);
        }
    }
}
