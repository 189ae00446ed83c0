/*
 * Shows the attachments of an expense reimbursement request as a list of rounded, bordered white
 * cards, one per attachment, each with its description, file name and last-change date and time.
 * The adapter keeps the list the activity passes in as itens and reads both the row count and the
 * row data from it. GetView inflates the row layout only when no view is recycled, then looks up
 * the card views again, restyles the card and fills every text on each bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;

using Drarator.Commom;
using global::com.pelnedex.crm.activities.agenda;


using com.pelnedex.crm.arquitetura.cm.geral;

using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{
    internal class ReembolsoDespesasDespesasAnexoListagemAdapter : ArrayAdapter<SolicitacaoReembolsoDespesasAnexo>
    {

        /// <summary>
        /// Owning activity, used as the inflation context and to resolve the primary color for the
        /// card border.
        /// </summary>
        global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasDespesasAnexoListagemActivity context;

        private List<SolicitacaoReembolsoDespesasAnexo> itens { get; set; }

        public ReembolsoDespesasDespesasAnexoListagemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasDespesasAnexoListagemActivity context,
         List<SolicitacaoReembolsoDespesasAnexo> list) : base(context, Android.Resource.Layout.SimpleListItem1, (IList<SolicitacaoReembolsoDespesasAnexo>)list)
        {
            this.context = context;
            itens = list;
        }
        /// <summary>
        /// New items go both to the base adapter's storage and to itens; Count and GetView read
        /// only itens, so the AddRange step is what makes the new rows appear.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<SolicitacaoReembolsoDespesasAnexo>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The row position doubles as the ID, so a row's ID shifts when items are inserted or
        /// removed before it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            if (convertView == null)
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.CRM_ReembolsoDespesas_Despesas_Anexo_Listagem_Adapter, null);

            CardReembolsoDespesasAnexo holder;
            // A fresh holder is built on every bind; it only gathers the four view lookups for
            // this call and is not stored on the view.
            holder = new CardReembolsoDespesasAnexo()
            {
                Card = convertView.FindViewById<TableRow>(Resource.Id.RDAda_Card),

                Descricao = convertView.FindViewById<TextView>(Resource.Id.RDAda_Descricao),
                Arquivo = convertView.FindViewById<TextView>(Resource.Id.RDAda_Arquivo),
                DataAlteracao = convertView.FindViewById<TextView>(Resource.Id.RDAda_DataAlteracao),

            };

            // A new drawable is made per bind: a rectangle with corners rounded by 10, a 1.5
            // border in CorPrimaria (both sizes converted with DroidUtils.ToPixels) and a white
            // fill.
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            drawable.SetCornerRadius(DroidUtils.ToPixels(10));
            drawable.SetStroke(DroidUtils.ToPixels(1.5f), new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.CorPrimaria)));
            drawable.SetColor(Android.Graphics.Color.White);

            holder.Card.Background = drawable;

            holder.Descricao.Text = item.Descricao;
            holder.Arquivo.Text = item.NomeAnexo;
            // Date and time use the current culture's short patterns, joined by a single space.
            holder.DataAlteracao.Text = item.DataHoraAlteracao.ToShortDateString() + " " + item.DataHoraAlteracao.ToShortTimeString();

            return convertView;

        }

        /// <summary>
        /// Holds the card row and its three text views for one GetView call.
        /// </summary>
        internal class CardReembolsoDespesasAnexo : Java.Lang.Object { 
            public TableRow Card;

            public TextView Descricao;
            public TextView Arquivo;
            public TextView DataAlteracao;

        }

    }
}
