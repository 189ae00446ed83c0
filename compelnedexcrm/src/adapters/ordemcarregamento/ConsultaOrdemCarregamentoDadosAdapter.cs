using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.ordemcarregamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using Java.Lang;

namespace com.pelnedex.crm.adapters.ordemcarregamento
{
    class ConsultaOrdemCarregamentoDadosAdapter : ArrayAdapter<OrdemCarregamentoPedido>
    {
        ConsultaOrdemCarregamentoDadosActivity context = null;

        List<OrdemCarregamentoPedido> itens { get; set; }

        public ConsultaOrdemCarregamentoDadosAdapter(ConsultaOrdemCarregamentoDadosActivity context, List<OrdemCarregamentoPedido> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<OrdemCarregamentoPedido>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Pedido;
            internal TextView ovTXT_SaldoPedido;
            internal TextView ovTXT_SaldoACarregar;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            OrdemCarregamentoPedido item = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.ordemcarregamento_itm_dados, null, false);
                holder.ovTXT_Pedido = convertView.FindViewById<TextView>(Resource.Id.OrdemCarregamentoPedidoItem_Codigo);
                holder.ovTXT_SaldoPedido = convertView?.FindViewById<TextView>(Resource.Id.OrdemCarregamentoPedidoItem_SaldoPedido);
                holder.ovTXT_SaldoACarregar = convertView?.FindViewById<TextView>(Resource.Id.OrdemCarregamentoPedidoItem_SaldoACarregar);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_Pedido.Text = item.PVPedidoEntidade.Codigo.ToString();
            holder.ovTXT_SaldoPedido.Text = item.SaldoPedido?.ToString("N4");
            holder.ovTXT_SaldoACarregar.Text = (item.SaldoACarregarFixo - item.SaldoACarregar)?.ToString("N4");
            return convertView;
        }
    }
}
