using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.itemtabelapreco;
using static com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias;
using static com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;
using CRM.Entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using Android.Graphics;

namespace com.pelnedex.crm.adapters.pedido
{
    public class ItemConsultaProdutoMultiSelecaoAdapter : ArrayAdapter<ItemPedidoMultiSelecao>
    {
        //Variables
        Activity context;
        private List<ItemPedidoMultiSelecao> items { set; get; }

        //Variaveis de Controle do Adapter
        public static Dictionary<decimal, View> listView;
        private ViewGroup _parent;

        private bool permiteAlteracaoFilialEntrega => DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO", null, true).Equals("1");
        private bool CALCULARANTECIPACAOPOSTECIPACAOPRODUTO => (new ConfiguracoesBO()).GetConfiguracao(DCConfiguracao.CALCULARANTECIPACAOPOSTECIPACAOPRODUTO)?.Valor?.ToString() == "1";

        private NumberFormatInfo configMonetaria = GetNumberFormatter(false, GetMoedaPadrao(), TipoMonetario.VALORDECIMAL);

        //Constructor
        public ItemConsultaProdutoMultiSelecaoAdapter(Activity context, List<ItemPedidoMultiSelecao> items) : base(context, Android.Resource.Layout.SimpleListItem1, items)
        {
            this.context = context;
            this.items = items;
            listView = new Dictionary<decimal, View>();
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        enum ETipoColuna
        {
            VALORES,
            VALORES_VAZIO
        }

        //View da Lista principal
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            _parent = parent;

            if (listView == null)
            {
                listView = new Dictionary<decimal, View>();
            }

            long id = Convert.ToInt64($"{Math.Abs(item.idProduto)}");
            if (!listView.ContainsKey(id))
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ItensConsultaMultiProdutoSelecao, parent, false);
                LinearLayout ovLL_TabelasDePreco = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);

                if(item.listCondicaoPagamento != null)
                {
                    CriarColunaRegistro(item, ovLL_TabelasDePreco);
                }

                if (!listView.ContainsKey(id))
                {
                    try
                    {
                        listView.Add(id, convertView);
                    }
                    catch
                    {
                        return listView[id];
                    }
                }

