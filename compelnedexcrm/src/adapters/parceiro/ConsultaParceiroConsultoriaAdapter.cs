using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.parceiroconsultoria;


namespace com.pelnedex.crm.adapters.parceiro
{
    public class ConsultaParceiroConsultoriaAdapter : BaseAdapter<ParceiroConsultoria>
    {
        Activity context;

        public List<ParceiroConsultoria> items { get; set; }

        public ConsultaParceiroConsultoriaAdapter(Activity context, List<ParceiroConsultoria> list)
        {
            this.context = context;
            this.items = list;
        }

        public override ParceiroConsultoria this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].idParceiroConsultoria;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroConsultoria parceiroconsultoria = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_parceiro_consultoria, null);
            }

            view.FindViewById<TextView>(Resource.Id.ovTXT_NOME).Text = parceiroconsultoria.nomeParceiro;

            return view;
        }
    }
}
