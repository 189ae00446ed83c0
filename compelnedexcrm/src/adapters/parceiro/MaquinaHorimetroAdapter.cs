using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.maquinahorimetro;

namespace com.pelnedex.crm.adapters.parceiro
{
    class MaquinaHorimetroAdapter : ArrayAdapter<MaquinaHorimetro>
    {
        Activity context;

        public List<MaquinaHorimetro> items { get; set; }

        public MaquinaHorimetroAdapter(Activity context, List<MaquinaHorimetro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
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
            MaquinaHorimetro applicationType = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_equipamento_horimetro, null);
            }

            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_horimetro_txtHorimetroDesc).Text = this.Context.GetString(Resource.String.txt_equipamento_info_descricao) + ": " + applicationType.descricao;
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_horimetro_txtData).Text = this.Context.GetString(Resource.String.text_data) + ": " + applicationType.dataHoraCadastro.ToString("dd/MM/yyyy");
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_horimetro_txtHora).Text = this.Context.GetString(Resource.String.text_hora) + ": " + applicationType.dataHoraCadastro.ToString("HH:mm");
            view.FindViewById<TextView>(Resource.Id.txtHorimetro).Text = this.Context.GetString(Resource.String.text_horimetro) + ": " + applicationType.horimetro;

            return view;
        }
    }
}
