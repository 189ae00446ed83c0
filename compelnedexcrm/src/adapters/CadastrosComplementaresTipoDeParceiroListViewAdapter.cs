/*
 * Renders ParceiroTipoParceiro records as rows. Each row shows the partner group, the partner
 * type, and the validity start and end dates, all in bold. Rows are read from items, which AddAll
 * extends alongside the base adapter, and row ids are positions.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.maquina;

namespace com.pelnedex.crm.adapters
{
	public class CadastrosComplementaresTipoDeParceiroListViewAdapter : ArrayAdapter<ParceiroTipoParceiro>
	{
		Activity context;
		/// <summary>
		/// Held by reference from the constructor; Count and GetView index into it.
		/// </summary>
		public List<ParceiroTipoParceiro> items { get; set; }

		public CadastrosComplementaresTipoDeParceiroListViewAdapter(Activity context, List<ParceiroTipoParceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Keeps items, which Count and GetView read, in step with what the base adapter
			// receives.
			items.AddRange(collection.Cast<ParceiroTipoParceiro>());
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
			// Row ids are equal to positions, so they are not stable across list changes.
			return position;
		}

		bool GetPermissaoParceiroTipoParceiroRebanhoPotencial()
		{
			// Returns the result of DroidUtils.VerificaMenuPermissaoView for
			// DCPermissao.PecuariaRebanhoPotencial.
			if (DroidUtils.VerificaMenuPermissaoView(global::com.pelnedex.crm.utils.enuns.DCPermissao.PecuariaRebanhoPotencial))
			{
				return true;
			}
			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused, and all four fields are overwritten below.
			View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.cadastroscomplementaresitemlistparcerotipodeparceiro, null);
			var item = items[position];
			var txtGrupoDoParceiro = view.FindViewById<TextView>(Resource.Id.TextGrupoParceiro);
			var txtTipoParceiro = view.FindViewById<TextView>(Resource.Id.TextListTipoParceiro);
			var txtDataInicioVigencia = view.FindViewById<TextView>(Resource.Id.TextDataInicioVigencia);
			var txtDataFimVigencia = view.FindViewById<TextView>(Resource.Id.TextDataFimVigencia);
			// The end date is optional and clears the field when absent, so an open validity shows
			// no end; the start date is formatted directly.
			txtDataFimVigencia.Text = item.DataFimVigencia != null ? item.DataFimVigencia.Value.ToString("dd/MM/yyyy") : null;
			txtGrupoDoParceiro.Text = item.GrupoParceiro;
			txtTipoParceiro.Text = item.TipoParceiro;
			txtDataInicioVigencia.Text = item.DataInicioVigencia.ToString("dd/MM/yyyy");
			txtDataFimVigencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtGrupoDoParceiro.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtTipoParceiro.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			txtDataInicioVigencia.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
			return view;
		}
	}
}
