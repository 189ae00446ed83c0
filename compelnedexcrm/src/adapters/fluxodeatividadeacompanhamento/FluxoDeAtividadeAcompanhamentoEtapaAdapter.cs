/*
 * Lists the stages of an activity flow for one follow-up, each row with a colour swatch and the
 * stage description. Before storing the list, the constructor drops the stage that holds
 * activities without a stage when the given follow-up has no activities in it. That stage
 * therefore appears only when it has content. Rows are recycled through a ViewHolder kept in the
 * view's Tag.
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
using CRM.DAO.interfaces;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.fluxodeatividadeacompanhamento
{
    public class FluxoDeAtividadeAcompanhamentoEtapaAdapter : ArrayAdapter<FluxoDeAtividadeEtapa>
    {
        FluxoDeAtividadeAcompanhamentoEtapaActivity context;

        List<FluxoDeAtividadeEtapa> itens { get; set; }

        public FluxoDeAtividadeAcompanhamentoEtapaAdapter(FluxoDeAtividadeAcompanhamentoEtapaActivity context, List<FluxoDeAtividadeEtapa> list, long IDFluxodeAtividadeAcompanhamento) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;

            // Only the first stage whose description matches the localized "without stage" text is
            // checked, and then every stage with that id is removed.
            var atividadesSemEtapa = list.Where(x => x.Descricao.Equals(TZ.TXT_ATIVIDADE_SEM_ETAPA())).FirstOrDefault();
            if (atividadesSemEtapa != null)
            {
                var atividadeAcompanhamentoBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO(null, null);
                if (atividadeAcompanhamentoBO.GetAtividadesPorEtapaEAcompanhamento(IDFluxodeAtividadeAcompanhamento, atividadesSemEtapa.IDFluxoDeAtividadeEtapa).ToList().Count == 0)
                    list = list.Where(x => x.IDFluxoDeAtividadeEtapa != atividadesSemEtapa.IDFluxoDeAtividadeEtapa).ToList();
            }

            // The base adapter received the list as passed in, while itens gets the filtered list,
            // and Count and GetView read itens. Example: stages A, B and the unassigned stage,
            // with no activities for this follow-up, give itens = A, B.
            this.itens = list;
        }

        /// <summary>
        /// Appends to both the base adapter and itens so that the displayed list stays in step.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<FluxoDeAtividadeEtapa>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Color;
            internal TextView ovTXT_Etapa;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder viewHolder = null;
            // The row is inflated and its child views cached only when there is no row to recycle.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
              
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ListItemFluxoDeAtividadeAcompanhamentoEtapaListagem, null);
                viewHolder.ovTXT_Color = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Color);
                viewHolder.ovTXT_Etapa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Etapa);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // Cor is parsed by Color.ParseColor, which accepts strings such as "#RRGGBB" and
            // throws on text it cannot parse.
            viewHolder.ovTXT_Color.SetBackgroundColor(Color.ParseColor(item.Cor));
            viewHolder.ovTXT_Etapa.Text = item.Descricao;
            return convertView;
        }
    }
}
