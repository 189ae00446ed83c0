/*
 * Binds KPISaldoEntregaFutura records to rows that show a partner name and its balance for the
 * current month. The caller's list is kept in itens, and Count, GetView and AddAll all use that
 * list. GetView reuses a recycled row or inflates DasboardSaldoEmAberto, and it rewrites both text
 * fields on every call.
 */
using System.Collections.Generic;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using System.Linq;
using System.Globalization;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.Dashboard
{
    public class DashboardListaSaldoEmAbertoAdapter : ArrayAdapter<KPISaldoEntregaFutura>
    {
        Activity context;

        List<KPISaldoEntregaFutura> itens { get; set; }

        public DashboardListaSaldoEmAbertoAdapter(Activity context, List<KPISaldoEntregaFutura> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Appends to both the base adapter and itens, but only itens feeds Count and GetView.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<KPISaldoEntregaFutura>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            var view = convertView;

            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.DasboardSaldoEmAberto, null);

            // A null NomeParceiro is shown as empty text.
            view.FindViewById<TextView>(Resource.Id.txtSaldoEmAbertoParceiro).Text = item.NomeParceiro ?? "";
            // The pt-BR culture uses a dot for thousands and a comma for decimals, with exactly
            // two decimal places. For example, 1234.5 prints as "SALDO: R$ 1.234,50".
            view.FindViewById<TextView>(Resource.Id.txtSaldoEmAbertoValor).Text = "SALDO: R$ " + item.SaldoMesAtual.ToString("#,0.00", new CultureInfo("pt-BR"));

            return view;
        }
    }
}
