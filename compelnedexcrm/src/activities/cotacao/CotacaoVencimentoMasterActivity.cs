/*
 * Shows the selected quote's payment due entries, from CotacaoBO.DBCotacaoVencimento, together
 * with a total line and an empty-state panel. PreencheLista runs once from OnCreate, after the
 * layout exists. It rebuilds the two static currency values from the current quote, sums
 * ValorTotal over all entries for the total, and attaches a new CotacaoVencimentoMasterAdapter.
 * That adapter receives only the activity, not a list.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.cotacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;
using System.Globalization;

namespace com.pelnedex.crm.activities.cotacao
{
    [Activity(Label = "CotacaoVencimentoMasterActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CotacaoVencimentoMasterActivity : CRMActivity
    {
        /// <summary>
        /// Raised after SetContentView, so PreencheLista only touches views once the layout is
        /// inflated.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Both static fields take the selected quote's currency when the class is first used. They
        /// are recomputed for the selected quote each time the list is filled.
        /// </summary>
        public static NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CRM.Regras.regras.CotacaoBO.CotacaoSelecionada.Moeda));
        public static string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CRM.Regras.regras.CotacaoBO.CotacaoSelecionada.Moeda)).CurrencySymbol;

        private TextView TXT_Total
        {
            get { return (TextView)FindViewById(Resource.Id.TXT_Total); }
        }

        private LinearLayout LIN_Empty
        {
            get { return (LinearLayout)FindViewById(Resource.Id.LIN_Empty); }
        }

        private ListView LV_Lista
        {
            get { return (ListView)FindViewById(Resource.Id.LV_Lista); }
        }

        public CotacaoVencimentoMasterActivity() : base(Resource.String.act_cotacaovencimento_consulta, string.Empty, true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.fra_cotacao_vencimentos);

            loaded = true;
            PreencheLista();
        }

        private void PreencheLista()
        {
            if (!loaded)
                return;

            // Refreshed on each fill so the total uses the currency of the quote selected now, not
            // the one seen when the class was first loaded.
            configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CotacaoBO.CotacaoSelecionada.Moeda));
            simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CotacaoBO.CotacaoSelecionada.Moeda)).CurrencySymbol;
            // Example: entries of 100.50 and 200 sum to 300.50, which is formatted with "C" under
            // configMonetaria and preceded by the symbol and a space. An empty list sums to 0 and
            // still shows a zero total.
            TXT_Total.Text = "TOTAL VENCIMENTOS: " + simboloMonetario + " " + CotacaoBO.DBCotacaoVencimento.Sum(s => s.ValorTotal).ToString("C", configMonetaria);
            // The panel is driven by the entry count, not by the adapter, so it stays consistent
            // with the total computed just above.
            LIN_Empty.Visibility = (CotacaoBO.DBCotacaoVencimento.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
            LV_Lista.Adapter = new CotacaoVencimentoMasterAdapter(this);
        }
    }
}
