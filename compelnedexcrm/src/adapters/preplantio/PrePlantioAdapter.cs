using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.preplantio
{
    public class PrePlantioAdapter : ArrayAdapter<ContainerBuscaListagemPrePlantio>
    {
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Safra;
            internal TextView ovTXT_Propriedade;
            internal TextView ovTXT_CulturaAnterior;
            internal TextView ovTXT_DataAplicacao;
            internal TextView ovTXT_ValorPropriedade;
            internal TextView ovTXT_ValorCulturaAnterior;
            internal TextView ovTXT_ValorDataAplicacao;
        }

        Activity context;

        List<ContainerBuscaListagemPrePlantio> items { get; set; }

        public PrePlantioAdapter(Activity context, List<ContainerBuscaListagemPrePlantio> list)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }
        
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerBuscaListagemPrePlantio>());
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
            ContainerBuscaListagemPrePlantio item = items[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_preplantio_busca, null, false);

                holder.ovTXT_Safra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
                holder.ovTXT_Propriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
                holder.ovTXT_CulturaAnterior = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CulturaAnterior);
                holder.ovTXT_DataAplicacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataAplicacao);
                holder.ovTXT_ValorPropriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPropriedade);
                holder.ovTXT_ValorCulturaAnterior = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCulturaAnterior);
                holder.ovTXT_ValorDataAplicacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataAplicacao);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            
            holder.ovTXT_Safra.Text = item.Safra;
            holder.ovTXT_Propriedade.Text = Application.Context.Resources.GetString(Resource.String.txt_preplantio_label_propriedade) + ": ";
            holder.ovTXT_CulturaAnterior.Text = Application.Context.Resources.GetString(Resource.String.txt_preplantio_label_culturaanterior) + ": ";
            holder.ovTXT_DataAplicacao.Text = Application.Context.Resources.GetString(Resource.String.txt_preplantio_label_dataaplicacao) + ": ";
            holder.ovTXT_ValorPropriedade.Text = item.Propriedade;
            holder.ovTXT_ValorCulturaAnterior.Text = item.CulturaAnterior; 
            holder.ovTXT_ValorDataAplicacao.Text = item.DataAplicacao != null ? item.DataAplicacao.Value.ToShortDateString() : null;

            return convertView;
        }
    }
}
