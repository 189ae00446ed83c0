/*
 * Binds the items of the sales order held in PVPedidoController.pvPedido to list rows, one row per
 * PVPedidoItem in the list given to the constructor. GetView inflates or reuses a row and caches
 * its child views in a ViewHolder. It fills in the description, quantity and net values, then
 * shows or hides sections by order state: the barter delivery quantity, the delete icon, a colored
 * margin indicator picked from the configurator's ranges, and the monetary fields. Each row's
 * delete icon gets its own ExcluirClickListener, which asks for confirmation, deletes the item in
 * a database transaction and then awaits the EventListener. Currency and campaign symbols are
 * looked up once and kept in static fields, which each new adapter clears.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// Adaptador para os itens de pedido de venda
    /// </summary>
    internal class PVPedidoItemAdapter : ArrayAdapter<PVPedidoItem>
    {

        /// <summary>
        /// Order screen used to inflate rows and load the indicator drawable; it is also handed to
        /// each delete listener so it can show the confirmation and progress dialogs.
        /// </summary>
        private PVPedidoPrincipalActivity context = null;

        /// <summary>
        /// List the rows are drawn from. Count and GetView read it instead of the base adapter's
        /// storage, and the Classe modes sum discounts over it, so it must hold every item of the
        /// order being shown.
        /// </summary>
        private List<PVPedidoItem> itens { get; set; }

        /// <summary>
        /// Callback passed to each row's delete listener and awaited with 0 after a deletion
        /// commits.
        /// </summary>
        private EventListener listener = null;


        /// <summary>
        /// Inicia uma nova instância do adaptador para os itens de pedido
        /// </summary>
        /// <param name="context">Atividade de pedido de venda</param>
        /// <param name="list">Lista de itens do pedido a serem exibidos</param>
        public PVPedidoItemAdapter(PVPedidoPrincipalActivity context, List<PVPedidoItem> list, ConfiguradorGeralDePedido configuradorGeralDePedido, bool cortaValorCalculoEExibicao, EventListener listener, int casasDecimais) : base(context, (Android.Resource.Layout.SimpleListItem1), list)
        {
            // casasDecimais sets the decimal places of the unit and total values, and
            // cortaValorCalculoEExibicao is forwarded to ToNumero for those same two values.
            this.casasDecimais = casasDecimais;
            this.context = context;
            this.itens = list;
            this.listener = listener;
            // The symbols are static, so clearing them here makes this adapter fetch them again
            // for the current order instead of reusing symbols cached by an earlier adapter.
            simboloCampanha = null;
            simboloMoeda = null;
            this.configuradorGeralDePedido = configuradorGeralDePedido;
            this.cortaValorCalculoEExibicao = cortaValorCalculoEExibicao;
        }

        /// <summary>
        /// Adds to the base adapter and also appends the same items to itens, because Count and
        /// GetView read only itens; without the second step the new items would not be drawn.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoItem>().ToList());
        }

        /// <summary>
        /// Row count comes from itens, so it matches the list that GetView indexes.
        /// </summary>
        public override int Count
        {
            get { return this.itens.Count; }
        }

        /// <summary>
        /// Rows have no stable ID, so the position serves as one.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Retorna uma linha da lista de itens de pedido com base na posição da lista. Obtém uma view customizada para o item
        /// </summary>
        /// <param name="position">Posição do item na lista</param>
        /// <param name="convertView">Item atual da lista</param>
        /// <param name="parent">Lista onde está inserido a linha</param>
        /// <returns>Linha da lista de pedidos com display customizado</returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            PVPedidoItem item = itens[position];
            // A null convertView means there is no recycled row. The layout is inflated once, and
            // its child views are looked up and stored in a ViewHolder on the Tag, so later reuse
            // skips the FindViewById calls.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.item_lista_pvpedido, null, false);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);
                holder.ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
                holder.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
                holder.ovTXT_ValorValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorUnitario);
                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovTXT_ValorQuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidadeParaEntrega);
                holder.ovTXT_QuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeParaEntrega);
                holder.ovLL_QuantidadeParaEntrega = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_QuantidadeParaEntrega);
                holder.ovLL_ValorTotal = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorTotal);
                holder.ovLL_ValorUnitario = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorUnitario);
                holder.ovLL_SemaforoGeralItemAdapter = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_SemaforoGeralItemAdapter);
                holder.ovLL_SemaforoGeralItemAdapterLinha = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_SemaforoGeralItemAdapterLinha);
                convertView.Tag = holder;
            }
            else
            {
                // Recycled row: its views come from the holder saved at inflation. Every field
                // below is rewritten because the row may last have shown another item.
                holder = (ViewHolder)convertView.Tag;
            }

            // A missing product entity leaves the description empty instead of throwing.
            holder.ovTXT_ProdutoDescricao.Text = item.ProdutoEntidade?.Descricao;

            holder.ovTXT_Quantidade.Text = Application.Context.Resources.GetString(Resource.String.titulo_quantidade) + ":";
                // Quantities use four decimal places and pass false as the last flag, unlike the
                // money values below, which pass cortaValorCalculoEExibicao.
                holder.ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(4, false,false, false);
            // The currency symbol comes from the cached lookup, so only the first call per adapter
            // reaches PVMoedaBO.
            holder.ovTXT_ValorUnitario.Text = Application.Context.Resources.GetString(Resource.String.titulo_valorunitario) + " " + GetSimboloMoeda() + ":";
            holder.ovTXT_ValorValorUnitario.Text = item.ValorUnitarioLiquido.ToNumero(casasDecimais, false, false, cortaValorCalculoEExibicao);
            holder.ovTXT_ValorTotal.Text = Application.Context.Resources.GetString(Resource.String.titulo_valortotal) + " " + GetSimboloMoeda() + ":";
            holder.ovTXT_ValorValorTotal.Text = item.ValorTotalLiquido.ToNumero(casasDecimais, false, false, cortaValorCalculoEExibicao);;

            // A new listener on each bind ties the delete icon to the item now in this row, so a
            // recycled row acts on its current item rather than the one it showed before.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, this.context, item, this.itens, listener));

            // Barter orders show the agricultural-product quantity to deliver, labeled with the
            // campaign symbol.
            if (PVPedidoController.pvPedido.Troca)
            {
                holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Visible;
                holder.ovTXT_QuantidadeParaEntrega.Text = Application.Context.Resources.GetString(Resource.String.titulo_qtdprodutoagricola) + " " + this.GetSimboloCampanha() + ":";
                // A barter order with no campaign shows the quantity with four decimal places.
                holder.ovTXT_ValorQuantidadeParaEntrega.Text = item.QuantidadeProdutoAgricolaTroca.ToNumero(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.QuantidadeCasasQTDTotalEntrega ?? 4, false, false, false);
                // When there is a campaign, the money sections stay visible only if the campaign
                // shows currency values and shows them by the main currency; any other combination
                // hides both. A barter order without a campaign keeps them visible.
                if (PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null && (!PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibirValoresMoeda || PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.ExibeMoedaPor != PVCampanhaTrocaExibeMoedaPor.MoedaPrincipal))
                {
                    holder.ovLL_ValorTotal.Visibility = ViewStates.Gone;
                    holder.ovLL_ValorUnitario.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.ovLL_ValorTotal.Visibility = ViewStates.Visible;
                    holder.ovLL_ValorUnitario.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                // Non-barter orders hide the delivery quantity and make the money sections visible
                // again, since a recycled barter row may have hidden them.
                holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Gone;

                holder.ovLL_ValorTotal.Visibility = ViewStates.Visible;
                holder.ovLL_ValorUnitario.Visibility = ViewStates.Visible;
            }


            // The delete icon is hidden in view mode unless editing for item replacement is
            // released, and it is also hidden when the order carries a service-attendance ID. In
            // other cases this code leaves its visibility as it is.
            if (PVPedidoController.ModoVisualizacao == false || PVPedidoController.LiberaEdicaoItemSubstituicao)
            {
                if (PVPedidoController.pvPedido.IDServicoAtendimento != null)
                {
                    holder.ovIV_Excluir.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }


            // The margin indicator is drawn only when the configurator enables it and a range
            // matches; every other path hides its row.
            if (this.configuradorGeralDePedido.UtilizaSemaforoIndicativoMargem == true)
            {

                // valor is the figure tested against the ranges. In PorPreco mode it is the
                // commercial plus unconditional discount percentages; otherwise it is a margin
                // percentage. It stays 0 when ExibirSemaforoPor is null, but in that case no range
                // is searched.
                decimal valor = new decimal();

                ConfiguradorGeralDePedidoSemaforo configuradorGeralDePedidoSemaforo = null;

                if (this.configuradorGeralDePedido.ExibirSemaforoPor != null)
                {
                    switch (this.configuradorGeralDePedido.ExibirSemaforoPor.Value)
                    {
                        case ExibirSemaforoPor.Produto:
                            {
                                // Per product: for example, discounts of 3.5 and 1.25 give 4.75 in
                                // PorPreco mode, and a null part counts as 0.
                                valor = this.configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.PorPreco ? item.DescontoComercialPercentual.GetValueOrDefault() + item.DescontoIncondicionalPercentual.GetValueOrDefault() : item.MargemPercentual.GetValueOrDefault();

                                // Rounding to two places before the comparison means 7.456 is
                                // tested as 7.46 and 4.994 as 4.99.
                                valor = System.Math.Round(valor, 2);

                                // A range matches when valor lies between FaixaInicio and FaixaFim
                                // inclusive, or when valor is 0 or less, the range has
                                // MargemNegativa true and valor is not above FaixaFim. Example: a
                                // range from 5 to 10 takes 7.46; with MargemNegativa it also takes
                                // -3, and without it -3 matches nothing. The first match for the
                                // item's product wins.
                                configuradorGeralDePedidoSemaforo = this.configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoProduto.Where(x => x.IDProduto == item?.IDProduto && !((valor < x.FaixaInicio && !(valor <= 0 && x.MargemNegativa == true)) || (valor > x.FaixaFim))).FirstOrDefault();

                                break;
                            }

                        case ExibirSemaforoPor.Classe:
                            {
                                if (this.configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.PorPreco)
                                {
                                    // Per class in PorPreco mode, the discounts of all items in
                                    // the same class are summed. Items with 2+1 and 3+0 both get
                                    // 6.
                                    valor = this.itens.Where(x => x.IDClasseDeProduto == item?.IDClasseDeProduto).Sum(x => x.DescontoComercialPercentual.GetValueOrDefault() + x.DescontoIncondicionalPercentual.GetValueOrDefault());
                                }
                                else
                                {
                                    // Otherwise the item's class margin is used directly.
                                    valor = item.MargemClasseDeProduto.GetValueOrDefault();
                                }

                                valor = System.Math.Round(valor, 2);

                                configuradorGeralDePedidoSemaforo = this.configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto.Where(x => x.IDClasseDeProduto == item?.IDClasseDeProduto && !((valor < x.FaixaInicio && !(valor <= 0 && x.MargemNegativa == true)) || (valor > x.FaixaFim))).FirstOrDefault();

                                break;
                            }


                        case ExibirSemaforoPor.TabelaPreco:
                            {
                                valor = this.configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.PorPreco ? item.DescontoComercialPercentual.GetValueOrDefault() + item.DescontoIncondicionalPercentual.GetValueOrDefault() : item.MargemPercentual.GetValueOrDefault();

                                valor = System.Math.Round(valor, 2);

                                // A null price table becomes -1, which skips the lookup and leaves
                                // no indicator.
                                var IDTabelaPrecoProduto = item?.IDPVTabelaPreco ?? -1;

                                if (IDTabelaPrecoProduto != -1)
                                {
                                    // The first configuration for the item's price table is used,
                                    // and its product ranges are then filtered with the same rule
                                    // as in the Produto mode.
                                    var configuradorGeralDePedidoSemaforoTabelaPrecoProduto = this.configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoProduto.Where(x => IDTabelaPrecoProduto == x.IDPVTabelaPreco).FirstOrDefault();

                                    if (configuradorGeralDePedidoSemaforoTabelaPrecoProduto != null)
                                    {
                                        configuradorGeralDePedidoSemaforo = configuradorGeralDePedidoSemaforoTabelaPrecoProduto.ListConfiguradorGeralDePedidoSemaforoGeral.Where(x => x.IDProduto == item?.IDProduto && !((valor < x.FaixaInicio && !(valor <= 0 && x.MargemNegativa == true)) || (valor > x.FaixaFim))).FirstOrDefault();
                                    }
                                }
                                break;
                            }
                            

                        case ExibirSemaforoPor.TabelaPrecoClasse:
                            {
                                if (this.configuradorGeralDePedido.FormaDeCalculo == FormaDeCalculo.PorPreco)
                                {
                                    valor = this.itens.Where(x => x.IDClasseDeProduto == item?.IDClasseDeProduto).Sum(x => x.DescontoComercialPercentual.GetValueOrDefault() + x.DescontoIncondicionalPercentual.GetValueOrDefault());
                                }
                                else
                                {
                                    valor = item.MargemClasseDeProduto.GetValueOrDefault();
                                }

                                valor = System.Math.Round(valor, 2);

                                // Same price-table lookup as TabelaPreco, but over the class-range
                                // configurations.
                                var IDTabelaPrecoClasseProduto = item?.IDPVTabelaPreco ?? -1;

                                if (IDTabelaPrecoClasseProduto != -1)
                                {
                                    var configuradorGeralDePedidoSemaforoTabelaPrecoClasseProduto = this.configuradorGeralDePedido.ListConfiguradorGeralDePedidoSemaforoGeralTabelaPrecoClasseDeProduto.Where(x => IDTabelaPrecoClasseProduto == x.IDPVTabelaPreco).FirstOrDefault();

                                    if (configuradorGeralDePedidoSemaforoTabelaPrecoClasseProduto != null)
                                    {
                                        // The class comes from IDClasseDeProduto and falls back to
                                        // the ClasseProduto entity's ID when that is null.
                                        configuradorGeralDePedidoSemaforo = configuradorGeralDePedidoSemaforoTabelaPrecoClasseProduto.ListConfiguradorGeralDePedidoSemaforoGeral.Where(x => x.IDClasseDeProduto == (item?.IDClasseDeProduto ?? item?.ClasseProduto?.IDClasseDeProduto) && !((valor < x.FaixaInicio && !(valor <= 0 && x.MargemNegativa == true)) || (valor > x.FaixaFim))).FirstOrDefault();
                                    }
                                }
                                break;
                            }

                            // Any other mode selects no range, so the indicator row is hidden.
                            default: 
                                break;
                        }
                }

                if (configuradorGeralDePedidoSemaforo != null)
                {
                    // The label is the configured nomenclature, or TZ.TXT_SEMAFORO_ITEM() when the
                    // nomenclature is null or empty.
                    holder.TextoValorSemaforo = string.IsNullOrEmpty(this.configuradorGeralDePedido.NomenclaturaSemaforoItem) ? Drarator.Commom.TZ.TXT_SEMAFORO_ITEM() : this.configuradorGeralDePedido.NomenclaturaSemaforoItem ?? "" ;

                    if (this.configuradorGeralDePedido?.ExibirValoresDasFaixasNoPedido == true)
                    {
                        // Appends the tested value; for 7.46 this adds "  (7.46%)".
                        holder.TextoValorSemaforo += "  (" + valor.ToString("F2") + "%)";
                    }

                    // A long press shows the label stored in the holder. The label is read when
                    // the press happens, so it reflects the last bind of this row.
                    holder.ovLL_SemaforoGeralItemAdapter.LongClick += (a, b) =>
                    {
                        DroidUtils.MostraMensagem(holder.TextoValorSemaforo);
                    };

                    holder.ovLL_SemaforoGeralItemAdapterLinha.Visibility = ViewStates.Visible;

                    // The background drawable is tinted with the range's color. Cor is trimmed
                    // before ParseColor, which accepts forms such as #RRGGBB and throws on text it
                    // cannot read.
                    Drawable semaforoText = context.GetDrawable(Resource.Drawable.lightmodeblue_background_blue);

                    semaforoText.SetTint(Android.Graphics.Color.ParseColor(configuradorGeralDePedidoSemaforo.Cor.Trim()));

                    holder.ovLL_SemaforoGeralItemAdapter.Background = semaforoText;
                }
                else
                {
                    holder.ovLL_SemaforoGeralItemAdapterLinha.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                holder.ovLL_SemaforoGeralItemAdapterLinha.Visibility = ViewStates.Gone;
            }

            //Ocultar valores para tipo de negociação com value de OcultarValoresMonetarios verdadeiro
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.OcultarValoresMonetarios)
            {
                // This block runs last, so it overrides the visibility set by the barter and
                // non-barter branches above.
                holder.ovTXT_ValorUnitario.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorValorUnitario.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorValorTotal.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorTotal.Visibility = ViewStates.Gone;
                holder.ovLL_ValorUnitario.Visibility = ViewStates.Gone;
                holder.ovLL_ValorTotal.Visibility = ViewStates.Gone;
            }


            // The new or reused row is returned with all fields bound for this position.
            return convertView;
        }

        /// <summary>
        /// Classe de Holder com as informações referentes a view. Elementos dos itens do Pedido 
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// TextView referente ao produto do pedido
            /// </summary>
            internal TextView ovTXT_ProdutoDescricao;

            /// <summary>
            /// TextView referente a quantidade do pedido
            /// </summary>
            internal TextView ovTXT_Quantidade;

            /// <summary>
            /// TextView referente a quantidade do pedido
            /// </summary>
            internal TextView ovTXT_ValorQuantidade;

            /// <summary>
            /// TextView referente ao valor unitário do pedido
            /// </summary>
            internal TextView ovTXT_ValorValorUnitario;

            /// <summary>
            /// TextView referente ao titulo do valor unitário
            /// </summary>
            internal TextView ovTXT_ValorUnitario;

            /// <summary>
            /// TextView referente ao valor total do pedido
            /// </summary>
            internal TextView ovTXT_ValorValorTotal;

            /// <summary>
            /// TextView referente ao título do valor total
            /// </summary>
            internal TextView ovTXT_ValorTotal;

            /// <summary>
            /// TextView referente ao valor da quantidade de produtos para entrega
            /// </summary>
            internal TextView ovTXT_ValorQuantidadeParaEntrega;

            /// <summary>
            /// TextView referente ao titulo da quantidade de produtos para entrega
            /// </summary>
            internal TextView ovTXT_QuantidadeParaEntrega;

            /// <summary>
            /// LinearLaot referente aos textviews de quantidade de produtos para entrega
            /// </summary>
            internal LinearLayout ovLL_QuantidadeParaEntrega;

            /// <summary>
            /// LinearLaot referente aos textviews de valor unitário
            /// </summary>
            internal LinearLayout ovLL_ValorUnitario;

            /// <summary>
            /// LinearLaot referente aos textviews de valor total
            /// </summary>
            internal LinearLayout ovLL_ValorTotal;

            /// <summary>
            /// LinearLaot que engloba o ImageView que representa o indicativo do semaforo da Margem no item
            /// </summary>
            internal LinearLayout ovLL_SemaforoGeralItemAdapterLinha;

            /// <summary>
            /// LinearLaot que contém o ImageView que representa o indicativo do semaforo da Margem no item
            /// </summary>
            internal LinearLayout ovLL_SemaforoGeralItemAdapter;

            /// <summary>
            /// ImageView referente ao botão de exclusão do item do pedido
            /// </summary>
            internal ImageView ovIV_Excluir;

            /// <summary>
            /// String referente ao texto associado ao semaforo indicativo de Margem do item do pedido
            /// </summary>
            internal string TextoValorSemaforo;
        }

        /// <summary>
        /// Classe que representa o evento do botão clicar
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// Set when the row is bound: the item to delete, plus the adapter, screen, list and
            /// callback of the row that created this listener.
            /// </summary>
            private PVPedidoItemAdapter adapter;
            private PVPedidoItem pvPedidoItem;
            private PVPedidoPrincipalActivity context;
            private List<PVPedidoItem> itens;
            private EventListener listener;

            public ExcluirClickListener(PVPedidoItemAdapter adapter, PVPedidoPrincipalActivity context, PVPedidoItem pvPedidoItem, List<PVPedidoItem> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.pvPedidoItem = pvPedidoItem;
                this.itens = itens;
                this.listener = listener;
            }

            /// <summary>
            /// Executa a exclusão do item do pedido do pedido de venda e remove da listview do adaptador
            /// </summary>
            /// <param name="v">Linha do adaptador do pedido sendo clicada</param>
            public void OnClick(View v)
            {
                // Deletion runs only from the confirm handler. The cancel handler is empty, so
                // cancelling changes nothing.
                context.abreConfirmacao(Resource.String.texto_confirmacao, Resource.String.question_pvpedido_item_excluir, async (s1, e1) =>
                {
                        // The progress dialog stays up for the whole transaction and is dismissed
                        // in finally, whether the delete succeeds or fails.
                        TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.loading);
                        tpd.Show();

                        // The using block disposes the transaction after the commit or rollback.
                        using (ITransactionDB transactionDB = Contexto.Util.TransactionDBNewInstance())
                        {
                            transactionDB.BeginTransaction();
                            try
                            {
                                // The business object deletes by the item's ID, passing the
                                // order's exchange-rate table and the current order.
                                await new PVPedidoItemBO(transactionDB: transactionDB).Excluir(pvPedidoItem.IDPVPedidoItem, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true, PVPedidoController.pvPedido, true);
                                // The commit comes before the callback, so the owner reloads from
                                // saved data.
                                transactionDB.Commit();

                                // Notifies the owner with 0. This adapter does not remove the row
                                // itself, so refreshing the list is left to the listener.
                                await listener.onEvent(0);

                            }
                            catch (Exception e)
                            {
                                // An exception in the try block rolls back the transaction, and
                                // its message is shown in the middle of the screen.
                                transactionDB.Rollback();
                                DCUtils.MostraMensagem(e.Message, DCMessagePosition.MIDDLE);
                            }
                            finally
                            {
                                tpd.Dismiss();
                            }
                        }
                },
               (s1, e1) => { }, false, false);

            }
        }

        /// <summary>
        /// Callback contract for the owner of the adapter. onEvent is awaited after a deletion
        /// commits, and this adapter always passes 0.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }


        /// <summary>
        /// Static, so the value is shared by every adapter instance; null means the symbol has not
        /// been looked up yet.
        /// </summary>
        private static string simboloMoeda;
        private static string simboloCampanha;
        /// <summary>
        /// Order configurator that supplies the indicator switch, display mode, calculation form,
        /// range lists and label settings.
        /// </summary>
        private ConfiguradorGeralDePedido configuradorGeralDePedido;
        private bool cortaValorCalculoEExibicao;
        private int casasDecimais;

        /// <summary>
        /// Looks up the currency symbol for PVPedidoController.pvPedido on first use and then
        /// returns the cached value, even if the order changes, until a new adapter clears it. If
        /// GetSimbolo returns null, the cache stays empty and the lookup repeats on the next call.
        /// </summary>
        private string GetSimboloMoeda()
        {
            if (simboloMoeda == null)
            {
                simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);
            }
            return simboloMoeda;
        }

        /// <summary>
        /// Same lazy cache, applied to the campaign symbol used in the barter delivery label.
        /// </summary>
        private string GetSimboloCampanha()
        {
            if (simboloCampanha == null)
            {
                simboloCampanha = new PVCampanhaTrocaProdutoAgricolaValorBO().GetSimbolo(PVPedidoController.pvPedido);
            }
            return simboloCampanha;
        }

    }
}
