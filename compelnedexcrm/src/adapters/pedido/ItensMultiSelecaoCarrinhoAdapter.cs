using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.pedido
{
    internal class ItensMultiSelecaoCarrinhoAdapter : ArrayAdapter<ItemCarrinho>
    {
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            // Atributos.
            private MultiSelecaoCarrinhoActivity _activity;
            private ArrayAdapter<ItemCarrinho> _adapter;
            private int _position;
            private List<ItemCarrinho> _list;
            private ItemCarrinho _itemCarrinho;

            public ExcluirClickListener(MultiSelecaoCarrinhoActivity activity, ArrayAdapter<ItemCarrinho> adapter, int position, List<ItemCarrinho> list, ItemCarrinho itemCarrinho)
            {
                _activity = activity;
                _adapter = adapter;
                _position = position;
                _list = list;
                _itemCarrinho = itemCarrinho;
            }

            public void OnClick(View v)
            {
                _activity.abreConfirmacao(Resource.String.excluir_titulo, Resource.String.excluirItemCarrinho, (s1, e1) =>
                {
                    if (_itemCarrinho != null)
                    {
                        ItemPedidoMultiSelecaoRepository.Instance.BeginTransaction();
                        if (ItemPedidoMultiSelecaoRepository.Instance.Excluir(_itemCarrinho.idProduto, _itemCarrinho.idCondicaoDePagamento, _itemCarrinho.idLocalEntrega))
                        {
                            MultiSelecaoDetalhadoActivity.registrosAlterados = true;
                            MultiSelecaoDetalhadoActivity.Instance.AtualizaVariaveisListagem(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao
                                , _itemCarrinho.idItemTabelaDePreco
                                , _itemCarrinho.idCondicaoDePagamento
                                , _itemCarrinho.idClasseProduto
                                , _itemCarrinho.idProduto
                                , -1);

                            // Atualização do Vencimento por conta de exclusão de item no pedido multiseleção.
                            RegraPedidoMultiSelecaoVencimento.RemontarVencimento(_itemCarrinho.idCondicaoDePagamento, _itemCarrinho.idLocalEntrega, 
                                RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio);

                            _list.Remove(_itemCarrinho);
                            if (_list.Count == 1)
                            {
                                _list.Clear();
                            }
                            _adapter.NotifyDataSetChanged();
                        }
                        ItemPedidoMultiSelecaoRepository.Instance.Commit(true);
                    }
                }, (s1, e1) => { });
            }
        }

        /// <summary>
        /// Responsável por realizar a manipulação do click.
        /// </summary>
        private class SelecionarClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private MultiSelecaoCarrinhoActivity _activity;
            private ItemCarrinho _itemCarrinho;

            public SelecionarClickListener(MultiSelecaoCarrinhoActivity activity, ItemCarrinho itemCarrinho)
            {
                _activity = activity;
                _itemCarrinho = itemCarrinho;
            }

            public void OnClick(View v)
            {
                Intent itt = new Intent(_activity, typeof(MultiSelecaoDetalhadoActivity));
                itt.PutExtra("idItemPedidoMultiSelecao", _itemCarrinho.idItemPedidoMultiSelecao.ToString());
                itt.PutExtra("idItemTabelaDePreco", _itemCarrinho.idItemTabelaDePreco.ToString());
                itt.PutExtra("idCondicaoDePagamento", _itemCarrinho.idCondicaoDePagamento.ToString());
                DroidUtils.AbreActivity(itt, 1);
            }
        }

        private class CarrinhoViewHolder : Java.Lang.Object
        {
            public LinearLayout ovLL_Divisor { get; set; }
            public ImageButton ovIB_Excluir { get; set; }
            public TextView ovTXT_Descricao { get; set; }
            public TextView ovTXT_Local { get; set; }
            public TextView ovTXT_Qtde { get; set; }
            public TextView ovTXT_ValorUnitario { get; set; }
            public TextView ovTXT_ValorTotal { get; set; }
            public TextView ovTXT_CondicaoPgto { get; set; }
            public TextView ovTXT_TabelaPreco { get; set; }
        }

        public static event EventHandler<ValoresLista> atualizaValoresListagemActivityEvent = delegate { };

        // Atributos.
        private MultiSelecaoCarrinhoActivity context;
        private List<domain.pedido.ItemCarrinho> list;

        public ItensMultiSelecaoCarrinhoAdapter(MultiSelecaoCarrinhoActivity context, List<domain.pedido.ItemCarrinho> list) 
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.list = list;

            this.list?.Add(new domain.pedido.ItemCarrinho());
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
            var numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MOEDAPADRAO), TipoMonetario.RECIBO, null);
            var configuracoesCrm = ConfiguracaoRepository.Instance.GetConfiguracao("QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO");
            var casasDecimais = configuracoesCrm is null ? (int)CasasDecimais.QUATRO : (int)DCConfiguracoesMonetarias.StringToEnum<CasasDecimais>(configuracoesCrm.valor);

            CarrinhoViewHolder cvh = null;

            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.itemMultiSelecaoCarrinho, null);
                cvh = new CarrinhoViewHolder();
                cvh.ovLL_Divisor = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Divisor);
                cvh.ovIB_Excluir = convertView.FindViewById<ImageButton>(Resource.Id.ovIB_Excluir);
                cvh.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
                cvh.ovTXT_Local = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Local);
                cvh.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
                cvh.ovTXT_Qtde = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Qtde);
                cvh.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                cvh.ovTXT_CondicaoPgto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CondicaoPgto);
                cvh.ovTXT_TabelaPreco = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TabelaPreco);
                convertView.Tag = cvh;
            }
            else
            {
                cvh = (CarrinhoViewHolder)convertView.Tag;
            }

            domain.pedido.ItemCarrinho item = list[position];

            cvh.ovTXT_Descricao.Text = item.descricao;
            cvh.ovTXT_Local.Text = item.descricaoLocalEntrega;
            cvh.ovTXT_CondicaoPgto.Text = item.condicaoPagamento;
            cvh.ovTXT_TabelaPreco.Text = item.tabelaPreco;
            cvh.ovTXT_Qtde.Text = item.quantidade.ToNumero(casasDecimais);
            cvh.ovTXT_ValorUnitario.Text = string.Format(numberFormatter, "{0:C}", item.valorUnitario);
            cvh.ovTXT_ValorTotal.Text = string.Format(numberFormatter, "{0:C}", item.valor);
            cvh.ovLL_Divisor.Visibility = ViewStates.Gone;
            cvh.ovIB_Excluir.SetOnClickListener(new ExcluirClickListener(context, this, position, list, item));

            if (position == (list.Count - 1))
            {
                cvh.ovIB_Excluir.Visibility = ViewStates.Invisible;
                cvh.ovLL_Divisor.Visibility = ViewStates.Visible;
                cvh.ovTXT_ValorUnitario.Text = context.GetString(Resource.String.total);
                cvh.ovTXT_Qtde.Text = list.Select(s => s.quantidade).Sum().ToNumero(casasDecimais);
                cvh.ovTXT_ValorTotal.Text = string.Format(numberFormatter, "{0:C}", list.Select(s => s.valor).Sum());
                cvh.ovLL_Divisor.SetBackgroundColor(Android.Graphics.Color.Gray);
            }
            else
            {
                convertView.SetOnClickListener(new SelecionarClickListener(context, item));
            }

            return convertView;
        }
    }
}
