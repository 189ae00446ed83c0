using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.aniversariantes;

namespace com.pelnedex.crm.adapters.aniversariantes
{
    class AniversariantesAdapter : ArrayAdapter<Aniversariante>
    {
        private Activity context;
        public List<Aniversariante> items { get; set; }

        public AniversariantesAdapter(Activity context, List<Aniversariante> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<Aniversariante>());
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
            Aniversariante item = this.items[position];
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.aniversariantes_viewmodel, null);
            }

            view.FindViewById<TextView>(Resource.Id.txtNome).Text = item.nome;
            if (item.TipoAniversariante == 1)
                view.FindViewById<TextView>(Resource.Id.txtnomeParceiro).Text = arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaProdutor("Parceiro") + ": " + item.contatoParceiro;
            else
                view.FindViewById<TextView>(Resource.Id.txtnomeParceiro).Visibility = ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.txtIdade).Text = item.idade.ToString() + " anos";
            view.FindViewById<TextView>(Resource.Id.txtData).Text = "Data de Nascimento: " + item.datanascimento;
            return view;
        }
    }
}
