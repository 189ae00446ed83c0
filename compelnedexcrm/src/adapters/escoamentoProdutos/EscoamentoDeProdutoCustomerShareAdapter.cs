/*
 * Binds partners' escoamento figures (potential, quantity and value sold, customer share) to list
 * rows. The caller hands in the configurator, and its launch mode decides in GetView which views
 * each row hides and which texts it fills. A currency format is built once at construction, and
 * its symbol is placed into the ovTXT_Escoado text. Rows are recycled through a ViewHolder kept in
 * each view's Tag.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using PCLStorage;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace com.pelnedex.crm.adapters.escoamentoProdutos
{
    public class EscoamentoDeProdutoCustomerShareAdapter : ArrayAdapter<EscoamentoParceiro>
    {
        activities.escoamentoProduto.ConsultaEscoamentoParceiroCustomerShareActivity context;
        CRM.Entidades.entidades.ConfiguradorEscoamentoDeProduto configurador;
        /// <summary>
        /// Built once per adapter for the principal default currency; GetView uses only its
        /// CurrencySymbol.
        /// </summary>
        System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true,
                DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Principal), TipoMonetario.Valor);


        /// <summary>
        /// Count and GetView read this list, so AddAll adds to it as well as to the base adapter.
        /// </summary>
        private List<EscoamentoParceiro> itens { get; set; }

        public EscoamentoDeProdutoCustomerShareAdapter(activities.escoamentoProduto.ConsultaEscoamentoParceiroCustomerShareActivity context,
            List<EscoamentoParceiro> list, CRM.Entidades.entidades.ConfiguradorEscoamentoDeProduto configurador) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.configurador = configurador;
        }

        public override void AddAll(ICollection collection)
        {   
            base.AddAll(collection);
            itens.AddRange(collection.Cast<EscoamentoParceiro>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// IDs are positions, so an item's ID changes when rows before it are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Holds twelve TextViews looked up once per inflated row and reused through the Tag; the
        /// six ovTXT_Valor views receive the figures.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Potencial;
            internal TextView ovTXT_QuantidadeEscoada;
            internal TextView ovTXT_PorcetagemCustomerShare;
            internal TextView ovTXT_QuantidadePotencial;
            internal TextView ovTXT_Escoado;
            internal TextView ovTXT_CustomerShareQuantidade;
            internal TextView ovTXT_ValorPotencial;
            internal TextView ovTXT_ValorQuantidadeEscoada;
            internal TextView ovTXT_ValorPorcetagemCustomerShare;
            internal TextView ovTXT_ValorQuantidadePotencial;
            internal TextView ovTXT_ValorEscoado;
            internal TextView ovTXT_ValorCustomerShareQuantidade;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_item_escoamento_parceiro_customer_share, null);
            
                holder.ovTXT_Potencial = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Potencial);
                holder.ovTXT_QuantidadeEscoada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeEscoada);
                holder.ovTXT_PorcetagemCustomerShare = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PorcetagemCustomerShare);
                holder.ovTXT_QuantidadePotencial = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadePotencial);
                holder.ovTXT_Escoado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Escoado);
                holder.ovTXT_CustomerShareQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CustomerShareQuantidade);
                holder.ovTXT_ValorPotencial = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPotencial);
                holder.ovTXT_ValorQuantidadeEscoada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidadeEscoada);
                holder.ovTXT_ValorPorcetagemCustomerShare = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPorcetagemCustomerShare);
                holder.ovTXT_ValorQuantidadePotencial = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidadePotencial);
                holder.ovTXT_ValorEscoado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorEscoado);
                holder.ovTXT_ValorCustomerShareQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCustomerShareQuantidade);

                convertView.Tag = holder;
            }
            else
            {
                // A recycled row keeps the Visibility values set while it showed an earlier item,
                // since this method only ever assigns Gone.
                holder = (ViewHolder)convertView.Tag;
            }


            // configurador must not be null, as its FormaDeLancamento is read without a check. In
            // these two modes every figure is filled and nothing is hidden here.
            if (configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.ValorEQuantidade ||
                    configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.ValorPorVencimento)
            {

                // A null figure shows as zero. "N2" formats with two decimals in the current
                // culture, so 1234.5 becomes "1.234,50" under pt-BR.
                holder.ovTXT_ValorPotencial.Text = item.Potencial.GetValueOrDefault().ToString("N2");
                // Quantities are written with plain ToString() rather than N2, so their decimals
                // are not fixed at two.
                holder.ovTXT_ValorQuantidadeEscoada.Text = item.QuantidadeEscoada.ToString();
                holder.ovTXT_ValorPorcetagemCustomerShare.Text = item.CustomerShare.GetValueOrDefault().ToString("N2");
                holder.ovTXT_ValorQuantidadePotencial.Text = item.QuantidadePotencial.ToString();
                holder.ovTXT_ValorEscoado.Text = item.ValorEscoado.GetValueOrDefault().ToString("N2");
                holder.ovTXT_ValorCustomerShareQuantidade.Text = item.QuantidadeCustomerShare.GetValueOrDefault().ToString("N2");
            }
            else if (configurador.FormaDeLancamento == CRM.Entidades.enums.ConfiguradorEscoamentoFormaDeLancamento.Quantidade)
            {
                // In quantity mode the potential, customer share percentage and sold value views
                // are hidden along with their values, and only the three quantity figures are
                // filled.
                holder.ovTXT_Potencial.Visibility = ViewStates.Gone;
                holder.ovTXT_PorcetagemCustomerShare.Visibility = ViewStates.Gone;
                holder.ovTXT_Escoado.Visibility = ViewStates.Gone;

                holder.ovTXT_ValorPotencial.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorEscoado.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorPorcetagemCustomerShare.Visibility = ViewStates.Gone;


                holder.ovTXT_ValorQuantidadeEscoada.Text = item.QuantidadeEscoada.ToString();
                holder.ovTXT_ValorQuantidadePotencial.Text = item.QuantidadePotencial.ToString();
                holder.ovTXT_ValorCustomerShareQuantidade.Text = item.QuantidadeCustomerShare.GetValueOrDefault().ToString("N2");
            }
            else
            {
                // In the remaining modes, such as ValorTotal, the quantity views are hidden
                // and only the value texts are filled in.
                holder.ovTXT_QuantidadeEscoada.Visibility = ViewStates.Gone;
                holder.ovTXT_QuantidadePotencial.Visibility = ViewStates.Gone;
                holder.ovTXT_CustomerShareQuantidade.Visibility = ViewStates.Gone;

                holder.ovTXT_ValorQuantidadeEscoada.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorQuantidadePotencial.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorCustomerShareQuantidade.Visibility = ViewStates.Gone;

                holder.ovTXT_ValorPotencial.Text = item.Potencial.GetValueOrDefault().ToString("N2");
                holder.ovTXT_ValorPorcetagemCustomerShare.Text = item.CustomerShare.GetValueOrDefault().ToString("N2");
                holder.ovTXT_ValorEscoado.Text = item.ValorEscoado.GetValueOrDefault().ToString("N2");
            }

            // The view's current text is used as a composite format string, and its {0}
            // placeholder receives the currency symbol trimmed of spaces. This runs in every mode,
            // including when the view is hidden.
            holder.ovTXT_Escoado.Text = string.Format(holder.ovTXT_Escoado.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());

            return convertView;
        }
    }
}
