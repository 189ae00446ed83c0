using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.croqui;
using Android.Gms.Maps;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.croqui;

namespace com.pelnedex.crm.adapters.croqui
{
    public class ConsultaCroquiAdapter : ArrayAdapter<Croqui>
    {
        private Activity context;
        private List<Croqui> items { get; set; }
        private GoogleMap googleMap;

        public ConsultaCroquiAdapter(Activity context, List<Croqui> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<Croqui>());
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                Croqui item = items[position];
                if (convertView == null)
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.croqui_list, null);

                TextView txtUltimaData = convertView.FindViewById<TextView>(Resource.Id.txtUltimaData);
                TextView txtDescricao = convertView.FindViewById<TextView>(Resource.Id.txtDescricao);
                TextView txtTipoAdicional = convertView.FindViewById<TextView>(Resource.Id.tvTipoAdicional);
                TextView lblAreaCroqui = convertView.FindViewById<TextView>(Resource.Id.lblAreaCroqui);
                TextView lblAreaAlqueire = convertView.FindViewById<TextView>(Resource.Id.lblAreaAlqueire);
            
                txtUltimaData.Text = item.dataCadastro?.ToShortDateString();
                txtDescricao.Text = item.descricao;
                txtTipoAdicional.Text = item.parceiro_nome;

                lblAreaCroqui.Visibility = ViewStates.Gone;
                lblAreaAlqueire.Visibility = ViewStates.Gone;

                if (item.listCroquiPonto != null)
                {
                    List<LatLngMaps> latLngMaps = new List<LatLngMaps>();

                    item.listCroquiPonto.ForEach(cp =>
                    {
                        latLngMaps.Add(new LatLngMaps(double.Parse(cp.latitude, CultureInfo.InvariantCulture), double.Parse(cp.longitude, CultureInfo.InvariantCulture)));
                    });

                    var croqui_ponto = item.listCroquiPonto[0];

                    latLngMaps.Add(new LatLngMaps(double.Parse(croqui_ponto.latitude, CultureInfo.InvariantCulture), double.Parse(croqui_ponto.longitude, CultureInfo.InvariantCulture)));

                    double area = RegraCroqui.Area(latLngMaps);
                    double areaAlqueire = RegraCroqui.CalculaAreaAlqueire(area);

                    lblAreaCroqui.Visibility = ViewStates.Visible;
                    lblAreaAlqueire.Visibility = ViewStates.Visible;

                    lblAreaCroqui.Text = area.ToString("0.##", DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)) + " HA";
                    lblAreaAlqueire.Text = (RegraCroqui.CalculaAreaAlqueire(area)).ToString("0.##", DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)) + " ALQ";
                }

                if (txtUltimaData.Text.IsNullOrEmpty())
                {
                    txtTipoAdicional.Text = lblAreaCroqui.Text + " / " + lblAreaAlqueire.Text;
                    lblAreaCroqui.Visibility = ViewStates.Gone;
                    lblAreaAlqueire.Visibility = ViewStates.Gone;
                }

                return convertView;
            }
            catch 
            {                
                return convertView;
            }
        }   
    }
}
