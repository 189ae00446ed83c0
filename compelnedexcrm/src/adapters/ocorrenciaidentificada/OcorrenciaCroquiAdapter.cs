using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.arquitetura.regras.croqui;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using System;
using Android.Text;
using System.Linq;
using System.Globalization;

namespace com.pelnedex.crm.adapters.ocorrenciaidentificada
{
    class OcorrenciaCroquiAdapter : BaseAdapter<Croqui>
    {
        Activity context;

        List<Croqui> items { get; set; }

        public OcorrenciaCroquiAdapter(Activity context, List<Croqui> list)
        {
            this.context = context;
            items = list;
        }

        public override Croqui this[int position] { get { return items[position]; } }

        public override int Count
        {

            get { return items.Count(); }
        }

        public override long GetItemId(int position)
        {
            return position;
        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                var item = this[position];

                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CroquisActivityAdapterLayout, null);

                var descCroqui = convertView.FindViewById<TextView>(Resource.Id.textData);
                var descAreaX = convertView.FindViewById<TextView>(Resource.Id.textDescricaoCroqui);
                var descArea = convertView.FindViewById<TextView>(Resource.Id.textParceiro);
                var descAreaHa = convertView.FindViewById<TextView>(Resource.Id.textAreaHA);
                var descAreaAlq = convertView.FindViewById<TextView>(Resource.Id.textAreaALQ);

                descCroqui.Text = item.dataCadastro?.ToShortDateString();
                descAreaX.Text = item.descricao;
                descArea.Text = item.parceiro_nome;

                descAreaHa.Visibility = ViewStates.Gone;
                descAreaAlq.Visibility = ViewStates.Gone;

                if (item.listCroquiPonto != null)
                {
                    var areaMapaCroqui = RegraCroqui.Area(item.listCroquiPonto.Select(s => double.Parse(s.latitude, CultureInfo.InvariantCulture)).ToList(), item.listCroquiPonto.Select(s => double.Parse(s.longitude, CultureInfo.InvariantCulture)).ToList());
                    var areaAlq = RegraCroqui.CalculaAreaAlqueire(areaMapaCroqui);

                    descAreaHa.Visibility = ViewStates.Visible;
                    descAreaAlq.Visibility = ViewStates.Visible;
                    descAreaHa.Text = string.Format("{0}: {1} {2}", Application.Context.GetString(Resource.String.Area), areaMapaCroqui.ToString("F"), "HA");
                    descAreaAlq.Text = string.Format("{0} {1}", RegraCroqui.CalculaAreaAlqueire(areaMapaCroqui).ToString("F"), "ALQ");
                }

                if (descCroqui.Text.IsNullOrEmpty())
                {
                    descArea.Text = string.Format("{0} / {1}", descAreaHa.Text, descAreaAlq.Text);
                    descAreaHa.Visibility = ViewStates.Gone;
                    descAreaAlq.Visibility = ViewStates.Gone;
                }
            }
            catch { }

            return convertView;
        }

    }
}
