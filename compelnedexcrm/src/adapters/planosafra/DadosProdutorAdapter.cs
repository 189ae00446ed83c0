using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.dadosprodutor;

namespace com.pelnedex.crm.adapters.planosafra
{
    public class DadosProdutorAdapter : BaseAdapter<DadosProdutor>
    {
        Activity context;
        List<DadosProdutor> items { get; set; }

        public DadosProdutorAdapter(Activity context, List<DadosProdutor> list) : base()
        {
            this.context = context;
            items = list;
        }

        public override DadosProdutor this[int position] { get { return items[position]; } }
        public override int Count { get { return items.Count; } }
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.plano_safra_adapter_item, null);

            TextView txtSafra = convertView.FindViewById<TextView>(Resource.Id.txtSafra);
            TextView txtArea = convertView.FindViewById<TextView>(Resource.Id.txtArea);
            TextView lblNumero = convertView.FindViewById<TextView>(Resource.Id.lblNumero);

            txtSafra.Text = item.descricaoSafra;
            txtArea.Text = item.area.ToMetros();
            lblNumero.Visibility = item.numero == 0 ? ViewStates.Gone : ViewStates.Visible;
            lblNumero.Text = string.Format(Start.currentActivity.GetString(Resource.String.propriedadesafra_view_sale) + ": {0}", item.numero);

            return convertView;
        }
    }
}
