/*
 * Binds each service of an order to a list row that shows its description, its situation and the
 * summed duration of its closed work periods. The list given to the constructor is passed to the
 * base ArrayAdapter and also kept in ListaServicos, which Count and GetView read by position.
 * GetView reuses recycled rows through a ViewHolder kept in the row's Tag. The wrench icon is set
 * up only when a row is first inflated, while the text is rebound on every call.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.activities.execucaodeservicos;
using CRM.Entidades.entidades;
using CRM;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    /// <summary>
    /// Lists the services of an order with their situation and total worked time.
    /// </summary>
    class SSServicoAdapter : ArrayAdapter<SSServico>
    {
        /// <summary>
        /// Activity that supplies the LayoutInflater for rows and the context used to load the icon
        /// typeface.
        /// </summary>
        private SolicitacaoDeServicosPrincipalActivity context;
        /// <summary>
        /// Count and GetView index straight into this list, so a position always maps to the same
        /// element here.
        /// </summary>
        public List<SSServico> ListaServicos;
        public SSServicoAdapter(SolicitacaoDeServicosPrincipalActivity context, List<SSServico> list) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            ListaServicos = list;
        }
        /// <summary>
        /// Returns the list instance the adapter reads, not a copy, so changes to it affect Count
        /// and GetView.
        /// </summary>
        public List<SSServico> GetItems()
        {
            return ListaServicos;
        }
        /// <summary>
        /// Adds only through the base adapter; Count and GetView read ListaServicos, which this
        /// call does not change.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
        }
        public override int Count
        {
            get
            {
                return ListaServicos.Count;
            }
        }

        /// <summary>
        /// Ids are just positions, so an item's id changes when earlier items are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SSServico item = ListaServicos[position];
            ViewHolder holder;
            // A null convertView means there is no row to recycle, so a new one is inflated and
            // its views are looked up once.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.SSSolicitacaoServicoListItemLayout, null);
                holder.ovTXT_Servico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Servico);
                holder.ovTXT_HorasRealizadas = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HorasRealizadas);
                holder.ovTXT_SituacaoServico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SituacaoServico);

                // The icon is a Font Awesome glyph, so the text and typeface must be set together.
                holder.ovTXT_Icone = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Icone);
                holder.ovTXT_Icone.Text = null;
                holder.ovTXT_Icone.Text = FAUtil.GetCheatSheet("wrench");
                holder.ovTXT_Icone.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                holder.ovTXT_Icone.SetTextSize(ComplexUnitType.Pt, 15);
                holder.ovTXT_Icone.SetTextColor(Color.Rgb(123, 123, 123));
                holder.ovTXT_Icone.SetBackgroundColor(Color.Transparent);
                // The holder is stored so later reuses of this row skip the FindViewById lookups.
                convertView.Tag = holder;

            }
            else
            {
                // A recycled row keeps the icon set up at inflation, which is the same for every
                // row, so only the text below is rebound.
                holder = (ViewHolder)convertView.Tag;
            }

            
            // ServicoEntidade is dereferenced directly, so every item needs one or binding throws.
            holder.ovTXT_Servico.Text = item.ServicoEntidade.Descricao;
            holder.ovTXT_SituacaoServico.Text = item.Situacao.GetEnumDescription();

            // Only periods that have an end time count; an open period adds nothing until it is
            // closed.
            TimeSpan totalHorace = new TimeSpan();

            foreach (var servico in item.listLancamentos.Where(x=> x.DataHoraFim != null))
            {
                totalHorace += (servico.DataHoraFim.Value - servico.DataHoraInicio);
            }

            // Hours use TotalHours so totals past a day keep counting, e.g. 26h5m3s shows
            // "26:05:03" rather than wrapping to "02".
            holder.ovTXT_HorasRealizadas.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)totalHorace.TotalHours, totalHorace.Minutes, totalHorace.Seconds);
            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only holds Java objects.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Servico;
            internal TextView ovTXT_HorasRealizadas;
            internal TextView ovTXT_SituacaoServico;
            internal TextView ovTXT_Icone;
        }
    }
}
