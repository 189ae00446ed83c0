using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;
using static Android.Widget.TextView;

namespace com.pelnedex.crm.adapters.lead
{
    class LeadProdutoListagemAdapter : ArrayAdapter<LeadProduto>
    {
        public interface EventListener
        {

            Task onEvent(int data);

        }

        private global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadProdutoListagemActivity context;
        private EventListener listener;
        private List<LeadProduto> itens { get; set; }
        private NumberFormatInfo configMonetaria;

        public LeadProdutoListagemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadProdutoListagemActivity context, List<LeadProduto> list, EventListener _listener)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
            this.listener = _listener;
            this.configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true, null, TipoMonetario.Moeda);
        }


        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<LeadProduto>());
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            convertView = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.adapter_lead_produtos, null, false);

            var holder = new CardReembolsoDespesas();
            holder.Card = convertView.FindViewById<TableRow>(Resource.Id.adapter_listagem_lead_produtos_cardview);
            holder.BtnExcluir = convertView.FindViewById<LinearLayout>(Resource.Id.adapter_listagem_lead_produtos_btn_excluir);
            holder.Dados = convertView.FindViewById<LinearLayout>(Resource.Id.adapter_listagem_lead_produtos_dados);
            holder.Produto = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_produto);
            holder.UnidadeDeMedida = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_udm);
            holder.Quantidade = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_quantidade);
            holder.LBLValor = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_lbl_valor);
            holder.Valor = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_valorunitario);
            holder.LBLTotal = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_lbl_valortotal);
            holder.Total = convertView.FindViewById<TextView>(Resource.Id.adapter_listagem_lead_produtos_valortotal);

            GradientDrawable shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetCornerRadius(DroidUtils.ToPixels(10));
            shape.SetStroke(DroidUtils.ToPixels(1.5f), new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(context, Resource.Color.light_green)));
            shape.SetColor((int)Android.Graphics.Color.White);
            holder.Card.Background = shape;
            holder.Produto.Text = item.ProdutoDescricao;
            holder.UnidadeDeMedida.Text = item.UnidadeDeMedida;
            holder.Quantidade.Text = item.Quantidade.ToString();
            holder.LBLValor.Text = TZ.TXT_VALORUNITARIO() + " (" + configMonetaria.CurrencySymbol.Trim() + ")";
            holder.Valor.Text = string.Format(configMonetaria, "{0:C}", item.Valor);
            holder.LBLTotal.Text = TZ.TXT_TOTAL() + " (" + configMonetaria.CurrencySymbol.Trim() + ")";
            holder.Total.Text = string.Format(configMonetaria, "{0:C}", item.ValorTotal);

            if (LeadController.IsVisualizar == true)
            {
                holder.BtnExcluir.Visibility = ViewStates.Gone;
                TableRow.LayoutParams ParamsRow = new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, 1);
                holder.Dados.LayoutParameters = ParamsRow;
            }
            else
            {
                holder.BtnExcluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, this.listener));
            }

            return convertView;
        }

        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            LeadProdutoListagemAdapter adapter;
            LeadProduto leadProduto;
            global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadProdutoListagemActivity context;
            List<LeadProduto> itens;
            EventListener listener;

            public ExcluirClickListener(LeadProdutoListagemAdapter adapter, global::com.pelnedex.crm.com.pelnedex.crm.activities.lead.LeadProdutoListagemActivity context, LeadProduto leadProduto, List<LeadProduto> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.leadProduto = leadProduto;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                this.context.abreConfirmacao(Resource.String.app_name, Resource.String.pergunta_remover_produto_lead, async delegate (object s1, DialogClickEventArgs e1)
                {
                    var tpd = new TransparentProgressDialog(context, Resource.Style.NewDialog);
                    tpd.Show();

                    try
                    {
                        LeadController.RemoverProduto(leadProduto.IDLeadProduto);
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

                }, delegate (object s1, DialogClickEventArgs e1)
                {
                }, false );
            }
        }
        internal class CardReembolsoDespesas : Java.Lang.Object
        {
            public TableRow Card;

            public LinearLayout BtnExcluir;
            public LinearLayout Dados;

            public TextView Produto;
            public TextView UnidadeDeMedida;
            public TextView Quantidade;
            public TextView LBLValor;
            public TextView Valor;
            public TextView LBLTotal;
            public TextView Total;
        }
    }
}
