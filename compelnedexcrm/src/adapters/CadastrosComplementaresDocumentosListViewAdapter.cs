/*
 * Binds ParceiroImagem records to list rows, one row per element of the shared items list. Count
 * and GetView both read items, so AddAll appends there as well as to the base adapter. Each row
 * shows the description, the category, the status and a due date computed from the validity date
 * plus optional extra days, all in bold.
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
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresDocumentosListViewAdapter : ArrayAdapter<ParceiroImagem>
	{
		Activity context;
		/// <summary>
		/// Held by reference from the constructor, this is the list that Count and GetView read, so
		/// its contents are what the next redraw shows.
		/// </summary>
		public List<ParceiroImagem> items { get; set; }

		public CadastrosComplementaresDocumentosListViewAdapter(Activity context, List<ParceiroImagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Mirrors the base append into items, because the row count and the row contents come
			// from items rather than from the base adapter.
			items.AddRange(collection.Cast<ParceiroImagem>());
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
			// Ids are just positions, so an id moves when rows are inserted or removed before it.
			return position;
		}

		/// <summary>
		/// Returns the result of DroidUtils.VerificaMenuPermissaoView for
		/// DCPermissao.PecuariaRebanhoPotencial.
		/// </summary>
		bool GetPermissaoParceiroImagemRebanhoPotencial()
		{
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PecuariaRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused as it is, so every text below is overwritten, with null
			// clearing a field, so nothing from the previous item remains.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistdocumentos, null);
			var item = items[position];
			var txtDescricao = view.FindViewById<TextView>(Resource.Id.Txt_DescricaoObra);
			var txtcategoriaDocumentosDescricao = view.FindViewById<TextView>(Resource.Id.TextListcategoria);
			var txtDataInicioVigencia = view.FindViewById<TextView>(Resource.Id.TextDataVencimento);
			var txtStatus = view.FindViewById<TextView>(Resource.Id.TextStatus);

			// The due date is dataValidade shifted by DiasVigencia days. With 30 days it shows the
			// date 30 days after validity, with no DiasVigencia it shows dataValidade itself, and
			// with no dataValidade the field is cleared even when DiasVigencia is set.
			DateTime? dataVencimento = null;
			if (item.dataValidade != null)
			{
				dataVencimento = item.dataValidade;
				if (item.DiasVigencia != null)
					dataVencimento = item.dataValidade.Value.AddDays(item.DiasVigencia.Value);

			}
			txtDataInicioVigencia.Text = dataVencimento != null ? dataVencimento.Value.ToString("dd/MM/yyyy") : null;
			txtDescricao.Text = item.descricao;
			txtcategoriaDocumentosDescricao.Text = item.categoriaDocumentosDescricao;
			txtStatus.Text = item.status;
			txtDataInicioVigencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtcategoriaDocumentosDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtStatus.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
