/*
 * Feeds the top level of an order's approval screen, where each group is one approval record shown
 * as a header with its date-time and status. Each group has a single child row that hosts a nested
 * expandable list of that record's stages, driven by the stages adapter. The nested list sits
 * inside another list, so the child row gives it a fixed height of one row per stage. It also
 * installs expand and collapse listeners that add or remove the rows of each stage as it opens or
 * closes. The view holders cache looked-up widgets on the Tag of recycled views.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

using CRM.Entidades.container;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.pvpedido {
	using CRM;

	class PVPedidoInformacoesAprovacaoAdapter : BaseExpandableListAdapter {

		private ConsultaPVPedidoInformacoesAprovacaoActivity context;
		/// <summary>
		/// Approval records, one per group, held by reference, so the group count and rows follow
		/// the caller's list.
		/// </summary>
		List<ContainerInformacoesAprovacao> listContainerBuscaPVPedidoInformacoesAprovacao { get; set; }
		List<ContainerBuscaPVPedidoInformacoesAprovacao> listContainerBuscaPVPedidoInformacoesAprovacaoChild { get; set; }


		public PVPedidoInformacoesAprovacaoAdapter(ConsultaPVPedidoInformacoesAprovacaoActivity context, List<ContainerInformacoesAprovacao> informacoesAprovacao) {
			this.context = context;
			this.listContainerBuscaPVPedidoInformacoesAprovacao = informacoesAprovacao;

		}

		#region Estruturas

		/// <summary>
		/// Holds the nested stage list of a child row and is stored on the row's Tag, so recycled
		/// rows skip FindViewById.
		/// </summary>
		class ViewHolder : Java.Lang.Object {
			internal ExpandableListView ovELV_InformacoesAprovacaoEtapas;
			internal LinearLayout empty;
		}

		class ViewHolderPVPedido : Java.Lang.Object {
			internal TextView ovTXT_ValorDataHoraAprovacaoCabecalho;
			internal TextView ovTXT_Situacao_Pedido;
			internal TextView ovTXT_ValorSituacao_Pedido;
		}

		#endregion

		public override int GroupCount {
			get {
				return listContainerBuscaPVPedidoInformacoesAprovacao.Count;
			}
		}


		public override bool HasStableIds {
			get {
				return true;
			}
		}


		/// <summary>
		/// Child positions index the stage list, but each group reports one child, so only position
		/// 0 (the first stage) is reached here and in GetChildId.
		/// </summary>
		public override Java.Lang.Object GetChild(int groupPosition, int childPosition) {
			return new JavaObject<ContainerInformacoesAprovacaoEtapa>(this.listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa[childPosition]);
		}

		public override long GetChildId(int groupPosition, int childPosition) {
			return this.listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa[childPosition].IDPVPedidoBloqueioEtapa;
		}

		/// <summary>
		/// One child per group: that single row holds the nested list with every stage, not one row
		/// per stage.
		/// </summary>
		public override int GetChildrenCount(int groupPosition) {
			return 1;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent) {
			var model = this.listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa.ElementAtOrDefault(childPosition);

			ViewHolder viewHolder;
			if (convertView == null) {
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_pvpedido_aprovacao_tab_child, null, false);

				viewHolder.ovELV_InformacoesAprovacaoEtapas = convertView.FindViewById<ExpandableListView>(Resource.Id.ovELV_InformacoesAprovacaoEtapas);
				convertView.Tag = viewHolder;
			} else {
				viewHolder = (ViewHolder)convertView.Tag;
			}

			// A new nested adapter and new listeners are set on every call, recycled rows
			// included, so a reused row shows this group's stages and not those of its previous
			// group.
			var adapter = new PVPedidoInformacoesAprovacaoEtapasAdapter(this.context, listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa);
			viewHolder.ovELV_InformacoesAprovacaoEtapas.SetAdapter(adapter);

			// The starting height has every stage collapsed, at one 375 row per stage: 4 stages
			// give 1500. The listeners then add or remove 375 per approval as stages open and
			// close.
			var rowHeight = 375;
			var totalRowHeight = rowHeight * listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa.Count();

			viewHolder.ovELV_InformacoesAprovacaoEtapas.SetOnGroupExpandListener(new InformacoesAprovacaoEtapasOnGroupExpandListener(this.context, listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa, viewHolder.ovELV_InformacoesAprovacaoEtapas, rowHeight));
			viewHolder.ovELV_InformacoesAprovacaoEtapas.SetOnGroupCollapseListener(new InformacoesAprovacaoEtapasOnGroupCollapseListener(this.context, listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition].InformacoesEtapa, viewHolder.ovELV_InformacoesAprovacaoEtapas, rowHeight));

			// Written on each bind, so the height is recomputed from the stage count instead of
			// being carried over from an earlier use of the row.
			var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, totalRowHeight);
			viewHolder.ovELV_InformacoesAprovacaoEtapas.LayoutParameters = layoutParams;

			return convertView;
		}

		public override Java.Lang.Object GetGroup(int groupPosition) {
			return new JavaObject<ContainerInformacoesAprovacao>(this.listContainerBuscaPVPedidoInformacoesAprovacao.ElementAt(groupPosition));
		}

		/// <summary>
		/// Ids are the 1-based position: group 0 gets id 1.
		/// </summary>
		public override long GetGroupId(int groupPosition) {
			return groupPosition + 1;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent) {
			var model = this.listContainerBuscaPVPedidoInformacoesAprovacao[groupPosition];

			ViewHolderPVPedido viewHolderPVPedido;

			if (convertView == null) {
				viewHolderPVPedido = new ViewHolderPVPedido();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_pvpedido_informacoesaprovacao_child, null, false);

				viewHolderPVPedido.ovTXT_ValorDataHoraAprovacaoCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataHoraAprovacaoCabecalho);
				viewHolderPVPedido.ovTXT_Situacao_Pedido = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao_Pedido);
				viewHolderPVPedido.ovTXT_ValorSituacao_Pedido = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSituacao_Pedido);

				convertView.Tag = viewHolderPVPedido;
			} else {
				viewHolderPVPedido = (ViewHolderPVPedido)convertView.Tag;
			}

			viewHolderPVPedido.ovTXT_ValorDataHoraAprovacaoCabecalho.Text = model.DataHoraAprovacao;
			viewHolderPVPedido.ovTXT_Situacao_Pedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_SITUACAODOPEDIDO();
			viewHolderPVPedido.ovTXT_ValorSituacao_Pedido.Text = model.Situacao;

			return convertView;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition) {
			return true;
		}

		/// <summary>
		/// Builds a standalone nested list 100 pixels high with no dividers and no group indicator
		/// arrow. Its AbsListView layout params are the kind a view placed directly in a list row
		/// takes.
		/// </summary>
		public ExpandableListView getExpandableListView() {
			ExpandableListView expandableListView = new ExpandableListView(this.context);
			var layoutParams = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, 100);
			expandableListView.LayoutParameters = layoutParams;

			expandableListView.DividerHeight = 0;
			expandableListView.SetChildDivider(null);
			expandableListView.SetGroupIndicator(null);

			return expandableListView;
		}

	}

}
