/*
 * Fills a list with ContainerBuscaCampoDemonstrativo entries, one row each showing Codigo, a
 * status text, Parceiro, NomeUsuarioResponsavel, Propriedade, AreaTotal and SafraDescricao. The
 * activity passes in the entries and a list of status configurations. Count and GetView read only
 * the adapter's own itens list, which AddAll extends alongside the base adapter. The status text
 * is looked up per row from the configurations, and row views are recycled through a ViewHolder
 * kept in the view's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using Drarator.Commom;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;

using CRM.Regras.regras;
using System.Drawing.Drawing2D;
using Android.Support.V7.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    internal class ConsultaCampoDemonstrativoAdapter : ArrayAdapter<ContainerBuscaCampoDemonstrativo>
    {
        #region Windows Properties

        public ConsultaCampoDemonstrativoActivity context;

        List<ContainerBuscaCampoDemonstrativo> itens { get; set; }

        /// <summary>
        /// Configurations whose DescricaoStatus replaces an item's SituacaoDescricao when their
        /// Status equals the item's Situacao.
        /// </summary>
        List<ConfiguradorCampoDemonstrativoStatus> listStatus { get; set; }
        #endregion Windows Properties

        /// <summary>
        /// The SimpleSpinnerItem layout is only handed to the base, while GetView inflates its own
        /// row layout.
        /// </summary>
        public ConsultaCampoDemonstrativoAdapter(ConsultaCampoDemonstrativoActivity context, List<ContainerBuscaCampoDemonstrativo> list, List<ConfiguradorCampoDemonstrativoStatus> status) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            itens = list;
            listStatus = status;
        }

        public override void AddAll(ICollection collection)
        {
            // Count and GetView read itens rather than the base adapter, so new entries are
            // appended to both, or the new rows would not be shown.
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerBuscaCampoDemonstrativo>());
        }

        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position is the row id, so ids are not stable across changes to the list.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;

            // A fresh row is inflated and its seven text views are looked up once. A recycled row
            // gets them back from its Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(global::com.pelnedex.crm.Resource.Layout.campodemonstrativo_consulta_item, null, false);

                holder.ovTXT_Codigo = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_Situacao = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Situacao);
                holder.ovTXT_Parceiro = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Parceiro);
                holder.ovTXT_Usuario = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Usuario);
                holder.ovTXT_Propriedade = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Propriedade);
                holder.ovTXT_AreaTotal = (TextView)convertView.FindViewById(Resource.Id.ovTXT_AreaTotal);
                holder.ovTXT_Safra = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Safra);

                convertView.Tag = holder; //When view is inflated, you place the views in the holder 
            }
            else // View isn't new, already got all views so no need to inflate
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Example: with Situacao 3 and a configuration whose Status is 3, that configuration's
            // DescricaoStatus is shown. With no match, the item's own SituacaoDescricao stays. On
            // duplicates the first match wins.
            string DescrcarioSituation = item.SituacaoDescricao;

            if (listStatus.Any(x => x.Status == item.Situacao))
            {
                DescrcarioSituation = listStatus.Where(x => x.Status == item.Situacao).FirstOrDefault().DescricaoStatus;
            }

            holder.ovTXT_Codigo.Text = item.Codigo.ToString();
            holder.ovTXT_Situacao.Text = DescrcarioSituation.ToString();
            holder.ovTXT_Parceiro.Text = item.Parceiro;
            holder.ovTXT_Usuario.Text = item.NomeUsuarioResponsavel;
            holder.ovTXT_Propriedade.Text = item.Propriedade;
            // N2 gives two decimals with culture grouping, so 1234.5 shows as 1,234.50 under an
            // en-US culture.
            holder.ovTXT_AreaTotal.Text = item.AreaTotal.ToString("N2");
            holder.ovTXT_Safra.Text = item.SafraDescricao;

            return convertView;
        }


        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_Codigo;
            public TextView ovTXT_Situacao;
            public TextView ovTXT_Parceiro;
            public TextView ovTXT_Usuario;
            public TextView ovTXT_Propriedade;
            public TextView ovTXT_AreaTotal;
            public TextView ovTXT_Safra;
        }
    }
}
