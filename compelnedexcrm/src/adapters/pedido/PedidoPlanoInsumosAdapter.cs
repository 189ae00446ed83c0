using com.pelnedex.crm.domain.planodeinsumo;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Text;
using Android.App;

namespace com.pelnedex.crm.adapters.pedido
{
    class PedidoPlanoInsumosAdapter : BaseAdapter<PlanoDeInsumo>
    {
        Activity context;
        private List<PlanoDeInsumo> items { get; set; }

        public PedidoPlanoInsumosAdapter(Activity context, List<PlanoDeInsumo> list)
        {
            this.context = context;
            items = list;
        }

        public override PlanoDeInsumo this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PlanoDeInsumo plano = this[position];

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_lista_planoinsumos, null);
            var parceiroTextView = view.FindViewById<TextView>(Resource.Id.planoInsumosPedido_TXT_Parceiro);
            var safraTextView = view.FindViewById<TextView>(Resource.Id.planoInsumosPedido_TXT_Safra);
            var areaTextView = view.FindViewById<TextView>(Resource.Id.planoInsumosPedido_TXT_TALHAO);
            var nivelTecTextView = view.FindViewById<TextView>(Resource.Id.planoInsumosPedido_TXT_NivelTec);
            var dataPlanoTextView = view.FindViewById<TextView>(Resource.Id.planoInsumosPedido_TXT_DataPlano);
            parceiroTextView.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.itemlista_cliente), plano.parceiro_nome));
            safraTextView.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.itemlista_safra), plano.safra));
            areaTextView.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.itemlista_area), plano.area));
            nivelTecTextView.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.itemlista_nivelTec), plano.nivelTec_descricao));

            return view;
        }
    }
}
