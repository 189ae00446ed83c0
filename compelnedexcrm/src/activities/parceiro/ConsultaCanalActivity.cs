/*
 * Lists the current partner's channels from RegraParceiro.parceiro.listCanal, querying the partner
 * repository whenever that list is null or empty. No row-click handler is attached, and no
 * FechandoActivity check guards the layout or the menu. Both menu items open CanalActivity and
 * differ only in the boolean filtroMarcados extra. Both are hidden while bloquearEdicao is true.
 * Any result delivered to OnActivityResult refills the list.
 */
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.domain.parceirocanal;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;


namespace com.pelnedex.crm.activities.parceiro
{
    [Android.App.ActivityAttribute(Label = "ConsultaCanalActivity", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]
    public class ConsultaCanalActivity : CRMActivity
    {

        IParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        ListView ovLV_Canal => FindViewById<ListView>(Resource.Id.ovLV_Canal);
        /// <summary>
        /// FindViewById runs on each access, so this property is usable only after the
        /// SetContentView call in OnCreate.
        /// </summary>
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        public ConsultaCanalActivity() : base(Resource.String.consulta_canal, _habilitaMenu: false, _habilitaFotos: false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.frm_parceiro_canal_cabec);
            preencheListClientes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.salvar_form, menu);
            // Both items share the same visibility rule, so they appear and disappear together.
            menu.FindItem(Resource.Id.ovMnu_VerTodosCanal).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.ovMnu_Novo).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each case has its own braces so that both can declare a local named intent.
            switch (item.ItemId)
            {
                case Resource.Id.ovMnu_VerTodosCanal:
                    {
                        Intent intent = new Intent(this, typeof(CanalActivity));
                        // This flag is the only difference from the Novo case, which sends false.
                        intent.PutExtra("filtroMarcados", true);
                        DroidUtils.AbreActivity(intent);
                        break;
                    }
                case Resource.Id.ovMnu_Novo:
                    {
                        Intent intent = new Intent(this, typeof(CanalActivity));
                        intent.PutExtra("filtroMarcados", false);
                        DroidUtils.AbreActivity(intent);
                        break;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        public void preencheListClientes()
        {
            // An empty cached list counts as not loaded, so a partner with no channels causes a
            // repository query on every refill.
            if (RegraParceiro.parceiro.listCanal == null || RegraParceiro.parceiro.listCanal.Count() == 0)
                RegraParceiro.parceiro.listCanal = parceiroDAO.GetParceiroCanal(RegraParceiro.parceiro.idParceiro);

            // The count includes channels marked excluido, but only those with excluido false are
            // given to the adapter.
            if (RegraParceiro.parceiro.listCanal.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Canal.Adapter = new ConsultaParceiroCanalAdapter(this, RegraParceiro.parceiro.listCanal.Where(s => !s.excluido).ToList());
            }
            else
                ovEmpty.Visibility = ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The list is refilled for every result, whatever the request or result code.
            preencheListClientes();
        }
    }
}
