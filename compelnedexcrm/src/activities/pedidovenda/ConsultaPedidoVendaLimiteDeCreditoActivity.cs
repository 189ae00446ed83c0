/*
 * Shows the credit limit of the partner in the current attendance. OnCreate loads the layout and
 * puts the currency symbol into the three labels. PreencheTela then fills a list of limit rows and
 * three currency fields. The fields read the limit object held by the negotiation rule. The view
 * properties look up their view by id on every access, so they only find views once SetContentView
 * has run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using com.pelnedex.crm.adapters.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using System.Linq;
using Android.Widget;
using System.Globalization;

namespace com.pelnedex.crm.activities.pedidovenda
{
    [Activity(Label = "ConsultaPedidoVendaLimiteDeCreditoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaPedidoVendaLimiteDeCreditoActivity : CRMActivity
    {
        private LinearLayout ovEmpty
        {
            get { return FindViewById<LinearLayout>(2131303961); }
        }

        private ListView ovLV_Limites
        {
            get { return FindViewById<ListView>(2131301336); }
        }

        private EditText ovTXT_Limite
        {
            get { return FindViewById<EditText>(2131301340); }
        }

        private EditText ovTXT_TotalUtilizado
        {
            get { return FindViewById<EditText>(2131301342); }
        }

        private EditText ovTXT_TotalDisponivel
        {
            get { return FindViewById<EditText>(2131301341); }
        }

        private TextView ovLBL_Limite
        {
            get { return FindViewById<TextView>(2131301337); }
        }

        private TextView ovLBL_TotalUtilizado
        {
            get { return FindViewById<TextView>(2131301339); }
        }

        private TextView ovLBL_TotalDisponivel
        {
            get { return FindViewById<TextView>(2131301338); }
        }

        private string simboloMonetario = RegraPedidoVendaNegociacao.simboloMonetarioReal;

        public ConsultaPedidoVendaLimiteDeCreditoActivity() : base(2131558483, string.Empty, false, false) { }

        /// <summary>
        /// Takes the currency format from the negotiation rule and sets CurrencyNegativePattern to
        /// 1 on the object it returns, before each use. Under that pattern a negative amount shows
        /// a minus sign before the symbol with no space, for example -150 formats as "-" + symbol +
        /// "150" plus the configured decimals.
        /// </summary>
        NumberFormatInfo configMonetaria
        {
            get
            {
                var c = RegraPedidoVendaNegociacao.configMonetariaReal;
                c.CurrencyNegativePattern = 1;
                return c;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, no layout is inflated and nothing is filled.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.ConsultaPedidoVendaLimiteDeCreditoActivity);
            // The layout labels carry the literal text "SIMBOLO_MONETARIO", which is swapped for
            // the symbol. This must come after SetContentView, because before it the label
            // properties find no view.
            ovLBL_Limite.Text = ovLBL_Limite.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario);
            ovLBL_TotalUtilizado.Text = ovLBL_TotalUtilizado.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario);
            ovLBL_TotalDisponivel.Text = ovLBL_TotalDisponivel.Text.Replace("SIMBOLO_MONETARIO", simboloMonetario);
            PreencheTela();
        }

        private void PreencheTela()
        {
            // Rows are fetched for the partner of the current attendance. A null or empty result
            // shows the empty view, and no adapter is set on the list.
            var listLimite = RegraPedidoVendaVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);
            if (listLimite != null && listLimite.Count() > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                ovLV_Limites.Adapter = new PedidoVendaLimiteDeCreditoAdapter(this, listLimite);
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
            }

            // The totals are only written when the shared limit object exists. Otherwise the three
            // fields keep their layout text. A null cpDisponivel is shown as a formatted zero.
            if (RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito != null)
            {
                ovTXT_Limite.Text = string.Format(configMonetaria, "{0:C}", RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpLimite);
                ovTXT_TotalUtilizado.Text = string.Format(configMonetaria, "{0:C}", RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpUtilizado);
                ovTXT_TotalDisponivel.Text = string.Format(configMonetaria, "{0:C}", RegraPedidoVendaNegociacao.regraPedidoControle.limiteCredito.cpDisponivel ?? 0);
            }

        }
    }
}
