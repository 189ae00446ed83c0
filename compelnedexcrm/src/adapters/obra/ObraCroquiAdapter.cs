/*
 * Lists ObraCroquiPonto entries on the ConsultaObraCroquiActivity screen, each row showing the
 * entry's type, a shortened description, an area value with an (HA) suffix, an alqueire value with
 * an (ALQ) suffix, and a registration date. It follows the same pattern as the Obra list. A
 * private itens list backs Count and GetView, AddAll keeps that list in step with the base
 * adapter, and a ViewHolder kept in each row's Tag avoids repeated view lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.obra;
using com.pelnedex.crm.domain.obracroqui;

namespace com.pelnedex.crm.adapters.obra
{
    public class ObraCroquiAdapter : ArrayAdapter<ObraCroquiPonto>
    {
        /// <summary>
        /// Typed as ConsultaObraCroquiActivity, so the adapter can only be built from that screen;
        /// only its LayoutInflater is used.
        /// </summary>
        ConsultaObraCroquiActivity context;
        private List<ObraCroquiPonto> itens { get; set; }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Count and GetView read only itens, so the cast items must also land there to be
            // shown.
            itens.AddRange(collection.Cast<ObraCroquiPonto>());
        }
        public ObraCroquiAdapter(ConsultaObraCroquiActivity context, List<ObraCroquiPonto> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override int Count
        {
            get { return itens.Count(); }
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Stored in the row view's Tag at inflation and read back when the view is recycled.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Tipo;
            internal TextView ovTXT_Descricao;
            internal TextView ovTXT_Area;
            internal TextView ovTXT_Alqueire;
            internal TextView ovTXT_DataCadastro;

            internal TextView ovTXT_ValorArea;
            internal TextView ovTXT_ValorAlqueire;
            internal TextView ovTXT_ValorDataCadastro;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adaptercrm_obra_croqui_new, null);
                viewHolder.ovTXT_Tipo = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_Tipo);
                viewHolder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_Descricao);
                viewHolder.ovTXT_Area = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_Area);
                viewHolder.ovTXT_Alqueire = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_Alqueire);
                viewHolder.ovTXT_DataCadastro = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_DataCadastro);
                viewHolder.ovTXT_ValorArea = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_ValorArea);
                viewHolder.ovTXT_ValorAlqueire = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_ValorAlqueire);
                viewHolder.ovTXT_ValorDataCadastro = convertView.FindViewById<TextView>(Resource.Id.crm_obra_croqui_ovTXT_ValorDataCadastro);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }
            // Captions are rewritten on every bind even though they do not depend on the item.
            viewHolder.ovTXT_Area.Text = Application.Context.Resources.GetString(Resource.String.obras_areas) + ":";
            viewHolder.ovTXT_Alqueire.Text = Application.Context.Resources.GetString(Resource.String.obras_alqueiresshort) + ":";
            viewHolder.ovTXT_DataCadastro.Text = Application.Context.Resources.GetString(Resource.String.obras_dataCadastro) + ":";
            // string.Equals is ordinal and case-sensitive, so only the exact value "AREA" shows
            // the areas label; any other type shows the fosso label.
            viewHolder.ovTXT_Tipo.Text = item.tipo.Equals("AREA") ? Application.Context.Resources.GetString(Resource.String.obras_areas) : Application.Context.Resources.GetString(Resource.String.obras_fosso);
            // The description passes through TruncateDC with a limit of 20 before display.
            viewHolder.ovTXT_Descricao.Text = item.descricao.TruncateDC(20);
            // "F" uses the current culture's default number of decimals; with two decimals, an
            // area of 3.5 shows as "3.50 (HA)".
            viewHolder.ovTXT_ValorArea.Text = item.area.ToString("F") + " (HA)";
            viewHolder.ovTXT_ValorAlqueire.Text = item.alqueire.ToString("F") + " (ALQ)";
            // A null registration date leaves the text null.
            viewHolder.ovTXT_ValorDataCadastro.Text = item.dataCadastro?.ToShortDateString();

            // An empty description removes the view so it takes no space; the Visible branch
            // matters because a recycled row may have been hidden for an earlier item.
            if (item.descricao.IsNullOrEmpty())
                viewHolder.ovTXT_Descricao.Visibility = Android.Views.ViewStates.Gone;
            else
                viewHolder.ovTXT_Descricao.Visibility = Android.Views.ViewStates.Visible;

            return convertView;
        }
    }
}
