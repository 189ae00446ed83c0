using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.container;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// Lists the saved multi-selection orders with ConsultaMultiSelecaoSalvoAdapter: those of the
    /// visit given in the extra "IDAtendimento", or, with "pedidoMultiForaDoAtendimento", the
    /// user's last ones saved outside a visit. A row loads that order into RegraPedidoMultiSelecao
    /// and opens its item grid (ConsultaMultiSelecaoActivity). The list reloads on return.
    /// </summary>
    [Activity(Label = "ConsultaMultiSelecaoSalvoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaMultiSelecaoSalvoActivity : CRMActivity
    {
        private ListView ovLV_MultiSelecaoSalvo => FindViewById<ListView>(Resource.Id.ovLV_MultiSelecaoSalvo);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        /// <summary>
        /// Whether the order generated from this flow may be sent at once (extra
        /// "PodeEnviarAutomatico" = 1, given when the flow starts outside a visit); read by
        /// MultiSelecaoGerarPedidoActivity.
        /// </summary>
        public static bool podeEnviarAutomatico;

        private long idAtendimento;
        private bool foraDoAtendimento;
        private List<ContainerBuscaMultiSelecaoSalvo> salvos = new List<ContainerBuscaMultiSelecaoSalvo>();

        public ConsultaMultiSelecaoSalvoActivity() : base(Resource.String.ovActionBarItensMultiselecao, string.Empty, false, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.consulta_multiselecao_salvo);

            idAtendimento = Intent.GetLongExtra("IDAtendimento", -1);
            foraDoAtendimento = Intent.GetBooleanExtra("pedidoMultiForaDoAtendimento", false);
            podeEnviarAutomatico = Intent.GetIntExtra("PodeEnviarAutomatico", 0) == 1;
            ovLV_MultiSelecaoSalvo.ItemClick += ovLV_MultiSelecaoSalvo_ItemClick;

            await PreencheTela();
        }

        private async void ovLV_MultiSelecaoSalvo_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var salvo = salvos[e.Position];
            try
            {
                RegraPedidoMultiSelecao.pedidoMultiSelecao = await PedidoMultiSelecaoRepository.Instance.findPedidoMultiSelecaoPorIdAtendimentoAsync(foraDoAtendimento ? (long?)null : idAtendimento, salvo.IDPEDIDOMULTISELECAO);
                StartActivityForResult(new Intent(this, typeof(ConsultaMultiSelecaoActivity)), 0);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        private async Task PreencheTela()
        {
            try
            {
                var dao = new PedidoMultiSelecaoDAO();
                // Out of a visit the last ten orders of every visit are listed (-1); the other
                // overload is the server's query (PostgreSQL intervals).
                salvos = foraDoAtendimento
                    ? await dao.GetListUltimosPedidosSalvos(-1)
                    : await dao.GetListUltimosPedidosSalvos(idAtendimento, false);
                var adapter = new ConsultaMultiSelecaoSalvoAdapter(this, new List<ContainerBuscaMultiSelecaoSalvo>(salvos));

                RunOnUiThread(() =>
                {
                    ovLV_MultiSelecaoSalvo.Adapter = adapter;
                    empty.Visibility = adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela();
        }
    }
}
