using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// The steps of one followed activity flow ("IDFluxoDeAtividadeAcompanhamento", partner name
    /// in "NomeParceiro"). A step with a planting activity opens the planting areas screen, any
    /// other step its activities screen.
    /// </summary>
    [Activity(Label = "FluxoDeAtividadeAcompanhamentoEtapaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FluxoDeAtividadeAcompanhamentoEtapaActivity : CRMActivity
    {
        private ListView ovLV_Etapas => FindViewById<ListView>(Resource.Id.fluxoetapa_LV_Etapas);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.fluxoetapa_LL_Vazio);

        private long IDFluxoDeAtividadeAcompanhamento;
        private string NomeParceiro;

        public FluxoDeAtividadeAcompanhamentoEtapaActivity() : base(Resource.String.fluxoacompanhamento_etapas, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_fluxo_acompanhamento_etapa);

            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            NomeParceiro = Intent.GetStringExtra("NomeParceiro");
            if (!string.IsNullOrEmpty(NomeParceiro))
                Title = NomeParceiro;

            ovLV_Etapas.ItemClick += OvLV_Etapas_ItemClick;
            await PreencheEtapas();
        }

        private async Task PreencheEtapas()
        {
            var fluxo = await FluxoDeAtividadeAcompanhamentoDados.CarregaFluxoAsync(IDFluxoDeAtividadeAcompanhamento);
            var etapas = fluxo == null ? new System.Collections.Generic.List<FluxoDeAtividadeEtapa>()
                : await new FluxoDeAtividadeEtapaBO().GetListPorFluxoDeAtividadeAsync(fluxo.IDFluxoDeAtividade);
            etapas = etapas.OrderBy(e => e.Ordem).ToList();

            ovLV_Etapas.Adapter = new FluxoDeAtividadeAcompanhamentoEtapaAdapter(this, etapas, IDFluxoDeAtividadeAcompanhamento);
            empty.Visibility = ovLV_Etapas.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        private void OvLV_Etapas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var etapa = ObjectTypeHelper.Cast<FluxoDeAtividadeEtapa>(e.Parent.GetItemAtPosition(e.Position));
            var fluxo = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento;

            bool etapaDePlantio = fluxo != null && new FluxoDeAtividadeEtapaAtividadeBO().GetListaAtividadesPorFluxoDeAtividade(fluxo.IDFluxoDeAtividade)
                .Any(a => a.IDFluxoDeAtividadeEtapa == etapa.IDFluxoDeAtividadeEtapa && a.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Plantio);

            var intent = new Intent(this, etapaDePlantio ? typeof(FluxoDeAtividadeAcompanhamentoPlantioActivity) : typeof(FluxoDeAtividadeAcompanhamentoAtividadeActivity));
            intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento);
            intent.PutExtra("IDFluxoDeAtividadeEtapa", etapa.IDFluxoDeAtividadeEtapa);
            intent.PutExtra("DescricaoEtapa", etapa.Descricao);
            intent.PutExtra("NomeParceiro", NomeParceiro);
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_fluxo_acompanhamento_etapa, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.fluxoetapa_menu_historico)
            {
                var intent = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoHisoricoActivity));
                intent.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento);
                StartActivityForResult(intent, 0);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            await PreencheEtapas();
        }

        public override void OnBackPressed()
        {
            // Reached from a loose entry that belongs to this flow: back leads to the main menu.
            if (FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo)
            {
                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                DroidUtils.AbreActivity(new Intent(Application.Context, typeof(MenuPrincipalActivity)), 0);
                return;
            }
            base.OnBackPressed();
        }
    }
}
