/*
 * Displays Pecuaria records as rows. Each row shows the survey date, the property, the species,
 * the breed, the number of animals and the weight. Rows come from items, which AddAll extends
 * together with the base adapter, and row ids are positions.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresPecuariaListViewAdapter : ArrayAdapter<Pecuaria>
	{
		Activity context;
		/// <summary>
		/// Held by reference from the constructor; Count and GetView index into it.
		/// </summary>
		public List<Pecuaria> items { get; set; }

		public CadastrosComplementaresPecuariaListViewAdapter(Activity context, List<Pecuaria> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Mirrors the base append into items, since the row count and the row contents are
			// taken from items.
			items.AddRange(collection.Cast<Pecuaria>());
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
			// Row ids are equal to positions, so they shift when earlier rows change.
			return position;
		}

		bool GetPermissaoPecuariaRebanhoPotencial()
		{
			// Returns the result of DroidUtils.VerificaMenuPermissaoView for
			// DCPermissao.PecuariaRebanhoPotencial.
			if (global::com.pelnedex.crm.utils.DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PecuariaRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused, and all six fields are overwritten below.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistpecuaria, null);
			var item = items[position];
			var txtDataLevantamento = view.FindViewById<TextView>(Resource.Id.TextDataLevantamento);
			var txtPropriedade = view.FindViewById<TextView>(Resource.Id.TextTitlePropriedade);
			var txtEspecie = view.FindViewById<TextView>(Resource.Id.TextNumberEspecie);
			// The breed text goes to the view id TextTitlePropriedad, which is a different id from
			// TextTitlePropriedade used for the property.
			var txtRaca = view.FindViewById<TextView>(Resource.Id.TextTitlePropriedad);
			var txtQtd = view.FindViewById<TextView>(Resource.Id.TextQtdPecuaria);
			var txtPeso = view.FindViewById<TextView>(Resource.Id.TextPesoPecuaria);

			// A missing survey date clears the field, so a recycled row never keeps the previous
			// date.
			txtDataLevantamento.Text = item.dataLevantamento != null ? item.dataLevantamento.Value.ToString("dd/MM/yyyy") : null;
			txtPropriedade.Text = item.propriedaDedescricao;
			txtEspecie.Text = item.Especie;
			txtRaca.Text = item.Raca;
			// The count and the weight are converted with the current culture's default number
			// format and have no unit.
			txtQtd.Text = item.numeroDeAnimais.ToString();
			txtPeso.Text = item.peso.ToString();
			txtDataLevantamento.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtPropriedade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtQtd.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtEspecie.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtRaca.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtPeso.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
