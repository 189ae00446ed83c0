/*
 * Binds a list of timed service entries to rows showing start time, end time and elapsed time,
 * plus a date header row shown only on the first entry of each day. The constructor hands the same
 * list to the base ArrayAdapter and to ListaHoras, and Count and GetView read ListaHoras. Each
 * row's views are cached in a ViewHolder stored in the row's Tag, so lookups happen only when a
 * row is first inflated. VerificaPosicao decides whether the header shows by searching for the
 * first entry with the same calendar date, so grouping works only when a day's entries sit
 * together in the list.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.activities.execucaodeservicos;
using CRM.Entidades.entidades;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    class SSServicoHorasAdapter : ArrayAdapter<SSServicoLancamento>
    {
        private ExecucaoDeServicosSSServicoActivity context;
        public List<SSServicoLancamento> ListaHoras;
        private static DateTime? DataGrupo;
     
        public SSServicoHorasAdapter(ExecucaoDeServicosSSServicoActivity context, List<SSServicoLancamento> list) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            ListaHoras = list;
        }
        public List<SSServicoLancamento> GetItems()
        {
            return ListaHoras;
        }
        /// <summary>
        /// Adds to the base adapter and also to ListaHoras, because Count and GetView read
        /// ListaHoras; without the AddRange the new entries would never be drawn.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            ListaHoras.AddRange(collection.Cast<SSServicoLancamento>());
        }
        public override int Count
        {
            get
            {
                return ListaHoras.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SSServicoLancamento item = ListaHoras[position];
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.ExecucaoDoServicos_HorasTrabalhadas_ListItemLayout, null);
                holder.ovTXT_HoraInicio = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HoraInicio);
                holder.ovTXT_HoraFim = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HoraFim);
                holder.ovTXT_Duracao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Duracao);
                holder.ovTR_DataGrupo = convertView.FindViewById<TableRow>(Resource.Id.ovTR_DataGrupo);
                holder.ovTXT_DataGrupo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataGrupo);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_HoraInicio.Text = item.DataHoraInicio.ToString("HH:mm:ss");
            // DataHoraFim is nullable and read with .Value, so every entry bound here must already
            // have an end time, or this line throws InvalidOperationException.
            holder.ovTXT_HoraFim.Text = item.DataHoraFim.Value.ToString("HH:mm:ss");

            var teste = (item.DataHoraFim - item.DataHoraInicio);
            var teste2 = teste.Value;
            // Hours come from TotalHours cast to int, so spans longer than a day keep counting
            // instead of wrapping: 08:00:00 to 10:30:15 gives 02:30:15, and a 26-hour span shows
            // 26 rather than 02.
            holder.ovTXT_Duracao.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)teste2.TotalHours, teste2.Minutes, teste2.Seconds);

            // Visibility is set in both branches because a recycled row may still show the header
            // of the entry it held before.
            if (VerificaPosicao(position, item.DataHoraInicio))
            {
                holder.ovTXT_DataGrupo.Text = item.DataHoraInicio.ToShortDateString();
                holder.ovTR_DataGrupo.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                holder.ovTR_DataGrupo.Visibility = Android.Views.ViewStates.Gone;
            }

            return convertView;
        }

        private bool VerificaPosicao(int position, DateTime DataInicio)
        {
            // Takes the first entry in ListaHoras with the same calendar date and asks the base
            // adapter for its position; only that position gets the header. With days A, A, B the
            // headers appear at 0 and 2, and if a day's entries are not contiguous, its later run
            // gets no header.
            var posisaoCategoria = GetPosition(ListaHoras.Where(x => x.DataHoraInicio.Date == DataInicio.Date).FirstOrDefault());
            return posisaoCategoria == position;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be kept in the row's Tag between GetView calls.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_HoraInicio;
            internal TextView ovTXT_HoraFim;
            internal TextView ovTXT_Duracao;
            internal TextView ovTXT_DataGrupo;
            internal TableRow ovTR_DataGrupo;
        }
    }
}
