using System;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquinapotencial;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.parceiro
{
    class MaquinaPotencialAdapter : ArrayAdapter<MaquinaPotencial>
    {
        Activity context = null;

        public List<MaquinaPotencial> items { get; set; }

        public MaquinaPotencialAdapter(Activity context, List<MaquinaPotencial> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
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
            var item = items[position];
            var view = convertView;

            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.linha_maquina_potencial, null);

            view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaCultura).Text = item.cultura;
            view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaCulturaQuantidadePotencial).Text = "Quantidade: " + item.quantidadePotencial.ToNumero(2);
            view.FindViewById<TextView>(Resource.Id.ovTXT_MaquinaCulturaValorPotencial).Text = "R$ " + item.valorPotencial.ToMoeda(false);
            return view;
        }
    }
}
