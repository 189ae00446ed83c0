/*
 * Presents an opportunity's products for generating a sales order. The user ticks which products
 * go into the order and, when the HABILITARSELETOR_GERARPEDIDO setting is "1", can also adjust
 * each quantity. GetView binds each row to an Oportunidade_Produto through a ViewHolder whose item
 * field is reassigned on every bind, and the handlers attached once at inflation read that field
 * when they fire. Quantity changes from the +/- buttons or from losing focus go through
 * CalculaTotal, which writes the parsed quantity back to the product, records it in
 * quantidadesEditadas and refreshes the total. On rebind, edited products show their stored
 * quantity and the rest show the available quantity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using Drarator.Commom;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.adapters.oportunidade
{
    public class OportunidadeProdutoGerarPVPedidoAdapter : BaseAdapter<Oportunidade_Produto>
    {
        Activity context;
        private List<Oportunidade_Produto> items { get; set; }
        /// <summary>
        /// Read once when the adapter is built; it is true only when the setting exists and equals
        /// "1", and false when the setting is missing.
        /// </summary>
        bool habilitarSeletorGerarPedido = new CRM.Regras.regras.ConfiguracoesBO().GetConfiguracao(CRM.DAO.utils.DCConfiguracao.HABILITARSELETOR_GERARPEDIDO)?.Equals("1") ?? false;
        /// <summary>
        /// Products whose quantity CalculaTotal has stored; GetView checks it to choose between
        /// Quantidade and QuantidadeDisponivel.
        /// </summary>
        private HashSet<Oportunidade_Produto> quantidadesEditadas = new HashSet<Oportunidade_Produto>();
        public OportunidadeProdutoGerarPVPedidoAdapter(Activity context, List<Oportunidade_Produto> list) : base()
        {
            this.context = context;
            items = list;
        }
        public override Oportunidade_Produto this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal EditText ovTXT_Total;
            internal EditText ovTXT_ValorUnitario;
            internal TextView ovTV_DescricaoProduto;
            internal TextView Oportunidade_ovTV_Quantidade;
            internal CustomFormEditText ovTXT_Quantidade;
            internal CheckBox ovCB_Check;
            internal Button Oportunidade_ovBT_Mais;
            internal Button Oportunidade_ovBT_Menos;
            public LinearLayout Oportunidade_ovLL_QuantidadeLB;
            public LinearLayout Oportunidade_ovLL_QuantidadeTXT;
            /// <summary>
            /// The product currently bound to this row; because it is replaced on each bind,
            /// handlers attached to a recycled view update the product the row now shows.
            /// </summary>
            internal Oportunidade_Produto item;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            var item = this[position];
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.adapteroportunidadeprodutogerarpvpedido, null, false);
                viewHolder.ovCB_Check = convertView.FindViewById<CheckBox>(Resource.Id.Oportunidade_ovCB_Check);
                viewHolder.ovTXT_Total = convertView.FindViewById<EditText>(Resource.Id.Oportunidade_ovTXT_Total);
                viewHolder.ovTV_DescricaoProduto = convertView.FindViewById<TextView>(Resource.Id.Oportunidade_ovTV_DescricaoProduto);
                viewHolder.ovTXT_ValorUnitario = convertView.FindViewById<EditText>(Resource.Id.Oportunidade_ovTXT_ValorUnitario);
                viewHolder.ovTXT_Quantidade = convertView.FindViewById<CustomFormEditText>(Resource.Id.Oportunidade_ovTXT_Quantidade);
                viewHolder.Oportunidade_ovBT_Mais = convertView.FindViewById<Button>(Resource.Id.Oportunidade_ovBT_Mais);
                viewHolder.Oportunidade_ovBT_Menos = convertView.FindViewById<Button>(Resource.Id.Oportunidade_ovBT_Menos);
                viewHolder.Oportunidade_ovTV_Quantidade = convertView.FindViewById<TextView>(Resource.Id.Oportunidade_ovTV_Quantidade);
                viewHolder.Oportunidade_ovLL_QuantidadeLB = convertView.FindViewById<LinearLayout>(Resource.Id.Oportunidade_ovLL_Quantidade);
                viewHolder.Oportunidade_ovLL_QuantidadeTXT = convertView.FindViewById<LinearLayout>(Resource.Id.Oportunidade_ovLL_Quantidade2);
                // Writes the tick straight to the bound product's GerarPedido flag.
                viewHolder.ovCB_Check.CheckedChange += (sender, e) => viewHolder.item.GerarPedido = e.IsChecked;
                // The flag is fixed for the adapter's life, so the layout and handlers chosen here
                // at inflation stay valid for every later rebind of this view.
                if (habilitarSeletorGerarPedido)
                {
                    viewHolder.Oportunidade_ovLL_QuantidadeLB.Visibility = Android.Views.ViewStates.Gone;
                    viewHolder.Oportunidade_ovLL_QuantidadeTXT.Visibility = Android.Views.ViewStates.Visible;
                    viewHolder.ovTXT_Quantidade.FocusChange += (sender, e) => OvTXT_Quantidade_FocusChange(sender, e, viewHolder, viewHolder.item);
                    viewHolder.Oportunidade_ovBT_Mais.Click += (sender, e) => ovBT_Mais_Click(sender, e, viewHolder, viewHolder.item);
                    viewHolder.Oportunidade_ovBT_Menos.Click += (sender, e) => ovBT_Menos_Click(sender, e, viewHolder, viewHolder.item);
                }
                else
                {
                    viewHolder.Oportunidade_ovLL_QuantidadeLB.Visibility = Android.Views.ViewStates.Visible;
                    viewHolder.Oportunidade_ovLL_QuantidadeTXT.Visibility = Android.Views.ViewStates.Gone;
                }
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;

            }
            // Must come before Checked is assigned below: assigning Checked can raise
            // CheckedChange, which writes to viewHolder.item, and with the previous product still
            // set here its flag would be overwritten.
            viewHolder.item = item;
            viewHolder.ovTV_DescricaoProduto.Text = item.ProdutoEntidade.Descricao;
            // Quantity fields show the available quantity until the user edits it; an edited
            // quantity is shown again from item.Quantity on rebind.
            viewHolder.ovTXT_Quantidade.Text = item.QuantidadeDisponivel.ToNumero(3);
            viewHolder.Oportunidade_ovTV_Quantidade.Text = item.QuantidadeDisponivel.ToNumero(3);
            viewHolder.ovTXT_ValorUnitario.Text = item.Valor.ToNumero(2);
            // By default the total uses the available quantity; for example, Valor 10 and
            // QuantidadeDisponivel 3 give 30, shown with two decimals.
            viewHolder.ovTXT_Total.Text = (item.Valor * item.QuantidadeDisponivel).ToNumero(2);
            if (habilitarSeletorGerarPedido && quantidadesEditadas.Contains(item))
            {
                viewHolder.ovTXT_Quantidade.Text = item.Quantidade?.ToNumero(3) ?? default;
                viewHolder.ovTXT_Total.Text = (item.Valor * item.Quantidade).ToNumero(2);
            }
            viewHolder.ovCB_Check.Checked = item.GerarPedido;
            return convertView;
        }
        private void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e, ViewHolder viewHolder, Oportunidade_Produto item)
        {
            // Only losing focus recalculates, so a typed quantity is committed to the product when
            // the user leaves the field.
            if (!e.HasFocus)
            {
                CalculaTotal(viewHolder, item);
            }
        }
        private void ovBT_Mais_Click(object sender, EventArgs e, ViewHolder viewHolder, Oportunidade_Produto item)
        {
            try
            {
                // A missing or non-positive fraction step is rejected before the text changes; the
                // message is shown by the catch below.
                if ((item.ProdutoEntidade.QuantidadeFracao ?? 0) <= 0)
                    throw new RegraNegocioException(TZ.MSG_PVPEDIDO_NAOPOSSUIFRACAOMAIORQUEZERO());

                // If the text yields no number, 0 is used as the starting value.
                decimal value = viewHolder.ovTXT_Quantidade.Text.ToDecimal() ?? 0;
                // For example, quantity 2 with a fraction of 0.5 becomes 2.5, shown with three
                // decimals.
                value += (decimal)item.ProdutoEntidade.QuantidadeFracao;
                viewHolder.ovTXT_Quantidade.Text = value.ToNumero(3);
                // A negative result puts the product's stored quantity back into the field, or
                // null text when it has none, before the total is recomputed.
                if (value < 0)
                    viewHolder.ovTXT_Quantidade.Text = item.Quantidade?.ToNumero(3) ?? default;
                CalculaTotal(viewHolder, item);
            }
            catch (Exception ex)
            {
                // Any exception, not only the business-rule one, ends as a message at the bottom
                // of the screen instead of leaving the click handler.
                MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }
        private void ovBT_Menos_Click(object sender, EventArgs e, ViewHolder viewHolder, Oportunidade_Produto item)
        {
            try
            {
                if ((item.ProdutoEntidade.QuantidadeFracao ?? 0) <= 0)
                    throw new RegraNegocioException(TZ.MSG_PVPEDIDO_NAOPOSSUIFRACAOMAIORQUEZERO());

                decimal value = viewHolder.ovTXT_Quantidade.Text.ToDecimal() ?? 0;
                // For example, 0.3 with a fraction of 0.5 gives -0.2, so the field is reset to
                // item.Quantidade and CalculaTotal stores that value again.
                value -= (decimal)item.ProdutoEntidade.QuantidadeFracao;
                viewHolder.ovTXT_Quantidade.Text = value.ToNumero(3);
                if (value < 0)
                    viewHolder.ovTXT_Quantidade.Text = item.Quantidade?.ToNumero(3) ?? default;
                CalculaTotal(viewHolder, item);
            }
            catch (Exception ex)
            {
                MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }
        private void CalculaTotal(ViewHolder viewHolder, Oportunidade_Produto item)
        {
            // Parsed back from the field text, so the stored quantity is whatever the field shows
            // after formatting.
            item.Quantidade = viewHolder.ovTXT_Quantidade.Text.ToDecimal();
            quantidadesEditadas.Add(item);
            // The total is Valor times the stored quantity; for example, 10 × 2.5 shows 25 with
            // two decimals.
            viewHolder.ovTXT_Total.Text = (item.Valor * item.Quantidade).ToNumero(2);
        }
    }
}
