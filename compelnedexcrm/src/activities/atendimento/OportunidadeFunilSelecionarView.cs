using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.funil;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// The funnel picker of the visit's new-opportunity prompt: the user's active funnels for the
    /// branch (FunilRepository.findFunisAtivosSeletorOportunidadeAsync, as the funnel screen lists
    /// them). Picking one answers onFiltroSelecionado with a Bundle whose "filtro" holds the
    /// chosen funnel, and closes the picker.
    /// </summary>
    public class OportunidadeFunilSelecionarView : Android.Support.V4.App.DialogFragment
    {
        public Func<Bundle, Task> onFiltroSelecionado { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var funis = Task.Run(() => FunilRepository.Instance.findFunisAtivosSeletorOportunidadeAsync(MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial())).Result
                .OrderBy(x => x.Nome)
                .ToList();

            return new AlertDialog.Builder(Activity)
                .SetTitle(Resource.String.atendimento_funil_titulo)
                .SetItems(funis.Select(x => x.Nome).ToArray(), async (s, e) =>
                {
                    var retorno = new Bundle();
                    retorno.PutParcelable("filtro", new AtendimentoActivity.OportunidadeFunilFiltros { Funil = funis[e.Which] });
                    Dismiss();
                    if (onFiltroSelecionado != null)
                        await onFiltroSelecionado(retorno);
                })
                .SetNegativeButton(Resource.String.cancelar, (s, e) => Dismiss())
                .Create();
        }
    }
}
