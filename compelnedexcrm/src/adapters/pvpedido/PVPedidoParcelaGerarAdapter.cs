/*
 * Shows the installments generated for the current order in PVPedidoController.pvPedido as list
 * rows, and reads order-wide settings such as trade mode, exchange table, document type and
 * interest modality each time a row is bound. GetView inflates a row only when there is no view to
 * recycle and caches its child views in a ViewHolder kept in the view's Tag. Choices made at
 * inflation stay with that view, while labels, values and most visibility are set again on every
 * bind. Every bind renumbers the whole list from 1. Each row's delete icon asks for confirmation,
 * deletes through PVPedidoParcelaBO and then awaits the EventListener so the owner can reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using Drarator.Commom;
using CRM.DAO.interfaces;
using CRM.DAO;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoParcelaGerarAdapter : ArrayAdapter<PVPedidoParcela>
    {
        #region Atributos
        /// <summary>
        /// The activity supplies the layout inflater and the confirmation dialog used when
        /// deleting.
        /// </summary>
        private ConsultaPVPedidoParcelaGerarActivity context;

        /// <summary>
        /// Backing list for Count and GetView; it is also passed to each delete listener and
        /// renumbered in place by RedefinirNumeroParcelas.
        /// </summary>
        private List<PVPedidoParcela> itens { get; set; }

        private EventListener listener;

        /// <summary>
        /// Field initializers run when the adapter is built, so PVPedidoController.pvPedido must
        /// already be set; later changes to this flag do not reach the adapter.
        /// </summary>
        private bool UsaTabelaPreco = PVPedidoController.pvPedido.PeloMenosUmItemUsaTabelaPreco;

        /// <summary>
        /// Both symbols are looked up once here and reused on every bind: the currency symbol
        /// labels normal rows and the campaign symbol labels trade rows.
        /// </summary>
        private string simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);
        private string simboloCampanha = new PVCampanhaTrocaProdutoAgricolaValorBO().GetSimbolo(PVPedidoController.pvPedido);
        /// <summary>
        /// When true, the entry composition value is shown blank instead of the item's enum
        /// description.
        /// </summary>
        private bool mudouTipoDocumento;

        #endregion

        #region Construtor
        /// <summary>
        /// The base list resource is never used for rows, because GetView always inflates
        /// parcela_pv_pedido_gerar_listview.
        /// </summary>
        public PVPedidoParcelaGerarAdapter(ConsultaPVPedidoParcelaGerarActivity context, List<PVPedidoParcela> list, EventListener listener, bool mudouTipoDocumento) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.mudouTipoDocumento = mudouTipoDocumento;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Adds to the base adapter and also appends the same items, cast to PVPedidoParcela, to
        /// itens, which Count reads.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoParcela>());
        }

        #endregion

        #region Sobrecargas

        /// <summary>
        /// The row count comes from itens, not from the base adapter's storage.
        /// </summary>
        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }

        /// <summary>
        /// The row id is its position, so ids change when rows are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoParcela item = itens[position];

            ViewHolder holder;

            // A new view is inflated only when none is recycled; otherwise the cached holder from
            // Tag is reused.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.parcela_pv_pedido_gerar_listview, null, false);

                // Dados
                holder.ovTXT_ValorNumeroParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valornumeroparcela_listview);
                holder.ovTXT_ValorCompoeValorEntrada = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorcompoevalorentrada_listview);
                holder.ovTXT_ValorTipoDocumentoCobranca = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valortipodocumentocobranca_listview);
                holder.ovTXT_ValorVencimento = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorvencimento_listview);
                holder.ovTXT_ValorValorParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorvalorparcela_listview);
                holder.ovTXT_ValorValorParcelaCambio = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorvalorparcelacambio_listview);
                holder.ovTXT_ValorLocalEntregaProducao = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_localentregaproducao_listview);
                holder.ovLL_PVPedidoParcela_CompoeValorEntrada = (LinearLayout)convertView.FindViewById(Resource.Id.modelo_parcelas_pv_pedido_gerar_ovLL_PVPedidoParcela_CompoeValorEntrada);

                // Taxa de Juros
                holder.ovLL_TaxaDeJuros = (LinearLayout)convertView.FindViewById(Resource.Id.parcela_pv_pedido_gerar_innerLayoutTaxaDeJuros);
                holder.ovTXT_ValorTaxaDeJuros = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valortaxadejuros_listview);
                holder.ovTXT_ValorPorcentagemParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorporcentagemparcela_listview);

                // The composition box's visibility is decided only at inflation, from the
                // order-level document type: it is shown unless that type is missing or does not
                // permit entry composition.
                if (PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade != null &&
                    PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade.PermiteComposicaoValorDeEntrada != PermiteComposicaoValorDeEntradaEnum.Nao)
                {
                    holder.ovLL_PVPedidoParcela_CompoeValorEntrada.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ovLL_PVPedidoParcela_CompoeValorEntrada.Visibility = ViewStates.Gone;
                }

                // Rotulos
                holder.ovTXT_NumeroParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_numeroparcela_listview);
                holder.ovTXT_CompoeValorEntrada = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_compoevalorentrada_listview);
                holder.ovTXT_TipoDocumentoCobranca = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_tipodocumentocobranca_listview);
                holder.ovTXT_Vencimento = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_vencimento_listview);
                holder.ovTXT_ValorParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_valorparcela_listview);
                holder.ovTXT_LocalEntregaProducao = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_localdeentregaproducao_listview);
                holder.ovTXT_PorcentagemParcela = (TextView)convertView.FindViewById(Resource.Id.parcelamento_pv_pedido_gerar_txt_porcentagemparcela_listview);

                // Excluir
                holder.ovIV_Excluir = (ImageView)convertView.FindViewById(Resource.Id.pv_pedido_parcelasPersonalizadas_ovIV_Excluir);
                holder.ovLL_DadosListView = (LinearLayout)convertView.FindViewById(Resource.Id.modelo_parcelas_pv_pedido_gerar_linhaParaExpandirMenu);
                holder.ovLL_Excluir = (LinearLayout)convertView.FindViewById(Resource.Id.modelo_parcelas_pv_pedido_gerar_menorEsquerda);

                // In view-only mode the delete icon is hidden, but only on newly inflated rows.
                if (PVPedidoController.ModoVisualizacao)
                {
                    holder.ovIV_Excluir.Visibility = ViewStates.Gone;
                }

                // When at least one item uses a price table and the payment condition is missing
                // or its date base is not Customizada, the delete column is removed and the data
                // column takes the full row width with weight 1.
                if (this.UsaTabelaPreco)
                {
                    if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade == null || PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.DataBaseModalidadeEnum != ModalidadeDataBase.Customizada)
                    {
                        holder.ovLL_Excluir.Visibility = ViewStates.Gone;
                        holder.ovLL_DadosListView.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1f);
                    }
                }


                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Labels are read from application resources on every bind, with a colon appended.
            holder.ovTXT_NumeroParcela.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pv_pedido_parcela_gerar_toast_numeroParcela) + ":";
            holder.ovTXT_CompoeValorEntrada.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pv_pedido_parcela_gerar_toast_composicaoEntrada) + ":";


            holder.ovTXT_TipoDocumentoCobranca.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pv_pedido_parcela_gerar_toast_tipoDocumento) + ":";
            holder.ovTXT_Vencimento.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pv_pedido_parcela_gerar_toast_vencimento) + ":";


            // The composition and percentage fields are shown only when the document type permits
            // composition, as decided by DocumentoDeCobrancaPermiteComposicaoValorDeEntrada.
            if (DocumentoDeCobrancaPermiteComposicaoValorDeEntrada())
            {
                holder.ovTXT_CompoeValorEntrada.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorCompoeValorEntrada.Visibility = ViewStates.Visible;
                // Shows blank when the adapter was built with mudouTipoDocumento true.
                holder.ovTXT_ValorCompoeValorEntrada.Text = !mudouTipoDocumento ? item.CompoeValorEntrada.GetEnumDescription() : "";

                holder.ovTXT_PorcentagemParcela.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorPorcentagemParcela.Visibility = ViewStates.Visible;

                // Share of the order total: with freight when known, net value otherwise. Example:
                // installment 250 on a total of 1000 gives 25. A zero total shows 0.
                decimal vlrTotalPedido = PVPedidoController.pvPedido.ValorTotalComFrete ?? PVPedidoController.pvPedido.ValorTotalLiquido;
                // Example with a frozen total: if ValorTotalComFrete is null and ValorTotalLiquido
                // is 800, an installment of 200 shows 25.
                decimal porcentagem = vlrTotalPedido != 0 ? (item.Valor * 100) / vlrTotalPedido : 0;
                holder.ovTXT_ValorPorcentagemParcela.Text = porcentagem.ToNumero();
            }



            // Trade orders label the value column as the quantity to deliver, and the amount comes
            // from GetCalculoValorProdutoAgricolaTroca using the order's
            // ValorProdutoAgricolaTroca.
            if (PVPedidoController.pvPedido.Troca)
            {
                // With an exchange table the label ends with the first space-separated word of the
                // output currency symbol in parentheses, so "A B" gives "(A)"; only the converted
                // column is shown.
                if (PVPedidoController.pvPedido.UsaTabelaCambio())
                {
                    holder.ovTXT_ValorParcela.Text = string.Concat(TZ.TXT_PVPEDIDO_QUANTIDADETOTALPARAENTREGA(), " (" + PVPedidoController.pvPedido.TabelaDeCambioEntidade.MoedaDeSaidaEntidade.Simbolo.Split()[0] + ")");
                    holder.ovTXT_ValorValorParcela.Visibility = ViewStates.Gone;
                    holder.ovTXT_ValorValorParcelaCambio.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ovTXT_ValorParcela.Text = (string.Concat(TZ.TXT_PVPEDIDO_QUANTIDADETOTALPARAENTREGA(), " " + simboloCampanha));
                    holder.ovTXT_ValorValorParcela.Visibility = ViewStates.Visible;
                    holder.ovTXT_ValorValorParcelaCambio.Visibility = ViewStates.Gone;
                }
                // The number of decimal places passed to ToNumero comes from the campaign's
                // QuantidadeCasasQTDTotalEntrega, or 4 when the order has no campaign.
                holder.ovTXT_ValorValorParcela.Text = new PVPedidoParcelaBO().GetCalculoValorProdutoAgricolaTroca(item, PVPedidoController.pvPedido.ValorProdutoAgricolaTroca)
                    .ToNumero(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.QuantidadeCasasQTDTotalEntrega ?? 4);
                // Converted value equals the trade amount times the exchange rate; a missing rate
                // counts as 1, so for example 10 with rate 5.2 shows 52, while 10 with no rate
                // shows 10.
                holder.ovTXT_ValorValorParcelaCambio.Text = (new PVPedidoParcelaBO().GetCalculoValorProdutoAgricolaTroca(item, PVPedidoController.pvPedido.ValorProdutoAgricolaTroca)
                                                            * (PVPedidoController.pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1))
                                                            .ToNumero(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.QuantidadeCasasQTDTotalEntrega ?? 4);

                // The delivery location is shown when the campaign is missing or asks for it; it
                // is hidden only when SolicitaLocalEntregaProducao is explicitly false.
                if (PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.SolicitaLocalEntregaProducao != false)
                {

                    // A missing silo leaves the text null, which shows as empty.
                    holder.ovTXT_ValorLocalEntregaProducao.Text = item.SiloEntregaEntidade?.ToString();
                    holder.ovTXT_ValorLocalEntregaProducao.Visibility = ViewStates.Visible;
                    holder.ovTXT_LocalEntregaProducao.Visibility = ViewStates.Visible;
                    holder.ovTXT_LocalEntregaProducao.Text = TZ.TXT_PVPEDIDO_LOCALENTREGAPRODUCAO();
                }
                else
                {
                    holder.ovTXT_ValorLocalEntregaProducao.Visibility = ViewStates.Gone;
                    holder.ovTXT_LocalEntregaProducao.Visibility = ViewStates.Gone;
                }


                // Trade rows hide the composition and due-date fields even if the composition
                // block above made them visible.
                holder.ovTXT_CompoeValorEntrada.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorCompoeValorEntrada.Visibility = ViewStates.Gone;
                holder.ovTXT_Vencimento.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorVencimento.Visibility = ViewStates.Gone;

            }
            else
            {
                // Non-trade rows use the same exchange-table rule as the trade branch, but with
                // the installment-value label and the order's currency symbol.
                if (PVPedidoController.pvPedido.UsaTabelaCambio())
                {
                    holder.ovTXT_ValorParcela.Text = string.Concat(TZ.TXT_VALORPARCELA(), " (" + PVPedidoController.pvPedido.TabelaDeCambioEntidade.MoedaDeSaidaEntidade.Simbolo.Split()[0] + ")");
                    holder.ovTXT_ValorValorParcela.Visibility = ViewStates.Gone;
                    holder.ovTXT_ValorValorParcelaCambio.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ovTXT_ValorParcela.Text = (string.Concat(TZ.TXT_VALORPARCELA(), " " + simboloMoeda));
                    holder.ovTXT_ValorValorParcela.Visibility = ViewStates.Visible;
                    holder.ovTXT_ValorValorParcelaCambio.Visibility = ViewStates.Gone;
                }
                holder.ovTXT_ValorValorParcela.Text = item.Valor.ToNumero();
                // The converted value is item.Valor times the exchange rate, or item.Valor itself
                // when there is no rate.
                holder.ovTXT_ValorValorParcelaCambio.Text = (item.Valor * (PVPedidoController.pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero();

                // Visibility is set on every bind in both branches, so a recycled view does not
                // keep the states set by the other branch.
                holder.ovTXT_ValorLocalEntregaProducao.Visibility = ViewStates.Gone;
                holder.ovTXT_LocalEntregaProducao.Visibility = ViewStates.Gone;

                holder.ovTXT_CompoeValorEntrada.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorCompoeValorEntrada.Visibility = ViewStates.Visible;
                holder.ovTXT_Vencimento.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorVencimento.Visibility = ViewStates.Visible;
            }

            // Renumbers every installment on each bind, so a number always follows list position:
            // items at positions 0, 1 and 2 become 1, 2 and 3, whatever numbers they held before.
            RedefinirNumeroParcelas();

            // Read after renumbering, so it shows position plus one.
            holder.ovTXT_ValorNumeroParcela.Text = item.Numero + "";
            // Composition text is set again under the same rule as above, and this also applies
            // when the field is hidden.
            holder.ovTXT_ValorCompoeValorEntrada.Text = !mudouTipoDocumento ? item.CompoeValorEntrada.GetEnumDescription() : "";
            // When TipoAplicacaoDocCobranca is 1, every row shows the order's document type;
            // otherwise each row shows its own, or empty when the row has none.
            if (PVPedidoController.pvPedido.TipoAplicacaoDocCobranca == 1) holder.ovTXT_ValorTipoDocumentoCobranca.Text = PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade?.Descricao;
            else holder.ovTXT_ValorTipoDocumentoCobranca.Text = item.PVTipoDocumentoCobrancaEntidade?.Descricao;
            holder.ovTXT_ValorVencimento.Text = item.Vencimento.ToShortDateString();
            // A null interest rate is shown as zero with two decimals followed by a percent sign.
            holder.ovTXT_ValorTaxaDeJuros.Text = item.TaxaDeJuros.GetValueOrDefault().ToString("N2") + "%";

            // Excluir
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            // Taxa de Juros
            if (PVPedidoController.pvPedido?.PVCondicaoPagamentoEntidade?.ModalidadeDoCalculoDeJuros == ModalidadeDeCalculoDeJuros.Tabela)
            {
                // The interest panel is shown only when the payment condition calculates interest
                // by table; a null order or condition hides it.
                holder.ovLL_TaxaDeJuros.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ovLL_TaxaDeJuros.Visibility = ViewStates.Gone;
            }


            return convertView;
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Sets each installment's Numero to its index plus one, changing the items in place.
        /// </summary>
        public void RedefinirNumeroParcelas()
        {
            for (int i = 0; i < itens.Count; i++)
            {
                itens[i].Numero = i + 1;
            }
        }

        /// <summary>
        /// In per-installment mode it returns true if any installment's own document type permits
        /// composition, skipping null entries and entries with no type; in the other mode only the
        /// order-level type is checked. It reads the order's Parcelas, not itens.
        /// </summary>
        private bool DocumentoDeCobrancaPermiteComposicaoValorDeEntrada()
        {
            if (PVPedidoController.pvPedido.TipoAplicacaoDocCobrancaEnum == PVTipoAplicacaoDocCobranca.POR_ENTRADA_DE_PARCELA)
                return PVPedidoController.pvPedido.Parcelas.Any(x => x != null && x.PVTipoDocumentoCobrancaEntidade != null && x.PVTipoDocumentoCobrancaEntidade.PermiteComposicaoValorDeEntrada != PermiteComposicaoValorDeEntradaEnum.Nao);
            else return PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade != null &&
                   PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade.PermiteComposicaoValorDeEntrada != PermiteComposicaoValorDeEntradaEnum.Nao;
        }
        #endregion

        #region Classes Internas

        /// <summary>
        /// Extends Java.Lang.Object so that it can be stored in a View's Tag and found again when
        /// the view is recycled.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            // Dados
            internal TextView ovTXT_ValorNumeroParcela;
            internal TextView ovTXT_ValorCompoeValorEntrada;
            internal TextView ovTXT_ValorTipoDocumentoCobranca;
            internal TextView ovTXT_ValorVencimento;
            internal TextView ovTXT_ValorValorParcela;
            internal TextView ovTXT_ValorValorParcelaCambio;
            internal TextView ovTXT_LocalEntregaProducao;
            internal LinearLayout ovLL_PVPedidoParcela_CompoeValorEntrada;
            // Juros
            internal LinearLayout ovLL_TaxaDeJuros;
            internal TextView ovTXT_ValorTaxaDeJuros;
            internal TextView ovTXT_ValorPorcentagemParcela;

            // Rotulos
            internal TextView ovTXT_NumeroParcela;
            internal TextView ovTXT_CompoeValorEntrada;
            internal TextView ovTXT_TipoDocumentoCobranca;
            internal TextView ovTXT_Vencimento;
            internal TextView ovTXT_ValorParcela;
            internal TextView ovTXT_ValorLocalEntregaProducao;
            internal TextView ovTXT_PorcentagemParcela;

            // Excluir
            internal ImageView ovIV_Excluir;
            internal LinearLayout ovLL_Excluir;
            internal LinearLayout ovLL_DadosListView;
        }

        /// <summary>
        /// A new listener is attached on every bind, so a recycled row always deletes the
        /// installment it currently shows.
        /// </summary>
        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private PVPedidoParcela item;
            private ConsultaPVPedidoParcelaGerarActivity context;
            private List<PVPedidoParcela> itens;
            private EventListener listener;
            private PVPedidoParcelaGerarAdapter adapter;

            public ExcluirClickListener(PVPedidoParcelaGerarAdapter adapter, ConsultaPVPedidoParcelaGerarActivity context, PVPedidoParcela item, List<PVPedidoParcela> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.item = item;
                this.context = context;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {

                // Deletion runs only in the confirmation callback; the other callback does
                // nothing.
                context.abreConfirmacao(Resource.String.alerta_aviso, Resource.String.alerta_excluir, async (s1, e1) =>
                {

                    // The loading dialog is shown before deleting and dismissed in finally, so it
                    // also closes when the delete or the refresh throws.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.icon_loading);

                    tpd.Show();

                    try
                    {
                        // The installment is removed through the business layer by its id and
                        // itens is left unchanged; the awaited onEvent(0) is what lets the owner
                        // reload the list. Any exception message is shown at the bottom of the
                        // screen.
                        new PVPedidoParcelaBO().Excluir(item.IDPVPedidoParcela, true);
                        await listener.onEvent(0);
                    }
                    catch (Exception e)
                    {
                        DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }

                }, (s1, e1) => { }, false, false);
            }
        }
        #endregion

        #region Interface

        /// <summary>
        /// Callback for the owner of the adapter; the delete handler awaits the returned Task and
        /// always passes 0.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);

        }

        #endregion
    }
}
