/*
 * Builds the rows of an Android list of plantio listing containers, using the activity type given
 * at construction and each item's IDPlantio to choose between two row layouts. For Biofabrica,
 * Servico and MonitorarNFe, every row shows a description and status. Other activity types show
 * area, planted area and cultivar, except items with IDPlantio -1, which get a fixed pending
 * classification-document row. Count and GetView read the list held in itens, and AddAll appends
 * to both the base adapter and that list.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
	public class FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter : ArrayAdapter<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>
	{
		/// <summary>
		/// Held as the concrete activity so GetView can use its LayoutInflater.
		/// </summary>
		FluxoDeAtividadeAcompanhamentoPlantioActivity context;

		/// <summary>
		/// Fixed for the adapter's lifetime and checked on every GetView call to pick the layout
		/// family.
		/// </summary>
		private FluxoDeAtividadeEtapaAtividadeAtividade atividade;

		/// <summary>
		/// The list passed to the constructor, indexed by position in GetView.
		/// </summary>
		List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> itens { get; set; }		

		private ServicoBO ServicoBO = new ServicoBO();

		public FluxoDeAtividadeAcompanhamentoPlantioListagemAdapter(FluxoDeAtividadeAcompanhamentoPlantioActivity context, List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> list, FluxoDeAtividadeEtapaAtividadeAtividade Atividade) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			this.itens = list;
			this.atividade = Atividade;
		}

		/// <summary>
		/// Calls the base AddAll and then appends the same items to itens, so Count and GetView see
		/// them.
		/// </summary>
		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			itens.AddRange(collection.Cast<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem>());
		}
		

		/// <summary>
		/// Reports the size of itens rather than the base adapter's count.
		/// </summary>
		public override int Count
		{
			get
			{
				return itens.Count;
			}
		}

		/// <summary>
		/// The row id is the position itself, so position 3 has id 3.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View? convertView, ViewGroup parent)
		{

			// A default container is rendered when the list is empty or the index lookup throws,
			// since the empty catch swallows the exception.
			ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem item = new ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem();
						
			try
			{
				if (itens != null && itens.Count > 0)
				{
					item = itens[position];
				}
			}
			catch
			{

			}
			// A fresh holder and view are created on every call, and the incoming convertView is
			// never reused.
			var viewHolder = new ViewHolder();

			if (this.atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Biofabrica || this.atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Servico || this.atividade == FluxoDeAtividadeEtapaAtividadeAtividade.MonitorarNFe)
			{
				// All three activity types share this layout, and only Servico also looks up the
				// service row views.
				convertView = context.LayoutInflater.Inflate(Resource.Layout.FluxoDeAtividade_Acompanhamento_Plantio_ItemListar_Atividade, null);
				viewHolder.ovTXT_DescricaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoAtividade);
				viewHolder.ovTXT_SituacaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SituacaoAtividade);
				if (this.atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Servico)
				{
					viewHolder.ovTXT_Servico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Servico);
					viewHolder.ovTBR_Servico = convertView.FindViewById<TableRow>(Resource.Id.ovTBR_Servico);
				}
			}
			else
			{
				// The -1 marker selects the activity-style layout even outside those three types.
				if (item.IDPlantio == -1)
				{
					convertView = context.LayoutInflater.Inflate(Resource.Layout.FluxoDeAtividade_Acompanhamento_Plantio_ItemListar_Atividade, null);
					viewHolder.ovTXT_DescricaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoAtividade);
					viewHolder.ovTXT_SituacaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SituacaoAtividade);
				}
				else
				{
					convertView = context.LayoutInflater.Inflate(Resource.Layout.FluxoDeAtividade_Acompanhamento_Plantio_ItemListar, null);
					viewHolder.ovTXT_DescricaoArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoArea);
					viewHolder.ovTXT_Area = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Area);
					viewHolder.ovTXT_Cultivar = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Cultivar);
				}
			}

			convertView.Tag = viewHolder;
			viewHolder = (ViewHolder)convertView.Tag;

			// Repeats the layout test above, so the fields set here are exactly those found during
			// inflation.
			if (this.atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Biofabrica && this.atividade != FluxoDeAtividadeEtapaAtividadeAtividade.Servico && this.atividade != FluxoDeAtividadeEtapaAtividadeAtividade.MonitorarNFe)
			{
				if (item.IDPlantio != -1)
				{
					viewHolder.ovTXT_DescricaoArea.Text = item.Descricao;
					viewHolder.ovTXT_Area.Text = item.AreaPlantio;
					viewHolder.ovTXT_Cultivar.Text = item.Cultivar;
				}
				else
				{
					// The description comes from the enum's description, not from the item.
					viewHolder.ovTXT_DescricaoAtividade.Text = FluxoDeAtividadeEtapaAtividadeAtividade.VisualizarDocumentoDeClassificacao.GetEnumDescription();
					viewHolder.ovTXT_SituacaoAtividade.Text = Drarator.Commom.TZ.TXT_PENDENTE();					
				}
			}
			else
			{
				viewHolder.ovTXT_DescricaoAtividade.Text = item.Descricao;
				// A non-null Datahora replaces the situation text. For example, an item with
				// Situacao set and Datahora null shows Situacao.
				viewHolder.ovTXT_SituacaoAtividade.Text = item.Datahora == null ? item.Situacao : item.Datahora.Value.ToString(); ;
				// The service row is made visible only for Servico items whose IDChave is neither
				// null nor -1.
				if (this.atividade == FluxoDeAtividadeEtapaAtividadeAtividade.Servico && item.IDChave != null && item.IDChave != -1)
				{
					viewHolder.ovTXT_Servico.Text = ServicoBO.GetServicoPorServicoAtendimento(item.IDChave.Value).Descricao.ToUpper() ;
					viewHolder.ovTBR_Servico.Visibility = ViewStates.Visible;
				}				
			}
			
			return convertView;
		}

		/// <summary>
		/// Extends Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView ovTXT_DescricaoArea;
			internal TextView ovTXT_Area;
			internal TextView ovTXT_Cultivar;
			internal TextView ovTXT_DescricaoAtividade;
			internal TextView ovTXT_SituacaoAtividade;
			internal TextView ovTXT_Servico;
			internal TableRow ovTBR_Servico;
		}
	}
}
