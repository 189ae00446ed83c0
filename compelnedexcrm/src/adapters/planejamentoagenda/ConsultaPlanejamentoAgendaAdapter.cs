using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.agenda;

namespace com.pelnedex.crm.adapters.planejamentoagenda
{
    public class ConsultaPlanejamentoAgendaAdapter : BaseAdapter<Agenda>
    {
        Activity context;
        List<Agenda> items { get; set; }
        public ConsultaPlanejamentoAgendaAdapter(Activity context, List<Agenda> list)
        {
            this.context = context;
            items = list;
        }

        public override Agenda this[int position] { get { return items[position]; } }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].idAgenda;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            var item = items[position];

            view = view ?? context.LayoutInflater.Inflate(Resource.Layout.ConsultaPlanejamentoAgendaAdapterLayout, null);

            TextView textParceiro = view.FindViewById<TextView>(Resource.Id.textParceiro);
            TextView textLocal = view.FindViewById<TextView>(Resource.Id.textLocal);
            TextView textSegmento = view.FindViewById<TextView>(Resource.Id.textSegmento);
            TextView text = view.FindViewById<TextView>(Resource.Id.Text);
            ImageView img = view.FindViewById<ImageView>(Resource.Id.img);

            textParceiro.Text = "";
            textParceiro.Visibility = ViewStates.Gone;
            if (!string.IsNullOrEmpty(item.parceiro_nome))
            {
                textParceiro.Text = item.parceiro_nome;
                textParceiro.Visibility = ViewStates.Visible;
            }

            textLocal.Text = "";
            textLocal.Visibility = ViewStates.Gone;
            if (!string.IsNullOrEmpty(item.local))
            {
                textLocal.Text = item.local;
                textLocal.Visibility = ViewStates.Visible;
            }

            textSegmento.Text = "";
            textSegmento.Visibility = ViewStates.Gone;
            if (!string.IsNullOrEmpty(item.segmento))
            {
                textSegmento.Text = context.GetString(Resource.String.Segmento) + ": " + item.segmento;
                textSegmento.Visibility = ViewStates.Visible;
            }

            if (item.pendente)
            {
                img.SetImageResource(Resource.Drawable.pending);
                text.Text = context.GetString(Resource.String.Pendente);
            }
            else if (item.realizada)
            {
                img.SetImageResource(Resource.Drawable.confirmed);
                text.Text = context.GetString(Resource.String.Realizado);
            }
            else if (item.cancelada)
            {
                img.SetImageResource(Resource.Drawable.deleted);
                text.Text = context.GetString(Resource.String.Cancelado);
            }

            return view;
        }
    }
}
