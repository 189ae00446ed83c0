using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;
using Java.Lang;

namespace com.pelnedex.crm.adapters.propriedade
{
    public class AreaEspecieFlorestalAdapter : BaseAdapter<TipoDeEspecieFlorestalFaixaEtariaEspecie>
    {
        Activity context;
        List<TipoDeEspecieFlorestalFaixaEtariaEspecie> items { get; set; }

        public AreaEspecieFlorestalAdapter(Activity context, List<TipoDeEspecieFlorestalFaixaEtariaEspecie> list)
        {
            this.context = context;
            items = list;
        }

        public override TipoDeEspecieFlorestalFaixaEtariaEspecie this[int position]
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
            TipoDeEspecieFlorestalFaixaEtariaEspecie tecec = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.three_line_lsv_localizacao_propriedade, null);
            var txt_especieflorestal = convertView.FindViewById<TextView>(Resource.Id.txt_especieflorestal);
            var txt_faixaetariaespecie = convertView.FindViewById<TextView>(Resource.Id.txt_faixaetariaespecie);
            var txt_areaarvores = convertView.FindViewById<TextView>(Resource.Id.txt_areaarvores);

            txt_especieflorestal.Text = tecec.TipoDeEspecieFlorestal;
            txt_faixaetariaespecie.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.faixaetaria), tecec.FaixaEtariaEspecie));
            txt_areaarvores.TextFormatted = Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1} {2}", Application.Context.Resources.GetString(Resource.String.area), tecec.Area.GetValueOrDefault().ToString("n2"), MobileContext.Instance.getUnidadeMedidaAreaConfig()));
            

            return convertView;
        }
    }
}
