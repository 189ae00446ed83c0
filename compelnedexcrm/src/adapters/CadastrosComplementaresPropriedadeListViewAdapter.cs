/*
 * Shows Propriedade records as rows. Each row has the description, the city, the tenure label, the
 * location, and the total and cultivable areas with the item's unit abbreviation. Rows are read
 * from items, which AddAll extends together with the base adapter, and row ids are positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresPropriedadeListViewAdapter : ArrayAdapter<Propriedade>
	{
		Activity context;
		/// <summary>
		/// Held by reference from the constructor; Count and GetView read from it.
		/// </summary>
		public List<Propriedade> items { get; set; }

		public CadastrosComplementaresPropriedadeListViewAdapter(Activity context, List<Propriedade> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Mirrors the base append into items, since the displayed rows come from items.
			items.AddRange(collection.Cast<Propriedade>());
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

		bool GetPermissaoPropriedadeRebanhoPotencial()
		{
			// Returns the result of DroidUtils.VerificaMenuPermissaoView for
			// DCPermissao.PropriedadeRebanhoPotencial.
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PropriedadeRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused, and every field is rewritten for the current property.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistpropriedade, null);
			var item = items[position];
			var txtDescricaoPropriedade = view.FindViewById<TextView>(Resource.Id.TextTitlePropriedade);
			var txtCidadePropriedade = view.FindViewById<TextView>(Resource.Id.TextNumberCidade);
			var txtProprietario = view.FindViewById<TextView>(Resource.Id.TextPosse);
			var txtLocalDaPropriedade = view.FindViewById<TextView>(Resource.Id.TextLocal);
			var txtAreaTotal = view.FindViewById<TextView>(Resource.Id.TextAreaTotal);
			var txtAreaCultivavel = view.FindViewById<TextView>(Resource.Id.TextAreaCultivavel);
			txtDescricaoPropriedade.Text = item.descricao;
			txtCidadePropriedade.Text = item.cidade_descricao;
			// Each area shows the ToMetros text followed by uma_sigla; a null area clears its
			// field.
			txtAreaTotal.Text = item.areaTotal != null ? $"{(item.areaTotal.Value).ToMetros()} {item.uma_sigla}" : null;
			txtAreaCultivavel.Text = item.vi_areaCultivavel != null ? $"{(item.vi_areaCultivavel.Value).ToMetros()} {item.uma_sigla}" : null;
			// A null IDPosse selects the TXT_ARRENDATARIO text, and any value selects
			// TXT_PROPRIETARIO.
			txtProprietario.Text = item.IDPosse == null ? Drarator.Commom.TZ.TXT_ARRENDATARIO() : Drarator.Commom.TZ.TXT_PROPRIETARIO();
			// LocalEndereco is the fallback when LocalDescricao is null or empty.
			txtLocalDaPropriedade.Text = !string.IsNullOrEmpty(item.LocalDescricao) ? item.LocalDescricao : item.LocalEndereco;
			// Only the description, the city and the two areas are set bold; the tenure and
			// location fields keep the layout's typeface.
			txtDescricaoPropriedade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtCidadePropriedade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtAreaTotal.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtAreaCultivavel.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
