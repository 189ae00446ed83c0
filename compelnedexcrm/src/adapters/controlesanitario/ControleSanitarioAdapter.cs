using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.controlesanitario;
using Android.Graphics;

namespace com.pelnedex.crm.adapters.controlesanitario
{
    public class ControleSanitarioAdapter : BaseAdapter<ControleSanitarioRebanho>
    {
        private Activity context;
        private List<ControleSanitarioRebanho> items { get; set; }

        public ControleSanitarioAdapter(Activity context, List<ControleSanitarioRebanho> list)
        {
            this.context = context;
            this.items = list;
        }

        public override ControleSanitarioRebanho this[int position]
        {
            get { return this.items[position]; }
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
            ControleSanitarioRebanho item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.controlesanitario_viewmodel, null);

            TextView txtData = convertView.FindViewById<TextView>(Resource.Id.txtData);
            TextView txtCondicaoSanitaria = convertView.FindViewById<TextView>(Resource.Id.txtCondicaoSanitaria);
            TextView lblPropriedade = convertView.FindViewById<TextView>(Resource.Id.lblPropriedade);
            TextView txtObrigatorio = convertView.FindViewById<TextView>(Resource.Id.txtObrigatorio);

            if (item.DataAplicacao.HasValue)
            {
                txtData.Visibility = ViewStates.Visible;
                txtData.Text = item.DataAplicacao.Value.ToString(arquitetura.cm.geral.MobileContext.Instance.getDateTimeFormat().ShortDatePattern);
            }
            else
            {
                txtData.Visibility = ViewStates.Gone;
                txtData.Text = "";
            }

            txtCondicaoSanitaria.Text = item.ControleSanitario_Descricao;
            lblPropriedade.Text = item.Propriedade_Descricao;
            txtObrigatorio.Visibility = item.Obrigatorio ? ViewStates.Visible : ViewStates.Gone;

            return convertView;
        }
    }
}
