using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Details of the producer of the order in PVPedidoController: financial summary (credits,
    /// titles, purchases, orders) and history (production delivered, inputs bought), each in its
    /// expandable adapter, then the producer's properties (with their sketch), season plans and
    /// planting plans.
    /// </summary>
    [Activity(Label = "PVPedidoDetalhesProdutorActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoDetalhesProdutorActivity : CRMActivity, EventListener
    {
        private ExpandableListView ovELV_ResumoFinanceiro => FindViewById<ExpandableListView>(Resource.Id.ovELV_DetalhesProdutorResumoFinanceiro);
        private ExpandableListView ovELV_Historico => FindViewById<ExpandableListView>(Resource.Id.ovELV_DetalhesProdutorHistorico);
        private ExpandableListView ovELV_Propriedades => FindViewById<ExpandableListView>(Resource.Id.ovELV_DetalhesProdutorPropriedades);
        private ExpandableListView ovELV_PlanoSafra => FindViewById<ExpandableListView>(Resource.Id.ovELV_DetalhesProdutorPlanoSafra);
        private ExpandableListView ovELV_PlanoPlantio => FindViewById<ExpandableListView>(Resource.Id.ovELV_DetalhesProdutorPlanoPlantio);

        public PVPedidoDetalhesProdutorActivity() : base(Resource.String.TXT_PVPEDIDO, "", true, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_detalhes_produtor);

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            try
            {
                long idParceiro = PVPedidoController.pvPedido.IDParceiro;

                var detalhe = await new ContainerPVPedidoDetalheProdutorBO().GetAsync(idParceiro);
                var propriedades = await new PropriedadeBO().GetListPorParceiroAsync(idParceiro, null);
                var planosSafra = await new PlanoSafraBO().GetListaPlanoSafraParaEscoamentoAsync(idParceiro, null, null);
                var planosPlantio = await new PlantioColheitaDAO().GetListaPlantioColheitaPorPropriedadeAsync(idParceiro, null);

                RunOnUiThread(() =>
                {
                    ovELV_ResumoFinanceiro.SetAdapter(new PVPedidoDetalhesProdutorResumoFinanceiroAdapter(this, detalhe));
                    ovELV_Historico.SetAdapter(new PVPedidoDetalhesProdutorHistoricoAdapter(this, detalhe));
                    ovELV_Propriedades.SetAdapter(new PVPedidoDetalhesProdutorPropriedadesAdapter(this, propriedades, this));
                    ovELV_PlanoSafra.SetAdapter(new PVPedidoDetalhesProdutorPlanoSafraAdapter(this, planosSafra));
                    ovELV_PlanoPlantio.SetAdapter(new PVPedidoDetalhesProdutorPlanoPlantioAdapter(this, planosPlantio));
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Called by the properties adapter; the screen is filled again.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheTela();
        }
    }
}
