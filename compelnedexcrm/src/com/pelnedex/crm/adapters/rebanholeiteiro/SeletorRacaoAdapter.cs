/*
 * Builds the rows of a product picker. Each row shows the product's text, plus its stock and stock
 * date when the product carries inspection stock. A future stock and its date are added when those
 * are present too. Highlighted products are drawn in italics in the color given to the
 * constructor. Count and GetView read the adapter's own list, items, and AddAll appends to both
 * the base adapter and items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class SeletorRacaoAdapter : ArrayAdapter<Produto>
    {
        Activity context;
        int cor;
        Color color;

        List<Produto> items { get; set; }

        /// <summary>
        /// The color is applied only to highlighted products.
        /// </summary>
        public SeletorRacaoAdapter(Activity context, List<Produto> list, Color color) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
            this.color = color;
        }

        /// <summary>
        /// Elements that are not Produto make Cast throw InvalidCastException as AddRange
        /// enumerates them.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Produto>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// The id is the row position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Produto item = items[position];
            // A fresh row is inflated on every call and convertView is never reused, so no view
            // carries typeface, color or visibility from an earlier product. That is why
            // non-highlighted products need no reset.
            convertView = context.LayoutInflater.Inflate(Resource.Layout.pesquisaproduto_layout, null);
            
            TextView texto = convertView.FindViewById<TextView>(Resource.Id.produto);
            TextView estoque = convertView.FindViewById<TextView>(Resource.Id.produto_estoque);
            TextView dataEstoque = convertView.FindViewById<TextView>(Resource.Id.produto_dataEstoque);
            TextView estoqueFuturo = convertView.FindViewById<TextView>(Resource.Id.produto_estoqueFuturo);
            TextView dataEstoqueFuturo = convertView.FindViewById<TextView>(Resource.Id.produto_dataEstoqueFuturo);

            if (item.destacar)
            {
                texto.SetTypeface(null, TypefaceStyle.Italic);
                texto.SetTextColor(color);
            }

            // When vistoriaEstoque is set, vistoriaDataEstoque must hold a value, because .Value
            // throws InvalidOperationException on an empty nullable. The same rule holds for the
            // future stock pair below.
            if (item.vistoriaEstoque != null)
            {
                dataEstoque.Visibility = ViewStates.Visible;
                estoque.Visibility = ViewStates.Visible;
                dataEstoque.Text = "  Data do Estoque: " + item.vistoriaDataEstoque.Value.ToShortDateString();
                // Each label begins with two spaces, and the number text comes from the ToNumero
                // extension.
                estoque.Text = "  Estoque: " + item.vistoriaEstoque.ToNumero();
                if(item.vistoriaEstoqueFuturo!= null)
                {
                    dataEstoqueFuturo.Visibility = ViewStates.Visible;
                    estoqueFuturo.Visibility = ViewStates.Visible;
                    dataEstoqueFuturo.Text = "  Data do Estoque Futuro: " + item.vistoriaDataEstoqueFuturo.Value.ToShortDateString();
                    estoqueFuturo.Text = "  Estoque Futuro: " + item.vistoriaEstoqueFuturo.ToNumero();
                }
                else
                {
                    // There is current stock but no future stock, so only the current pair stays
                    // visible.
                    estoqueFuturo.Visibility = ViewStates.Gone;
                    dataEstoqueFuturo.Visibility= ViewStates.Gone;
                }
            }
            else
            {
                // With no current stock, all four stock lines are hidden, including the future
                // ones, whatever values they hold.
                estoque.Visibility = ViewStates.Gone;
                dataEstoque.Visibility = ViewStates.Gone;
                estoqueFuturo.Visibility = ViewStates.Gone;
                dataEstoqueFuturo.Visibility = ViewStates.Gone;
            }
            // The product's own ToString supplies the main text.
            texto.Text = item.ToString();
            return convertView;
        }
    }
}
