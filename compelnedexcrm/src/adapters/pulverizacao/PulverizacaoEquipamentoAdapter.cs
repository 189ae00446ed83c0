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
    public class PulverizacaoEquipamentoAdapter : BaseAdapter<PulverizacaoNovaMaquina>
    {
        Activity context;
        List<PulverizacaoNovaMaquina> items
        {
            get;
            set;
        }

        public PulverizacaoEquipamentoAdapter(Activity context, List<PulverizacaoNovaMaquina> list)
        {
            this.context = context;
            items = list;
        }

        public override PulverizacaoNovaMaquina this[int position]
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
            PulverizacaoNovaMaquina item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.three_line_lsv_equipamentos, null);
            var nomeMaquinalbl = convertView.FindViewById<TextView>(Resource.Id.nome_maquina);
            var pressaolbl = convertView.FindViewById<TextView>(Resource.Id.pressao_trabalho);
            var velocidadelbl = convertView.FindViewById<TextView>(Resource.Id.velocidade_maquina);

            nomeMaquinalbl.Text = item.DescricaoMaquina;
            velocidadelbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1} {2}", Application.Context.Resources.GetString(Resource.String.velocidade_media), item.VelocidadeMedia, "KM/h"));
            pressaolbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.pressao_trabalho), item.PressaoDeTrabalho));

            return convertView;
        }
    }
}
