/*
 * Lists the products on an order follow-up screen, one row of the
 * LVPVPedidoAcompanhamentoItemEntregaDetalhada layout per item showing CodigoNomeProduto. The
 * TextView is cached in a ViewHolder kept in the row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Linq;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using FFImageLoading;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido
{
	internal class PVPedidoAcompanhamentoItemEntregaDetalhadaAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoItem>
	{
		PVPedidoAcompanhamentoActivity context;
		List<ContainerAcompanhamentoDePedidoItem> itens { get; set; }

		public PVPedidoAcompanhamentoItemEntregaDetalhadaAdapter(PVPedidoAcompanhamentoActivity context, List<ContainerAcompanhamentoDePedidoItem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			// Count and GetView read itens, so added entries must reach it as well as the base
			// collection.
			itens.AddRange(collection.Cast<ContainerAcompanhamentoDePedidoItem>());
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
			// The view is inflated and its TextView cached only when Android supplies no recycled
			// row; a recycled row brings its holder in Tag.
			if (convertView == null)
			{
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LVPVPedidoAcompanhamentoItemEntregaDetalhada, null, attachToRoot: false);

				viewHolder.PVPedido_ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.LVPVPedidoAcompanhamentoItemEntregaDetalhada_ovTXT_ProdutoDescricao);

				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = (ViewHolder)convertView.Tag;
			}

			// Text is reassigned on every call, so a recycled row never keeps the previous
			// product.
			viewHolder.PVPedido_ovTXT_ProdutoDescricao.Text = item.CodigoNomeProduto;

			return convertView;
		}

		#endregion
		/// <summary>
		/// Subclasses Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView PVPedido_ovTXT_ProdutoDescricao;
		}
	}
}
