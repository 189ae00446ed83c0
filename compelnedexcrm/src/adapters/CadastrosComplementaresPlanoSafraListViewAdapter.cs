/*
 * Lists PlanoDeInsumo records as rows. Each row shows the harvest, the technology level, the
 * expected productivity in SAC, the property, the area in HA and the currency-formatted purchase
 * potential. Rows are read from items, which AddAll extends alongside the base adapter, and row
 * ids are positions. Currency text uses a NumberFormatInfo fetched once per adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresPlanoSafraListViewAdapter : ArrayAdapter<PlanoDeInsumo>
	{
		Activity context;
		public List<PlanoDeInsumo> items { get; set; }
		/// <summary>
		/// Obtained once from DCConfiguracoesMonetarias when the adapter is created and used only
		/// for the purchase potential.
		/// </summary>
		System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

		public CadastrosComplementaresPlanoSafraListViewAdapter(Activity context, List<PlanoDeInsumo> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Keeps items, the source of Count and GetView, in step with the base append.
			items.AddRange(collection.Cast<PlanoDeInsumo>());
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		bool GetPermissaoPlanoDeInsumoRebanhoPotencial()
		{
			// Returns the result of DroidUtils.VerificaMenuPermissaoView for
			// DCPermissao.PlanoDeInsumoRebanhoPotencial.
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PlanoDeInsumoRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Recycled rows are reused, and every field is rewritten below.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistrebanhopotencial, null);
			var item = items[position];
			var txtSafra = view.FindViewById<TextView>(Resource.Id.TextSafra);
			var txtNivelTec = view.FindViewById<TextView>(Resource.Id.TextNivelTec);
			// txtCultura is bound to TextProdutividade and shows the total expected productivity;
			// txtTipoDeInsumo shows the property description.
			var txtCultura = view.FindViewById<TextView>(Resource.Id.TextProdutividade);
			var txtTipoDeInsumo = view.FindViewById<TextView>(Resource.Id.TextTitlePropriedade);
			var txtArea = view.FindViewById<TextView>(Resource.Id.TextListTipoArea);
			var txtPotencialDeCompra = view.FindViewById<TextView>(Resource.Id.TextPotencialDeCompra);
			txtSafra.Text = item.safra_descricao;
			txtNivelTec.Text = item.nivelTec_descricao;
			// The productivity always has two decimals and the SAC suffix, so 52.5 becomes "52.50
			// SAC", with the decimal separator of the current culture.
			txtCultura.Text = string.Format("{0:0.00}", item.produtividadePrevistaTotal) + " SAC";
			txtTipoDeInsumo.Text = item.propriedade_descricao;
			// The area text is produced by ToMetros, and then the HA suffix is appended.
			txtArea.Text = $"{(item.area).ToMetros()}" + " HA";
			// A null purchase potential clears the field; otherwise the value is formatted as
			// currency with configMonetaria.
			txtPotencialDeCompra.Text = item.potencialDeCompraTotal == null ? null : string.Format(configMonetaria, "{0:C}", item.potencialDeCompraTotal);
			txtSafra.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtNivelTec.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtCultura.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtTipoDeInsumo.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtArea.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtPotencialDeCompra.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
