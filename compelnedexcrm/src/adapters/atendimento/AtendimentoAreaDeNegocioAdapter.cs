/*
 * Binds a partner's business areas to rows showing the area description, its situation, and the
 * start and end of validity. Each date follows its localized label and ": ", and is printed as
 * dd/MM/yyyy with two-digit day and month and a four-digit year. When the nullable date has no
 * value it is printed as "<Não Informado>" instead.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.adapters.atendimento
{

    class AtendimentoAreaDeNegocioAdapterViewHolder : Java.Lang.Object
    {
        public TextView ovNomeAreaDeNegocio { get; set; }
        public TextView ovSItuacao { get; set; }
        public TextView ovInicioVigencia { get; set; }
        public TextView ovFimVigencia { get; set; }
    }

    /// <summary>
    /// Wraps the caller's list as items, and Count and the indexer read that list directly, so a
    /// position must be below items.Count.
    /// </summary>
    public class AtendimentoAreaDeNegocioAdapter : BaseAdapter<Parceiro.AreaNegocioParceiro>
    {
        Activity context;
        public System.Collections.Generic.List<Parceiro.AreaNegocioParceiro> items { get; set; }

        public AtendimentoAreaDeNegocioAdapter(Activity context, System.Collections.Generic.List<Parceiro.AreaNegocioParceiro> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Parceiro.AreaNegocioParceiro this[int position] { get { return items[position]; } }

        public override int Count { get { return items.Count; } }

        /// <summary>
        /// Item ids are simply row positions, not ids of the business areas.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro.AreaNegocioParceiro item = this[position];
            // A row is inflated only when no recycled view is given. The four TextViews are looked
            // up again on every bind and all of them are overwritten, so no text from a recycled
            // row remains.
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.item_areanegocio_atendimento, null);

            view.FindViewById<TextView>(Resource.Id.itemAreaNegocio_nomeAreaNegocio).Text = item.AreaNegocio_Descricao;
            view.FindViewById<TextView>(Resource.Id.itemAreaNegocio_situacaoAreaNegocio).Text = item.SituacaoAreaNegocio;
            view.FindViewById<TextView>(Resource.Id.itemAreaNegocio_inicioVigencia).Text = Application.Context.Resources.GetString(Resource.String.text_inicioVigencia) + ": " + (item.DataInicioVigencia.HasValue ? item.DataInicioVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            view.FindViewById<TextView>(Resource.Id.itemAreaNegocio_fimVigencia).Text = Application.Context.Resources.GetString(Resource.String.text_fimVigencia) + ": " + (item.DataFimVigencia.HasValue ? item.DataFimVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            return view;
        }
    }
}
