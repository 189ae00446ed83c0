using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.adapters.planoinsumos
{
    public class PlanoDeInsumoParceiroAdapter : BaseAdapter<PlanoDeInsumoParceiro>
    {
        Activity context;

        List<PlanoDeInsumoParceiro> items { get; set; }

        public PlanoDeInsumoParceiroAdapter(Activity context, List<PlanoDeInsumoParceiro> list)
        {
            this.context = context;
            items = list;
        }

        public override PlanoDeInsumoParceiro this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PlanoDeInsumoParceiro item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_planoinsumoparceiro_busca, null);

            TextView txtSequencia = view.FindViewById<TextView>(Resource.Id.ovItemSequencia);
            TextView txtSafra = view.FindViewById<TextView>(Resource.Id.ovItemSafra);
            TextView txtPacote = view.FindViewById<TextView>(Resource.Id.ovItemPacote);
            TextView txtData = view.FindViewById<TextView>(Resource.Id.ovItemData);
            TextView txtTitulo = view.FindViewById<TextView>(Resource.Id.ovItemTitulo);
            TextView txtSerie = view.FindViewById<TextView>(Resource.Id.ovItemSerie);
            TextView txtStatus = view.FindViewById<TextView>(Resource.Id.ovItemStatus);

            txtSequencia.Text = item.Sequencia != null ? item.Sequencia.ToString() : null;
            txtSafra.Text = item.Safra;
            txtPacote.Text = item.PacotePlanoDeInsumo;
            txtData.Text = item.DataHoraCadastro.ToShortDateString();
            txtTitulo.Text = item.ListaDePreco;
            txtSerie.Text = item.Local;
            txtStatus.Text = item.Situacao ;

            return view;
        }
    }
}
