using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.agendatrabalho;
using com.pelnedex.crm.domain.planejamentoagenda;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace com.pelnedex.crm.adapters.planejamentoagenda
{
    public class PlanejamentoAgendaAdapter : ArrayAdapter<LocalParceiro>
    {

        Activity context;
        ConfiguracaoPlanejamentoAgenda cfgAgenda;

        List<LocalParceiro> items { get; set; }

        public PlanejamentoAgendaAdapter(Activity context, List<LocalParceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            cfgAgenda = RegraAgendaTrabalho.Configuracoes;

        }

        public override void AddAll(ICollection collection)
        {

            base.AddAll(collection);
            items.AddRange(collection.Cast<LocalParceiro>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void UnselectAll()
        {
            items.ForEach(x => x.Check = false);
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.PlanejamentoAgendaAdapterLayout, null);

            var textParceiro = view.FindViewById<TextView>(Resource.Id.textParceiro);
            var checkCheck = view.FindViewById<CheckBox>(Resource.Id.checkCheck);
            var textLocal = view.FindViewById<TextView>(Resource.Id.textLocal);
            var textDPV = view.FindViewById<TextView>(Resource.Id.textDPV);
            var imgCircle = view.FindViewById<ImageView>(Resource.Id.imgCircle);
            var textSegmento = view.FindViewById<TextView>(Resource.Id.textSegmento);
            var textAgendas = view.FindViewById<TextView>(Resource.Id.textAgendas);
            var textPendente = view.FindViewById<TextView>(Resource.Id.textPendente);
            var textUltimoAtendimento = view.FindViewById<TextView>(Resource.Id.textUltimoAtendimento);
            var textProximaAgenda = view.FindViewById<TextView>(Resource.Id.textProximaAgenda);
            var horizontalViewButton = view.FindViewById<LinearLayout>(Resource.Id.horizontalViewFiltrarButton);

            textSegmento.TextFormatted = Html.FromHtml("<b>" + context.GetString(Resource.String.SegmentoDoCliente) + "</b> " + item.Segmento);
            textAgendas.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b> {1}", context.GetString(Resource.String.Agendadas), item.NumAgendas.GetValueOrDefault()));
            textUltimoAtendimento.TextFormatted = Html.FromHtml("<b>" + context.GetString(Resource.String.UltimoAtendimento) + "</b> " + (!item.UltimoAtendimento.HasValue ? "" : item.UltimoAtendimento.Value.ToShortDateString()));
            textPendente.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b> {1}", context.GetString(Resource.String.AgendaPendente), item.NumPendente.GetValueOrDefault()));
            textProximaAgenda.TextFormatted = Html.FromHtml("<b>" + context.GetString(Resource.String.ProximaAgenda) + "</b> " + (!item.ProximaAgenda.HasValue ? "" : item.ProximaAgenda.Value.ToShortDateString()));
            var layoutParams = imgCircle.LayoutParameters;
            layoutParams.Height = imgCircle.Width;
            imgCircle.LayoutParameters = layoutParams;
            checkCheck.Checked = item.Check.GetValueOrDefault();
            textParceiro.Text = item.Parceiro;
            textLocal.Text = item.Local;

            var bgShape = (GradientDrawable)imgCircle.Background;
            bgShape.SetColor(Color.Transparent);

            textDPV.Text = "";
            if (item.Check.GetValueOrDefault())
                horizontalViewButton.Visibility = ViewStates.Visible;
            else
                horizontalViewButton.Visibility = ViewStates.Gone;

            if (item.DPV != null)
            {
                textDPV.Text = context.GetString(Resource.String.UltimoDPV) + item.DPV;
                if (item.DPV < 0)
                    bgShape.SetColor(Color.ParseColor(cfgAgenda.Cor1));
                else if (item.DPV >= 0 && item.DPV <= cfgAgenda.val1)
                    bgShape.SetColor(Color.ParseColor(cfgAgenda.Cor2));
                else if (item.DPV >= cfgAgenda.val2 && item.DPV <= cfgAgenda.val3)
                    bgShape.SetColor(Color.ParseColor(cfgAgenda.Cor3));

                NotifyDataSetChanged();
            }

            return view;
        }


    }
}
