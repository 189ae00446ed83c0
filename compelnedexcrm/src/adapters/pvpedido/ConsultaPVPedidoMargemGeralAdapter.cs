/*
 * Shows overall margin rows, each with a net total value and a general margin percentage taken
 * from ContainerCalculaMargemGeral records. The base ArrayAdapter is built without a list, so the
 * rows live only in itens, which Count and GetView read and AddAll extends. The number format for
 * the margin is read once when the adapter is created and reused for every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Regras.regras;
using Java.Lang;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class ConsultaPVPedidoMargemGeralAdapter : ArrayAdapter<ContainerCalculaMargemItem>
    {
        Context context;
        private List<ContainerCalculaMargemGeral> itens { get; set; }
        /// <summary>
        /// Read once per adapter instance, by asking a new PVPedidoBO when the field is
        /// initialized; every later bind reuses this value to format the margin.
        /// </summary>
        int casasDecimais = new PVPedidoBO().GetQuantidadeCasasDecimaisPercentual();

        public ConsultaPVPedidoMargemGeralAdapter(Context context, List<ContainerCalculaMargemGeral> list) : base(context, Android.Resource.Layout.SimpleListItem1)
        {
            this.context = context;
            this.itens = list;
        }
        /// <summary>
        /// Also forwards to base.AddAll; every element must be a ContainerCalculaMargemGeral, or
        /// the Cast throws when AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerCalculaMargemGeral>());
        }

        /// <summary>
        /// The row count comes from itens, since the base adapter received no list at construction.
        /// </summary>
        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;

            // Views are looked up once per inflated row and cached in the Tag-held ViewHolder for
            // reuse.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListViewPVPedidoMargemGeralAdapter, null, false);
                viewHolder.ovTXT_ValorTotalLiquido = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorTotalLiquido);
                viewHolder.ovTXT_PercentualMargemGeral = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_PercentualMargemGeral);
                viewHolder.ovTXT_ValorValorTotalLiquido = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorValorTotalLiquido);
                viewHolder.ovTXT_ValorPercentualMargemGeral = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorPercentualMargemGeral);

                convertView.Tag = viewHolder;

            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }
            // Labels are reset on every bind, so recycled rows always carry them.
            viewHolder.ovTXT_PercentualMargemGeral.Text = "% " + TZ.TXT_PVPEDIDO_MARGEMGERAL() + ":";
            viewHolder.ovTXT_ValorTotalLiquido.Text = TZ.TXT_PVPEDIDO_VALORTOTALLIQUIDO() + ":";
            // The total passes 4 to ToNumero, while the margin passes the configured
            // casasDecimais.
            viewHolder.ovTXT_ValorValorTotalLiquido.Text = item.ValorTotal.ToNumero(4);
            viewHolder.ovTXT_ValorPercentualMargemGeral.Text = item.CalculoDaMargem.ToNumero(casasDecimais);
            return convertView;


        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorTotalLiquido;
            internal TextView ovTXT_PercentualMargemGeral;
            internal TextView ovTXT_ValorValorTotalLiquido;
            internal TextView ovTXT_ValorPercentualMargemGeral;
        }
    }
}