                return convertView;
            }

            return listView[id];
        }

        private void CriarColunaRegistro(ItemPedidoMultiSelecao item, LinearLayout ovLL_TabelasDePreco)
        {
            List<ItemTabelaPreco> listItemTabelaPreco = new List<ItemTabelaPreco>();

            foreach (var cp in item.listCondicaoPagamento)
            {
                foreach (var tp in cp.listTabelaPreco)
                {
                    if (tp.listItemTabelaPreco.Count > 0)
                    {
                        decimal valorComPostergacao = tp.listItemTabelaPreco[0].preco;

                        // Faz o calculo do valor caso a conf esteja habilitada
                        if (CALCULARANTECIPACAOPOSTECIPACAOPRODUTO)
                        {
                            CondicaoDePagamento c = null;
                            if (cp.idCondicaoPagamento != -1 && cp.idCondicaoPagamento != 0)
                            {
                                c = CondicaoDePagamentoRepository.Instance.GetPostergacaoAntecipacao(cp.idCondicaoPagamento, item.idProduto);
                            }

                            if (c != null && tp.listItemTabelaPreco[0].IDItemTabelaDePreco != -1 && tp.listItemTabelaPreco[0].IDItemTabelaDePreco != 0 && !c.calculoCompostoPostergacao && !c.CalculoPostergacaoNaoCalcula)
                            {
                                decimal acrescimoPostergacao = 0;

                                if (c.acrescimoPostergacaoCondicao != null)
                                {
                                    acrescimoPostergacao = (decimal)c.acrescimoPostergacaoCondicao;
                                }
                                else if (c.acrescimoPostergacaoClasse != null)
                                {
                                    acrescimoPostergacao = (decimal)c.acrescimoPostergacaoClasse;
                                }
                                else if (c.acrescimoPostergacao != null)
                                {
                                    acrescimoPostergacao = (decimal)c.acrescimoPostergacao;
                                }

                                decimal mediaDiasVencimento = CondicaoDePagamentoRepository.Instance.GetMediaDiasVencimento(cp.idCondicaoPagamento);
                                double multiplicado = Math.Round(Math.Pow((Convert.ToDouble(acrescimoPostergacao / new decimal(100) + decimal.One)), Convert.ToDouble(mediaDiasVencimento / new decimal(30))), 4);
                                decimal a = Convert.ToDecimal((multiplicado - 1) * 100);

                                valorComPostergacao += (a * (valorComPostergacao / new decimal(100)));
                            }
                        }

                        int idLayout = Convert.ToInt32(((tp.listItemTabelaPreco[0].IDItemTabelaDePreco.ToString()) + tp.listItemTabelaPreco[0].idCondicaoDePagamento.ToString()).GetHashCode());

                        if (ovLL_TabelasDePreco.FindViewById(idLayout) == null)
                        {
                            ovLL_TabelasDePreco.AddView(
                                CriarTextView(ETipoColuna.VALORES, 
                                    tp.listItemTabelaPreco[0].IDItemTabelaDePreco, 
                                    tp.listItemTabelaPreco[0].idCondicaoDePagamento,
                                    item.idProduto,
                                    idLayout, 
                                    string.Empty, 
                                    String.Format(configMonetaria, "{0:C}", valorComPostergacao), 
                                    item.listCondicaoPagamento.IndexOf(cp), 
                                    tp.listItemTabelaPreco[0], item.idFilialEntrega));
                        }
                    }
                    else
                    {
                        int idLayout = Convert.ToInt32((item.listCondicaoPagamento.IndexOf(cp).ToString() + cp.listTabelaPreco.IndexOf(tp).ToString()).GetHashCode());

                        if (ovLL_TabelasDePreco.FindViewById(idLayout) == null)
                        {
                            ovLL_TabelasDePreco.AddView(
                                CriarTextView(ETipoColuna.VALORES_VAZIO, 
                                    null, 
                                    cp?.idCondicaoPagamento, 
                                    null,
                                    idLayout, 
                                    string.Empty, 
                                    string.Empty, 
                                    item.listCondicaoPagamento.IndexOf(cp)
                                    ));
                        }
                    }
                }
            }
        }

        private TextView CriarTextView(ETipoColuna tipo, long? idItemTabelaPreco, long? idCondicaoPagamento, long? idProduto, int id, string tag, string descricao, int numeroColuna, ItemTabelaPreco itemTabelaPreco = null, long? idFilialEntrega = null)
        {
            // Convert dp to pixel
            int _75dp = (int)(80f * Context.Resources.DisplayMetrics.Density + 0.5f);
            int _100dp = (int)(170f * Context.Resources.DisplayMetrics.Density + 0.5f);

            TextView view = (TextView)View.Inflate(context, Resource.Layout.itensTabelaMultiConsulta, null);
            LinearLayout.LayoutParams rlp = tipo == ETipoColuna.VALORES ? new LinearLayout.LayoutParams(_100dp, ( _75dp + 30)) : new LinearLayout.LayoutParams(_100dp, LinearLayout.LayoutParams.MatchParent);

            if (numeroColuna != 0)
            {
                rlp.LeftMargin = 3;
            }
            rlp.Gravity = GravityFlags.Center;
            view.LayoutParameters = rlp;

            view.Id = id;
            view.Tag = tag.IsNullOrEmpty() ? itemTabelaPreco?.idCondicaoDePagamento.ToString() : tag;

            view.Text = descricao;
            view.Background = numeroColuna % 2 != 0 ? Context.Resources.GetDrawable(Resource.Color.crm_laranja_orcamento) : Context.Resources.GetDrawable(Resource.Color.crm_tabela_preco_menos_1);
            view.Gravity = GravityFlags.Center;
            return view;
        }
    }
}
