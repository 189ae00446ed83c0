using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.filho;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro
{
    class FilhosAdapter : BaseAdapter<Filho>
    {
        Activity context;
        public List<Filho> items { get; set; }

        public FilhosAdapter(Activity context, List<Filho> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Filho this[int position]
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
            Filho filho = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.listitem_filho, null);
            }

            TextView ovTXT_Nome                 = view.FindViewById<TextView>(Resource.Id.lstitem_filhos_txtNome);
            TextView ovTXT_CPF                  = view.FindViewById<TextView>(Resource.Id.lstitem_filhos_txtCpf);
            TextView ovTXT_DataNasc             = view.FindViewById<TextView>(Resource.Id.lstitem_filhos_txtDataNasc);

            ovTXT_Nome.Text = filho.nome;
            ovTXT_CPF.Text = filho.cpf;
            ovTXT_DataNasc.Text= filho.dataNascimento.ToString("dd/MM/yyyy");
            return view;
        }
    }
}
