/*
 * Fills the ListView of one stage with its approvals, one card per approval showing status,
 * date-time, approver, justification and requested correction under localized labels. It keeps its
 * own item list, and Count and GetView read from it, so neither the ArrayAdapter base list nor its
 * simple text layout is what appears on screen. Each card also gets a click listener for a
 * role-info icon, which opens a dialog listing the role and the users who hold it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Runtime;

using CRM;
using CRM.Entidades.container;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.pvpedido {

	internal class PVPedidoInformacoesAprovacaoEtapasDadosAdapter : ArrayAdapter<ContainerBuscaPVPedidoInformacoesAprovacao> {

		/// <summary>
		/// The same list object the caller passed, not a copy, so changes made by the caller, and
		/// by AddAll here, show up on both sides.
		/// </summary>
		private List<ContainerBuscaPVPedidoInformacoesAprovacao> itens { get; set; }
		EventListener listener;

		private ConsultaPVPedidoInformacoesAprovacaoActivity context;
		public PVPedidoInformacoesAprovacaoEtapasDadosAdapter(ConsultaPVPedidoInformacoesAprovacaoActivity context, List<ContainerBuscaPVPedidoInformacoesAprovacao> informacoesAprovacao, EventListener listener)
			: base(context, Android.Resource.Layout.SimpleListItem1) {
			this.context = context;
			this.listener = listener;
			this.itens = informacoesAprovacao;
		}

		/// <summary>
		/// Adds to the base ArrayAdapter and to itens. Count and GetView read only itens, so adding
		/// through the base alone would not change what is shown.
		/// </summary>
		public override void AddAll(System.Collections.ICollection collection) {
			base.AddAll(collection);
			itens.AddRange(collection.Cast<ContainerBuscaPVPedidoInformacoesAprovacao>());
		}

		internal class ViewHolder : Java.Lang.Object {
			internal TextView ovTXT_DataHoraAprovacao;
			internal TextView ovTXT_ValorDataHoraAprovacao;
			internal TextView ovTXT_Aprovador;
			internal TextView ovTXT_ValorAprovador;
			internal TextView ovTXT_Situacao;
			internal TextView ovTXT_ValorSituacao;
			internal TextView ovTXT_Correcao;
			internal TextView ovTXT_Justificativa;
			internal TextView ovTXT_ValorCorrecao;
			internal TextView ovTXT_ValorJustificativa;
			internal ImageView ovIV_InfoPapel;
		}

		public override int Count {
			get {
				return itens.Count;
			}
		}

		/// <summary>
		/// The id is the position, so an item's id changes if it moves.
		/// </summary>
		public override long GetItemId(int position) {
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {

			var model = this.itens[position];
			ViewHolder holder;

			if (convertView == null) {
				holder = new ViewHolder();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.consulta_pvpedido_informacoesaprovacao_etapas_dados_dados, null, false);

				holder.ovTXT_DataHoraAprovacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraAprovacao);
				holder.ovTXT_ValorDataHoraAprovacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataHoraAprovacao);
				holder.ovTXT_Aprovador = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Aprovador);
				holder.ovTXT_ValorAprovador = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAprovador);
				holder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
				holder.ovTXT_ValorSituacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSituacao);
				holder.ovTXT_Justificativa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Justificativa);
				holder.ovTXT_ValorJustificativa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorJustificativa);
				holder.ovTXT_Correcao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Correcao);
				holder.ovTXT_ValorCorrecao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCorrecao);
				holder.ovIV_InfoPapel = convertView.FindViewById<ImageView>(Resource.Id.iv_InfoPapelAprovacao);
				convertView.Tag = holder;
			} else {
				holder = (ViewHolder)convertView.Tag;
			}

			holder.ovTXT_Situacao.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_SITUACAO();
			holder.ovTXT_DataHoraAprovacao.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_DATAHORAETAPAAPROVACAO();
			holder.ovTXT_Justificativa.Text = Drarator.Commom.TZ.TXT_JUSTIFICATIVA();
			holder.ovTXT_Correcao.Text = Drarator.Commom.TZ.TXT_APROVACAO_CORRECAODESEJADA();

			// An empty enum description falls back to the localized pending text, so an approval
			// with no described status reads as pending.
			holder.ovTXT_ValorSituacao.Text = model.SituacaoEtapaAprovacao.GetEnumDescription().IsNullOrEmpty() ? Drarator.Commom.TZ.TXT_APROVACAO_SITUACAOETAPAPENDENTE() : model.SituacaoEtapaAprovacao.GetEnumDescription();
			// "HH" is the 24-hour clock, so 14:30 shows as 14:30; a null date
			// shows an empty string.
			holder.ovTXT_ValorDataHoraAprovacao.Text = model.DataHoraEtapaAprovacao != null ? model.DataHoraEtapaAprovacao.ToString("dd/MM/yyyy HH:mm") : "";
			holder.ovTXT_ValorJustificativa.Text = model.Justificativa;
			holder.ovTXT_ValorCorrecao.Text = model.DadosCorrecao;
			holder.ovTXT_Aprovador.Text = Drarator.Commom.TZ.TXT_APROVADOR();
			holder.ovTXT_ValorAprovador.Text = model.UsuarioPapelProcesso;

			// The icon is hidden on every bind, yet its click listener is still replaced each time
			// with one bound to this card's item, so a reused card never keeps the previous item.
			holder.ovIV_InfoPapel.Visibility = ViewStates.Gone;
			holder.ovIV_InfoPapel.SetOnClickListener(new InfoPapelClickListener(this.context, model, this.listener));

			return convertView;
		}

		/// <summary>
		/// Captures one approval item at bind time and, on tap, shows an OK dialog with that item's
		/// role and users.
		/// </summary>
		private class InfoPapelClickListener : Java.Lang.Object, View.IOnClickListener {

			PVPedidoItemAdapter adapter;
			ConsultaPVPedidoInformacoesAprovacaoActivity context;
			EventListener listener;
			ContainerBuscaPVPedidoInformacoesAprovacao item;

			public InfoPapelClickListener(ConsultaPVPedidoInformacoesAprovacaoActivity context, ContainerBuscaPVPedidoInformacoesAprovacao item, EventListener listener) {
				this.context = context;
				this.listener = listener;
				this.item = item;
			}

			/// <summary>
			/// Declared async void because the listener signature returns void, and the await lets
			/// the dialog run without blocking the click.
			/// </summary>
			public async void OnClick(View v) {

				// Message layout is label, ": ", role description, a blank line, then one user
				// name per line. For role R with users A and B the lines are "label: R", "", "A",
				// "B".
				var nMsg = Drarator.Commom.TZ.TXT_USUARIOSPAPELPROCESSO() + ": " + item.DescricaoPapel + "\n\n" + String.Join("\n", item.ListUsuariosPapel.Select(x => x.Nome));

				await Show_Dialog.Alert(Drarator.Commom.TZ.TXT_INFORMACOES_APROVADORES(), nMsg, false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE, null, true);

			}

		}

		/// <summary>
		/// Callback contract that the parent adapter implements. Here it is only stored and passed
		/// on to each click listener.
		/// </summary>
		public interface EventListener {
			void onEvent(int data);
		}
	}
}
