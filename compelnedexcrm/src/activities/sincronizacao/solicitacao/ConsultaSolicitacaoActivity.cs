using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.solicitacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.solicitacao;
using com.pelnedex.crm.domain.solicitacao;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    /// <summary>
    /// The user's requests (responsible, creator or follower), newest first; a tap opens the
    /// request, the add action a new one, and the list is read again when the request screen
    /// returns.
    /// </summary>
    [Activity(Label = "ConsultaSolicitacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaSolicitacaoActivity : CRMActivity
    {
        private ListView ovLV_Solicitacao { get { return FindViewById<ListView>(Resource.Id.LV_Solicitacao); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.empty); } }

        public ConsultaSolicitacaoActivity() : base(Resource.String.solicitacao_consulta_titulo, "", true)
        {
        }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.layout_consulta_solicitacao);
            ovLV_Solicitacao.ItemClick += OvLV_Solicitacao_ItemClick;
            await PreencheListSolicitacoes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.AddMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_add)
                StartActivityForResult(new Intent(this, typeof(SolicitacaoActivity)), 0);
            return base.OnOptionsItemSelected(item);
        }

        private void OvLV_Solicitacao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var solicitacao = e.Parent.GetItemAtPosition(e.Position).Cast<Solicitacao>();
            var intent = new Intent(this, typeof(SolicitacaoActivity));
            intent.PutExtra("IDSolicitacao", solicitacao.IDSolicitacao.ToString());
            StartActivityForResult(intent, 0);
        }

        private async Task PreencheListSolicitacoes()
        {
            var solicitacoes = await SolicitacaoRepository.Instance.GetSolicitacoesAsync(MobileContext.Instance.getIdUsuario());
            RunOnUiThread(() =>
            {
                ovLV_Solicitacao.Adapter = new SolicitacaoAdapter(this, solicitacoes ?? new List<Solicitacao>());
                empty.Visibility = ovLV_Solicitacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheListSolicitacoes();
        }
    }
}
