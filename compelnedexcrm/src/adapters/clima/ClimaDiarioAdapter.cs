/*
 * Binds a daily weather forecast to list rows, reading every value from the Diario list of the
 * ContainerDadosClima given at construction. Each row shows the day in upper case, the maximum and
 * minimum temperature, the rain, an icon and a description. The row's views are cached in a
 * ClimaDiarioAdapterViewHolder stored in its Tag, so a recycled row is filled without looking them
 * up again.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.clima;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.clima
{
    class ClimaDiarioAdapterViewHolder : Java.Lang.Object
    {
        public TextView ovTXT_Dia { get; set; }
        public TextView ovTXT_Temperatura { get; set; }
        public TextView ovTXT_TemperaturaMinima { get; set; }
        public TextView ovTXT_Chuva { get; set; }
        public ImageView ovIMG_Icone { get; set; }
        public TextView ovTXT_Descricao { get; set; }
    }

    public class ClimaDiarioAdapter : BaseAdapter<Diario>
    {
        ClimaActivity context;

        /// <summary>
        /// Count, the indexer and GetView all read Diario from this container, so the row count is
        /// whatever the container holds when the list asks.
        /// </summary>
        ContainerDadosClima ContainerDadosClima { get; set; }

        public ClimaDiarioAdapter(ClimaActivity context, ContainerDadosClima ContainerDadosClima) : base()
        {
            this.context = context;
            this.ContainerDadosClima = ContainerDadosClima;
        }

        /// <summary>
        /// Item ids are row positions.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            ClimaDiarioAdapterViewHolder holder = null;

            // A recycled view is reused only if its Tag is a ClimaDiarioAdapterViewHolder.
            // Otherwise, just as with a null view, a new row is inflated and its views cached.
            if (view != null)
            {
                holder = view.Tag as ClimaDiarioAdapterViewHolder;
            }

            if (holder == null)
            {
                holder = new ClimaDiarioAdapterViewHolder();
                view = LayoutInflater.From(context).Inflate(Resource.Layout.item_clima_diario, null, false);

                holder.ovTXT_Dia = view.FindViewById<TextView>(Resource.Id.itemClimaDiario_dia);
                holder.ovTXT_Temperatura = view.FindViewById<TextView>(Resource.Id.itemClimaDiario_temperatura);
                holder.ovTXT_TemperaturaMinima = view.FindViewById<TextView>(Resource.Id.itemClimaDiario_temperaturaMinima);
                holder.ovTXT_Chuva = view.FindViewById<TextView>(Resource.Id.itemClimaDiario_chuva);
                holder.ovIMG_Icone = view.FindViewById<ImageView>(Resource.Id.itemClimaDiario_icone);
                holder.ovTXT_Descricao = view.FindViewById<TextView>(Resource.Id.itemClimaDiario_descricao);

                view.Tag = holder;
            }

            holder.ovTXT_Dia.Text = this.ContainerDadosClima.Diario[position].DDD.ToUpperInvariant();
            holder.ovTXT_Temperatura.Text = this.ContainerDadosClima.Diario[position].TemperaturaMaxima;
            holder.ovTXT_TemperaturaMinima.Text = this.ContainerDadosClima.Diario[position].TemperaturaMinima;
            // A value of exactly "0mm" leaves the rain text empty. Any other string, such as
            // "2mm", is shown as it is.
            holder.ovTXT_Chuva.Text = this.ContainerDadosClima.Diario[position].Chuva == "0mm" ? "" : this.ContainerDadosClima.Diario[position].Chuva;
            // The drawable is found by name: an Icone of "x" looks for clima_x in this package.
            // GetIdentifier returns 0 when no drawable has that name.
            holder.ovIMG_Icone.SetImageResource(context.Resources.GetIdentifier("clima_" + this.ContainerDadosClima.Diario[position].Icone, "drawable", context.PackageName));
            holder.ovTXT_Descricao.Text = this.ContainerDadosClima.Diario[position].Clima.FirstLetterToUpperCase();

            return view;
        }

        public override int Count
        {
            get
            {
                return this.ContainerDadosClima.Diario.Count;
            }
        }

        public override Diario this[int position]
        {
            get
            {
                return this.ContainerDadosClima.Diario[position];
            }
        }

    }
}
