/*
 * Binds order items to list rows where items are picked for substitution. Count and GetView read
 * the adapter's own item list, and a separate list of selected items decides each row's checkbox
 * by matching IDPVPedidoItem. The order held in PVPedidoController.pvPedido supplies the currency
 * and campaign symbols, the decimal places and whether the delivery quantity row shows. Rows are
 * inflated once and reused through a ViewHolder kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.pvpedido
{
	internal class PVPedidoItemSubstituicaoAdapter : ArrayAdapter<PVPedidoItem>
	{
		private activities.pvpedido.PVPedidoPrincipalActivity context;
		private EventListener listener;
		private List<PVPedidoItem> itens { get; set; }
		private List<PVPedidoItem> itensSelecionados { get; set; }
		/// <summary>
		/// Both symbols are read when the adapter is created, so a later change to the order shows
		/// only after a new adapter is built.
		/// </summary>
		private string simboloMoeda = new PVMoedaBO(null, null).GetSimbolo(activities.pvpedido.PVPedidoController.pvPedido);
		private string simboloCampanha = new PVCampanhaTrocaProdutoAgricolaValorBO(null, null).GetSimbolo(activities.pvpedido.PVPedidoController.pvPedido);

		public PVPedidoItemSubstituicaoAdapter(activities.pvpedido.PVPedidoPrincipalActivity context, List<PVPedidoItem> list, List<PVPedidoItem> listSelecionados, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.itens = list;
			this.itensSelecionados = listSelecionados;
			this.listener = listener;
		}

		/// <summary>
		/// Count and GetView read itens, so added items must also be appended there or they never
		/// appear as rows.
		/// </summary>
		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			itens.AddRange(collection.Cast<PVPedidoItem>());
		}

		/// <summary>
		/// The count comes from itens rather than from the base adapter's storage.
		/// </summary>
		public override int Count
		{
			get { return itens.Count; }
		}

		/// <summary>
		/// The id is the row position, so it changes whenever items are added before it.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			PVPedidoItem item = itens[position];
			ViewHolder holder;

			// A layout is inflated only when there is no recycled view, and the holder caches the
			// child lookups so reused rows skip FindViewById.
			if (convertView == null)
			{
				holder = new ViewHolder();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.tela_pv_item_substituicao_adapter, null);

				holder.ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao);
				holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
				holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
				holder.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
				holder.ovTXT_ValorValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorUnitario);
				holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
				holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
				holder.ovTXT_ValorQuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidadeParaEntrega);
				holder.ovTXT_QuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeParaEntrega);
				holder.ovLL_QuantidadeParaEntrega = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_QuantidadeParaEntrega);
				holder.ovCB_SelecionaItem = convertView.FindViewById<CheckBox>(Resource.Id.ovCB_SelecionaItem);
				
				convertView.Tag = holder;
			}
			else
			{
				holder = (ViewHolder)convertView.Tag;
			}

			holder.ovTXT_ProdutoDescricao.Text = item.ProdutoEntidade?.Descricao;
			holder.ovTXT_Quantidade.Text = Application.Context.Resources.GetString(Resource.String.Quantidade) + ":";
			holder.ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(3);
			holder.ovTXT_ValorUnitario.Text = Application.Context.Resources.GetString(Resource.String.ValorUnitario) + " " + simboloMoeda + ":";
			holder.ovTXT_ValorValorUnitario.Text = item.ValorUnitarioLiquido.ToNumero(2);
			holder.ovTXT_ValorTotal.Text = Application.Context.Resources.GetString(Resource.String.ValorTotal) + " " + simboloMoeda + ":";
			holder.ovTXT_ValorValorTotal.Text = item.ValorTotalLiquido.ToNumero(2);
			holder.ovTXT_QuantidadeParaEntrega.Text = Application.Context.Resources.GetString(Resource.String.QuantidadeParaEntrega) + " " + simboloCampanha + ":";
			
			// This defaults to 4 decimals when the order has no exchange campaign. Otherwise the
			// campaign's QuantidadeCasasQTDTotalEntrega is used, so a value of 2 shows 12.5 as two
			// decimal places.
			int ovDecimaisNumero = 4;
			if (activities.pvpedido.PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null)
			{
				ovDecimaisNumero = activities.pvpedido.PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.QuantidadeCasasQTDTotalEntrega;
			}
			holder.ovTXT_ValorQuantidadeParaEntrega.Text = item.QuantidadeProdutoAgricolaTroca.ToNumero(ovDecimaisNumero);
			
			// The visibility is set in both branches because a recycled row keeps whatever
			// visibility its previous binding gave it.
			if (activities.pvpedido.PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && activities.pvpedido.PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.Troca)
			{
				holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Visible;
			}
			else
			{
				holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Gone;
			}

			// The check is matched by ID, not by reference, and recomputed on every bind so a
			// recycled row does not keep an earlier tick.
			holder.ovCB_SelecionaItem.Checked = itensSelecionados.Any(x => x.IDPVPedidoItem == item.IDPVPedidoItem);

			return convertView;
		}

		/// <summary>
		/// The holder derives from Java.Lang.Object because only Java objects can be stored in a
		/// view's Tag.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView ovTXT_ProdutoDescricao;
			internal TextView ovTXT_Quantidade;
			internal TextView ovTXT_ValorQuantidade;
			internal TextView ovTXT_ValorValorUnitario;
			internal TextView ovTXT_ValorUnitario;
			internal TextView ovTXT_ValorValorTotal;
			internal TextView ovTXT_ValorTotal;
			internal TextView ovTXT_ValorQuantidadeParaEntrega;
			internal TextView ovTXT_QuantidadeParaEntrega;
			internal LinearLayout ovLL_QuantidadeParaEntrega;
			internal CheckBox ovCB_SelecionaItem;
			internal ImageView ovIV_Excluir;
		}

		/// <summary>
		/// The callback receives an int and returns a Task, so the caller can await it.
		/// </summary>
		public interface EventListener
		{
			Task onEvent(int data);
		}
	}
}
