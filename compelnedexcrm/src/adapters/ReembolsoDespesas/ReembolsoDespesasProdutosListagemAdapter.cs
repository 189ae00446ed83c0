/*
 * Shows the products of an expense reimbursement request as cards whose text field opens a product
 * picker, each with a delete button. Picking a product writes the entity and its ID into the bound
 * item; the picker offers the products available for the request's user and the current branch,
 * minus those already in the controller's shared Produtos list. Deleting asks for confirmation,
 * removes the item from that shared list and awaits the activity's EventListener.
 * ReembolsoDespesasController.IsVisualizando switches rows to read-only on every bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using AChartEngine;

using Drarator.Commom;
using AChartEngine.Model;
using AChartEngine.Renderer;
using Android.App;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;
using com.pelnedex.crm.arquitetura.cm.geral;

using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;

using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{
    internal class ReembolsoDespesasProdutosListagemAdapter : ArrayAdapter<SolicitacaoReembolsoProdutos>
    {

        global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasProdutosListagemActivity context;
  
        private List<SolicitacaoReembolsoProdutos> itens { get; set; }

        /// <summary>
        /// Callback from the activity, handed to each delete listener and awaited after a product
        /// is removed.
        /// </summary>
        private EventListener listener;

        /// <summary>
        /// Maps each product field view to the click handler currently subscribed on it, so a later
        /// bind of the same view can unsubscribe it; there is one entry per distinct view for the
        /// adapter's lifetime.
        /// </summary>
        private readonly Dictionary<View, EventHandler> produtoClickHandlers = new Dictionary<View, EventHandler>();

        public ReembolsoDespesasProdutosListagemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasProdutosListagemActivity context, List<SolicitacaoReembolsoProdutos> list, EventListener _listener) : base(context, Android.Resource.Layout.SimpleListItem1, (IList<SolicitacaoReembolsoProdutos>)list)
        {
            this.context = context;
            itens = list;
            listener = _listener;
        }
        /// <summary>
        /// Appends to the base storage and to itens; only itens drives Count and GetView.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<SolicitacaoReembolsoProdutos>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// Position is returned as the ID, so IDs shift when products are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            if (convertView == null)
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.CRM_ReembolsoDespesas_Produtos_Listagem_Item, null);

            CardReembolsoProdutos holder;
            // Holder is built fresh per bind from the row's views; nothing is cached on the view.
            holder = new CardReembolsoProdutos()
            {
                Card = convertView.FindViewById<TableRow>(Resource.Id.RDPli_Card),
                BtnExcluir = convertView.FindViewById<LinearLayout>(Resource.Id.RDPli_BtnExcluir),
                ovLL_produto = convertView.FindViewById<LinearLayout>(Resource.Id.RDPli_LL_produto),
                ovTXT_produto = convertView.FindViewById<CustomFormRoundedEditText>(Resource.Id.RDPli_TXT_produto)
            };

            // New white rectangle with corners rounded by 10, converted with DroidUtils.ToPixels,
            // on every bind.
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            drawable.SetCornerRadius(DroidUtils.ToPixels(10));
            drawable.SetColor(Android.Graphics.Color.White);
            holder.Card.Background = drawable;

            // An item with no product entity yet shows an empty field.
            holder.ovTXT_produto.Text = item.ProdutoEntidade?.Descricao;
            // The handler is replaced every time the row is bound, so a recycled view runs only
            // the handler for the item it shows now.
            EventHandler produtoClick = async (sender, e) => {

                // The product list is fetched on each click, not at bind time, so the exclusion
                // below sees the container's product list as it is at that moment.
                var produtosBO = new ProdutoBO(null, null, 0);
                // The query uses the request's attendance user ID and the branch ID of the current
                // context.
                var produtosSoly = produtosBO.GetListProdutosSolicitacaoReembolso(ReembolsoDespesasController.ContainerReembolsoDespesas.SolicitacaoReembolso.AtendimentoEntidade.idUsuario, CRM.DAO.Contexto.Instance.IDFilial, "");

                // Products whose IDProduto already occurs in the container's Produtos list are
                // dropped, then the rest are sorted by description; for example, if the container
                // holds products 3 and 7 and the query returns 3, 5 and 7, only 5 is offered. If
                // this row's own item is in that list, its current product is excluded too.
                var produtos = produtosSoly.Where(x => !ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Produtos.Any(y => y.IDProduto == x.IDProduto))
                                               .OrderBy(x => x.Descricao)
                                               .ToList();

                // The picker is anchored on the tapped field. Selecting copies the chosen Produto
                // and its ID into the item and its description into the field, and clearing sets
                // the text, entity and IDProduto to null, null and 0.
                context.abreSeletorPopup<DBNull>(TZ.TXT_PRODUTO(), produtos, (View)sender, (s1, e1) => {

                    Produto local = e1.Parent.GetItemAtPosition(e1.Position).Cast<Produto>();

                    item.ProdutoEntidade = local;
                    item.IDProduto = local.IDProduto;
                    ((EditText)sender).Text = local.Descricao;

                }, () => DBNull.Value, null, (s1, e1) => { ((EditText)sender).Text = null; item.ProdutoEntidade = null; item.IDProduto = 0; }, null, true, false);
            };
            // The handler stored by an earlier bind of this view is removed before the new one is
            // added; without this, a recycled field would fire one handler for every item it had
            // shown.
            if (produtoClickHandlers.TryGetValue(holder.ovTXT_produto, out EventHandler produtoClickAnterior))
                holder.ovTXT_produto.Click -= produtoClickAnterior;
            produtoClickHandlers[holder.ovTXT_produto] = produtoClick;
            holder.ovTXT_produto.Click += produtoClick;

            // Read-only mode disables the field, removes the delete button from the layout and
            // gives the product container weight 1, so it stretches over the space the button
            // left.
            if (ReembolsoDespesasController.IsVisualizando)
            {
                holder.ovTXT_produto.Enabled = false;
                holder.BtnExcluir.Visibility = ViewStates.Gone;
                TableRow.LayoutParams linearParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, 1f);
                holder.ovLL_produto.LayoutParameters = linearParams;
            }
            else
            {
                // A new listener per bind replaces the view's previous one, so a click deletes the
                // product shown now.
                holder.BtnExcluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            }

            return convertView;

        }

        /// <summary>
        /// Handles the delete button for one product; OnClick works through the controller's
        /// container and the listener.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private ReembolsoDespesasProdutosListagemAdapter adapter;
            private SolicitacaoReembolsoProdutos produto;
            private global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasProdutosListagemActivity context;
            private List<SolicitacaoReembolsoProdutos> itens;
            private EventListener listener;

            public ExcluirClickListener(ReembolsoDespesasProdutosListagemAdapter adapter, global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasProdutosListagemActivity context, SolicitacaoReembolsoProdutos produto, List<SolicitacaoReembolsoProdutos> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.produto = produto;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // Asks for confirmation first; only the confirm handler acts, and the cancel
                // handler is empty.
                context.abreConfirmacao(
                    Resource.String.TXT_ATENCAO,
                    Resource.String.CRM_RDP_Confirmar_Exclusão_Produto,
                    async (s1, e1) => {
                        var tpd = new TransparentProgressDialog(context, Resource.Style.TransparentProgressDialogCustomTheme);
                        tpd.Show();
                        try
                        {
                            // List.Remove matches with Equals; if the product is not found,
                            // nothing is removed and the listener still runs with its default data
                            // of 0.
                            ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Produtos.Remove(this.produto);
                            await listener.onEvent();
                        }
                        catch (Exception erro)
                        {
                            // Errors from the removal or the listener end here as a bottom
                            // message, and the finally block closes the progress dialog either
                            // way.
                            DCUtils.MostraMensagem(erro.Message, DCMessagePosition.Bottom);
                        }
                        finally
                        {
                            tpd?.Dismiss();
                        }
                    },
                    (s1,e1) => {
                    },
                    false,
                    false
                );
            }
        }

        /// <summary>
        /// Holds the card, delete button, product container and product field for one bind.
        /// </summary>
        internal class CardReembolsoProdutos : Java.Lang.Object { 
        public TableRow Card;
        public LinearLayout BtnExcluir;
        public LinearLayout ovLL_produto;
        public CustomFormRoundedEditText ovTXT_produto;
	    }

        /// <summary>
        /// Implemented by the activity; the delete handler awaits onEvent after removing a product.
        /// </summary>
        public interface EventListener
        {
           System.Threading.Tasks.Task onEvent(int data = 0);
        }
    }
}
