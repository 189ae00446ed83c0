/*
 * Binds an escoamento's products to list rows. Each row shows the product's description and the
 * quantity and value summed from its periods, and lets the user delete the product. The
 * constructor reads the escoamento configurator once, and GetView uses its launch mode to choose
 * which of the quantity and total blocks a row shows. Deleting goes through a per-row click
 * listener. It asks for confirmation, removes the record through EscoamentoProdutoBO and from the
 * product list shared through EscoamentoParceiroController, then awaits the activity's
 * EventListener. Row views are recycled through a ViewHolder kept in each view's Tag.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.activities.escoamentoProduto;
using com.pelnedex.crm.utils.componentes;
using static Android.Widget.AdapterView;
using AlertDialog = Android.App.AlertDialog;
using PCLStorage;

namespace com.pelnedex.crm.adapters.escoamentoProdutos
{
    public class EscoamentoDeProdutoAdapter : ArrayAdapter<EscoamentoProduto>
    {
        ConsultaEscoamentoParceiroProdutoActivity context;
        EventListener listener;
        /// <summary>
        /// Loaded once in the constructor with GetFirst. When it is null, GetView leaves the
        /// quantity and total blocks with whatever visibility the row already has.
        /// </summary>
        private ConfiguradorEscoamentoDeProduto Configurador;

        /// <summary>
        /// Count and GetView read this list, not the base adapter's storage, so AddAll adds to
        /// both.
        /// </summary>
        private List<EscoamentoProduto> itens { get; set; }

        /// <summary>
        /// Callback the delete flow awaits after a successful deletion; it is always called with 0.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }

        public EscoamentoDeProdutoAdapter(ConsultaEscoamentoParceiroProdutoActivity context, List<EscoamentoProduto> list, EventListener listener) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;

            Configurador = new ConfiguradorEscoamentoDeProdutoBO().GetFirst();
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<EscoamentoProduto>());
        }

        /// <summary>
        /// The row count comes from itens, so items added only through the base adapter are not
        /// counted.
        /// </summary>
        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and reused when the row is
        /// recycled.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_Total;
            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorTotal;
            internal ImageView ovBTN_Excluir;
            internal LinearLayout ovLL_Quantidade;
            internal LinearLayout ovLL_Total;
        }

        /// <summary>
        /// A new instance is built on every GetView with the row's current item, so a recycled row
        /// deletes the product it shows now.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            EscoamentoDeProdutoAdapter adapter;
            EscoamentoProduto item;
            ConsultaEscoamentoParceiroProdutoActivity context;
            List<EscoamentoProduto> itens;
            EventListener listener;

            public ExcluirClickListener(EscoamentoDeProdutoAdapter adapter, ConsultaEscoamentoParceiroProdutoActivity context,
                 EscoamentoProduto item, List<EscoamentoProduto> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The first callback runs on confirmation and the empty second one on cancel, so
                // cancelling changes nothing.
                context.abreConfirmacao(Resource.String.excluir, Resource.String.desejaExcluirOsDados, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Style.Transparent);
                    tpd.Show();
                    try
                    {

                        // The persisted record is deleted first. If this throws, the product stays
                        // in the shared list and the error text is shown instead.
                        new EscoamentoProdutoBO()
                            .Excluir(item.IDEscoamentoProduto, true);
                        EscoamentoParceiroController.EscoamentoParceiro.Produtos.Remove(item);

                        // Runs after the Remove, so it counts the products left. For example, with
                        // a single product, retorno is empty and ExcluiuTodos becomes true.
                        var retorno = EscoamentoParceiroController.EscoamentoParceiro.Produtos
                            .Where(x => x.IDEscoamentoProduto != item.IDEscoamentoProduto).ToList();

                        global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem("Registro excluído com sucesso!", 
                            arquitetura.cm.geral.DCMessagePosition.Baixo);

                        if(retorno.Count == 0)
                        {
                            context.ExcluiuTodos = true;
                        }

                        // Awaited inside the try, so an exception from the listener is also shown
                        // as a message. The progress dialog closes only after the listener
                        // finishes.
                        await listener.onEvent(0);
                    }
                    catch (Exception ex)
                    {
                        global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(ex.Message,
                                     arquitetura.cm.geral.DCMessagePosition.Baixo);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }

                },
                (s1, e1) =>
                {

                }, false);

            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_item_escoamento_parceiro_produto, null);
                holder.ovLL_Quantidade = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Quantidade);
                holder.ovLL_Total = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Total);
                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_Total = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Total);
                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovBTN_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovBTN_Excluir);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // ValorEQuantidade and ValorPorVencimento show both blocks, Quantidade hides the total
            // and ValorTotal hides the quantity. Any other mode leaves both blocks as they are.
            if (Configurador != null)
            {
                switch (Configurador.FormaDeLancamento)
                {
                    case ConfiguradorEscoamentoFormaDeLancamento.ValorEQuantidade:
                        {
                            holder.ovLL_Quantidade.Visibility = ViewStates.Visible;
                            holder.ovLL_Total.Visibility = ViewStates.Visible;
                        }
                        break;
                    case ConfiguradorEscoamentoFormaDeLancamento.ValorPorVencimento:
                        {
                            holder.ovLL_Quantidade.Visibility = ViewStates.Visible;
                            holder.ovLL_Total.Visibility = ViewStates.Visible;
                        }
                        break;
                    case ConfiguradorEscoamentoFormaDeLancamento.Quantidade:
                        {
                            holder.ovLL_Quantidade.Visibility = ViewStates.Visible;
                            holder.ovLL_Total.Visibility = ViewStates.Gone;
                        }
                        break;
                    case ConfiguradorEscoamentoFormaDeLancamento.ValorTotal:
                        {
                            holder.ovLL_Quantidade.Visibility = ViewStates.Gone;
                            holder.ovLL_Total.Visibility = ViewStates.Visible;
                        }
                        break;
                }
            }

            // The description is fetched through ProdutoBO on each bind; a product ID of 0 shows
            // an empty name.
            holder.ovTXT_Produto.Text = item.IDProduto != 0 ? new ProdutoBO().Get(item.IDProduto, true).Descricao : string.Empty;
            // Sums only the periods tied to this product's ID; for example, periods with
            // quantities 2 and 3.5 give 5.5 before ToNumero(2). An ID of -1 skips the sum and
            // shows the fixed text "0,000".
            holder.ovTXT_ValorQuantidade.Text = item.IDEscoamentoProduto != -1 ? item.Periodos.Where(s => s.IDEscoamentoProduto == item.IDEscoamentoProduto)
                .Sum(s => s.Quantidade).ToNumero(2) : "0,000";
            holder.ovTXT_ValorTotal.Text = item.IDEscoamentoProduto != -1 ? item.Periodos.Where(s => s.IDEscoamentoProduto == item.IDEscoamentoProduto)
                .Sum(s => s.Valor).ToNumero(2) : "0,000";

            // SetOnClickListener replaces the listener already on the recycled view, so only the
            // current item's listener stays attached.
            holder.ovBTN_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            if (EscoamentoParceiroController.ModoVisualizacao)
            {
                holder.ovBTN_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }
    }
}
