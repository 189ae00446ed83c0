/*
 * Binds each invoice item of an order to a row of the item_pvpedido_acompanhamento_movimentacao
 * layout for the movement activity. The list given to the constructor is kept in itens, and Count,
 * GetView and AddAll all work through it. GetView reuses the ViewHolder stored in a recycled row's
 * Tag and fills the invoice number, date, quantity and money fields at once. It also queues work
 * on the UI thread that looks up the order item and writes the product description later. Posicao
 * in the holder ties that pending lookup to the row's current position.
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
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.adapters.pvpedido
{
	/// <summary>
	/// Lists an order's invoice movements, one row per invoice item, with the product description
	/// loaded on demand.
	/// </summary>
	class PVPedidoAcompanhamentoMovimentacaoAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoItemNotaFiscal>
	{
		private ConsultaPVPedidoAcompanhamentoMovimentacaoActivity context;
		/// <summary>
		/// Count and GetView read rows from this list rather than from the base adapter, so it must
		/// hold every item meant to be shown.
		/// </summary>
		private List<ContainerAcompanhamentoDePedidoItemNotaFiscal> itens { get; set; }
		/// <summary>
		/// Currency symbol taken once from the current order when the adapter is created.
		/// </summary>
		private string simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);

		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView PVPedido_ovTXT_NumeroNotaFiscal;
			internal TextView PVPedido_ovTXT_Produto;
			internal TextView PVPedido_ovTXT_UnidadeMedida;
			internal TextView PVPedido_ovTXT_Quantidade;
			internal TextView PVPedido_ovTXT_ValorUnitario;
			internal TextView PVPedido_ovTXT_ValorTotalItem;
			internal TextView PVPedido_ovTXT_ValorDataMovimento;
			internal TextView PVPedido_ovTXT_ValorUnidadeMedida;
			internal TextView PVPedido_ovTXT_ValorQuantidade;
			internal TextView PVPedido_ovTXT_ValorValorUnitario;
			internal TextView PVPedido_ovTXT_ValorValorTotalItem;
			/// <summary>
			/// The position this row was last bound to; GetView sets it before starting the lookup,
			/// and the lookup compares it with its captured position so a row reused for another
			/// item is not overwritten.
			/// </summary>
			internal int Posicao;
		}

		public PVPedidoAcompanhamentoMovimentacaoAdapter(ConsultaPVPedidoAcompanhamentoMovimentacaoActivity context,
											List<ContainerAcompanhamentoDePedidoItemNotaFiscal> list)
			: base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		/// <summary>
		/// Both appends are needed: Count reads itens, so without the AddRange the new items would
		/// never appear as rows. Duplicates are appended as they are.
		/// </summary>
		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);

			itens.AddRange(collection.Cast<ContainerAcompanhamentoDePedidoItemNotaFiscal>());
		}

		public override int Count
		{
			get { return itens.Count; }
		}

		public override long GetItemId(int position)
		{
			// The position doubles as the id, so an item's id changes if the list is reordered.
			return position;
		}

		/// <summary>
		/// Fixed fields are filled straight away; the product name is loaded asynchronously after
		/// the row is returned.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];
			ViewHolder holder;
			if (convertView == null)
			{
				holder = new ViewHolder();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_acompanhamento_movimentacao, null, false);
				holder.PVPedido_ovTXT_NumeroNotaFiscal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NumeroNotaFiscal);
				holder.PVPedido_ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
				holder.PVPedido_ovTXT_UnidadeMedida = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UnidadeMedida);
				holder.PVPedido_ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
				holder.PVPedido_ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
				holder.PVPedido_ovTXT_ValorTotalItem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotalItem);
				holder.PVPedido_ovTXT_ValorDataMovimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataMovimento);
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

			// Shows "..." until the item lookup finishes; a failed lookup or a missing product
			// leaves the text null.
			holder.Posicao = position;
			context.RunOnUiThread(async () => {
				// If the row was rebound to another position before this action began, both the
				// placeholder and the lookup are skipped. For example, a row queued for position 2
				// but rebound to 9 has Posicao 9 and returns here.
				if (holder.Posicao != position)
					return;
				holder.PVPedido_ovTXT_Produto.Text = "...";
				// The awaited lookup finishes after GetView has returned, so if the row was
				// recycled meanwhile, its result is discarded.
				PVPedidoItem _PVPedidoItem = await new PVPedidoItemBO().GetAsync( item.IDPVPedidoItem 
						, true
						, false
						, true
						, false
				);
				if (holder.Posicao != position)
					return;
				holder.PVPedido_ovTXT_Produto.Text = _PVPedidoItem?.ProdutoEntidade?.Descricao;
			});

			holder.PVPedido_ovTXT_NumeroNotaFiscal.Text = item.NumeroNotaFiscal;
			holder.PVPedido_ovTXT_ValorDataMovimento.Text = item.DataMovimento.ToShortDateString();

			holder.PVPedido_ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_quantidade) + ":";
			// Quantity uses three decimals; money values use ToNumero's default.
			holder.PVPedido_ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(3);

			// With a null symbol the concatenation treats it as empty, giving the label followed
			// by " :".
			holder.PVPedido_ovTXT_ValorUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_valor_unitario) + " " + this.simboloMoeda + ":";
			holder.PVPedido_ovTXT_ValorValorUnitario.Text = item.ValorUnitario.ToNumero();

			holder.PVPedido_ovTXT_ValorTotalItem.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_total) + " " + this.simboloMoeda + ":";
			// The row total is read from ValorTotalItens and uses ToNumero's default formatting,
			// like the unit value.
			holder.PVPedido_ovTXT_ValorValorTotalItem.Text = item.ValorTotalItens.ToNumero();

			return convertView;
		}
	}
}
