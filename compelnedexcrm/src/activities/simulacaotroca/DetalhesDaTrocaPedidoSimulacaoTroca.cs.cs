/*
 * Shows the details of one saved exchange simulation. OnCreate reads the simulation ID from the
 * launching intent, loads the simulation and then its campaign, and only then calls PreencherTela,
 * which reads both, along with the ID. PreencherTela formats the currency and commercial totals,
 * hides the currency block when the campaign asks for it, and lists the simulation's due dates
 * through DetalhesDaTrocaAdapter. The menu item opens the item-level details screen and passes
 * along the same ID.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.campanhatroca;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    [Activity(Label = "DetalhesDaTrocaPedidoSimulacaoTroca", ConfigurationChanges = (
    ConfigChanges.Orientation |
    ConfigChanges.KeyboardHidden |
    ConfigChanges.ScreenSize
))]
    public class DetalhesDaTrocaPedidoSimulacaoTroca : CRMActivity
    {
        /// <summary>
        /// Each of these view properties calls FindViewById on every read, so they return views
        /// only after SetContentView has run in OnCreate.
        /// </summary>
        private LinearLayout ovllMoeda => FindViewById<LinearLayout>(Resource.Id.llMoeda);
        private EditText ovTXT_TotalMoeda => FindViewById<EditText>(Resource.Id.TXT_TotalMoeda);
        private TextView ovLB_TotalMoeda => FindViewById<TextView>(Resource.Id.LB_TotalMoeda);
        private LinearLayout ovllComercial => FindViewById<LinearLayout>(Resource.Id.llComercial);
        private EditText ovTXT_TotalComercial => FindViewById<EditText>(Resource.Id.TXT_TotalComercial);
        private TextView ovLB_TotalComercial => FindViewById<TextView>(Resource.Id.LB_TotalComercial);
        private ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.LV_Itens);
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.LL_empty);
        private CampanhaTroca campanhaTroca;
        private long IDSimulacaoTroca { get; set; }

        private global::com.pelnedex.crm.domain.simulacaotroca.SimulacaoTroca simulacaoTroca { get; set; }

        private List<CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca.VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca { get; set; }

        /// <summary>
        /// This property reads the repository's Instance on every access, while the initializers
        /// below read Instance once, when the activity is constructed.
        /// </summary>
        private CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca.VencimentoSimulacaoTrocaRepository vencimentoSimulacaoTrocaRepositoryDAO { get => CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca.VencimentoSimulacaoTrocaRepository.Instance; }

        private global::com.pelnedex.crm.arquitetura.repository.simulacaotroca.SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = global::com.pelnedex.crm.arquitetura.repository.simulacaotroca.SimulacaoTrocaRepository.Instance;

        private global::com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository configuracaoDAO = global::com.pelnedex.crm.arquitetura.repository.configuracao.ConfiguracaoRepository.Instance;

        public DetalhesDaTrocaPedidoSimulacaoTroca() : base(2131561512, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity returns true, the method stops before the layout is set, so no
            // field below is loaded.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.simulacaotroca_detalhestrocapedido);
            // The ID arrives as a string extra. A missing extra converts to 0, and non-numeric
            // text throws FormatException.
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);
            // This must follow the simulation load, because the campaign is looked up through the
            // simulation's IDCampanhaTroca.
            campanhaTroca = global::com.pelnedex.crm.arquitetura.repository.campanhatroca.CampanhaTrocaRepository.Instance.GetPorID(simulacaoTroca.IDCampanhaTroca);
            PreencherTela();
        }

        private void PreencherTela()
        {
            // The configured currency name is mapped to a trimmed prefix, which is shown only in
            // the label suffix. The amounts are formatted with numberFormat.
            string moeda = GetMoeda(configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA, null).valor.ToString());
            System.Globalization.NumberFormatInfo numberFormat = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(default(EnumMoedaPadrao)), TipoMonetario.MOEDA, null);
            // This appends to the label's current text, so a label reading "Total" becomes "Total
            // (X)" for prefix "X". A second call would append again.
            ovLB_TotalMoeda.Text = ovLB_TotalMoeda.Text + " (" + moeda + ")";
            ovLB_TotalComercial.Text = ovLB_TotalComercial.Text + " (" + simulacaoTroca.Sigla_Comercial + ")";
            ovTXT_TotalMoeda.Text = string.Format(numberFormat, "{0:C}", simulacaoTroca.Valor);
            ovTXT_TotalComercial.Text = string.Format(numberFormat, "{0:C}", simulacaoTroca.ValorComercial);
            // With width 0 and a weight, TableRow shares the row by weight. When values are
            // hidden, the commercial block takes the whole row at weight 1. Otherwise it takes
            // half, next to the visible currency block.
            if (Convert.ToBoolean(campanhaTroca.OcultarValoresSimulacaoTroca))
            {
                ovllComercial.LayoutParameters = new TableRow.LayoutParams(0, -1, 1f);
                ovllMoeda.Visibility = ViewStates.Gone;
                ovTXT_TotalMoeda.Visibility = ViewStates.Gone;
            }
            else
            {
                ovllComercial.LayoutParameters = new TableRow.LayoutParams(0, -1, 0.5f);
                ovllMoeda.Visibility = ViewStates.Visible;
                ovTXT_TotalMoeda.Visibility = ViewStates.Visible;
            }
            listVencimentoSimulacaoTroca = vencimentoSimulacaoTrocaRepositoryDAO.GetVencimentosPorSimulacaoTroca(IDSimulacaoTroca);
            ovLV_Itens.Adapter = new DetalhesDaTrocaAdapter(this, listVencimentoSimulacaoTroca, simulacaoTroca);
            // The empty-state layout appears only when the adapter reports zero due dates.
            ovLL_empty.Visibility = ((ovLV_Itens.Adapter.Count <= 0) ? ViewStates.Visible : ViewStates.Gone);
        }

        private string GetMoeda(string nome)
        {
            // Start from REAL, so a name matching no case falls back to the REAL prefix. In C#, a
            // null string also matches no case and ends up here.
            Moeda result = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
            switch (nome)
            {
                case "REAL":
                    result = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
                    break;
                case "GUARANI":
                    result = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.GUARANI);
                    break;
                case "DOLAR":
                    result = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR);
                    break;
                case "PESO_ARGENTINO":
                    result = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PESO_ARGENTINO);
                    break;
            }
            return result.Prefixo.Trim();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false shows no menu while the activity is closing.
            if (FechandoActivity())
            {
                return false;
            }
            MenuInflater.Inflate(Resource.Menu.pedido_detalhes_trocaResumo, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.nav_detalhesdatroca)
            {
                Intent intent = new Intent(this, typeof(DetalhesDaTrocaItemPedidoSimulacaoTroca));
                // The ID is sent as a string, matching the way OnCreate reads it here.
                intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
                StartActivityForResult(intent, 0);
            }
            // Every item is reported as handled, whether or not it is the details entry.
            return true;
        }
    }
}
