using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Java.Lang;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro.DAP
{
    internal class DAPAdapter : BaseAdapter<CRM.Entidades.entidades.DAP>
    {
        Activity context;

        public List<CRM.Entidades.entidades.DAP> items { get; set; }

        public DAPAdapter(Activity context, List<CRM.Entidades.entidades.DAP> list)
        {
            this.context = context;
            this.items = list;
        }

        public override CRM.Entidades.entidades.DAP this[int position]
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

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Situacao;
            internal TextView ovTXT_NumeroDeclaracao;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = (convertView ?? this.context.LayoutInflater.Inflate(Resource.Layout.linha_dap, null));
                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Data);
                holder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
                holder.ovTXT_NumeroDeclaracao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NumeroDeclaracao);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_Data.Text = item.DataDeValidade.ToString("dd/MM/yyyy");
            holder.ovTXT_NumeroDeclaracao.Text = item.NumeroDeclaracao;
            holder.ovTXT_Situacao.Text = item.Situacao;
            holder.ovTXT_Situacao.SetTextColor(ColorStateList.ValueOf((item.Vencido == true) ? Color.DarkRed : Color.DarkGreen));

            return convertView;
        }
    }
}
