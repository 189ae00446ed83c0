/*
 * Lists the images of a field demonstration evaluation, one row per image with its name and, when
 * present, a short note. Rows reuse views through a ViewHolder kept in the Tag. Count and GetView
 * read the caller's list, which AddAll extends alongside the base storage.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    public class ConsultaCampoDemonstrativoAvaliacaoImagemAdapter : ArrayAdapter<QuestionarioGeralAplicadoImagem>
    {
        ConsultaCampoDemonstrativoAvaliacaoImagemActivity context;

        private List<QuestionarioGeralAplicadoImagem> itens { get; set; }

        public ConsultaCampoDemonstrativoAvaliacaoImagemAdapter(ConsultaCampoDemonstrativoAvaliacaoImagemActivity context, List<QuestionarioGeralAplicadoImagem> list) : base(context, Resource.Layout.support_simple_spinner_dropdown_item, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<QuestionarioGeralAplicadoImagem>());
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
            // The id is the position, so ids follow row order.
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.campodemonstrativoavaliacaoimagemlistitem, null);

                // The note container uses the lL_Observacao id, unlike the ov-prefixed ids of the
                // other views in the row.
                holder.ovLL_Observacao = convertView.FindViewById<LinearLayout>(Resource.Id.lL_Observacao);
                holder.ovTXT_ValorNome = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNome);
                holder.ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Observacao);
                holder.ovTXT_ValorObservacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorObservacao);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ValorNome.Text = item.ImagemNome;

            // Visibility is set in both branches, so a recycled row that showed a note earlier
            // hides it when the current image has none.
            if (!item.Descricao.IsNullOrEmpty())
            {
                // The label text comes from the str_observacao resource with a colon added. The
                // note is cut with TruncateDC(40), so a long description shows only its start.
                holder.ovTXT_Observacao.Text = Application.Context.Resources.GetString(Resource.String.str_observacao) + ":" ;
                holder.ovTXT_ValorObservacao.Text = item.Descricao.TruncateDC(40);
                holder.ovLL_Observacao.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ovLL_Observacao.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorNome;
            internal TextView ovTXT_Observacao;
            internal TextView ovTXT_ValorObservacao;
            internal LinearLayout ovLL_Observacao;

        }

    }
}
