/*
 * Shows the credit-limit breakdown for the current attendance's partner, together with the order's
 * overall limit, used and available amounts, all formatted in the order's default currency. On
 * creation, the placeholder SIMBOLO_MONETARIO in three labels is replaced by the currency symbol.
 * PreencheTela then fills the list from RegraPedidoVencimento.PreencherTabelaLimiteCredito and the
 * three totals from RegraPedido.regraPedidoControle.limiteCredito. The screen is locked to
 * portrait, and the shared state is read only in OnCreate.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using System;
using com.pelnedex.crm.arquitetura.regras.pedido;
using System.Globalization;
using Android.Content.PM;
using System.Collections.Generic;
using Android.Views;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.controlelimitecredito;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.pedido
{
	[Activity(Label = "ConsultaLimiteCreditoActivity", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaLimiteCreditoActivity : CRMActivity
	{

		LinearLayout ovEmpty { get { return this.FindViewById<LinearLayout> (Resource.Id.Empty); } }
		ListView ovLV_Limites { get { return this.FindViewById<ListView> (Resource.Id.LV_Limites); } }
		EditText ovTXT_Limite { get { return this.FindViewById<EditText> (Resource.Id.TXT_Limite); } }
		EditText ovTXT_TotalUtilizado { get { return this.FindViewById<EditText> (Resource.Id.TXT_TotalUtilizado); } }
		EditText ovTXT_TotalDisponivel { get { return this.FindViewById<EditText> (Resource.Id.TXT_TotalDisponivel); } }
		TextView ovLBL_Limite { get { return this.FindViewById<TextView> (Resource.Id.LBL_Limite); } }
		TextView ovLBL_TotalUtilizado { get { return this.FindViewById<TextView> (Resource.Id.LBL_TotalUtilizado); } }
		TextView ovLBL_TotalDisponivel { get { return this.FindViewById<TextView> (Resource.Id.LBL_TotalDisponivel); } }

		public ConsultaLimiteCreditoActivity () : base (Resource.String.consulta_limites, string.Empty)
		{
 
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

		// When FechandoActivity returns true, no layout is set, and the label and list work below
		// is skipped.
		if (FechandoActivity ())
			return;
			
			SetContentView (Resource.Layout.ConsultaLimiteCredito);

			// Takes only the currency symbol from the formatter of the order's default currency.
			string cifrao = DCConfiguracoesMonetarias.GetNumberFormatter (true, DCConfiguracoesMonetarias.GetMoedaPadrao (EnumMoedaPadrao.Pedido)).CurrencySymbol;

			// Replaces the placeholder in the label text set by the layout. A label without the
			// placeholder keeps its text.
			ovLBL_Limite.Text = ovLBL_Limite.Text.Replace ("SIMBOLO_MONETARIO", cifrao.Trim ());
			ovLBL_TotalUtilizado.Text = ovLBL_TotalUtilizado.Text.Replace ("SIMBOLO_MONETARIO", cifrao.Trim ());
			ovLBL_TotalDisponivel.Text = ovLBL_TotalDisponivel.Text.Replace ("SIMBOLO_MONETARIO", cifrao.Trim ());
			PreencheTela ();
		}

		private void PreencheTela ()
		{
			NumberFormatInfo nfi = DCConfiguracoesMonetarias.GetNumberFormatter (false, DCConfiguracoesMonetarias.GetMoedaPadrao (EnumMoedaPadrao.Pedido));
			// The partner id comes from the shared attendance, so the list reflects whichever
			// attendance is current.
			List<ControleLimiteCredito> listLimites = RegraPedidoVencimento.PreencherTabelaLimiteCredito (RegraAtendimento.atendimento.idParceiro);
            if (listLimites != null && listLimites.Count > 0)
			{ 
				ovEmpty.Visibility = Android.Views.ViewStates.Gone;
				ovLV_Limites.Adapter = new LimiteCreditoAdapter (this, listLimites);
			} else
				ovEmpty.Visibility = Android.Views.ViewStates.Visible;

			// When no limit data exists, the three total fields keep whatever the layout set.
			if (RegraPedido.regraPedidoControle.limiteCredito != null)
			{
				ovTXT_Limite.Text = string.Format(nfi, "{0:C}", RegraPedido.regraPedidoControle.limiteCredito.cpLimite);
				ovTXT_TotalUtilizado.Text = string.Format(nfi, "{0:C}", RegraPedido.regraPedidoControle.limiteCredito.cpUtilizado);
				// cpDisponivel is nullable, and GetValueOrDefault shows null as a formatted zero.
				ovTXT_TotalDisponivel.Text = string.Format(nfi, "{0:C}", RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel.GetValueOrDefault());
			}
		}

	}
}
