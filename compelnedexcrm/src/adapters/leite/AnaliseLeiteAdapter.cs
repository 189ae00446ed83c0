using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
using com.pelnedex.crm.domain.leite;
using com.pelnedex.crm.utils;
using Drarator.Commom;
using com.pelnedex.crm.services;

namespace com.pelnedex.crm.adapters.leite
{
    class AnaliseLeiteAdapter : BaseAdapter<AnaliseLeite>
    {
        Activity context;
        private List<AnaliseLeite> items { get; set; }

        public AnaliseLeiteAdapter(Activity context, List<AnaliseLeite> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override AnaliseLeite this[int position]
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
            AnaliseLeite item = this[position];

            View analiseLeiteAdapter = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapterportal_analiseleite, null);
            ImageView statusAnalise = analiseLeiteAdapter.FindViewById<ImageView>(Resource.Id.imgStatusAnaliseLeite);

            if (item.Media)
                statusAnalise.SetImageResource(Resource.Drawable.adapterportal_bg);
            else
                statusAnalise.SetImageResource((item.Aprovado) ? Resource.Drawable.TZT_ic_portal_ok1 : Resource.Drawable.txt_alert);

            TextView txtDataAnalise = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvDataAnalise);
            TextView txtDataColeta = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvDataColeta);

            txtDataAnalise.Visibility = item.Media ? ViewStates.Gone : ViewStates.Visible;
            txtDataColeta.Visibility = item.Media ? ViewStates.Gone : ViewStates.Visible;

            TextView tvGordura = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvGordura);
            TextView tvProteina = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvProteina);
            TextView tvLactose = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvLactose);
            TextView tvNul = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvNul);
            TextView tvEsd = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvEsd);
            TextView tvSolidos = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvSolidos);
            TextView tvContagem = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvContagem);
            TextView tvCelulas = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvCelulas);
            LinearLayout llayVolume = analiseLeiteAdapter.FindViewById<LinearLayout>(Resource.Id.llayVolume);
            TextView tvVolume = analiseLeiteAdapter.FindViewById<TextView>(Resource.Id.tvVolume);

            string strTemplate = "<b>{0}</b>: {1:N2}";

            tvGordura.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_gordura), item.Gordura));
            tvProteina.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_proteina), item.Proteina));
            tvLactose.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_lactose), item.Lactose));
            tvNul.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, TZ.TXT_ANALISELEITE_NUL(), item.NUL));
            tvEsd.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, TZ.TXT_ANALISELEITE_ESD(), item.ESD));

            if (item.Volume != null){
                llayVolume.Visibility = ViewStates.Visible;
                tvVolume.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_volume), item.Volume));
            }
            else {
                llayVolume.Visibility = ViewStates.Gone;
            }

            switch (context.Resources.Configuration.Orientation)
            {
                case Android.Content.Res.Orientation.Portrait:
                    if (!item.Media){
                        txtDataAnalise.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_data_analise), item.DataAnalise.Value.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern)));
                        txtDataColeta.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_data_coleta), item.DataColeta.Value.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern)));
                    }
                    tvSolidos.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_solidos), item.Solidos));
                    tvCelulas.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_celulas), item.Celulas));
                    tvContagem.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_text_view_text_contabacterias), item.Contagem));

                    break;
                case Android.Content.Res.Orientation.Landscape:
                    if (!item.Media){
                        txtDataAnalise.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_land_text_view_text_data_analise), item.DataAnalise.Value.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern)));
                        txtDataColeta.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_land_text_view_text_data_coleta), item.DataColeta.Value.ToString(MobileContext.Instance.getDateTimeFormat().ShortDatePattern)));
                    }
                    tvSolidos.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_land_text_view_text_solidos), item.Solidos));
                    tvCelulas.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_land_text_view_text_celulas), item.Celulas));
                    tvContagem.TextFormatted = Android.Text.Html.FromHtml(string.Format(strTemplate, Android.App.Application.Context.Resources.GetString(Resource.String.analise_leite_land_text_view_text_contabacterias), item.Contagem));

                    break;

            }
            return analiseLeiteAdapter;
        }
    }
}
