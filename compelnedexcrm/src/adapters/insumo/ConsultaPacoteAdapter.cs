using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
using com.pelnedex.crm.domain.produto;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.insumo
{
    public class ConsultaPacoteAdapter : BaseAdapter<Produto>
    {
        Activity context;
        List<Produto> items { get; set; }

        public ConsultaPacoteAdapter(Activity context, List<Produto> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override Produto this[int position]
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
            var item = this[position];
            ViewHolder holder = new ViewHolder();
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.activity_consulta_pedido_pacote_item_enviar, null);
                holder.ovCB_Pacote = convertView.FindViewById<CheckBox>(Resource.Id.ovCB_Pacote);
                holder.ovTxt_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_Nome);
                holder.ovTxt_Dose = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Dose);
                holder.ovTxt_Entrega = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_DataEntrega);
                holder.ovTxt_Valor = convertView.FindViewById<TextView>(Resource.Id.txt_valor);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTxt_Produto.Text = string.Format("{0}-{1}", item.descricao, item.um_sigla);
            holder.ovTxt_Dose.Text = item.dose != null ? item.dose.Value.ToNumero(3, false, true) : null;
            holder.ovTxt_Entrega.Text = item.dataEntrega != null ? item.dataEntrega.Value.ToShortDateString() : null;
            holder.ovTxt_Valor.Text = item.valor != null ? item.valor.Value.ToMoeda(false) : null;
            holder.ovCB_Pacote.SetOnCheckedChangeListener(null);
            holder.ovCB_Pacote.Checked = items[position].check;

            return convertView;
        }

        public class ViewHolder : Java.Lang.Object
        {
            public CheckBox ovCB_Pacote;
            public TextView ovTxt_Produto;
            public TextView ovTxt_Dose;
            public TextView ovTxt_Entrega;
            public TextView ovTxt_Valor;
        }
    }
}
