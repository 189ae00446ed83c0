using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.acaocorretiva;

namespace com.pelnedex.crm.adapters.acaocorretiva
{
    public class AcaoCorretivaAdapter : ArrayAdapter<AcaoCorretiva>
    {
        private Activity context;
        private List<AcaoCorretiva> items { get; set; }

        public AcaoCorretivaAdapter(Activity context, List<AcaoCorretiva> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<AcaoCorretiva>());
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
            AcaoCorretiva item = items[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.acaocorretiva_viewmodel, null);

            TextView txtDescricao = convertView.FindViewById<TextView>(Resource.Id.txtDescricao);
            TextView txtStatus = convertView.FindViewById<TextView>(Resource.Id.txtStatus);
            TextView txtDataConclusao = convertView.FindViewById<TextView>(Resource.Id.txtDataConclusao);
            TextView txtAcaoAnterior = convertView.FindViewById<TextView>(Resource.Id.txtAcaoAnterior);
            TextView txtData = convertView.FindViewById<TextView>(Resource.Id.txtData);

            txtDescricao.Text = item.descricao;
            txtStatus.Text = item.status;
            txtDataConclusao.Text = (item.dataPrevistaConclusao.HasValue ? item.dataPrevistaConclusao.Value.ToShortDateString() : string.Empty).ToString();
            txtData.Text = item.dataCadastro.HasValue ? item.dataCadastro.Value.ToShortDateString() : null;

            txtAcaoAnterior.Text = item.nomeAcaoCorretivaAnterior != null ? string.Format("{0} - {1}", item.acaocorretivaanteriorcodigo, item.nomeAcaoCorretivaAnterior) : string.Empty;
          

            return convertView;
        }
    }
}
