/*
 * Shows saved multi-selection searches as rows of the LVMultiSelecaoSalvo layout: partner, branch,
 * negotiation type, value and registration date. GetView keeps a ViewHolder in the row's Tag, so
 * the five TextViews are looked up once per inflated row and reused when Android recycles it.
 * Values are formatted as currency with a number format read once from DCConfiguracoesMonetarias
 * when the adapter is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Regras.regras;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm.geral;
using global::com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pedido
{
	public class ConsultaMultiSelecaoSalvoAdapter : ArrayAdapter<ContainerBuscaMultiSelecaoSalvo>
	{
		ConsultaMultiSelecaoSalvoActivity context;
		List<ContainerBuscaMultiSelecaoSalvo> itens { get; set; }
		/// <summary>
		/// Read once per adapter instance, and every row formats its value with this same format.
		/// </summary>
		System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

		public ConsultaMultiSelecaoSalvoAdapter(ConsultaMultiSelecaoSalvoActivity context, List<ContainerBuscaMultiSelecaoSalvo> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			// Count and GetView read itens, so new entries must reach it and not only the base
			// collection.
			itens.AddRange(collection.Cast<ContainerBuscaMultiSelecaoSalvo>());
		}

		#region implemented abstract members of BaseAdapter
		public override int Count
		{
			get
			{
				return itens.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];

			ViewHolder viewHolder;
			// A null convertView means no recycled row is available, so the row is inflated and
			// its views cached. Otherwise the holder stored at the earlier inflation is reused.
			if (convertView == null)
			{
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LVMultiSelecaoSalvo, null, attachToRoot: false);

				viewHolder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.LVMultiSelecaoSalvo_ovTXT_Parceiro);
				viewHolder.ovTXT_Filial = convertView.FindViewById<TextView>(Resource.Id.LVMultiSelecaoSalvo_ovTXT_Filial);
				viewHolder.ovTXT_TipoNegociacao = convertView.FindViewById<TextView>(Resource.Id.LVMultiSelecaoSalvo_ovTXT_TipoNegociacao);
				viewHolder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.LVMultiSelecaoSalvo_ovTXT_Valor);
				viewHolder.ovTXT_DataCadastro = convertView.FindViewById<TextView>(Resource.Id.LVMultiSelecaoSalvo_ovTXT_DataCadastro);

				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = (ViewHolder)convertView.Tag;
			}

			viewHolder.ovTXT_Parceiro.Text = item.Parceiro;
			viewHolder.ovTXT_Filial.Text = item.Filial;
			viewHolder.ovTXT_TipoNegociacao.Text = item.TIPONEGOCIACAO;
			// The C format specifier takes the currency symbol, separators and decimal digits from
			// configMonetaria.
			viewHolder.ovTXT_Valor.Text = $"{string.Format(configMonetaria, "{0:C}", item.Valor)}";
			viewHolder.ovTXT_DataCadastro.Text = $"{item.DataCadastro.ToString()}";

			return convertView;
		}

		#endregion

		/// <summary>
		/// Derives from Java.Lang.Object because View.Tag holds only Java objects.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{

			internal TextView ovTXT_Parceiro,
				ovTXT_Filial,
				ovTXT_TipoNegociacao,
				ovTXT_Valor,
				ovTXT_DataCadastro;
		}
	}
}
