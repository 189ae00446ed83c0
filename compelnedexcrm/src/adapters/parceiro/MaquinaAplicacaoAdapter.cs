using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;

namespace com.pelnedex.crm.adapters.parceiro
{
    class MaquinaAplicacaoAdapter : ArrayAdapter<MaquinaAplicacaoEquipamento>
    {
        Activity context;

        public List<MaquinaAplicacaoEquipamento> items { get; set; }

        public MaquinaAplicacaoAdapter(Activity context, List<MaquinaAplicacaoEquipamento> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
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
            MaquinaAplicacaoEquipamento applicationType = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_equipamento_aplicacao, null);
            }

            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_aplicacao_txtNome).Text = applicationType.descricaoAplicacaoEquipamento;
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_aplicacao_txtPrincipal).Text = applicationType.Principal == 1 ? this.Context.GetString(Resource.String.txt_sim) : this.Context.GetString(Resource.String.txt_nao);

            return view;
        }
    }
}
