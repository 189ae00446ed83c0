/*
 * Shows the delivery history of one order item, each entry a row of the
 * LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico layout with quantity, forecast date,
 * movement date and remark. The four TextViews are found once when a row is inflated and kept in a
 * ViewHolder in its Tag, so recycled rows only get new text. Count and GetView read the itens
 * list, which AddAll extends alongside the base collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido
{
	internal class PVPedidoAcompanhamentoItemEntregaDetalhadaItemHistoricoAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico>
	{
		ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity context;
		List<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico> itens { get; set; }

		public PVPedidoAcompanhamentoItemEntregaDetalhadaItemHistoricoAdapter(ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity context, List<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			itens.AddRange(collection.Cast<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico>());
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
			// A null convertView means a new row must be inflated and its four views looked up;
			// otherwise the holder saved in Tag is reused.
			if (convertView == null)
			{
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico, null, attachToRoot: false);

				viewHolder.PVPedido_ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico_ovTXT_Quantidade);
				viewHolder.PVPedido_ovTXT_DataPrevisao = convertView.FindViewById<TextView>(Resource.Id.LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico_ovTXT_DataPrevisao);
				viewHolder.PVPedido_ovTXT_DataMovimento = convertView.FindViewById<TextView>(Resource.Id.LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico_ovTXT_DataMovimento);
				viewHolder.PVPedido_ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.LVPVPedidoAcompanhamentoItemEntregaDetalhadaItemHistorico_ovTXT_Observacao);
				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = (ViewHolder)convertView.Tag;
			}

			// The quantity is formatted by ToNumero with 3 as its argument.
			viewHolder.PVPedido_ovTXT_Quantidade.Text = item.Quantidade.ToNumero(3);
			// Both dates are nullable; the ?. operator yields null text for a missing date instead
			// of throwing. Every field is reassigned here, so a recycled row keeps no old values.
			viewHolder.PVPedido_ovTXT_DataPrevisao.Text = item.PrevisaoDeEntrega?.ToShortDateString();
			viewHolder.PVPedido_ovTXT_DataMovimento.Text = item.DataMovimento?.ToShortDateString();
			viewHolder.PVPedido_ovTXT_Observacao.Text = item.Observacao;

			return convertView;
		}

		#endregion

		/// <summary>
		/// The Java.Lang.Object base lets the holder be stored in View.Tag.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView PVPedido_ovTXT_DataMovimento;
			internal TextView PVPedido_ovTXT_Quantidade;
			internal TextView PVPedido_ovTXT_DataPrevisao;
			internal TextView PVPedido_ovTXT_Observacao;
		}
	}
}
