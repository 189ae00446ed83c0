using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.Titulos;

namespace com.pelnedex.crm.adapters.titulos
{
    [Obsolete]
    class TitulosAdapter : BaseExpandableListAdapter
    {
        Activity context;
        bool ExibirVencidos;
        bool ExibirAVencer;

        Dictionary<long, List<Titulo>> items = new Dictionary<long, List<Titulo>>();

        public TitulosAdapter(Activity context, Dictionary<long, List<Titulo>> dados, bool ExibirVencidos, bool ExibirAVencer) : base()
        {
            this.context = context;
            this.items = dados;

            this.ExibirVencidos = ExibirVencidos;
            this.ExibirAVencer = ExibirAVencer;
        }

        public override bool HasStableIds
        {
            get { return false; }
        }

        public override int GroupCount
        {
            get { return items.Count(); }
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return items.ElementAt(groupPosition).Key;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            long id = Convert.ToInt64(GetGroup(groupPosition));
            var item = items[id];

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_cobranca_item_header, null);
            view.FindViewById<TextView>(Resource.Id.lciht_NomeParceiro).Text = item[0].NomeParceiro;

            //Total
            var contAtraso = item.Where(t => t.DiasAtraso > 0).Sum(t => t.Valor);
            var contNoVencer = item.Where(t => t.DiasAtraso <= 0).Sum(t => t.Valor);
            var contTotal = item.Sum(t => t.Valor);

            //Titulos Vencidos e A Vencer
            view.FindViewById<LinearLayout>(Resource.Id.lciht_Vencidos).Visibility = this.ExibirVencidos ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.lciht_TotalVencidos).Text = string.Format("{0:c2}", contAtraso);

            view.FindViewById<LinearLayout>(Resource.Id.lciht_AVencer).Visibility = this.ExibirAVencer ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.lciht_TotalAVencer).Text = string.Format("{0:c2}", contNoVencer);

            //Barra ou não
            view.FindViewById<LinearLayout>(Resource.Id.lciht_Barra).Visibility = this.ExibirVencidos && this.ExibirAVencer ? ViewStates.Visible : ViewStates.Gone;

            //Total
            view.FindViewById<TextView>(Resource.Id.lciht_Total).Text = string.Format("{0:c2}", contTotal);

            //Header
            return view;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return items.ElementAt(groupPosition).Value.Count();
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return "";
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            long id = Convert.ToInt64(GetGroup(groupPosition));
            var item = items[id][childPosition];

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_cobranca_item_data, null);

            TextView tvAtraso = view.FindViewById<TextView>(Resource.Id.lcitd_Atraso);
            TextView tvTipoDocumento = view.FindViewById<TextView>(Resource.Id.lcitd_TipoDoc);
            TextView tvNumeroDoc = view.FindViewById<TextView>(Resource.Id.lcitd_NmTitulo);
            TextView tvValor = view.FindViewById<TextView>(Resource.Id.lcitd_Valor);
            TextView tvVencimento = view.FindViewById<TextView>(Resource.Id.lcitd_DataVencimento);
            TextView tvParcela = view.FindViewById<TextView>(Resource.Id.lcitd_Parcela);

            tvAtraso.Text = item.DiasAtraso <= 0 ? "0" : string.Format("{0:n0}", item.DiasAtraso);
            tvTipoDocumento.Text = item.TipoDocumentoCobranca;
            tvNumeroDoc.Text = item.NumeroTitulo;
            tvValor.Text = string.Format("{0:c2}", item.Valor);
            tvVencimento.Text = item.DataVencimento.ToShortDateString();
            tvParcela.Text = String.Format("{0:n0}", item.NumeroParcela);

            return view;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
