/*
 * Builds and caches one row view per product for a multi-select order list, where each row shows
 * the product id, its running total and a grid of price cells for each payment condition and price
 * table. GetView inflates a row only the first time a product key is seen and stores it in a
 * static dictionary, so later calls and Update reuse the same view. CriarColunaRegistro fills the
 * grid, adjusting each price for payment deferral and freight, and CriarTextView attaches a click
 * listener to the value and quantity cells. A click opens the detailed activity with the selected
 * item data, and Update later writes the returned quantity and total back into the cached row.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.faixaprecofrete;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.utils;
using CRM.Entidades;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Uri = Android.Net.Uri;

namespace com.pelnedex.crm.adapters.pedido
{
    /// <summary>
    /// Rows are not recycled through convertView; they are looked up in the static listView cache,
    /// so a view stays bound to one product for as long as the cache lives.
    /// </summary>
    public class ItemPedidoMultiSelecaoAdapter : ArrayAdapter<ItemPedidoMultiSelecao>
    {
        private Activity context;
        private ViewGroup _parent;
        private List<ItemPedidoMultiSelecao> items { get; set; }
        /// <summary>
        /// Static, so it is shared by every adapter instance; keys are the product id followed by
        /// the multi-select order id, built the same way in GetView and Update.
        /// </summary>
        public static Dictionary<long, View> listView;
        /// <summary>
        /// Number of decimal places used when showing a fractional quantity in Update; the
        /// constructor replaces the default of 4 from configuration.
        /// </summary>
        private int quantidadeCasasDecimais = 4;
        /// <summary>
        /// Widths and height start as dp values and are converted to pixels in the constructor.
        /// </summary>
        private int COLUMN_1_WIDTH = 120;
        private int COLUMN_2_WIDTH = 50;
        private int COLUMN_HEIGHT = 80;
        /// <summary>
        /// Freight distance; when it is zero or less, no freight is added to any price.
        /// </summary>
        private decimal DistanciaFrete;
        private long idClasseProduto;
        /// <summary>
        /// Currency formatter used for every price and total shown in the row.
        /// </summary>
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.NacionalInternacional);

        public ItemPedidoMultiSelecaoAdapter(Activity context, List<ItemPedidoMultiSelecao> items, decimal DistanciaFrete = 0, long idClasseProduto = 0)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, items)
        {
            this.context = context; this.items = items;

            // The cache is created lazily here and again in GetView, because it is static and may
            // not exist yet.
            if (listView is null)
                listView = new Dictionary<long, View>();

            var config = ConfiguracaoRepository.Instance.GetConfiguracao("QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO");

            // With no configuration row the default of 4 decimals is kept; otherwise the stored
            // text is mapped to the CasasDecimais enum and its numeric value is used.
            quantidadeCasasDecimais = config != null ? (int)DCConfiguracoesMonetarias.StringToEnum<CasasDecimais>(config.valor) : 4;
            this.DistanciaFrete = DistanciaFrete;
            this.idClasseProduto = idClasseProduto;

            // Converts dp to pixels and rounds to nearest by adding 0.5 before truncating, e.g.
            // 120 dp at density 2.0 gives 240.5, which becomes 240 px.
            COLUMN_1_WIDTH = (int)(120 * Context.Resources.DisplayMetrics.Density + 0.5f);
            COLUMN_2_WIDTH = (int)(50 * Context.Resources.DisplayMetrics.Density + 0.5f);
            COLUMN_HEIGHT = (int)(80 * Context.Resources.DisplayMetrics.Density + 0.5f);
        }

        /// <summary>
        /// The count comes from the list passed in, so items added to that list later are counted.
        /// </summary>
        public override int Count => items.Count;

        /// <summary>
        /// The id is just the position, not the product id.
        /// </summary>
        public override long GetItemId(int position) => position;

        /// <summary>
        /// Read on every access rather than cached, so a parameter change is seen on the next
        /// click.
        /// </summary>
        private bool permiteAlteracaoFilialEntrega => DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO").Equals("1");

        /// <summary>
        /// Ignores the convertView passed in and returns either a new row or the cached one for
        /// this product, which keeps typed quantities attached to the right product when scrolling.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];   
            _parent = parent;

            if (listView is null)
                listView = new Dictionary<long, View>();

            // Identificador unico para a ListView
            long idUnique = Convert.ToInt64(string.Format("{0}{1}", Math.Abs(item.idProduto), Math.Abs(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao)));

            // The key concatenates the absolute values as text and parses them back, e.g. product
            // 123 and order 45 give "12345", that is 12345.
            if (!listView.ContainsKey(idUnique))
            {
                // Inflated with attachToRoot false, so the list view attaches the row itself.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.multi_selection_list_item, parent, false);

                var llContainer = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);
                var tvProduto = convertView.FindViewById<TextView>(Resource.Id.ovTV_Produto);
                var tvTotalProduto = convertView.FindViewById<TextView>(Resource.Id.ovTV_TotalProduto);

                tvProduto.Text = item.idProduto.ToString();
                tvTotalProduto.Text = string.Format(configMonetaria, "{0:C}", item.total);

                // Without payment conditions the row shows only the product id and total, with an
                // empty grid.
                if (item.listCondicaoPagamento != null)
                {
                    CriarColunaRegistro(item, llContainer);
                }

                // Checked again before adding; if the Add throws, the view already stored under
                // that key is returned instead of the newly inflated one.
                if (!listView.ContainsKey(idUnique))
                {
                    try
                    {
                        listView.Add(idUnique, convertView);
                    }
                    catch
                    {
                        return listView[idUnique];
                    }
                }

                return convertView;
            }
            else
            {
                return listView[idUnique];
            }
        }

        /// <summary>
        /// For each payment condition and each of its price tables, adds either a value and
        /// quantity pair or one blank cell to the container, skipping any cell whose id is already
        /// present so repeated calls do not duplicate cells.
        /// </summary>
        private void CriarColunaRegistro(ItemPedidoMultiSelecao item, LinearLayout ovLL_TabelasDePreco)
        {
            bool habilitaFreteMultiselecao;
            // If reading the parameter throws, freight is treated as disabled rather than failing
            // the row.
            try { habilitaFreteMultiselecao = "1".Equals(DCParametro.getParameterValue("HABILITAR_FRETE_PEDIDO_MULTI_SELECAO", null, true)); }
            catch { habilitaFreteMultiselecao = false; }

            foreach (var ovCondicaoPagamento in item.listCondicaoPagamento)
            {
                Produto vProduto = null;
                CondicaoDePagamento postergacaoAntecipacao = null;
                // Condition ids -1 and 0 get no deferral lookup, so their prices are shown
                // unchanged by deferral.
                if (ovCondicaoPagamento.idCondicaoPagamento != -1 && ovCondicaoPagamento.idCondicaoPagamento != 0)
                    postergacaoAntecipacao = CondicaoDePagamentoRepository.Instance.GetPostergacaoAntecipacao(ovCondicaoPagamento.idCondicaoPagamento, item.idProduto);

                foreach (var ovTabelaDePreco in ovCondicaoPagamento.listTabelaPreco)
                {
                    // Only the first item of a price table is used for ids, price and quantity; a
                    // table with no items gets a blank cell.
                    if (ovTabelaDePreco.listItemTabelaPreco.Count > 0)
                    {
                        // Both ids come from the same product, price item and condition, so the
                        // value cell and its quantity cell can be found again by Update.
                        var idValor = RegraPedidoMultiSelecao.geraIDComponente(
                            "valor"
                            , item.idProduto
                            , ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco
                            , ovTabelaDePreco.listItemTabelaPreco[0].idCondicaoDePagamento
                        );

                        var idQtde = RegraPedidoMultiSelecao.geraIDComponente(
                            "quantidade"
                            , item.idProduto
                            , ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco
                            , ovTabelaDePreco.listItemTabelaPreco[0].idCondicaoDePagamento
                        );

                        // The value cell id marks the pair as already built; if it exists, neither
                        // cell is added again.
                        if (ovLL_TabelasDePreco.FindViewById(idValor) is null)
                        {
                            // A zero quantity shows as empty text, which later keeps the quantity
                            // cell without its highlighted background.
                            var qtdeItens = ovTabelaDePreco.listItemTabelaPreco[0].quantidadeItens == 0 ? "" : ovTabelaDePreco.listItemTabelaPreco[0].quantidadeItens.ToString();

                            GradientDrawable border = new GradientDrawable();
                            border.SetStroke(2, Color.ParseColor("#E9E9E9"));
                            border.SetGradientType(GradientType.LinearGradient);

                            // The layer insets place the stroke so that mainly its left edge shows
                            // inside the cell.
                            LayerDrawable border2 = new LayerDrawable(new Drawable[] { border });
                            border2.SetLayerInset(0,1, -2, -2, -2);

                            var preco = ovTabelaDePreco.listItemTabelaPreco[0].preco;

                            // Deferral applies only when a deferral record exists and the price
                            // item id is neither -1 nor 0.
                            if (postergacaoAntecipacao != null && ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco != -1
                                                            && ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco != 0)
                            {
                                // Either of these flags turns off the simple compound adjustment
                                // below, leaving the table price as is.
                                if (!postergacaoAntecipacao.calculoCompostoPostergacao && !postergacaoAntecipacao.CalculoPostergacaoNaoCalcula)
                                {
                                    decimal PostergacaoVigente = 0;

                                    // The rate is taken from the condition first, then the product
                                    // class, then the general value; if none is set it stays 0 and
                                    // the factor becomes 1.
                                    if (postergacaoAntecipacao.acrescimoPostergacaoCondicao.HasValue)
                                    {
                                        PostergacaoVigente = postergacaoAntecipacao.acrescimoPostergacaoCondicao.Value;
                                    }
                                    else if (postergacaoAntecipacao.acrescimoPostergacaoClasse.HasValue)
                                    {
                                        PostergacaoVigente = postergacaoAntecipacao.acrescimoPostergacaoClasse.Value;
                                    }
                                    else if (postergacaoAntecipacao.acrescimoPostergacao.HasValue)
                                    {
                                        PostergacaoVigente = postergacaoAntecipacao.acrescimoPostergacao.Value;
                                    }

                                    var mediaDiasPagamento = CondicaoDePagamentoRepository.Instance.GetMediaDiasVencimento(ovCondicaoPagamento.idCondicaoPagamento);
                                    // Compounds the monthly rate over the average due days in
                                    // months, rounded to 4 places; e.g. rate 2 and 60 days give
                                    // 1.02^2 = 1.0404, so a price of 100 becomes 100 + 4.04 * 1 =
                                    // 104.04.
                                    var calculo = Math.Round(Math.Pow(Convert.ToDouble((PostergacaoVigente / 100) + 1), Convert.ToDouble(mediaDiasPagamento / 30)), 4);
                                    preco = preco + Convert.ToDecimal((calculo - 1) * 100) * (preco / 100);
                                }
                            }

                            // Freight requires the parameter enabled, a real condition id and a
                            // positive distance.
                            if (habilitaFreteMultiselecao && ovCondicaoPagamento.idCondicaoPagamento != -1 && ovCondicaoPagamento.idCondicaoPagamento != 0 && DistanciaFrete > 0)
                            {
                                // The product is loaded at most once per payment condition and
                                // reused for its remaining price tables.
                                if (vProduto is null)
                                {
                                    vProduto = ProdutoRepository.Instance.GetPorID(item.idProduto);
                                }
                                if (vProduto != null && vProduto.tipoFrete == 9)
                                {
                                    FaixaPrecoFrete faixaPrecoFrete = FaixaPrecoFreteRepository.Instance
                                                                                               .findFaixaPrecoFretePorDistanciaLimitada(ovCondicaoPagamento.idCondicaoPagamento,
                                                                                                                                        ovTabelaDePreco.IDTabelaDePreco);

                                    if (faixaPrecoFrete != null)
                                    {
                                        // Adds the band price once per whole band length covered;
                                        // e.g. band price 10, ValorFinal 100 and distance 250 give
                                        // 10 * Truncate(2.5) = 20.
                                        preco = preco + (faixaPrecoFrete.preco * Math.Truncate(DistanciaFrete / faixaPrecoFrete.ValorFinal.Value));
                                    }
                                }
                            }

                            // Each cell pair sits in its own horizontal layout so both share one
                            // bordered background.
                            LinearLayout vCelConteudo = new LinearLayout(global::Android.App.Application.Context);
                            vCelConteudo.AddView(CriarTextView(ETipoColuna.VALORES, ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco, ovTabelaDePreco.listItemTabelaPreco[0].idCondicaoDePagamento, item.idProduto, idValor, string.Empty, string.Format(configMonetaria, "{0:C}", preco), item.listCondicaoPagamento.IndexOf(ovCondicaoPagamento), ovTabelaDePreco.listItemTabelaPreco[0], item.idFilialEntrega));
                            // The quantity cell's tag holds the value cell id as text, and its
                            // column number is the condition's index in the list.
                            vCelConteudo.AddView(CriarTextView(ETipoColuna.VALORES_QTDE, ovTabelaDePreco.listItemTabelaPreco[0].IDItemTabelaDePreco, ovTabelaDePreco.listItemTabelaPreco[0].idCondicaoDePagamento, item.idProduto, idQtde, idValor.ToString(), qtdeItens, item.listCondicaoPagamento.IndexOf(ovCondicaoPagamento), ovTabelaDePreco.listItemTabelaPreco[0], item.idFilialEntrega, vCelConteudo));
                            vCelConteudo.Background = border2;

                            ovLL_TabelasDePreco.AddView(vCelConteudo);
                        }
                    }
                    else
                    {
                        // Builds the id by joining the condition index and table index as text,
                        // e.g. condition 1 and table 2 give "12", that is 12.
                        var idTextView = Convert.ToInt32(item.listCondicaoPagamento.IndexOf(ovCondicaoPagamento).ToString() + ovCondicaoPagamento.listTabelaPreco.IndexOf(ovTabelaDePreco).ToString());

                        if (ovLL_TabelasDePreco.FindViewById(idTextView) is null)
                        {
                            // The blank cell has no click listener, and its width spans both value
                            // and quantity columns.
                            ovLL_TabelasDePreco.AddView(CriarTextView(ETipoColuna.VALORES_VAZIO, null, ovCondicaoPagamento?.idCondicaoPagamento, null, idTextView, string.Empty, string.Empty, item.listCondicaoPagamento.IndexOf(ovCondicaoPagamento)));
                        }
                    }
                }
            }
        }

        // CONTROLE DE CLICKS
        private class ClickTabelaPrecoListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// Everything needed to open the detail screen for one cell is captured when the cell
            /// is created.
            /// </summary>
            private readonly Activity context;
            private readonly ItemPedidoMultiSelecaoAdapter adapter;
            private readonly long idItemTabelaPreco, idCondicaoPagamento;
            private readonly int numeroColuna;
            private readonly long? idProduto;
            private readonly long? idFilialEntrega;
            private readonly long? idClasseProduto;

            public ClickTabelaPrecoListener(Activity context, ItemPedidoMultiSelecaoAdapter adapter, long idItemTabelaPreco, long idCondicaoPagamento, long? idProduto, int numeroColuna, long? idFilialEntrega, long? idClasseProduto) : base()
            {
                this.context = context;
                this.adapter = adapter;
                this.idItemTabelaPreco = idItemTabelaPreco;
                this.idCondicaoPagamento = idCondicaoPagamento;
                this.idProduto = idProduto;
                this.numeroColuna = numeroColuna;
                this.idFilialEntrega = idFilialEntrega;
                this.idClasseProduto = idClasseProduto;
            }

            /// <summary>
            /// Checks the cell pair's enabled state, optionally checks stock, then disables the
            /// pair, stores data for the next screen and opens it; the pair is enabled again only
            /// when the detail screen raises its event.
            /// </summary>
            public async void OnClick(View v)
            {
                // A disabled parent means a detail screen for this cell is already being opened,
                // so repeated taps are ignored.
                if (!((LinearLayout)v.Parent).Enabled)
                    return;

                // Stock is checked only when delivery branch changes are not allowed and the user
                // is not linked to more than one table.
                if (!adapter.permiteAlteracaoFilialEntrega && !(ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario ?? false))
                {
                    var estoquEntregaProduto = await EstoqueRepository.Instance.findEstoquePorProdutoFilialECondicaoDePagamentoAtivosAsync(idProduto.Value, idFilialEntrega.Value, idCondicaoPagamento);
                    
                    // A missing stock record or a null quantity lets the click go on; only a
                    // quantity of zero or less blocks it.
                    if(estoquEntregaProduto?.quantidade != null && estoquEntregaProduto.quantidade <= 0)
                    {
                        DroidUtils.MostraMensagem(string.Format(context.ApplicationContext.Resources.GetString(Resource.String.textMsgFilialCarregamentoSemEstoque), MobileContext.Instance.getNomenclaturaFilial(global::Android.App.Application.Context.GetString(Resource.String.textFilialCarregamento))), GravityFlags.Center);
                        return;
                    }
                }

                ((LinearLayout)v.Parent).Enabled = false;

                // Stored statically so the list activity knows which column was opened.
                ConsultaMultiSelecaoActivity.numeroColuna = numeroColuna;

                // Climbs from the cell through its pair layout and grid container to the row
                // layout to read the product id from the row.
                var tvProduto = ((RelativeLayout)v.Parent.Parent.Parent).FindViewById<TextView>(Resource.Id.ovTV_Produto);
                long IDProduto = Convert.ToInt64(tvProduto.Text);

                var ovTV_Produto = adapter.items.Where(s => s.idProduto == IDProduto).FirstOrDefault();

                var valorTextoValor = ((RelativeLayout)v.Parent.Parent.Parent).FindViewById<TextView>(Resource.Id.ovTV_TotalProduto);

                // Finds the price item matching both the item id and the condition id across all
                // conditions and tables of the product; with no match the click ends without
                // disabling anything else.
                var itemTabelaPreco = ovTV_Produto.listCondicaoPagamento.SelectMany(s => s.listTabelaPreco.SelectMany(s2 => s2.listItemTabelaPreco)).Where(s => s.IDItemTabelaDePreco == idItemTabelaPreco && s.idCondicaoDePagamento == idCondicaoPagamento).FirstOrDefault();

                if (itemTabelaPreco is null)
                    return;

                LinearLayout ovLL_TabelasDePreco = ((RelativeLayout)v.Parent.Parent.Parent).FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);

                // Puts the total without parentheses, the column number and the product item into
                // the shared store in this order.
                SharedObjects.Instance.Put(valorTextoValor.Text.Replace("(", string.Empty).Replace(")", string.Empty).ToDecimal());
                SharedObjects.Instance.Put(numeroColuna);
                SharedObjects.Instance.Put(ovTV_Produto);

                // Adicionado para garantir que nao teremos problemas em funcionalidades que não tem idPedidoMultiSelecao associado
                // EX: Se o usuario abrir o formulario de produto devido a um ProdutoSemPreco => o id da coluna nao existia e gerava problemas de persistencia no fragment
                ovTV_Produto.idPedidoMultiSelecao = RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao;

                // Criando intent para abrir o pagerActivity
                Intent intent = new Intent(context, typeof(MultiSelecaoDetalhadoActivity));

                // Passando parametros 
                intent.PutExtra("ovLL_TabelasDePrecoId", ovLL_TabelasDePreco.Id);
                // The ids are passed as strings, and idClasseProduto is the adapter's value given
                // at construction.
                intent.PutExtra("numeroColuna", numeroColuna);
                intent.PutExtra("idItemTabelaDePreco", itemTabelaPreco.IDItemTabelaDePreco.ToString());
                intent.PutExtra("idCondicaoDePagamento", itemTabelaPreco.idCondicaoDePagamento.ToString());
                intent.PutExtra("idClasseProduto", idClasseProduto.ToString());

                // Opened with request code 13.
                DroidUtils.AbreActivity(intent, 13);

                // A new handler is added on every click that gets this far, and each one
                // re-enables the pair it captured.
                MultiSelecaoDetalhadoActivity.habilitaBotaoAbrirDetalhadoActivityEvent += (object ev, bool ar) =>
                {
                    ((LinearLayout)v.Parent).Enabled = true;
                };
            }
        }

        enum ETipoColuna
        {
            CONDICAO_PAGAMENTO,
            VALORES,
            VALORES_QTDE,
            VALORES_VAZIO
        }

        /// <summary>
        /// Inflates one grid cell and sets its id, tag, text, layout size and, for value and
        /// quantity cells, a click listener; those two types need idItemTabelaPreco and
        /// idCondicaoPagamento to have values.
        /// </summary>
        private TextView CriarTextView(ETipoColuna tipo, long? idItemTabelaPreco, long? idCondicaoPagamento, long? idProduto, int id, string tag, string descricao, int numeroColuna, ItemTabelaPreco itemTabelaPreco = null, long? idFilialEntrega = null, LinearLayout linearLayout = null)
        {
            var vTextView = (TextView)View.Inflate(context, Resource.Layout.grid_cell_multi_choice, null);
            vTextView.Id = id;
            // When no tag is passed, the price item's condition id is used, or null when there is
            // no price item.
            vTextView.Tag = tag is null ? itemTabelaPreco?.idCondicaoDePagamento.ToString() : tag;
            vTextView.Text = descricao;

            LinearLayout.LayoutParams vLayout = null;

            switch (tipo)
            {
                // Value cells are right-aligned and 30 px taller than the base height.
                case ETipoColuna.VALORES:
                    vTextView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;

                    // Adicionando click listener e passando parametros
                    vTextView.SetOnClickListener(new ClickTabelaPrecoListener(context, this, idItemTabelaPreco.Value, idCondicaoPagamento.Value, idProduto, numeroColuna, idFilialEntrega, idClasseProduto));

                    vLayout = new LinearLayout.LayoutParams(COLUMN_1_WIDTH, COLUMN_HEIGHT + 30);
                    vLayout.LeftMargin = (int)(2f * Context.Resources.DisplayMetrics.Density + 0.5f);
                    vLayout.Gravity = GravityFlags.CenterVertical;
                    break;

                // Quantity cells get the same listener as their value cell, so tapping either
                // opens the same detail screen.
                case ETipoColuna.VALORES_QTDE:
                    vTextView.SetOnClickListener(new ClickTabelaPrecoListener(context, this, idItemTabelaPreco.Value, idCondicaoPagamento.Value, idProduto, numeroColuna, idFilialEntrega, idClasseProduto));

                    vLayout = new LinearLayout.LayoutParams(COLUMN_2_WIDTH, COLUMN_HEIGHT + 30);
                    vTextView.Gravity = GravityFlags.Center;

                    // A non-empty quantity is shown in blue on the button-style background,
                    // matching what Update draws.
                    if (!vTextView.Text.IsNullOrEmpty())
                    {
                        vTextView.TextFormatted = Html.FromHtml("<font color='blue'>" + descricao + "</font>");
                        vTextView.SetBackgroundColor(Color.Transparent);
                        vTextView.SetBackgroundResource(Resource.Drawable.back_botao_multi_qtd_pedido);
                        vLayout.Gravity = GravityFlags.CenterVertical;
                        vTextView.Gravity = GravityFlags.CenterVertical;
                    }
                    break;

                // The fixed margin of 3 is in pixels, not converted from dp like the other sizes.
                case ETipoColuna.VALORES_VAZIO:
                    vTextView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;

                    vLayout = new LinearLayout.LayoutParams(COLUMN_1_WIDTH + COLUMN_2_WIDTH, ViewGroup.LayoutParams.MatchParent);
                    vLayout.LeftMargin = 3;
                    vLayout.Gravity = GravityFlags.CenterVertical;
                    break;
            }

            vTextView.LayoutParameters = vLayout;
            return vTextView;
        }

        /// <summary>
        /// Finds the cached row for the product with the same key as GetView, then rewrites its
        /// quantity cell and total; it returns silently if any view is missing, and the value cell
        /// itself keeps its text.
        /// </summary>
        internal void Update(ValoresLista valoresLista)
        {
            if (valoresLista is null)
                return;

            View view;
            try
            {
                // A missing key makes the indexer throw, which ends the update quietly.
                view = listView[Convert.ToInt64(string.Format("{0}{1}", Math.Abs(valoresLista.idProduto), Math.Abs(RegraPedidoMultiSelecao.pedidoMultiSelecao.idPedidoMultiSelecao)))]; // passando o valor do produto que ta na linha para completar o identificador
            }
            catch (Exception)
            {
                return;
            }

            var llContainer = view.FindViewById<LinearLayout>(Resource.Id.ovLL_TabelasDePreco);
            if (llContainer is null)
                return;

            TextView vTextViewValor = llContainer.FindViewById<TextView>(valoresLista.IDValor);

            if (vTextViewValor is null)
                return;

            TextView vTextViewQtde = llContainer.FindViewById<TextView>(valoresLista.IDQuantidade);

            if (vTextViewQtde is null)
                return;

            var tvTotalProduto = view.FindViewById<TextView>(Resource.Id.ovTV_TotalProduto);
            if (tvTotalProduto is null)
                return;

            // For zero, the quantity is cleared and given the value cell's background, undoing the
            // highlighted style.
            if (valoresLista.quantidadeItens == 0)
            {
                vTextViewQtde.Text = "";
                vTextViewQtde.Background = vTextViewValor.Background;
            }
            else
            {
                // Fractional quantities use the configured decimal places; whole ones use plain
                // ToString, e.g. 2.5 with 4 places goes through ToNumero, while 3 stays "3".
                vTextViewQtde.TextFormatted = Html.FromHtml("<font color='blue'>" +
                    (valoresLista.quantidadeItens % 1 != 0 ? valoresLista.quantidadeItens.ToNumero(quantidadeCasasDecimais) : valoresLista.quantidadeItens.ToString())
                    + "</font>");

                vTextViewQtde.SetBackgroundColor(Color.Transparent);
                vTextViewQtde.SetBackgroundResource(Resource.Drawable.back_botao_multi_qtd_pedido);
            }

            // The total uses the same currency format as when the row was built.
            tvTotalProduto.Text = string.Format(configMonetaria, "{0:C}", valoresLista.valorTotalAtual);
        }
    }
}
