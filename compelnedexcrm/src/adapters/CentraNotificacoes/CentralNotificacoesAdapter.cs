/*
 * Shows notifications as an expandable list in which each notification is one group with exactly
 * one child. The group row shows the title and an unread marker. The child row shows the
 * description with its HTML tags turned into plain text and, for MensagemCRM items, an author and
 * date line. Binding the child of an unread notification sets Lida to 1 on the shared Notificacao
 * object and saves it through NotificacaoBO, so the group's marker goes away the next time that
 * group row is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.Regras.utils;

namespace com.pelnedex.crm.adapters.CentraNotificacoes
{
	/// <summary>
	/// Works directly on the caller's list in itens. Group positions index into it, so every lookup
	/// expects a position within its range.
	/// </summary>
	class CentralNotificacoesAdapter : BaseExpandableListAdapter
	{
		Activity context;
		public System.Collections.Generic.List<Notificacao> itens { get; set; }
        
		public CentralNotificacoesAdapter(Activity context, List<Notificacao> list)
		{
			this.context = context;
			this.itens = list;
		}

		public override int GroupCount
		{
			get
			{
				 return itens.Count; 
			}
		}

		public override bool HasStableIds
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// childPosition is not used, since a group's single child wraps the same Notificacao as
		/// the group itself.
		/// </summary>
		public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
		{
		  return new JavaObject<Notificacao>(itens[groupPosition]);
        }
		
		/// <summary>
		/// Child ids come from the notification's IDNotificacao, while group ids below are the
		/// position plus one, so position 0 gives id 1.
		/// </summary>
		public override long GetChildId(int groupPosition, int childPosition)
		{
			return (itens[groupPosition].IDNotificacao);
		}

		public override int GetChildrenCount(int groupPosition)
		{
			return 1;
		}

		public override Java.Lang.Object GetGroup(int groupPosition)
		{
		   // This returns the item at the group position.
		   return new JavaObject<Notificacao>(itens.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
		{
            return groupPosition + 1;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded,View convertView, ViewGroup parent)
		{
			var item = this.itens[groupPosition];
			ViewHolder holder;
			// Rows are recycled. A new row is inflated, and its views cached in a ViewHolder kept
			// in Tag, only when convertView is null; otherwise the cached holder is reused.
			if (convertView == null)
			{
				holder = new ViewHolder();
				convertView = context.LayoutInflater.Inflate(Resource.Layout.item_notificacoes, null);
				holder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.centralNotificacoes_titulo);
				holder.ovIC_NaoLido = convertView.FindViewById<LinearLayout>(Resource.Id.centralNotificacoes_icNaoLido);
				convertView.Tag = holder;
			}
			else
				holder = (ViewHolder)convertView.Tag;

			// Both branches set the visibility so a recycled row never keeps the marker of the
			// notification it showed before. Only Lida == 1 hides the marker; any other value
			// shows it.
			if (item.Lida == 1)
			{
				holder.ovIC_NaoLido.Visibility = ViewStates.Gone;
			}
			else
			{
				holder.ovIC_NaoLido.Visibility = ViewStates.Visible;
			}

			// Titulo is rewritten on the item itself, so the icon markup is stripped and
			// TraduzTexto applied again each time this row is bound.
			item.Titulo = item.Titulo.Replace("<i class=\"fa fa-birthday-cake\"></i>", "");
			item.Titulo = TZUtils.TraduzTexto(item.Titulo);
			// ParseASCII_TO_UTF8 is applied only to MensagemCRMChat notifications; every other
			// type shows the translated title as it is.
			holder.ovTXT_Titulo.Text = item.Tipo == DCTipoNotificacao.MensagemCRMChat ? item.Titulo.ParseASCII_TO_UTF8() : item.Titulo;
			

			return convertView;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild,
		   View convertView, ViewGroup parent)
		{

			ViewHolderCentral holder;

			var notificacaoCanonica = this.itens[groupPosition];
			if (convertView == null)
			{
				holder = new ViewHolderCentral();
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.itemChild_notificacoes, null, false);
				holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.centralNotificacoes_descricao);
				holder.ovTXT_DataHora = convertView.FindViewById<TextView>(Resource.Id.centralNotificacoes_dataHora);
				convertView.Tag = holder;
			}
			else
				holder = (ViewHolderCentral)convertView.Tag;

			// The replacements run in order. CR/LF pairs are dropped and the br variants become
			// newlines. Double spaces are removed before "</td>" is turned into three spaces, so
			// that padding survives. For example, "<tr><td class='td-aniv-left'>A</td><td
			// class='td-aniv-right'>B</td></tr>" becomes "A   B   \n".
			var notificacaoEditada = notificacaoCanonica.Descricao;
			notificacaoEditada = notificacaoEditada.Replace("\r\n", "");
			notificacaoEditada = notificacaoEditada.Replace("<br/>", "\n");
			notificacaoEditada = notificacaoEditada.Replace("<br />", "\n");
			notificacaoEditada = notificacaoEditada.Replace("  ", "");
			notificacaoEditada = notificacaoEditada.Replace("<strong>", "");
			notificacaoEditada = notificacaoEditada.Replace("</strong>", "");
			notificacaoEditada = notificacaoEditada.Replace("<table style='width=100%'>", "");
			notificacaoEditada = notificacaoEditada.Replace("<tr class='tr-aniv-top'>", "");
			notificacaoEditada = notificacaoEditada.Replace("<td class='td-aniv-left'>", "");
			notificacaoEditada = notificacaoEditada.Replace("<td class='td-aniv-right'>", "");
			notificacaoEditada = notificacaoEditada.Replace("</td>", "   ");
			notificacaoEditada = notificacaoEditada.Replace("</tr>", "\n");
			notificacaoEditada = notificacaoEditada.Replace("<tr>", "");
			notificacaoEditada = notificacaoEditada.Replace("</table>", "");
			notificacaoEditada = notificacaoEditada.Replace("<br>", "\n");
			notificacaoEditada = notificacaoEditada.Replace("</br>", "");
			notificacaoEditada = notificacaoEditada.Replace("<b>", "");
			notificacaoEditada = notificacaoEditada.Replace("</b>", "");
			
			holder.ovTXT_Descricao.Text = notificacaoCanonica.Tipo == DCTipoNotificacao.MensagemCRMChat ? notificacaoEditada.ParseASCII_TO_UTF8() : notificacaoEditada;

			// The else branch hides the line again so a recycled row that last showed a
			// MensagemCRM item does not keep its old author and date text.
			if(notificacaoCanonica.Tipo == DCTipoNotificacao.MensagemCRM)
			{
				holder.ovTXT_DataHora.Text = Drarator.Commom.TZ.TXT_DE_AS(notificacaoCanonica.NomeUsuarioCadastro, notificacaoCanonica.DataCadastro.ToShortDateString(), notificacaoCanonica.DataCadastro.ToShortTimeString());
				holder.ovTXT_DataHora.Visibility = ViewStates.Visible;
			}
			else holder.ovTXT_DataHora.Visibility = ViewStates.Gone;

			// Marks the notification as read only the first time its child is shown. The flag is
			// changed in memory and then persisted, so an item already at 1 causes no further
			// save.
			if (notificacaoCanonica.Lida == 0)
			{
				notificacaoCanonica.Lida = 1;

				new NotificacaoBO().SalvarComoLida(notificacaoCanonica);
			}
				
			return convertView;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			return true;
		}

		/// <summary>
		/// Holds the views of a group row. It extends Java.Lang.Object because View.Tag stores Java
		/// objects.
		/// </summary>
		class ViewHolder : Java.Lang.Object
		{
			internal TextView ovTXT_Titulo;
			internal LinearLayout ovIC_NaoLido;
		}

		class ViewHolderCentral : Java.Lang.Object
		{
			internal TextView ovTXT_Descricao;
			internal TextView ovTXT_DataHora;
		}
	}

	
}
