/*
 * Lets the user edit the quantity and value of each period of a product's escoamento, and writes
 * what they type back into the period items. GetView fills a row according to the configurator's
 * launch mode and attaches focus-change handlers. When a field loses focus, its handler parses the
 * text into the item and asks the activity to recalculate the period totals. For quantities it may
 * first validate the typed amount against the product through PVPedidoItemBO. In quantity-only
 * mode it also derives the period value from the product price.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.activities.escoamentoProduto;
using PCLStorage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace com.pelnedex.crm.adapters.escoamentoProdutos
{
    public class EscoamentoDeProdutoPeriodoAdapter : ArrayAdapter<EscoamentoProdutoPeriodo>
    {
        /// <summary>
        /// Used to inflate rows and to run CalcularValorPeriodo and CalcularQuantidadePeriodo.
        /// </summary>
        activities.escoamentoProduto.EscoamentoParceiroProdutoActivity context;
        CRM.Entidades.entidades.ConfiguradorEscoamentoDeProduto configurador;
        /// <summary>
        /// Read for the price table, the product and PrecoProduto while handling quantities.
        /// </summary>
        activities.escoamentoProduto.EscoamentoParceiroProdutoActivity EscoamentoParceiroProdutoActivity;

        private List<EscoamentoProdutoPeriodo> itens { get; set; }

        /// <summary>
        /// Maps each field to the handler last attached to it; the dictionary keeps a reference to
        /// every view it has bound.
        /// </summary>
        private readonly Dictionary<View, EventHandler<View.FocusChangeEventArgs>> focusHandlers =
            new Dictionary<View, EventHandler<View.FocusChangeEventArgs>>();

        /// <summary>
        /// Detaches the stored handler before attaching the new one, so each view carries at most
        /// one handler added through this method.
        /// </summary>
        private void SetFocusHandler(View view, EventHandler<View.FocusChangeEventArgs> handler)
        {
            EventHandler<View.FocusChangeEventArgs> old;
            if (focusHandlers.TryGetValue(view, out old))
                view.FocusChange -= old;
            focusHandlers[view] = handler;
            view.FocusChange += handler;
        }

        public EscoamentoDeProdutoPeriodoAdapter(activities.escoamentoProduto.EscoamentoParceiroProdutoActivity context,
            List<EscoamentoProdutoPeriodo> list, CRM.Entidades.entidades.ConfiguradorEscoamentoDeProduto configurador, 
            activities.escoamentoProduto.EscoamentoParceiroProdutoActivity EscoamentoParceiroProdutoActivity) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.configurador = configurador;
            this.EscoamentoParceiroProdutoActivity = EscoamentoParceiroProdutoActivity;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<EscoamentoProdutoPeriodo>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Acts only on focus loss. Text that ToDecimal cannot turn into a number yields null,
        /// which is stored as 0.
        /// </summary>
        private void OvTXT_Valor_FocusChange(object sender, View.FocusChangeEventArgs e, EscoamentoProdutoPeriodo item)
        {
            if (e.HasFocus)
                return;

            item.Valor = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
            context.CalcularValorPeriodo();
        }

        private void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e, EscoamentoProdutoPeriodo item)
        {
            // Returns early on focus gain or when the text is unchanged. The comparison uses plain
            // ToString(), not the N2 text written at bind time. So a field showing "5,00" does not
            // match a stored 5, and the rest of the method still runs.
            if (item.Quantidade.ToString().Equals(((EditText)sender).Text) || e.HasFocus)
                return;

            try
            {
                // Validation applies only when the price table's ID is positive and fractional
                // quantities are disallowed. A missing price table or product becomes -1 through
                // the null-conditional operators.
                if ((EscoamentoParceiroProdutoActivity.PVTabelaPreco?.IDPVTabelaPreco ?? -1) > 0 &&
                        configurador.ConsiderarQuantidadeFracao == SimNaoEnum.Nao)
                {
                    new CRM.Regras.regras.PVPedidoItemBO().ValidarItemQuantidade(new CRM.Regras.regras.ProdutoBO().Get(
                        EscoamentoParceiroProdutoActivity.produto?.IDProduto ?? -1, true),
                        ((EditText)sender).Text.ToDecimal().GetValueOrDefault());
                }

                // Assigned only after validation passes. On an exception the field is reset to the
                // stored quantity and the message is shown, leaving the item unchanged.
                item.Quantidade = ((EditText)sender).Text.ToDecimal().GetValueOrDefault();
            }
            catch (Exception ex)
            {
                ((EditText)sender).Text = item.Quantidade.ToString();
                utils.DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }

            // Runs whether the new quantity was accepted or rejected, but not after the early
            // return above.
            context.CalcularQuantidadePeriodo();

        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Periodo;
            internal TextView ovTXT_Valor;
            internal TextView ovLBL_Quantidade;
            internal TextView ovLBL_Valor;
            internal CustomFormEditText ovTXT_Quantidade;
            internal LinearLayout ovLL_Quantidade;
            internal LinearLayout ovLL_Valor;
        }

        /// <summary>
        /// Static, so one ElementsLayout is shared by every instance; GetView uses it to switch the
        /// visibility of a block's children.
        /// </summary>
        public static utils.ElementsLayout el = new utils.ElementsLayout();

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            // The FocusChange handler is replaced on every bind, so a recycled view runs only the
            // handler of the item it currently shows.
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_item_escoamento_de_produto_periodo, null);
            }

            TextView ovTXT_Periodo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Periodo);
            TextView ovLBL_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Quantidade);
            TextView ovLBL_Valor = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Valor);
            CustomFormEditText ovTXT_Quantidade = convertView.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
            TextView ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
            LinearLayout ovLL_Quantidade = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Quantidade);
            LinearLayout ovLL_Valor = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Valor);


            // Fields are disabled on each bind while the static controller is in view mode.
            if (EscoamentoParceiroController.ModoVisualizacao)
            {
                ovTXT_Periodo.Enabled = false;
                ovTXT_Quantidade.Enabled = false;
                ovTXT_Valor.Enabled = false;
            }

            // In these two modes both fields get handlers, and the method returns before touching
            // block visibility. Rows keep whatever visibility the layout or a previous bind set. A
            // zero is shown as the fixed "0,00" rather than through N2.
            if (configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.ValorEQuantidade ||
                    configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.ValorPorVencimento)
            {
                ovTXT_Periodo.Text = item.Periodo;
                ovTXT_Quantidade.Text = item.Quantidade != 0 ? item.Quantidade.ToString("N2") : "0,00";
                ovTXT_Valor.Text = item.Valor != 0 ? item.Valor.ToString("N2") : "0,00";

                SetFocusHandler(ovTXT_Quantidade, (object sender, View.FocusChangeEventArgs e) =>
                {
                    OvTXT_Quantidade_FocusChange(sender, e, item);
                });

                SetFocusHandler(ovTXT_Valor, (object sender, View.FocusChangeEventArgs e) =>
                {
                    OvTXT_Valor_FocusChange(sender, e, item);
                });

                return convertView;
            }
            else if (configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.Quantidade)
            {
                ovTXT_Periodo.Text = item.Periodo;
                ovTXT_Quantidade.Text = item.Quantidade != 0 ? item.Quantidade.ToString("N2") : "0,00";

                SetFocusHandler(ovTXT_Quantidade, (object sender, View.FocusChangeEventArgs e) =>
                {
                    OvTXT_Quantidade_FocusChange(sender, e, item);
                    // Runs after the quantity handler on every focus change, including when the
                    // field gains focus. For example, a quantity of 4 at a PrecoProduto of 2.5
                    // sets Valor to 10. If validation rejected the input, the old quantity is
                    // used.
                    item.Valor = item.Quantidade * EscoamentoParceiroProdutoActivity.PrecoProduto;
                });

                el.GetAllChildren(ovLL_Quantidade).ForEach(s => s.Visibility = ViewStates.Visible);
                el.GetAllChildren(ovLL_Valor).ForEach(s => s.Visibility = ViewStates.Gone);

                return convertView;
            }
            else
            {
                ovTXT_Periodo.Text = item.Periodo;
                ovTXT_Valor.Text = item.Valor != 0 ? item.Valor.ToString("N2") : "0,00";

                SetFocusHandler(ovTXT_Valor, (object sender, View.FocusChangeEventArgs e) =>
                {
                    OvTXT_Valor_FocusChange(sender, e, item);
                });

                el.GetAllChildren(ovLL_Quantidade).ForEach(s => s.Visibility = ViewStates.Gone);
                el.GetAllChildren(ovLL_Valor).ForEach(s => s.Visibility = ViewStates.Visible);

                return convertView;
            }
        }

        /// <summary>
        /// Flattens a view tree. A view that is not a group gives a list with only itself. For each
        /// child, a group adds itself followed by that child's flattened list. For example, a
        /// layout with two TextViews gives [layout, text1, layout, text2], and an empty group gives
        /// an empty list.
        /// </summary>
        public List<View> GetAllChildren(View v)
        {
            var allChildren = new List<View>();
            // Exceptions during the walk are swallowed, and the views gathered so far are
            // returned.
            try
            {
                if (!(v is ViewGroup))
                {
                    return new List<View> { v };
                }

                // A GridView goes through the same steps as any other ViewGroup.
                if (v is GridView)
                {
                    var viewGroup = ((GridView)v);

                    for (var i = 0; i < viewGroup.ChildCount; i++)
                    {
                        View child = viewGroup.GetChildAt(i);

                        var viewArrayList = new List<View>
                        {
                            v
                        };
                        viewArrayList.AddRange(GetAllChildren(child));

                        allChildren.AddRange(viewArrayList);
                    }
                }
                else
                {
                    var viewGroup = ((ViewGroup)v);

                    for (var i = 0; i < viewGroup.ChildCount; i++)
                    {
                        View child = viewGroup.GetChildAt(i);

                        var viewArrayList = new List<View>
                        {
                            v
                        };
                        viewArrayList.AddRange(GetAllChildren(child));

                        allChildren.AddRange(viewArrayList);
                    }
                }
            }
            catch (Exception)
            { }

            return allChildren;
        }
    }
}
