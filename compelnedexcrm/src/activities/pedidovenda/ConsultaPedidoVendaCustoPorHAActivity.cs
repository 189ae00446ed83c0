/*
 * Shows the per-area cost breakdown of the sale order held in
 * RegraPedidoVendaNegociacao.pedidoVenda as a list, with three totals: total value, cost per area
 * and potential per area. OnCreate puts the configured area unit into the title and awaits the
 * list load. It then starts the totals load. List rows come from SelecionaRegistrosAsync, which
 * asks for 50 rows from a skip offset. When the first call returns more than 40 rows, the adapter
 * is wrapped in InfinitoAdapterAsync, which receives that same method and the current parametros.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.pedidovenda;
using Java.Interop;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "ConsultaPedidoVendaCustoPorHAActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaPedidoVendaCustoPorHAActivity : CRMActivity
    {
        /// <summary>
        /// Last arguments given to SelecionaRegistrosAsync. The first element is the skip offset,
        /// which defaults to 0, and the array is handed to the endless adapter.
        /// </summary>
        Object[] parametros;

        LinearLayout ovLL_Parent => FindViewById<LinearLayout>(Resource.Id.ll_Parent);
        LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
        ListView ovLV_CustoPorHA => FindViewById<ListView>(Resource.Id.lv_CustoPorHA);
        TextView ovTXT_ValorTotal => FindViewById<TextView>(Resource.Id.txt_ValorTotal);
        TextView ovTXT_CustoHA => FindViewById<TextView>(Resource.Id.txt_CustoHA);
        TextView ovTXT_PotencialHA => FindViewById<TextView>(Resource.Id.txt_PotencialHA);
        TextView ovTXT_ValorValorTotal => FindViewById<TextView>(Resource.Id.txt_ValorValorTotal);
        TextView ovTXT_ValorCustoHA => FindViewById<TextView>(Resource.Id.txt_ValorCustoHA);
        TextView ovTXT_ValorPotencialHA => FindViewById<TextView>(Resource.Id.txt_ValorPotencialHA);
        /// <summary>
        /// This and configMonetaria are field initializers, so the order's dolar flag is read once,
        /// when the activity is constructed.
        /// </summary>
        string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;
        NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;

        public ConsultaPedidoVendaCustoPorHAActivity() : base(Resource.String.VI_PedidoVendaConsultaCustoHa, string.Empty, false, false) { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.pedidovenda_consultacustoporha);

            var titulo = Resources.GetString(Resource.String.VI_PedidoVendaConsultaCustoHa).Replace("(MEDIDA_AREA)", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            this.Title = titulo;

            SetProgressBarIndeterminateVisibility(true);
            // Awaiting here sets the list adapter before the totals start. PreencheTotalizadores
            // is async void, so it is not awaited, and the progress indicator can be hidden before
            // the totals arrive.
            await PreencheListCustoPorArea();
            PreencheTotalizadores();
            SetProgressBarIndeterminateVisibility(false);
        }

        private async void PreencheTotalizadores()
        {
            // A null iDSafra is passed as 0, the same as in SelecionaRegistrosAsync.
            var custoPorArea = await RegraPedidoVendaProduto.TotalizarCustosPorHA(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, RegraPedidoVendaNegociacao.pedidoVenda.iDSafra ?? 0, RegraPedidoVendaNegociacao.pedidoVenda.troca);

            // For troca orders the labels show "SC" instead of the currency symbol, while the
            // values below are still formatted with configMonetaria.
            var simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.troca ? "SC" : this.simboloMonetario;
            // Keeps the resource text up to its first '(' and appends the symbol in parentheses,
            // so a text such as "Total (x)" becomes "Total (SC)" for a troca order.
            ovTXT_ValorTotal.Text = $"{Application.Context.Resources.GetString(Resource.String.VI_PedidoVendaValorTotal).Split('(')[0]}({simboloMonetario})";
            ovTXT_CustoHA.Text = $"{Application.Context.Resources.GetString(Resource.String.VI_PedidoVendaCustoHa).Replace("(MEDIDA_AREA)", MobileContext.Instance.getUnidadeMedidaAreaConfig()).Split('(')[0]}({simboloMonetario})";
            ovTXT_PotencialHA.Text = $"{Application.Context.Resources.GetString(Resource.String.VI_PedidoVendaPotencialHa).Replace("(MEDIDA_AREA)", MobileContext.Instance.getUnidadeMedidaAreaConfig()).Split('(')[0]}({simboloMonetario})";

            // Formatted as currency under configMonetaria and wrapped in <b>, so Html.FromHtml
            // renders it bold.
            ovTXT_ValorValorTotal.TextFormatted = Html.FromHtml($"<b>" + string.Format(configMonetaria, "{0:C}", custoPorArea.valorTotal) + "</b>");
            ovTXT_ValorCustoHA.TextFormatted = Html.FromHtml($"<b>" + string.Format(configMonetaria, "{0:C}", custoPorArea.custo) + "</b>");
            ovTXT_ValorPotencialHA.TextFormatted = Html.FromHtml($"<b>" + string.Format(configMonetaria, "{0:C}", custoPorArea.potencial) + "</b>");
        }

        async Task PreencheListCustoPorArea()
        {
            List<CustoPorAreaPedidoVenda> custosPorArea = await SelecionaRegistrosAsync();
            // A null result leaves the list without an adapter and the empty view unchanged.
            if (custosPorArea == null) return;

            IListAdapter listAdapter = new PedidoVendaCustoPorHAAdapter(this, custosPorArea);

            // With more than 40 rows the plain adapter is wrapped so later pages load through
            // SelecionaRegistrosAsync.
            if (custosPorArea.Count > 40)
                listAdapter = new InfinitoAdapterAsync<CustoPorAreaPedidoVenda>(listAdapter, 50, SelecionaRegistrosAsync, parametros);

            RunOnUiThread(() =>
            {
                ovLV_CustoPorHA.Adapter = listAdapter;
                // The empty view is hidden only when the adapter has at least one row.
                if (ovLV_CustoPorHA.Adapter.Count > 0)
                    empty.Visibility = ViewStates.Gone;
                else
                    empty.Visibility = ViewStates.Visible;
            });
        }

        private async Task<List<CustoPorAreaPedidoVenda>> SelecionaRegistrosAsync(params Object[] param)
        {
            // A call with no arguments resets the offset to 0. Each call overwrites parametros, so
            // it always reflects the latest request.
            if (param == null || param.Length == 0)
                parametros = new Object[] { 0 };
            else
                parametros = param;

            var skip = Convert.ToInt32(parametros[0]);

            // Requests up to 50 cost rows for the order, starting after skip rows.
            return await RegraPedidoVendaProduto.MontarCustosPorHA(RegraPedidoVendaNegociacao.pedidoVenda.idPedidoVenda, RegraPedidoVendaNegociacao.pedidoVenda.iDSafra ?? 0, RegraPedidoVendaNegociacao.pedidoVenda.troca, skip, 50);
        }
    }
}
