/*
 * Displays a read-only financial summary for one partner whose ID arrives as a string intent
 * extra. OnCreate loads a summary container through the business object and fills name, purchase
 * count, purchase dates and money fields from it. It also builds a credit-limit table for the
 * partner of the current service session, and only if that table exists does it show available
 * credit. Every money value is formatted as currency with one shared number format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using CRM.Entidades.container;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.controlelimitecredito;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.consultas
{
    /// <summary>
    /// Handling orientation and screen-size changes in place keeps Android from recreating the
    /// activity on rotation, so OnCreate does not reload the data.
    /// </summary>
    [Activity(Label = "ResumoFinanceiroSimplificadoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ResumoFinanceiroSimplificadoActivity : CRMActivity
    {

        long IDParceiro;
        ResumoFinanceiroSimplificadoBO resumoFinanceiroSimplificadoBO = new ResumoFinanceiroSimplificadoBO();
        ParceiroBO parceiroBO = new ParceiroBO(null, null);

        public ResumoFinanceiroSimplificadoActivity() : base(Resource.Menu.menu_base_activity, "", true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the base activity reports it is closing, the method stops before setting the
            // layout or loading any data.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.layout_resumo_financeiro_simplificado);

            // Convert.ToInt64 turns a missing extra (null) into 0 and throws FormatException on
            // non-numeric text.
            IDParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
             ContainerResumoFianceiroSimplificado infoContainer = resumoFinanceiroSimplificadoBO.GetResumoFianceiroSimplificado(IDParceiro);
            // The table uses the partner ID from RegraAtendimento.atendimento, not IDParceiro from
            // the intent.
            List<ControleLimiteCredito> tabela = RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);

            NumberFormatInfo dcNumberFormat = DCConfiguracoesMonetarias.GetNumberFormatter(true, null, TipoMonetario.moedaPadrao, null);
            

            if (infoContainer != null)
            {
                // Shows an empty name when no partner is found; Get is called once for the check
                // and again for the name.
                FindViewById<TextView>(Resource.Id.tvNomeParceiro).Text = parceiroBO.Get(IDParceiro,false,false) != null  ? parceiroBO.Get(IDParceiro,false,false).nome : "";
                FindViewById<CustomFormEditText>(Resource.Id.textQuantidadeCompras).Text = infoContainer.QuantidadeCompras.ToString();
                FindViewById<CustomFormEditText>(Resource.Id.textPrimeiraCompra).Text = infoContainer.PrimeiraCompraFormat;
                FindViewById<CustomFormEditText>(Resource.Id.textUltimaCompra).Text = infoContainer.UltimaCompraFormat;
                // "{0:C}" takes the currency symbol and decimal places from dcNumberFormat.
                FindViewById<CustomFormEditText>(Resource.Id.textValorMedioCompras).Text = string.Format(dcNumberFormat, "{0:C}", infoContainer.ValorMedioCompras);
                FindViewById<CustomFormEditText>(Resource.Id.textLimiteCredito).Text = string.Format(dcNumberFormat, "{0:C}", infoContainer.LimiteCredito);
                FindViewById<CustomFormEditText>(Resource.Id.textValorTotalAVencer).Text = string.Format(dcNumberFormat, "{0:C}", infoContainer.ValorTotalAVencer);
                FindViewById<CustomFormEditText>(Resource.Id.textValorTotalVencido).Text = string.Format(dcNumberFormat, "{0:C}", infoContainer.ValorTotalVencido);
            }//fim-if (infoContainer != null)

            if (tabela != null)
            {
                // The table only decides whether this field is filled; the value comes from
                // RegraPedido's credit-limit control, and a null cpDisponivel is shown as 0.
                FindViewById<CustomFormEditText>(Resource.Id.textCreditoDisponivel).Text = string.Format(dcNumberFormat, "{0:C}", RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0);
            }

        }
    }
}
