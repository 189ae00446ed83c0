/*
 * Drives the nested list inside each approval record, where each group is one stage whose header
 * shows its description and status. Each stage has one child row holding a plain ListView of that
 * stage's approvals. The stage data adapter fills that ListView, and it is sized at 375 pixels per
 * approval, the same amount the outer adapter's expand listener adds when the stage opens. The
 * adapter passes itself to the data adapter as its event listener.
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

	class PVPedidoInformacoesAprovacaoEtapasAdapter : BaseExpandableListAdapter, PVPedidoInformacoesAprovacaoEtapasDadosAdapter.EventListener {

		private ConsultaPVPedidoInformacoesAprovacaoActivity context;
		/// <summary>
		/// Stages of one approval record, shared by reference with the outer adapter and its expand
		/// and collapse listeners, so all of them agree on approval counts.
		/// </summary>
		List<ContainerInformacoesAprovacaoEtapa> listContainerInformacoesAprovacaoEtapa { get; set; }
		private List<ContainerBuscaPVPedidoInformacoesAprovacao> listContainerBuscaPVPedidoInformacoesAprovacao = new List<ContainerBuscaPVPedidoInformacoesAprovacao>();

		public PVPedidoInformacoesAprovacaoEtapasAdapter(ConsultaPVPedidoInformacoesAprovacaoActivity context, List<ContainerInformacoesAprovacaoEtapa> informacoesAprovacao) {
			this.context = context;
			this.listContainerInformacoesAprovacaoEtapa = informacoesAprovacao;
		}

		/// <summary>
		/// Caches the approvals ListView on the child row's Tag.
		/// </summary>
		class ViewHolder : Java.Lang.Object {
			internal ListView ovLV_EtapasAprovacaoDados;
			internal LinearLayout empty;
		}

		class ViewHolderPVPedido : Java.Lang.Object {
			internal TextView ovTXT_EtapaRegraBloqueio;
			internal TextView ovTXT_PVPedido_SituacaoEtapa;
			internal TextView ovTXT_PVPedido_ValorSituacaoEtapa;
		}

		public override int GroupCount {
			get {
				return listContainerInformacoesAprovacaoEtapa.Count;
			}
		}


		public override bool HasStableIds {
			get {
				return true;
			}
		}


		/// <summary>
		/// Child positions index the stage's approvals, but with one child per group only position
		/// 0 (the first approval) is reached here and in GetChildId.
		/// </summary>
		public override Java.Lang.Object GetChild(int groupPosition, int childPosition) {
			return new JavaObject<ContainerBuscaPVPedidoInformacoesAprovacao>(this.listContainerInformacoesAprovacaoEtapa[groupPosition].Aprovacoes[childPosition]);
		}

		public override long GetChildId(int groupPosition, int childPosition) {
			return this.listContainerInformacoesAprovacaoEtapa[groupPosition].Aprovacoes[childPosition].IDPVPedidoBloqueioEtapa;
		}

		/// <summary>
		/// One child per stage: that row's ListView lists all of the stage's approvals.
		/// </summary>
		public override int GetChildrenCount(int groupPosition) {
			return 1;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent) {
			var model = this.listContainerInformacoesAprovacaoEtapa[groupPosition].Aprovacoes.ElementAtOrDefault(childPosition);

			ViewHolder viewHolder;

			if (convertView == null) {
				viewHolder = new ViewHolder();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_pvpedido_informacoesaprovacao_dados_lista, null, false);

				viewHolder.ovLV_EtapasAprovacaoDados = convertView.FindViewById<ListView>(Resource.Id.ovLV_EtapasAprovacaoDados);
				convertView.Tag = viewHolder;
			} else {
				viewHolder = (ViewHolder)convertView.Tag;
			}

			// A new data adapter is built on each bind so recycled rows show this stage's
			// approvals. It is attached through RunOnUiThread, which runs it at once on the UI
			// thread or posts it there otherwise.
			var adapter = new PVPedidoInformacoesAprovacaoEtapasDadosAdapter(this.context, this.listContainerInformacoesAprovacaoEtapa[groupPosition].Aprovacoes, this);
			context.RunOnUiThread(() => {
				viewHolder.ovLV_EtapasAprovacaoDados.Adapter = adapter;
			});

			// The height equals approvals times 375 so it lines up with the expand listener: a
			// stage with 3 approvals gets 1125 here, and opening it adds 1125 to the outer list.
			var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, listContainerInformacoesAprovacaoEtapa[groupPosition].Aprovacoes.Count() * 375);
			viewHolder.ovLV_EtapasAprovacaoDados.LayoutParameters = layoutParams;

			return convertView;
		}

		public override Java.Lang.Object GetGroup(int groupPosition) {
			return new JavaObject<ContainerInformacoesAprovacaoEtapa>(this.listContainerInformacoesAprovacaoEtapa.ElementAt(groupPosition));
		}

		/// <summary>
		/// Ids are the 1-based position: stage 0 gets id 1.
		/// </summary>
		public override long GetGroupId(int groupPosition) {
			return groupPosition + 1;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent) {
			var model = this.listContainerInformacoesAprovacaoEtapa[groupPosition];

			ViewHolderPVPedido viewHolderPVPedido;

			if (convertView == null) {
				viewHolderPVPedido = new ViewHolderPVPedido();

				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_pvpedido_informacoesaprovacao_etapas_dados, null, false);

				viewHolderPVPedido.ovTXT_EtapaRegraBloqueio = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EtapaRegraBloqueio);
				viewHolderPVPedido.ovTXT_PVPedido_SituacaoEtapa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PVPedido_SituacaoEtapa);
				viewHolderPVPedido.ovTXT_PVPedido_ValorSituacaoEtapa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PVPedido_ValorSituacaoEtapa);

				convertView.Tag = viewHolderPVPedido;
			} else {
				viewHolderPVPedido = (ViewHolderPVPedido)convertView.Tag;
			}

			viewHolderPVPedido.ovTXT_EtapaRegraBloqueio.Text = model.EtapaDescricao;
			viewHolderPVPedido.ovTXT_PVPedido_SituacaoEtapa.Text = Drarator.Commom.TZ.TXT_APROVACAO_SITUACAOETAPA();
			viewHolderPVPedido.ovTXT_PVPedido_ValorSituacaoEtapa.Text = model.Situacao;

			return convertView;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition) {
			return true;
		}

		/// <summary>
		/// The body is empty: the listener contract is met, but no event changes this adapter.
		/// </summary>
		public void onEvent(int data) {
		}
	}


}
