using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.container.POMarketing;
using com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas;

namespace com.pelnedex.crm.adapters.realizaratividadesplanejadas
{
    class RealizarAtividadesPlanejadasListagemAdapter : ArrayAdapter<POMarketingListaModalPlanejamento>
    {
        RealizarAtividadesPlanejadasListagemActivity context;
        List<POMarketingListaModalPlanejamento> itens { get; set; }

        public RealizarAtividadesPlanejadasListagemAdapter(RealizarAtividadesPlanejadasListagemActivity context, List<POMarketingListaModalPlanejamento> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<POMarketingListaModalPlanejamento>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            POMarketingListaModalPlanejamento item = itens[position];
            convertView = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.card_marketing_atividadesplanejadas, null, false);

            var binder = new CardReembolsoPalestrantes
            {
                Card = convertView.FindViewById<TableRow>(Resource.Id.tableRow)
            };

            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetCornerRadius(DroidUtils.ToPixels(10));
            gradientDrawable.SetColor(Color.White);

            binder.Card.Background = gradientDrawable;
            binder.ovIMV_SItuacaoImg = convertView.FindViewById<ImageView>(Resource.Id.ovIMV_SItuacaoImg);
            binder.ovLBL_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);
            binder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
            binder.ovTXT_Cultura = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Cultura);
            binder.ovTXT_Dor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Dor);
            binder.ovTXT_Atividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Atividade);
            binder.ovTXT_DataRealizacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataRealizacao);
            binder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);

            binder.ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor("Parceiro");
            binder.ovTXT_Parceiro.Text = item.ParceiroDescricao;
            binder.ovTXT_Cultura.Text = item.CulturaDescricao;
            binder.ovTXT_Dor.Text = item.DorDescricao;
            binder.ovTXT_Atividade.Text = item.AtividadeDescricao.ColocarND();
            binder.ovTXT_DataRealizacao.Text = item.DataRealizadaFormatada;
            binder.ovTXT_Situacao.Text = item.SituacaoDescricao;
            binder.ovIMV_SItuacaoImg.SetImageResource(item.Situacao == CRM.Entidades.enums.POMarketingPlanejamentoSituacao.Pendente ? Resource.Drawable.ic_userinterface020_24 : Resource.Drawable.ic_userinterface016_24);

            return convertView;
        }

        internal class CardReembolsoPalestrantes : Java.Lang.Object
        {
            public TableRow Card;
            public ImageView ovIMV_SItuacaoImg;
            public TextView ovLBL_Parceiro;
            public TextView ovTXT_Parceiro;
            public TextView ovTXT_Cultura;
            public TextView ovTXT_Dor;
            public TextView ovTXT_Atividade;
            public TextView ovTXT_DataRealizacao;
            public TextView ovTXT_Situacao;
        }
    }
}
