using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using System.Linq;
using System;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.produto;
using Android.Text;
using CRM.Regras.regras;
using Android.App;
using com.pelnedex.crm.activities.pedido;
using Android.Content.Res;
using Newtonsoft.Json;
using CRM.Entidades;
using static CRM.Entidades.constantes.CondicaoPagamento;
using com.pelnedex.crm.arquitetura.regras.pedido;
using System.Globalization;
using Android.Graphics;
using static com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias;
using Android.Util;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.pedido
{
    class ViewHolder : Java.Lang.Object
    {
        internal CheckBox checkBox;
        internal TextView ovTXT_Descricao;
        internal TextView ovTXT_Quantidade;
        internal TextView ovTXT_PrecoUnitario;
        internal TextView ovTXT_Desconto;
        internal TextView ovTXT_Total;
        internal TableRow TR_TableRow;
    }

    public class ProdutoMultiAdapter : ArrayAdapter<Produto>, CompoundButton.IOnCheckedChangeListener
    {
        ConsultaPedidoMultiProdutosActivity context;
        private List<Produto> itens { set; get; }

        // Adicionando a exibição da flag por parametro e no adapter.
        // Usando esse parametro eh possivel alterar no parametro e mudar o comportamento de exibicao e desenho do item
        private bool EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO;

        private string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORDECIMAL).CurrencySymbol;
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORDECIMAL);

        private bool EXIBIR_EMBALAGEM_ITEMPEDIDO;

        public CompoundButton buttonViewSelecionado;

        //Constructor
        public ProdutoMultiAdapter(ConsultaPedidoMultiProdutosActivity context, List<Produto> list, bool _EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO, bool _EXIBIR_EMBALAGEM_ITEMPEDIDO) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO = _EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO;
            this.EXIBIR_EMBALAGEM_ITEMPEDIDO = _EXIBIR_EMBALAGEM_ITEMPEDIDO;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<Produto>());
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
            return position;
        }

        public List<Produto> GetItens()
        {
            return itens;
        }

        //View da Lista principal
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            Produto produto = itens[position];
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.itemsTabelPrecoPedidosMultiConsulta, null);

                holder.checkBox = convertView.FindViewById<CheckBox>(Resource.Id.checkBox);
                holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_PrecoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PrecoUnitario);
                holder.ovTXT_Desconto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Desconto);
                holder.ovTXT_Total = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Total);
                holder.TR_TableRow = convertView.FindViewById<TableRow>(Resource.Id.TR_TableRow);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            ItemPedido itemPedido = null;
            if (produto.check)
            {
                itemPedido = ItemPedidoRepository.Instance.findItemPedidoPorPedidoEProduto(RegraPedido.pedido.idPedido, produto.idProduto).FirstOrDefault();
                produto.check = true;
            }

            holder.checkBox.Tag = new JavaObject<Produto>(produto);
            holder.checkBox.SetOnCheckedChangeListener(null);
            holder.checkBox.Checked = produto.check;
            holder.checkBox.SetOnCheckedChangeListener(this);

            holder.ovTXT_Descricao.TextFormatted = Html.FromHtml($"<b>{produto.ToString()}<b/> {(EXIBIR_EMBALAGEM_ITEMPEDIDO ? $"({ produto.Embalagem })" : "")}");
            holder.ovTXT_Quantidade.TextFormatted = Html.FromHtml($"{Android.App.Application.Context.Resources.GetString(Resource.String.produtoCodigoClientePedidoConsulta)} ({ produto.um_sigla }): <b>{ itemPedido?.quantidade ?? 0m }<b>");
            holder.ovTXT_PrecoUnitario.TextFormatted = Html.FromHtml($"{Android.App.Application.Context.Resources.GetString(Resource.String.produtoPrecoTabelaClientePedidoConsulta).Replace("SIMBOLO_MONETARIO", simboloMonetario.Trim())}: <b>{ String.Format(configMonetaria, "{0:C}", itemPedido?.valorLiquidoUnitario ?? produto.preco) }</b>");
            holder.ovTXT_Desconto.TextFormatted = Html.FromHtml($"{Android.App.Application.Context.Resources.GetString(Resource.String.produtoDescontoClientePedidoConsulta)}: <b>{ (itemPedido?.percentualDesconto ?? 0m).ToNumero(4) }</b>");
            holder.ovTXT_Total.TextFormatted = Html.FromHtml($"{Android.App.Application.Context.Resources.GetString(Resource.String.produtoTotalClientePedidoConsulta).Split('(')[0]} ({ simboloMonetario.Trim() }): <b>{ String.Format(configMonetaria, "{0:C}", itemPedido?.total ?? decimal.Zero) }</b>");

            if (this.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)
            {
                holder.TR_TableRow.SetBackgroundColor(Color.ParseColor(produto.estoque <= 0 ? "#B3FD6369" : produto.promocao > 0 ? "#B39CFF9D" : "#B39CE6FE"));
            }

            return convertView;
        }

        //Events
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {

            buttonViewSelecionado = buttonView;
            Produto produto = buttonView.Tag.Cast<Produto>();
            ItemPedido itemPedido = ItemPedidoRepository.Instance.findItemPedidoPorPedidoEProduto(RegraPedido.pedido.idPedido, produto.idProduto).FirstOrDefault();

            if(isChecked)
            {
                buttonView.Tag = new JavaObject<Produto>(produto);

                Intent intent = new Intent(context, typeof(PedidoMultiProdutosActivity));
                intent.PutExtra("idItemPedido", itemPedido?.idItemPedido.ToString());
                intent.PutExtra("idProduto", produto.idProduto.ToString());
                intent.PutExtra("produto", JsonConvert.SerializeObject(produto));
                DroidUtils.AbreActivity(intent);
            }
            else
            {
                if (ConsultaPedidoMultiProdutosActivity.salvouItem)//Verifica se o item foi a fato gravado antes de remover
                    context.abreConfirmacao(Resource.String.app_sim_nao, Resource.String.DESEJA_EXCLUIR_ITEM_PEDIDO, (object s1, DialogClickEventArgs e1) =>
                    {
                        if(itemPedido == null)
                        {
                            produto.check = false;
                            return;
                        }

                        if (RegraItemPedido.ExcluirItemPedido(itemPedido.idItemPedido))
                        {
                            produto.check = false;

                            if(itemPedido != null)
                            {
                                itemPedido.check = false;
                                produto.check = false;
                            }

                            context.AtualizaTotalizadores(produto);
                        }
                    }, (object s1, DialogClickEventArgs e1) =>
                    {
                        buttonView.Checked = true;
                        produto.check = true;
                    });
            }
        }
    }
}
