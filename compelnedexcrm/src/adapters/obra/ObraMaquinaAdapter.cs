/*
 * Lists ObraMaquina entries on the ConsultaObraMaquinaActivity screen, showing each entry's
 * product class and its hour quantity under the planned-machine-hours caption. A private itens
 * list backs Count and GetView, AddAll keeps that list in step with the base adapter, and a
 * ViewHolder in each row's Tag is reused when Android recycles the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.obra;
using com.pelnedex.crm.domain.obramaquina;

namespace com.pelnedex.crm.adapters.obra
{
    public class ObraMaquinaAdapter : ArrayAdapter<ObraMaquina>
    {
        ConsultaObraMaquinaActivity context;
        private List<ObraMaquina> itens { get; set; }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Count and GetView read only itens, so added items must also be appended here.
            itens.AddRange(collection.Cast<ObraMaquina>());
        }
        public ObraMaquinaAdapter(ConsultaObraMaquinaActivity context, List<ObraMaquina> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }
        public override int Count
        {
            get { return itens.Count(); }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                // Only these three child views are looked up, because they are the only ones
                // written on each bind.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adaptercrm_obra_maquina, null);
                viewHolder.ovTXT_ValorClasseDeProduto = convertView
              .FindViewById<TextView>(Resource.Id.crm_obra_maquina_ovTXT_ValorClasseDeProduto);
                viewHolder.ovTXT_VolumeHorasNecessarias = convertView
            .FindViewById<TextView>(Resource.Id.crm_obra_maquina_ovTXT_VolumeHorasNecessarias);
                viewHolder.ovTXT_ValorVolumeHorasNecessarias = convertView
             .FindViewById<TextView>(Resource.Id.crm_obra_maquina_ovTXT_ValorVolumeHorasNecessarias);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }
            viewHolder.ovTXT_VolumeHorasNecessarias.Text = Application.Context.Resources.GetString(Resource.String.obras_horasDeMaquinasPrevista) + ":";
            viewHolder.ovTXT_ValorClasseDeProduto.Text = item.classeDeProduto;
            // A null quantidadeHoras leaves the text null; otherwise ToMilhar formats the value.
            viewHolder.ovTXT_ValorVolumeHorasNecessarias.Text = item.quantidadeHoras?.ToMilhar();

            return convertView;

        }
    }
}
