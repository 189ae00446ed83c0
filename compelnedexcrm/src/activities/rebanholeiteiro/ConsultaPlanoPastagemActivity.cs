/*
 * Lists the pasture-product plan entries recorded for one partner and one dairy inspection, with
 * both ids received as string extras. OnCreate parses the two ids, inflates the layout and calls
 * PreencheTela. PreencheTela queries PastagemProdutoRepository with both ids and binds the
 * results, and an Ok result reloads it. The menu opens PastagemProdutoActivity to add an entry or
 * ResumoPastagemActivity for a summary, each given the inspection id. Tapping a row opens that
 * entry in the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using Android.Webkit;
using Android.Views;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaPlanoPastagemActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaPlanoPastagemActivity : CRMActivity
    {
        List<PastagemProduto> listPlanoPastagem;
        /// <summary>
        /// Both ids stay null unless their extras hold non-empty text. PreencheTela calls .Value on
        /// each, so the list needs both to be present.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro;
        long? IDParceiro;

        ListView ovLV_PlanoPastagem => FindViewById<ListView>(Resource.Id.ovLV_PlanoPastagem);
        LinearLayout ovLL_Vazio => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);

        /// <summary>
        /// The repository is read once at construction and kept for the activity's lifetime.
        /// </summary>
        private PastagemProdutoRepository pastagemProdutoDAO = PastagemProdutoRepository.Instance;
        /// <summary>
        /// Fixed when the activity object is constructed; it gates only the Add item, not the
        /// summary.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPlanoPastagemActivity() : base(2131558984, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // When FechandoActivity reports true, nothing is parsed or inflated.
                if (FechandoActivity())
                {
                    return;
                }
                IDVistoriaRebanhoLeiteiro = null;
                // A non-numeric extra makes Convert.ToInt64 throw, which is caught and reported
                // below.
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                IDParceiro = null;
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDParceiro")))
                    IDParceiro = Convert.ToInt64(Intent.GetStringExtra("IDParceiro"));

                SetContentView(Resource.Layout.consulta_plano_pastagem_activity);
                ovLV_PlanoPastagem.ItemClick += ovLV_PlanoPastagem_ItemClick;
                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void PreencheTela()
        {
            // The partner id is passed first and the inspection id second; ToList materializes the
            // result for the adapter.
            listPlanoPastagem = pastagemProdutoDAO.GetPorIDParceiroAndIdVistoria(IDParceiro.Value, IDVistoriaRebanhoLeiteiro.Value).ToList();


            ovLV_PlanoPastagem.Adapter = new PlanoPastagemAdapter(this, listPlanoPastagem);
            // The placeholder appears only when the adapter holds zero rows, and only it is
            // toggled here.
            ovLL_Vazio.Visibility = (ovLV_PlanoPastagem.Adapter == null || ovLV_PlanoPastagem.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.consulta_plano_pastagem_menu, menu);
            menu.FindItem(Resource.Id.menu_adicionar).SetVisible(permiteEditarAtendimentoRetroativo);
            // The summary entry is shown whatever the retroactive-edit rule says.
            menu.FindItem(Resource.Id.menu_resumo_pastagem).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_adicionar:
                    Intent it1 = new Intent(this, typeof(PastagemProdutoActivity));
                    // A missing inspection id becomes an empty string here through the nullable's
                    // ToString. The summary path below passes null through ?., so in either case
                    // the extra carries no number.
                    it1.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(it1);
                    break;
                case Resource.Id.menu_resumo_pastagem:
                    Intent it2 = new Intent(this, typeof(ResumoPastagemActivity));
                    it2.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro?.ToString());
                    DroidUtils.AbreActivity(it2);
                    break;
            }
            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only an Ok result from a child screen triggers a reload.
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        void ovLV_PlanoPastagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                PastagemProduto _PlanoPastagem = e.Parent.GetItemAtPosition(e.Position).Cast<PastagemProduto>();
                
                Intent it1 = new Intent(this, typeof(PastagemProdutoActivity));
                // Entries holding -1 open the editor without an entry id.
                if (_PlanoPastagem.IDPastagemProduto != -1)
                {
                    it1.PutExtra("IDPastagemProduto", _PlanoPastagem.IDPastagemProduto.ToString());
                }
                // The inspection id forwarded here comes from the tapped entry itself, not from
                // this screen's own field.
                it1.PutExtra("IDVistoriaRebanhoLeiteiro", _PlanoPastagem.IDVistoriaRebanhoLeiteiro.ToString());

                DroidUtils.AbreActivity(it1);

            }
            catch (Exception ex)
            {
                // Errors while opening the editor are sent to EnviaInsights and shown as a bottom
                // message.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }
    }
}
