using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Android.Content;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.pedidomultiselecao;
using Android.App;
using Android.Graphics;
using com.pelnedex.crm.arquitetura.regras.pedido;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.adapters.pedido
{
    class ItensMultiSelecaoGerarPedidoAdapter : ArrayAdapter<ResumoGerarPedido>
    {
        private MultiSelecaoGerarPedidoActivity context;
        private List<ResumoGerarPedido> list;

        private class GerarPedidoViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_Condicao { get; set; }
            public TextView ovTXT_LocalEntrega { get; set; }
            public TextView ovTXT_QtdeItens { get; set; }
            public TextView ovTXT_Valor { get; set; }
            public ImageButton ovIB_Observacao { get; set; }
            public ImageButton ovIB_Vencimento { get; set; }
            public LinearLayout ovLL_Divisor { get; set; }
        }

        private class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private MultiSelecaoGerarPedidoActivity context;
            private ResumoGerarPedido resumoGerarPedido;

            public ButtonClickListener(MultiSelecaoGerarPedidoActivity context, ResumoGerarPedido resumoGerarPedido)
            {
                this.context = context;
                this.resumoGerarPedido = resumoGerarPedido;

                MultiSelecaoConsultaVencimentosActivity.CarregouMultiSelecaoConsultaVencimentosActivityEvent +=
                    (object e, bool a) => { context.FindViewById(Resource.Id.itemlistaGerarPedido_IB_Vencimento).Enabled = true; };
            }

            public void OnClick(View v)
            {
                if (v.Id == Resource.Id.itemlistaGerarPedido_IB_Observacao)
                {
                    Dialog addLocalEntregaDialog = new Dialog(context);
                    addLocalEntregaDialog.SetContentView(Resource.Layout.activity_pedido_condicoes_observacao);
                    addLocalEntregaDialog.SetTitle(Resource.String.titulo_observacao);

                    EditText edt = (EditText)addLocalEntregaDialog.FindViewById(Resource.Id.addEditPC_etObservacao);
                    edt.Text = string.IsNullOrEmpty(resumoGerarPedido.observacao)
                        ? RegraPedidoMultiSelecao.pedidoMultiSelecao.pedObservacao
                        : resumoGerarPedido.observacao;

                    var btn = (Button)addLocalEntregaDialog.FindViewById(Resource.Id.DialogPedCondObsOk);
                    btn.Tag = addLocalEntregaDialog;
                    btn.SetOnClickListener(new ButtonClickListener(context, resumoGerarPedido));

                    addLocalEntregaDialog.Show();
                }
                else if (v.Id == Resource.Id.itemlistaGerarPedido_IB_Vencimento)
                {
                    Intent vencimentoIntent = new Intent(context, typeof(MultiSelecaoConsultaVencimentosActivity));
                    vencimentoIntent.PutExtra("idCondicaoDePagamento", resumoGerarPedido.idCondicaoDePagamento.ToString());
                    vencimentoIntent.PutExtra("idLocalEntrega", resumoGerarPedido.idLocalEntrega.ToString());
                    vencimentoIntent.AddFlags(ActivityFlags.NewTask);

                    Android.App.Application.Context.StartActivity(vencimentoIntent);
                }
                else if (v.Id == Resource.Id.DialogPedCondObsOk)
                {
                    var dialog = (Dialog)v.Tag;
                    var etObservacao = (EditText)dialog.FindViewById(Resource.Id.addEditPC_etObservacao);
                    
                    resumoGerarPedido.observacao = etObservacao.Text;
                    SharedObjects.Instance.setObservacao(resumoGerarPedido.descricaoCondicaoDePagamento, resumoGerarPedido.descricaoLocalEntrega, resumoGerarPedido.observacao);
                    dialog.Dismiss();
                }
            }
        }

        public ItensMultiSelecaoGerarPedidoAdapter(MultiSelecaoGerarPedidoActivity context, List<ResumoGerarPedido> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.list = list;
            this.list?.Add(new ResumoGerarPedido()
            {
                qtde = list.Select(s => s.qtde).Sum(),
                valor = list.Select(s => s.valor).Sum()
            });
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NumberFormatInfo nf = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL_BRASIL));
            domain.configuracao.Configuracao qtdeCasasDecimaisPedido = ConfiguracaoRepository.Instance.GetConfiguracao("QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO");
            int qtdeCasaDecimais = qtdeCasasDecimaisPedido != null ? (int)DCConfiguracoesMonetarias.StringToEnum<CasasDecimais>(qtdeCasasDecimaisPedido.valor) : 4;

            GerarPedidoViewHolder holder = null;

            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.layout_item_multi_selecao_gerar_pedido, null);
                holder = new GerarPedidoViewHolder();
                holder.ovTXT_Condicao = convertView.FindViewById<TextView>(Resource.Id.itemlistaGerarPedido_TXT_Condicao);
                holder.ovTXT_LocalEntrega = convertView.FindViewById<TextView>(Resource.Id.itemlistaGerarPedido_TXT_LocalEntrega);
                holder.ovTXT_QtdeItens = convertView.FindViewById<TextView>(Resource.Id.itemlistaGerarPedido_TXT_QtdeItens);
                holder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.itemlistaGerarPedido_TXT_Valor);
                holder.ovIB_Observacao = convertView.FindViewById<ImageButton>(Resource.Id.itemlistaGerarPedido_IB_Observacao);
                holder.ovIB_Vencimento = convertView.FindViewById<ImageButton>(Resource.Id.itemlistaGerarPedido_IB_Vencimento);
                holder.ovLL_Divisor = convertView.FindViewById<LinearLayout>(Resource.Id.layout_divisorItemMultiSelecaoGerarPedido);
                convertView.Tag = holder;
            }
            else
            {
                holder = (GerarPedidoViewHolder)convertView.Tag;
            }

            ResumoGerarPedido resumo = list[position];
            holder.ovTXT_Condicao.Text = resumo.descricaoCondicaoDePagamento;
            holder.ovTXT_LocalEntrega.Text = resumo.descricaoLocalEntrega;
            holder.ovTXT_QtdeItens.Text = resumo.qtde.ToNumero(qtdeCasaDecimais);
            holder.ovTXT_Valor.Text = string.Format(nf, "{0:C}", resumo.valor);

            string condContemObs = resumo.descricaoCondicaoDePagamento + "|" + resumo.descricaoLocalEntrega;

            if (SharedObjects.Instance.containsObservacao(condContemObs))
            {
                resumo.observacao = SharedObjects.Instance.getObservacao(condContemObs);
            }

            //Setando eventos dos botões
            holder.ovIB_Observacao.SetOnClickListener(new ButtonClickListener(context, resumo));
            holder.ovIB_Vencimento.SetOnClickListener(new ButtonClickListener(context, resumo));

            //Setando divisor como invisivel toda vez que reciclar a célula e deixando os botões como visíveis, caso tenham sido marcador como invisíveis no última iteração mais abaixo
            holder.ovLL_Divisor.Visibility = ViewStates.Gone;
            holder.ovIB_Observacao.Visibility = ViewStates.Visible;
            holder.ovIB_Vencimento.Visibility = ViewStates.Visible;

            //Verifica se é o último registro para fazer o total
            if (position == list.Count - 1)
            {
                holder.ovLL_Divisor.Visibility = ViewStates.Visible;
                holder.ovTXT_Condicao.Text = context.GetString(Resource.String.itemlistaGerarPedido_TXT_Total);
                holder.ovTXT_Valor.Text = string.Format(nf, "{0:C}", resumo.valor);

                holder.ovIB_Observacao.Visibility = ViewStates.Invisible;
                holder.ovIB_Vencimento.Visibility = ViewStates.Invisible;
                holder.ovLL_Divisor.SetBackgroundColor(Color.Gray);
            }

            return convertView;
        }
    }
}
