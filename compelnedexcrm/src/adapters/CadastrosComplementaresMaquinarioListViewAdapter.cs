/*
 * Shows Maquina records as rows. Each row has the product class and subclass looked up by the
 * item's product id, the product name, the year, the power in CV, the hour meter and a
 * currency-formatted value. Rows are read from items, which AddAll extends alongside the base
 * adapter, and row ids are positions. The currency format comes from a NumberFormatInfo fetched
 * once per adapter from DCConfiguracoesMonetarias.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using Maquina = com.pelnedex.crm.domain.maquina.Maquina;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.classeproduto;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresMaquinarioListViewAdapter : ArrayAdapter<Maquina>
	{
		Activity context;
		public List<Maquina> items { get; set; }
		/// <summary>
		/// Fetched once when the adapter is created and reused for every row's value.
		/// </summary>
		System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

		public CadastrosComplementaresMaquinarioListViewAdapter(Activity context, List<Maquina> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Keeps items, the source of Count and GetView, in step with the base append.
			items.AddRange(collection.Cast<Maquina>());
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

		/// <summary>
		/// Returns the result of DroidUtils.VerificaMenuPermissaoView for
		/// DCPermissao.MaquinaRebanhoPotencial.
		/// </summary>
		bool GetPermissaoMaquinaRebanhoPotencial()
		{
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.MaquinaRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused, and every field below is rewritten, so no value from the
			// previous machine remains.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistmaquinario, null);
			var item = items[position];
			var txtClasseProduto = view.FindViewById<TextView>(Resource.Id.Txt_ClasseProduto);
			var txtSubClasse = view.FindViewById<TextView>(Resource.Id.Txt_Subclasse);
			var txtDescricaoProduto = view.FindViewById<TextView>(Resource.Id.Txt_DescricaoProduto);
			var txtAno = view.FindViewById<TextView>(Resource.Id.Txt_Ano);
			var txtPotencia = view.FindViewById<TextView>(Resource.Id.Txt_Potencia);
			var txtHorimetro = view.FindViewById<TextView>(Resource.Id.Txt_Horimetro);
			var txtValor = view.FindViewById<TextView>(Resource.Id.Txt_Valor);

			// Index 0 of the result is read as the class and index 1 as the subclass, and either
			// may be null.
			var classes = RegraMaquina.GetClasseDeProduto(null, item.idProduto);
			ClasseProduto subclasse = null;
			if (classes[1] != null)
			{
				// Only the id and the description are copied into a new ClasseProduto.
				subclasse = new ClasseProduto()
				{
					idClasseProduto = classes[1].idClasseProduto,
					descricao = classes[1].descricao,
				};
			}
			var classe = classes[0] == null ? null : new ClasseProduto()
			{
				idClasseProduto = classes[0].idClasseProduto,
				descricao = classes[0].descricao,
			};
			// A missing class or subclass shows an empty string rather than keeping the old text.
			txtClasseProduto.Text = classe != null ? classe.descricao : "";
			txtSubClasse.Text = subclasse != null ? subclasse.descricao : "";
			txtDescricaoProduto.Text = item.produto;
			txtAno.Text = item.ano.ToString();
			// The power gets a unit suffix, so 120 becomes "120 CV".
			txtPotencia.Text = item.potencia.ToString() + " CV";
			txtHorimetro.Text = item.horimetro.ToString();
			// {0:C} applies the currency symbol, separators and decimal digits of configMonetaria.
			txtValor.Text = string.Format(configMonetaria, "{0:C}", item.valor);
			txtClasseProduto.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtSubClasse.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			// The value is the only field in normal weight; all the others are bold.
			txtValor.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
			txtDescricaoProduto.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtAno.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtPotencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtHorimetro.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
