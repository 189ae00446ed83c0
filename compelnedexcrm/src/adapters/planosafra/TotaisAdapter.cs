using System;
using System.Collections.Generic;
using android = Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Globalization;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.planosafra
{
    public class TotaisAdapter : BaseAdapter<Pacote>
    {
        Activity context;
        List<Pacote> items { get; set; }
        public TotaisAdapter(Activity context, List<Pacote> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override Pacote this[int position]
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
            Pacote item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_planosafra_totais_safra_item, null);

            TextView txt_nome = convertView.FindViewById<TextView>(Resource.Id.ovTot_Pacote);
            TextView txt_valor = convertView.FindViewById<TextView>(Resource.Id.ovTot_Valor);
            TextView txt_valor_unitario_total = convertView.FindViewById<TextView>(Resource.Id.ovTot_Valor_Unitario);
            TextView txt_indexador = convertView.FindViewById<TextView>(Resource.Id.ovTot_Indexador);
            TextView txt_valor_total_por_area = convertView.FindViewById<TextView>(Resource.Id.ovTot_Valor_Por_Area);
            TextView txt_valorTotal_por_indexador = convertView.FindViewById<TextView>(Resource.Id.ovTot_Valor_Por_Indexador);

            txt_nome.Text = item.nome;
            String sValor = string.Format(configMonetaria, "{0:C}", item.valor.HasValue ? item.valor.Value : 0);
            txt_valor.Text = string.Format("Valor: {0}", sValor);
            String sValorUnitario = string.Format(configMonetaria, "{0:C}", item.insumoPlanejado_valor.HasValue ? item.insumoPlanejado_valor.Value : 0);
            txt_valor_unitario_total.Text = string.Format("{0}: {1}", this.context.Resources.GetString(Resource.String.planosafra_planejado_rs_total), sValorUnitario);
            txt_indexador.Text = "Indexador: " + item.indexador_descricao;
            txt_valorTotal_por_indexador.Text = string.Format("{0}:", this.context.Resources.GetString(Resource.String.planosafra_volume_rs_TON)) + ((item.valorTotal_por_indexador != null) ? item.valorTotal_por_indexador.ToString() : string.Empty);
            txt_valor_total_por_area.Text = string.Format("{0}: ", this.context.Resources.GetString(Resource.String.planosafra_rs_TON_ha)) + ((item.valorTotal_por_indexador_por_area != null) ? item.valorTotal_por_indexador_por_area.Value.ToString() : string.Empty);

            return convertView;
        }
    }
}
