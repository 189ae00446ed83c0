using System;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.area;
using Java.Lang;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro
{
    class AreasAdapter : BaseAdapter<Area>
    {
        private string AREA_ARRENDADA = DCUtils.GetValorConfiguracao(DCConfiguracao.AREA_ARRENDADA);

        private Activity context;

        public override Area this[int position]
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

        public List<Area> items { get; set; }

        public AreasAdapter(Activity context, List<Area> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Area item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.fragment_parceiro_informacao_fundiaria_listcustom, null);
            }
            view.FindViewById<TextView>(Resource.Id.txtcultura).Text = item.cultura_descricao;
            view.FindViewById<TextView>(Resource.Id.txtarea).Text = item.area.ToMetros() + " " + item.unidadedemedida_descricao;
            if (AREA_ARRENDADA == "1")
            {
                view.FindViewById<TextView>(Resource.Id.txtareaarrendada).Text = item.areaArrendada.ToMetros() + " " + item.unidadedemedida_descricao;
            }
            view.FindViewById<TextView>(Resource.Id.txtparticipacao).Text = item.participacao.ToPercentual() + "%";

            return view;
        }
    }
}
