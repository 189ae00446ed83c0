/*
 * Lists the due dates and amounts of an order's instalments on the follow-up screen, one
 * item_pvpedido_acompanhamento_vencimento row per ContainerAcompanhamentoDePedidoVencimentos. It
 * follows the same pattern as the item adapter. A private list is read by Count and GetView and
 * extended by AddAll, each row caches its ViewHolder in its Tag, and the currency symbol is taken
 * from PVPedidoController.pvPedido when the adapter is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.adapters.pvpedido
{
	class PVPedidoAcompanhamentoVencimentoAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoVencimentos>
	{
		private PVPedidoAcompanhamentoActivity context;
		private List<ContainerAcompanhamentoDePedidoVencimentos> itens{ get; set; }
		/// <summary>
		/// Read once at construction, so the order in PVPedidoController.pvPedido must be set
		/// before this adapter is created.
		/// </summary>
		private string simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);

		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView PVPedido_ovTXT_Vencimento;
			internal TextView PVPedido_ovTXT_ValorParcela;
			internal TextView PVPedido_ovTXT_ValorVencimento;
			internal TextView PVPedido_ovTXT_ValorValorParcela;
		}

		public PVPedidoAcompanhamentoVencimentoAdapter(PVPedidoAcompanhamentoActivity context,
											List<ContainerAcompanhamentoDePedidoVencimentos> list)
			: base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		/// <summary>
		/// Extends itens as well as the base adapter, since Count and GetView read only itens.
		/// </summary>
		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);

			itens.AddRange(collection.Cast<ContainerAcompanhamentoDePedidoVencimentos>());
		}

		public override int Count
		{
			get { return itens.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// A null convertView leads to inflation and caching of the four lookups; a recycled row
		/// reuses the holder found in its Tag.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];
			ViewHolder holder;
			if (convertView == null)
			{
				holder = new ViewHolder();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_acompanhamento_vencimento, null, false);
				holder.PVPedido_ovTXT_Vencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Vencimento);
				holder.PVPedido_ovTXT_ValorVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorVencimento);
				holder.PVPedido_ovTXT_ValorParcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorParcela);
				holder.PVPedido_ovTXT_ValorValorParcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorParcela);
				convertView.Tag=holder;
			} 
			else
			{
				holder = (ViewHolder)convertView.Tag;
			}
			// Both labels are the same for every row but are set on each call, like the values.
			// The amount label appends the order's currency symbol and a colon.
			holder.PVPedido_ovTXT_Vencimento.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_vencimento) + ":";
			holder.PVPedido_ovTXT_ValorParcela.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_valor) + " " + this.simboloMoeda + ":";

			// The due date comes from DataMovimento, shown with the current culture's short date
			// pattern.
			holder.PVPedido_ovTXT_ValorVencimento.Text = item.DataMovimento.ToShortDateString();
			holder.PVPedido_ovTXT_ValorValorParcela.Text = item.Valor.ToNumero();

			return convertView;
		}
	}
}
