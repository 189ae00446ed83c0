/*
 * Lists expense reimbursement requests as rounded white cards showing requester, status, partner,
 * crop, activity and activity date. The adapter keeps the activity's list as itens and takes both
 * row count and row data from it, while AddAll feeds new items into the base adapter and into
 * itens. Each GetView reuses a recycled view when given one, looks up its views anew through a
 * CardReembolso, restyles the card and sets every field, so no value from an earlier row survives
 * a rebind. The partner label comes from MobileContext and not from the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;

using Drarator.Commom;
using global::com.pelnedex.crm.activities.agenda;


using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.container.SolicitacaoReembolsoDespesa;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{
    internal class ReembolsoDespesasListagemAdapter : ArrayAdapter<CRM.Entidades.container.SolicitacaoReembolsoDespesa.ContainerListagemSolicitacaoReembolso>
    {

        global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasListagemActivity context;

        /// <summary>
        /// Same list object the activity passed in, so changes the activity makes to that list show
        /// up on the next Count or GetView call.
        /// </summary>
        private List<ContainerListagemSolicitacaoReembolso> itens { get; set; }

        public ReembolsoDespesasListagemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasListagemActivity context, List<ContainerListagemSolicitacaoReembolso> list) : base(context, Android.Resource.Layout.SimpleListItem1, (IList<ContainerListagemSolicitacaoReembolso>)list)
        {
            this.context = context;
            itens = list;
        }
        /// <summary>
        /// Appends to the base storage and to itens; only itens drives Count and GetView.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<ContainerListagemSolicitacaoReembolso>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// Position is returned as the ID, so IDs are not stable when the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            // The list hands back views this adapter produced earlier, so a recycled view already
            // has the item layout and only the texts need resetting.
            if (convertView == null)
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.CRM_ReembolsoDespesas_Listagem_Item, null);

            CardReembolso holder;
            holder = new CardReembolso() { 
                Card = convertView.FindViewById<TableRow>(Resource.Id.CRM_ReembolsoDespesas_li_Card),

                Solicitante = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_Solicitante),
                Situacao = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_Situacao),
                ParceiroLBL = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_ParceiroLBL),
                Parceiro = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_Parceiro),
                Cultura = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_Cultura),
                Atividade = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_Atividade),
                DataAtividade = convertView.FindViewById<TextView>(Resource.Id.CRM_ReembolsoDespesas_li_DataAtividade)
            };


            // Unlike the attachment cards there is no border here, only corners rounded by 10
            // (converted with DroidUtils.ToPixels) and a white fill.
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            drawable.SetCornerRadius(DroidUtils.ToPixels(10));
            drawable.SetColor(Android.Graphics.Color.White);
            holder.Card.Background = drawable;

            // The label is whatever getNomenclaturaProdutor returns for the
            // CRM_NomenclaturaProdutor string, so it is the same on every row and does not depend
            // on the item.
            holder.ParceiroLBL.Text = global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.CRM_NomenclaturaProdutor));
            // Each text taken from the item passes through ColocarND before display.
            holder.Solicitante.Text = item.UsuarioSolicitacaoNome.ColocarND();
            holder.Situacao.Text = item.SituacaoDescricao.ColocarND();
            holder.Parceiro.Text = item.ParceiroNome.ColocarND();
            holder.Cultura.Text = item.CulturaDescricao.ColocarND();
            holder.Atividade.Text = item.AtividadeDescricao.ColocarND();
            // Only the date is shown, in the current culture's short date pattern; the time part
            // is dropped.
            holder.DataAtividade.Text = item.DataAtividade.ToShortDateString();

            return convertView;
        }

    }

    /// <summary>
    /// Plain holder for the card row and the seven text views looked up in one GetView call; it is
    /// not kept between binds.
    /// </summary>
    internal class CardReembolso {
    public TableRow Card;

    public TextView Solicitante;
    public TextView Situacao;
    public TextView ParceiroLBL;
    public TextView Parceiro;
    public TextView Cultura;
    public TextView Atividade;
    public TextView DataAtividade;
    }
}
