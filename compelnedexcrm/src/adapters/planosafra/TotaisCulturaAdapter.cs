using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Globalization;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.planosafra
{
    /// <summary>
    /// Totals of a supply plan per culture (TotaisActivity, from findTotaisCultura): culture,
    /// area, planned value of the inputs and purchase potential.
    /// </summary>
    public class TotaisCulturaAdapter : BaseAdapter<PlanoDeInsumo>
    {
        Activity context;
        List<PlanoDeInsumo> items { get; set; }
        public TotaisCulturaAdapter(Activity context, List<PlanoDeInsumo> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override PlanoDeInsumo this[int position]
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

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
            PlanoDeInsumo item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_planosafra_totais_cultura_item, null);

            TextView txt_cultura = convertView.FindViewById<TextView>(Resource.Id.ovTotCultura_Cultura);
            TextView txt_area = convertView.FindViewById<TextView>(Resource.Id.ovTotCultura_Area);
            TextView txt_planejado = convertView.FindViewById<TextView>(Resource.Id.ovTotCultura_Planejado);
            TextView txt_potencial = convertView.FindViewById<TextView>(Resource.Id.ovTotCultura_PotencialCompra);

            txt_cultura.Text = item.cultura_descricao;
            txt_area.Text = string.Format("{0}: {1}", this.context.Resources.GetString(Resource.String.planosafra_totais_cultura_area), item.area.ToNumero());
            txt_planejado.Text = string.Format("{0}: {1}", this.context.Resources.GetString(Resource.String.planosafra_planejado_rs_total), string.Format(configMonetaria, "{0:C}", item.insumoPlanejado_valor ?? 0));
            txt_potencial.Text = string.Format("{0}: {1}", this.context.Resources.GetString(Resource.String.planosafra_totais_cultura_potencial_compra), string.Format(configMonetaria, "{0:C}", item.potencial_compra ?? 0));

            return convertView;
        }
    }
}
