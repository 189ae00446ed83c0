using Android.Content;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.parceiro
{
    class TipoParceiroAdapter : ArrayAdapter<ParceiroTipoParceiro>
    {
        private Context context;

        private List<ParceiroTipoParceiro> itens { get; set; }

        public TipoParceiroAdapter(Context context, List<ParceiroTipoParceiro> list) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ParceiroTipoParceiro>());
        }
        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;
            // Será preenchida a view com os dados à mostrar para o item da lista
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.lay_tipoparceiro, null);
                holder.ovTXT_GrupoParceiro = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_GRUPOTIPOParceiroTextView);
                holder.ovTXT_TipoPotencial = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_TIPOParceiroTextView);
                holder.ovTXT_InicioVigencia = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_dtInicioTextView);
                holder.ovTXT_FimVigencia = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_dtFimTextView);
                holder.ovTXT_ValorGrupoParceiro = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_valorGRUPOTIPOParceiroTextView);
                holder.ovTXT_ValorTipoPotencial = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_valorTIPOParceiroTextView);
                holder.ovTXT_ValorInicioVigencia = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_valordtInicioTextView);
                holder.ovTXT_ValorFimVigencia = convertView.FindViewById<TextView>(Resource.Id.lay_tipoparceiro_valordtFimTextView);
                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            holder.ovTXT_ValorGrupoParceiro.Text = item.GrupoParceiro != null ? item.GrupoParceiro : String.Empty;
            holder.ovTXT_ValorTipoPotencial.Text = item.TipoParceiro;
            holder.ovTXT_ValorInicioVigencia.Text = item.DataInicioVigencia.ToString("dd/MM/yyyy");
            holder.ovTXT_ValorFimVigencia.Text = item.DataFimVigencia.HasValue ? item.DataFimVigencia.Value.ToString("dd/MM/yyyy") : String.Empty;
            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_GrupoParceiro;
            internal TextView ovTXT_TipoPotencial;
            internal TextView ovTXT_InicioVigencia;
            internal TextView ovTXT_FimVigencia;
            internal TextView ovTXT_ValorGrupoParceiro;
            internal TextView ovTXT_ValorTipoPotencial;
            internal TextView ovTXT_ValorInicioVigencia;
            internal TextView ovTXT_ValorFimVigencia; 
        }
    }
}
