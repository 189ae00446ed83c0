/*
 * Lists the attachments of a questionnaire answer, one row per
 * QuestionarioGeralAplicadoRespostaAnexo showing its NomeAnexo and, when present, a labelled and
 * shortened Descricao. The activity supplies the list. AddAll extends it alongside the base
 * adapter because Count and GetView read only itens. Rows are recycled through a ViewHolder stored
 * in the view's Tag, and each bind sets the observation block's visibility again so that a
 * recycled row never keeps a previous item's state.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades;
using Drawing = System.Drawing;
using FFImageLoading;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Linq.Expressions;
using Newtonsoft.Json.Converters;
using Drarator.Commom;
using CRM.Entidades.enums;
using Microcharts;
using com.pelnedex.crm.activities.campodemonstrativo;
using CRM.Entidades.entidades;
using Microcharts.Droid;
using SkiaSharp;
using com.pelnedex.crm.utils;
using Java.Text;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    public class ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoAdapter : ArrayAdapter<QuestionarioGeralAplicadoRespostaAnexo>
    {

        /// <summary>
        /// The activity's LayoutInflater inflates new rows.
        /// </summary>
        ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity context;
        List<QuestionarioGeralAplicadoRespostaAnexo> itens { get; set; }


        public ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoAdapter(ConsultaCampoDemonstrativoAvaliacaoRespostaAnexoActivity context, List<QuestionarioGeralAplicadoRespostaAnexo> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            // Keeps itens in step with the base adapter, since rows are counted and bound only
            // from itens.
            itens.AddRange(collection.Cast<QuestionarioGeralAplicadoRespostaAnexo>());
        }

        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position is the row id, so ids move when the list changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = itens[position];
            ViewHolder holder;

            // New rows are inflated and their four views are cached in a holder. Recycled rows
            // reuse the holder from Tag and skip the lookups.
            if (convertView == null)
            {

                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(global::com.pelnedex.crm.Resource.Layout.campodemonstrativo_avaliacao_resposta_anexo_item, null);

                holder.ovLL_Observacao = convertView.FindViewById<LinearLayout>(global::com.pelnedex.crm.Resource.Id.ovLLBuscarItemObservacao);
                holder.ovTXT_ValorNome = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTextBuscarItemNomeValor);
                holder.ovTXT_Observacao = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTextBusacarItemObservacao);
                holder.ovTXT_ValorObservacao = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTextBuscarItemObservacaoValor);

                convertView.Tag = holder; //When view is inflated, you place the views in the holder 


            }
            else // View isn't new, already got all views so no need to inflate
            {

                holder = (ViewHolder)convertView.Tag;

            }

            holder.ovTXT_ValorNome.Text = item.NomeAnexo;

            // Visibility is set in both branches because a recycled row may still show the block
            // from an item that had a Descricao.
            if (!item.Descricao.IsNullOrEmpty())
            {
                // The label text is the observacao string resource followed by a colon, read on
                // every bind from the application context.
                holder.ovTXT_Observacao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.observacao) + ":";
                // Descricao passes through TruncateDC with a limit of 40 before display.
                holder.ovTXT_ValorObservacao.Text = item.Descricao.TruncateDC(40);
                holder.ovLL_Observacao.Visibility = ViewStates.Visible;
            }
            else
                holder.ovLL_Observacao.Visibility = ViewStates.Gone;

            return convertView;
        }



        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_ValorNome;
            public TextView ovTXT_Observacao;
            public TextView ovTXT_ValorObservacao;
            public LinearLayout ovLL_Observacao;
        }
    }
}
