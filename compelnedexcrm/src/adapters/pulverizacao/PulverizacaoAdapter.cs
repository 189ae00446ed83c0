using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Java.Lang;

namespace com.pelnedex.crm.adapters.pulverizacao
{
    public class PulverizacaoAdapter : BaseAdapter<PulverizacaoNova>
    {
        Activity context;
        List<PulverizacaoNova> items
        {
            get;
            set;
        }

        public PulverizacaoAdapter(Activity context, List<PulverizacaoNova> list)
        {
            this.context = context;
            items = list;
        }


        public override PulverizacaoNova this[int position]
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
            PulverizacaoNova item = this[position];   
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.three_line_lsv_avaliacoes, null);
            var propriedadelbl = convertView.FindViewById<TextView>(Resource.Id.nome_propriedade);
            var culturalbl = convertView.FindViewById<TextView>(Resource.Id.cultura_avaliacao);
            var variedadelbl = convertView.FindViewById<TextView>(Resource.Id.variedade_cultura);

            propriedadelbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.propriedade), item.PropriedadeEntidade.descricao));
            culturalbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.cultura), item.CulturaEntidade.Descricao));
            variedadelbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.variedades), item.VariedadeEntidade != null ? item.VariedadeEntidade.Descricao : ""));

            return convertView;            
        }
    }
}
