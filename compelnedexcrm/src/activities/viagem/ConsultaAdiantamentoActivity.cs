/*
 * Lists the advances of the trip in RegraViagem.viagem and opens AdiantamentoActivity to add a new
 * one or to edit a tapped one. The list is loaded from AdiantamentoViagemRepository by the
 * requisition id when there is one, otherwise by the trip id. It is stored on the shared trip,
 * where AdiantamentoActivity looks up the tapped entry. Only entries not flagged excluido reach
 * the adapter, and the list reloads whenever a started screen returns.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.adiantamentoviagem;
using com.pelnedex.crm.domain.adiantamentoviagem;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils;
using System.Linq;
using System.Globalization;

namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "ConsultaAdiantamentoActivity")]
    public class ConsultaAdiantamentoActivity : CRMActivity
    {
        public ConsultaAdiantamentoActivity() : base(Resource.String.activity_nova_atualizacao_fundos, "", false, false) { }

        private ListView ovLV_Adiantamento => FindViewById<ListView>(Resource.Id.ovLV_Adiantamento);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        private NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(
        false,
        DCConfiguracoesMonetarias.GetMoedaPadrao(),
        TipoMonetario.Nenhum);

        private NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(
        true,
        DCConfiguracoesMonetarias.GetMoedaPadrao(),
        TipoMonetario.Nenhum);

        private IMenu iMenu;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consulta_fundos);
            // Attached once per creation, so taps open the editor for the chosen entry.
            ovLV_Adiantamento.ItemClick += OvLV_Adiantamento_ItemClick;
            PreencheListAdiantamentos();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_despesa_action_bar, menu);
            // New entries cannot be added when the trip has a requisition id.
            menu.FindItem(Resource.Id.actionbar_consulta_fundos_novo).SetVisible(!RegraViagem.viagem.idViagemRequisicao.HasValue);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            switch (item.ItemId)
            {
                case Resource.Id.actionbar_consulta_fundos_novo:
                    if (RegraViagem.viagem.aprovada)
                    {
                        DCUtils.MostraMensagem(Resource.String.aviso, Resource.String.apenas_excluir_pendente_aprovacao, DCMessagePosition.Bottom);
                        break;
                    }

                    intent = new Intent(this, typeof(AdiantamentoActivity));
                    // Any result from this request triggers OnActivityResult, which reloads the
                    // list.
                    StartActivityForResult(intent, 0);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Adiantamento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var adicionarRelatorioViagemTrecho = ObjectTypeHelper.Cast<AdiantamentoViagem>(e.Parent.GetItemAtPosition(e.Position));

            var intent = new Intent(this, typeof(AdiantamentoActivity));

            // Passed as text because AdiantamentoActivity reads it with GetStringExtra and
            // converts it with Convert.ToInt64.
            intent.PutExtra("idAdiantamentoViagem", adicionarRelatorioViagemTrecho.idAdiantamentoViagem.ToString());

            DroidUtils.AbreActivity(intent, 0);
        }

        public async void PreencheListAdiantamentos()
        {
            var viagem = RegraViagem.viagem;

            // The requisition id is preferred over the trip id; the method is async void, so
            // callers cannot await it or observe its exceptions.
            var listAdiantamentos = await AdiantamentoViagemRepository.Instance.GetAdiantamentoViagemPorViagem(RegraViagem.viagem.idViagemRequisicao ?? RegraViagem.viagem.idViagem.Value);

            // Storing the list on the shared trip is what lets AdiantamentoActivity find the entry
            // by idAdiantamentoViagem.
            viagem.listAdiantamentoViagem = listAdiantamentos;
            // Count includes entries flagged excluido, while the adapter gets only the others.
            if (RegraViagem.viagem.listAdiantamentoViagem.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_Adiantamento.Adapter = new AdiantamentoAdapter(this, RegraViagem.viagem.listAdiantamentoViagem.Where(s=> !s.excluido).ToList());
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            // Reloads on every result code, so saves and deletes made in the editor show up here.
            PreencheListAdiantamentos();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
