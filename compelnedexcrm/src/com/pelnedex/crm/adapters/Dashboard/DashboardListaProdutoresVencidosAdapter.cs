/*
 * Binds Parceiro records to the rows of a dashboard list of producers and their due dates. The
 * constructor keeps the caller's list in itens, and Count, GetView and AddAll all work on that
 * list rather than on the base ArrayAdapter's items. GetView reuses a recycled row when one is
 * given and otherwise inflates dashboardprodutoresvencidos. It then either hides every field for
 * an item flagged isProdutorVazio or fills the fields and shows them.
 */
using System.Collections.Generic;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using System.Linq;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.Dashboard
{
    public class DashboardListaProdutoresVencidosAdapter : ArrayAdapter<Parceiro>
    {
        /// <summary>
        /// Activity whose LayoutInflater creates new rows in GetView.
        /// </summary>
        Activity context;

        /// <summary>
        /// The same list object the caller passed in. GetView indexes into it by position, so it
        /// has to stay in step with Count.
        /// </summary>
        List<Parceiro> itens { get; set; }

        /// <summary>
        /// The base adapter gets SimpleListItem1, but that layout is never used because GetView
        /// inflates its own row.
        /// </summary>
        public DashboardListaProdutoresVencidosAdapter(Activity context, List<Parceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Hands the collection to the base adapter and also appends its elements to itens, since
        /// Count and GetView read only itens. Every element must be a Parceiro, or the Cast throws
        /// while AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<Parceiro>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            // The position doubles as the row id, so an id follows the position and not the
            // Parceiro.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            var view = convertView;

            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.dashboardprodutoresvencidos, null);

            // Invisible keeps each field's space, where Gone would free it, so a placeholder row
            // keeps its height but shows nothing.
            if (item.isProdutorVazio)
            {
                view.FindViewById<ImageView>(Resource.Id.imgView_ActivityDashboardListaProdutoresVencidos_ordemDataVencimento).Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_nome).Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_datavencimento).Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_diasvencidos).Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_numeromatricula).Visibility = ViewStates.Invisible;
            }
            else
            {
                // Recycled views may come from an empty row, so this branch sets
                // Visibility back to Visible.
                view.FindViewById<ImageView>(Resource.Id.imgView_ActivityDashboardListaProdutoresVencidos_ordemDataVencimento).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_nome).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_datavencimento).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_diasvencidos).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_numeromatricula).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_nome).Text = item.nome;
                // A null Datavencimento makes the ?. yield null, and the text then ends right
                // after the label. Otherwise the date is printed as two-digit day, two-digit month
                // and four-digit year, separated by slashes.
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_datavencimento).Text = "Data Vencimento: " + item.Datavencimento?.ToString("dd/MM/yyyy");
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_diasvencidos).Text = string.Format("Dias Vencidos: {0}", item.DiasVencidos);
                view.FindViewById<TextView>(Resource.Id.txtView_AdapterDashboardListaProdutoresVencidos_numeromatricula).Text = item.numeromatricula;
            }

            return view;
        }
    }
}
