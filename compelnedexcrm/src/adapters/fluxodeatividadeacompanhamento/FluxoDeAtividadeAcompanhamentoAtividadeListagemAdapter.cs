/*
 * Binds the activities of a follow-up to list rows. Each row shows the activity's description, its
 * timestamp or situation, and, for service activities, the linked service. GetView reuses recycled
 * rows through a ViewHolder stored in the view's Tag. It reads from itens, which AddAll keeps in
 * step with the base adapter. For service rows it looks up the service through the adapter's
 * ServicoBO on every bind, so each displayed service row costs one lookup.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using Android.Support.V4.Content;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using CRM.Entidades.enums;
using com.pelnedex.crm.adapters.FluxoDeAtividadeAcompanhamento;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    public class FluxoDeAtividadeAcompanhamentoAtividadeListagemAdapter : ArrayAdapter<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>
    {
        FluxoDeAtividadeAcompanhamentoAtividadeActivity context;

        /// <summary>
        /// Backing list read by Count and GetView; it is the same instance that was passed to the
        /// constructor.
        /// </summary>
        List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> itens { get; set; }

        public FluxoDeAtividadeAcompanhamentoAtividadeListagemAdapter(FluxoDeAtividadeAcompanhamentoAtividadeActivity context, List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Adds to both the base adapter and itens, since only itens drives Count and GetView.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem>());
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
        /// A single business object, created with null arguments, shared by every GetView call of
        /// this adapter.
        /// </summary>
        ServicoBO ServicoBO = new ServicoBO(null, null);

        /// <summary>
        /// Caches a row's child views so a recycled row skips the FindViewById calls. It extends
        /// Java.Lang.Object so it can be stored in the view's Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_DescricaoAtividade;
            internal TextView ovTXT_SituacaoAtividade;
            internal TextView ovTXT_Servico;
            internal TableRow ovTBR_Servico;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder viewHolder = null;
            // A null convertView means no row is available for reuse, so one is inflated, its
            // children are looked up once and the holder is attached. Otherwise the holder is
            // taken back from the Tag.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ListItemFluxoDeAtividadeAcompanhamentoAtividadeListagem, null);
                viewHolder.ovTXT_DescricaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoAtividade);
                viewHolder.ovTXT_SituacaoAtividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SituacaoAtividade);
                viewHolder.ovTXT_Servico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Servico);
                viewHolder.ovTBR_Servico = convertView.FindViewById<TableRow>(Resource.Id.ovTBR_Servico);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // The service row is shown only for activities whose description equals the localized
            // service text and whose key is neither null nor -1. Every other path sets the row to
            // Gone. That is needed because a recycled row may still be showing a previous item's
            // service.
            if (item.Descricao == TZ.TXT_SERVICO())
            {
                if (item.IDChave != null && item.IDChave != -1)
                {
                    // The text is cleared first so a recycled row does not keep the previous
                    // item's service, and the lookup runs for this item.
                    viewHolder.ovTXT_Servico.Text = String.Empty;
                    if (String.IsNullOrEmpty(viewHolder.ovTXT_Servico.Text))
                    {
                        // The check above excludes a null key, so IDChave.Value is safe here.
                        var servico = ServicoBO.GetServicoPorServicoAtendimento(item.IDChave.Value);

                        viewHolder.ovTXT_Servico.Text = servico.Descricao.ToUpper();
                        viewHolder.ovTBR_Servico.Visibility = ViewStates.Visible;
                    }

                    if (!String.IsNullOrEmpty(viewHolder.ovTXT_Servico.Text) && viewHolder.ovTBR_Servico.Visibility != ViewStates.Visible)
                        viewHolder.ovTBR_Servico.Visibility = ViewStates.Visible;
                }
                else viewHolder.ovTBR_Servico.Visibility = ViewStates.Gone;
            }
            else viewHolder.ovTBR_Servico.Visibility = ViewStates.Gone;

            viewHolder.ovTXT_DescricaoAtividade.Text = item.Descricao;
            // Shows the timestamp when the activity has one and the situation text otherwise; for
            // example, a null Datahora shows Situacao.
            viewHolder.ovTXT_SituacaoAtividade.Text = item.Datahora == null ? item.Situacao : item.Datahora.Value.ToString();
            return convertView;
        }
    }
}
