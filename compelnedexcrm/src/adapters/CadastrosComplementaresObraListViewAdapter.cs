/*
 * Renders Obra records as rows. Each row shows the description, the work type, the start and end
 * dates, and the contract value preceded by a currency symbol. Data is read from items, which
 * AddAll extends together with the base adapter, and row ids are positions. Monetary text uses a
 * NumberFormatInfo fetched once per adapter from DCConfiguracoesMonetarias.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.maquina;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresObraListViewAdapter : ArrayAdapter<Obra>
	{
		Activity context;
		public List<Obra> items { get; set; }
		/// <summary>
		/// Supplies both the {0:C} formatting and the separate CurrencySymbol placed in the
		/// contract value text.
		/// </summary>
		System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

		public CadastrosComplementaresObraListViewAdapter(Activity context, List<Obra> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Keeps items, which Count and GetView read, in step with the base append.
			items.AddRange(collection.Cast<Obra>());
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
			// Row ids are equal to positions.
			return position;
		}

		bool GetPermissaoObraRebanhoPotencial()
		{
			// Returns the result of DroidUtils.VerificaMenuPermissaoView for
			// DCPermissao.ObraRebanhoPotencial.
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.ObraRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Recycled rows are reused, and every field below is rewritten for the current item.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistobra, null);
			var item = items[position];
			var txtDescricao = view.FindViewById<TextView>(Resource.Id.Txt_DescricaoObra);
			var txtDescricaoSond = view.FindViewById<TextView>(Resource.Id.Txt_DescricaoTipoDeObra);
			var txtDataInicioVigencia = view.FindViewById<TextView>(Resource.Id.Txt_DataInicio);
			var txtDataFimVigencia = view.FindViewById<TextView>(Resource.Id.Txt_DataTermino);
			var txtValorContrato = view.FindViewById<TextView>(Resource.Id.Txt_DescricaoValor);
			txtDescricao.Text = item.descricao;
			txtDescricaoSond.Text = item.tipoDeObra;
			// dataInicio is formatted directly. dataTermino is nullable and clears its field when
			// it is absent, so a work with no end shows only a start date.
			txtDataInicioVigencia.Text = item.dataInicio.ToString("dd/MM/yyyy");
			txtDataFimVigencia.Text = item.dataTermino != null ? item.dataTermino.Value.ToString("dd/MM/yyyy") : null;
			// The text is the CurrencySymbol, a space, and then the value formatted with {0:C}
			// under the same settings.
			txtValorContrato.Text = string.Format(configMonetaria, "{1} {0:C}", item.valorContrato, configMonetaria.CurrencySymbol);
			txtDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtDescricaoSond.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			// The start date is the only field in normal weight.
			txtDataInicioVigencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
			txtDataFimVigencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtValorContrato.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
