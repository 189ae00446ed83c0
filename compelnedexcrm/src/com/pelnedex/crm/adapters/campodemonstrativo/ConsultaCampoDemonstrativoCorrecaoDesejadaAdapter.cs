/*
 * Lists the correction data requested at the approval stages of a demonstration field, one
 * CampoDemonstrativoBloqueioEtapaAprovacao per row. Each row shows the desired correction and,
 * when it is not empty, a justification. Count and GetView read the caller's list through itens,
 * and AddAll feeds both the base adapter and itens. A ViewHolder saved in each row's Tag spares
 * recycled rows from repeating the FindViewById lookups.
 */
using System.Collections.Generic;
using System;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using System.Linq;
using CRM.Entidades.entidades;
using com.pelnedex.crm.com.pelnedex.crm.activities.campodemonstrativo;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.campodemonstrativo
{

    class ConsultaCampoDemonstrativoCorrecaoDesejadaAdapter : ArrayAdapter<CampoDemonstrativoBloqueioEtapaAprovacao>
    {
        /// <summary>
        /// Only used as the Context for LayoutInflater.From.
        /// </summary>
        ConsultaDadosCorrecaoCampoDemonstrativoActivity context;

        List<CampoDemonstrativoBloqueioEtapaAprovacao> itens { get; set; }

        public ConsultaCampoDemonstrativoCorrecaoDesejadaAdapter(ConsultaDadosCorrecaoCampoDemonstrativoActivity context, List<CampoDemonstrativoBloqueioEtapaAprovacao> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Appends to the base adapter and to itens. Elements that are not
        /// CampoDemonstrativoBloqueioEtapaAprovacao make the Cast throw during AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<CampoDemonstrativoBloqueioEtapaAprovacao>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                var inflater = Android.Views.LayoutInflater.From(context);

                // A null root with attachToRoot false returns the row unattached, ready for the
                // list to add.
                convertView = inflater.Inflate(Resource.Layout.ConsultaCampoDemonstrativoCorrecaoDesejadaLineItem, null, false);

                holder.ovTR_Justificativa = convertView.FindViewById<TableRow>(Resource.Id.TR_Justificativa);
                holder.ovTXT_Justificativa = convertView.FindViewById<TextView>(Resource.Id.txtConsultaBonificacaoJustificativaAlterar);
                holder.ovTXT_CorrecaoDesejada = convertView.FindViewById<TextView>(Resource.Id.txtCorrecaoDesejada);
        
                // Recycled rows rely on this Tag, because the else branch casts it straight back
                // to ViewHolder.
                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            // An empty or null Justificativa hides the whole table row with Gone. The Visible
            // branch is needed because a reused row may have been hidden for an earlier item.
            if(string.IsNullOrEmpty(item.Justificativa))
                holder.ovTR_Justificativa.Visibility = ViewStates.Gone;
            else
                holder.ovTR_Justificativa.Visibility = ViewStates.Visible;
            
            holder.ovTXT_Justificativa.Text = item.Justificativa ?? string.Empty;
            holder.ovTXT_CorrecaoDesejada.Text = item.DadosCorrecao ?? string.Empty;

            return convertView;
        }
        /// <summary>
        /// Must be a Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_Justificativa = null;
            public TextView ovTXT_CorrecaoDesejada = null;
            public TableRow ovTR_Justificativa = null;
        }

    }
}
