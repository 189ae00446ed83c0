/*
 * Binds search result containers to rows showing harvest, direct sale, partner, property, channel,
 * code and status text. Rows are inflated once, their views are cached in a ViewHolder kept in the
 * Tag, and every GetView rebinds all fields. The adapter keeps its own reference to the list given
 * to the base ArrayAdapter, and Count and GetView read that reference, so AddAll has to feed both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.escoamentoProduto;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.escoamentoProdutos
{
    public class ConsultaEscoamentoDeProdutoAdapter : ArrayAdapter<ContainerBuscaEscoamentoParceiro>
    {
        private ConsultaEscoamentoParceiroActivity context;
        private List<ContainerBuscaEscoamentoParceiro> itens { get; set; }

        public ConsultaEscoamentoDeProdutoAdapter(ConsultaEscoamentoParceiroActivity context, List<ContainerBuscaEscoamentoParceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        /// <summary>
        /// Appends to the base adapter and to itens; since Count and GetView only read itens,
        /// skipping the AddRange would leave new results unseen.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerBuscaEscoamentoParceiro>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var categoria = itens[position];
            ViewHolder viewHolder;

            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                // Inflating with a null root and attachToRoot false returns the row unattached,
                // leaving the ListView to place it.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListVendaDiretaSafraMes_LayoutItem, null, false);

                //get our child items that we want to change data for
                viewHolder.ovTXT_Safra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
                viewHolder.ovTXT_VendaDireta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VendaDireta);
                viewHolder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                viewHolder.ovTXT_Propriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
                viewHolder.ovTR_Canal = convertView.FindViewById<TableRow>(Resource.Id.ovTR_Canal);
                viewHolder.ovTXT_Canal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Canal);
                viewHolder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                viewHolder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_Safra.Text = categoria.DescricaoSafra;
            viewHolder.ovTXT_VendaDireta.Text = categoria.VendaDiretaDescricao;
            viewHolder.ovTXT_Parceiro.Text = categoria.DescricaoParceiro;
            viewHolder.ovTXT_Propriedade.Text = categoria.DescricaoPropriedade;
            viewHolder.ovTXT_Canal.Text = categoria.DescricaoParceiroCanal;
            viewHolder.ovTXT_Codigo.Text = categoria.Codigo.ToString();
            viewHolder.ovTXT_Status.Text = categoria.StatusDescricao;

            // An IDParceiroCanal of 0 collapses the channel row with Gone so it takes no space.
            // Because this runs on every bind, a recycled row shows or hides the channel row to
            // match the current result.
            viewHolder.ovTR_Canal.Visibility = categoria.IDParceiroCanal == 0 ? ViewStates.Gone : ViewStates.Visible;

            return convertView;
        }

        /// <summary>
        /// Caches the row's views; it derives from Java.Lang.Object so it can be stored in
        /// View.Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Safra;
            internal TextView ovTXT_VendaDireta;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_Propriedade;
            internal TextView ovTXT_Canal;
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Status;
            internal TableRow ovTR_Canal;
        }
    }
}
