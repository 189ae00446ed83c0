using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Globalization;
using CRM.Entidades.entidades;
using System.Linq;
using System;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{

    class ReembolsoDespesasDespesasListagemAdapter : ArrayAdapter<SolicitacaoReembolsoDespesas>
    {
        private ReembolsoDespesasDespesasListagemActivity context;
        private ReembolsoDespesasDespesasListagemAdapter.EventListener listener;
        private NumberFormatInfo configMonetaria;

        private List<SolicitacaoReembolsoDespesas> itens { get; set; }

        public ReembolsoDespesasDespesasListagemAdapter(
            ReembolsoDespesasDespesasListagemActivity context,
            List<SolicitacaoReembolsoDespesas> list,
            ReembolsoDespesasDespesasListagemAdapter.EventListener _listener
        )
        : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = _listener;

            configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<SolicitacaoReembolsoDespesas>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var despesa = itens[position];
            var inflater = Android.Views.LayoutInflater.From(context);
            convertView = convertView ?? inflater.Inflate(2131428289, null, false);


            var card = new CardReembolsoDespesas();
            card.Card = convertView.FindViewById<TableRow>(2131302674);
            card.BtnExcluir = convertView.FindViewById<LinearLayout>(2131302673);
            card.Dados = convertView.FindViewById<LinearLayout>(2131302675);
            card.Despesa = convertView.FindViewById<TextView>(2131302677);
            card.Data = convertView.FindViewById<TextView>(2131302676);
            card.Valor = convertView.FindViewById<TextView>(2131302678);

            Android.Graphics.Drawables.GradientDrawable drawable = new Android.Graphics.Drawables.GradientDrawable();
            drawable.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
            drawable.SetCornerRadius(DroidUtils.ToPixels(10f));
            drawable.SetStroke(DroidUtils.ToPixels(1.5f), new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(this.context, 2131034164)));
            drawable.SetColor(Android.Graphics.Color.White);//Backgroud
            card.Card.Background = drawable;

            card.Despesa.Text = despesa.DespesasEntidade.Descricao;
            card.Data.Text = despesa.Data.ToShortDateString();
            card.Valor.Text = string.Format(configMonetaria, "{0:C}", (despesa.ValorUnitario * despesa.Quantidade));

            if (ReembolsoDespesasController.IsVisualizando)
            {
                card.BtnExcluir.Visibility = ViewStates.Gone;
                TableRow.LayoutParams p = new TableRow.LayoutParams(-2, -1, 1);
                card.Dados.LayoutParameters = p;
            }
            else
            {
                card.BtnExcluir.SetOnClickListener(new ExcluirClickListener(this, context, despesa, itens, listener));
            }

            return convertView;
        }

        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private ReembolsoDespesasDespesasListagemAdapter adapter;
            private SolicitacaoReembolsoDespesas despesa;
            private ReembolsoDespesasDespesasListagemActivity context;
            private List<SolicitacaoReembolsoDespesas> itens;
            private ReembolsoDespesasDespesasListagemAdapter.EventListener listener;

            public ExcluirClickListener(ReembolsoDespesasDespesasListagemAdapter adapter, ReembolsoDespesasDespesasListagemActivity context, SolicitacaoReembolsoDespesas despesa, List<SolicitacaoReembolsoDespesas> itens, ReembolsoDespesasDespesasListagemAdapter.EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.despesa = despesa;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                context.abreConfirmacao(
                    2131558446,
                    2131559733,
                    async (s1, e1) =>
                    {
                        var tpd = new TransparentProgressDialog(context, 2131165882);
                        tpd.Show();
                        try
                        {
                            ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Despesas.Remove(despesa);
                            await listener.onEvent(0);
                        }
                        catch (Exception ex)
                        {
                            DCUtils.MostraMensagem(ex.Message);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }
                    },
                    (s1, e1) =>
                    {

                    }
                );


            }
        }

        internal class CardReembolsoDespesas : Java.Lang.Object
        {
            public TableRow Card;
            public LinearLayout BtnExcluir;
            public LinearLayout Dados;
            public TextView Despesa;
            public TextView Data;
            public TextView Valor;
        }


        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }
    }
}
