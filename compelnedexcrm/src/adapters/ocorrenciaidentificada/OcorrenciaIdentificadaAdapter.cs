using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using System;
using Android.Text;
using Android.Webkit;
using Android.Content;
using com.pelnedex.crm.domain.ocorrenciaidentificada;

namespace com.pelnedex.crm.adapters.ocorrenciaidentificada
{
    public class OcorrenciaIdentificadaAdapter : BaseAdapter<OcorrenciaIdentificada>
    {
        Activity context;
        List<OcorrenciaIdentificada> items { get; set; }
        public OcorrenciaIdentificadaAdapter(Activity context, List<OcorrenciaIdentificada> list)
        {
            this.context = context;
            items = list;
        }

        public override OcorrenciaIdentificada this[int position] { get { return items[position]; } }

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
            var item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.OcorrenciaIdentificadaActivityAdapterLayout, null);

            var textSafra = convertView.FindViewById<TextView>(Resource.Id.textSafra);
            var textPropriedade = convertView.FindViewById<TextView>(Resource.Id.textPropriedade);
            var textDescricao = convertView.FindViewById<TextView>(Resource.Id.textDescricao);
            var textPerda = convertView.FindViewById<TextView>(Resource.Id.textPerda);
            var textProdutividadePrevista = convertView.FindViewById<TextView>(Resource.Id.textProdutividadePrevista);
            var textData = convertView.FindViewById<TextView>(Resource.Id.textData);

            textSafra.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.SafraDescricao), item.safra_descricao));
            textPropriedade.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.Propriedade), item.propriedade_descricao));
            textDescricao.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.OcorrenciaDegenerativa), item.ocorrenciaDegenerativa_descricao));
            textPerda.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.PercentualDePerda), item.percentualDePerda?.ToPercentual(2)));
            textProdutividadePrevista.TextFormatted = Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.ProdutividadePrevista), item.safra_siglaProdutividade, item.produtividadePrevista?.ToNumero(2)));
            textData.Text = item.dataCadastro?.ToShortDateString();

            return convertView;
        }
    }
}
