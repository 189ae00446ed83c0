/*
 * Fills the item list of the order follow-up screen (PVPedidoAcompanhamentoActivity), one
 * item_pvpedido_acompanhamento_item row per ContainerAcompanhamentoDePedidoItem. Each row shows
 * the status, product, unit, quantity, unit price and item total. The adapter keeps its own list
 * reference, which Count and GetView read and AddAll extends, and it caches TextView lookups in a
 * ViewHolder stored in each row's Tag. The price labels carry a currency symbol that is read once,
 * when the adapter is created, from the order held in PVPedidoController.pvPedido.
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
	class PVPedidoAcompanhamentoItemAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoItem>
	{
		private PVPedidoAcompanhamentoActivity context;
		private List<ContainerAcompanhamentoDePedidoItem> itens{ get; set; }
		/// <summary>
		/// This initializer runs before the constructor body, so PVPedidoController.pvPedido must
		/// already hold the current order when the adapter is built. The symbol is not read again
		/// afterwards, so showing a different order needs a new adapter.
		/// </summary>
		private string simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);

		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView PVPedido_ovTXT_Situacao;
			internal TextView PVPedido_ovTXT_ProdutoDescricao;
			internal TextView PVPedido_ovTXT_UnidadeMedida;
			internal TextView PVPedido_ovTXT_Quantidade;
			internal TextView PVPedido_ovTXT_ValorUnitario;
			internal TextView PVPedido_ovTXT_ValorTotalItem;
			internal TextView PVPedido_ovTXT_ValorUnidadeMedida;
			internal TextView PVPedido_ovTXT_ValorQuantidade;
			internal TextView PVPedido_ovTXT_ValorValorUnitario;
			internal TextView PVPedido_ovTXT_ValorValorTotalItem;
		}

		/// <summary>
		/// The stock layout passed to the base is not used for rows, since GetView inflates its own
		/// layout.
		/// </summary>
		public PVPedidoAcompanhamentoItemAdapter(PVPedidoAcompanhamentoActivity context,
											List<ContainerAcompanhamentoDePedidoItem> list)
			: base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		/// <summary>
		/// Both the base adapter and itens are extended, so that Count, which reads itens, includes
		/// the new items.
		/// </summary>
		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);

			itens.AddRange(collection.Cast<ContainerAcompanhamentoDePedidoItem>());
		}

		public override int Count
		{
			get { return itens.Count; }
		}

		/// <summary>
		/// Row ids equal positions, so they do not stay the same when the list changes.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];
			ViewHolder holder;
			if (convertView == null)
			{
				holder = new ViewHolder();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_acompanhamento_item, null, false);
				// The holder fields carry a PVPedido_ prefix, but they are bound to resource ids
				// without it.
				holder.PVPedido_ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
				holder.PVPedido_ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao);
				holder.PVPedido_ovTXT_UnidadeMedida = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UnidadeMedida);
				holder.PVPedido_ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
				holder.PVPedido_ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
				holder.PVPedido_ovTXT_ValorTotalItem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotalItem);
				holder.PVPedido_ovTXT_ValorUnidadeMedida = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnidadeMedida);
				holder.PVPedido_ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
				holder.PVPedido_ovTXT_ValorValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorUnitario);
				holder.PVPedido_ovTXT_ValorValorTotalItem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotalItem);
				convertView.Tag=holder;
            } 
			else
			{
				holder = (ViewHolder)convertView.Tag;
			}

			holder.PVPedido_ovTXT_Situacao.Text = item.Situacao;
			holder.PVPedido_ovTXT_ProdutoDescricao.Text = item.CodigoNomeProduto;

			// Labels are set on every call along with the values; otherwise a recycled row would
			// keep whatever it was given before.
			holder.PVPedido_ovTXT_UnidadeMedida.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_unidade_medida) + ":";
			holder.PVPedido_ovTXT_ValorUnidadeMedida.Text = item.NomeUnidadeDeMedida;

			holder.PVPedido_ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_quantidade) + ":";
			// Quantity is formatted with ToNumero(3), unlike the money values below, which use the
			// parameterless overload.
			holder.PVPedido_ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(3);

			// The label is the localized text, a space, the order's currency symbol and a colon.
			holder.PVPedido_ovTXT_ValorUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_valor_unitario) + " " + this.simboloMoeda + ":"; ;
			holder.PVPedido_ovTXT_ValorValorUnitario.Text = item.ValorUnitario.ToNumero();

			holder.PVPedido_ovTXT_ValorTotalItem.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_total) + " " + this.simboloMoeda + ":"; ;
			holder.PVPedido_ovTXT_ValorValorTotalItem.Text = item.ValorTotalItem.ToNumero();

			return convertView;
		}
	}
}
