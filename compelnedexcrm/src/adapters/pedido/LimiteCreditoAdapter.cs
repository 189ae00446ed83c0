using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using com.pelnedex.crm.domain.controlelimitecredito;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.pedido
{
    class LimiteCreditoAdapter : BaseAdapter<ControleLimiteCredito>
    {
        Activity context;
        List<ControleLimiteCredito> items
        {
            get;
            set;
        }
        public LimiteCreditoAdapter(Activity context, List<ControleLimiteCredito> list) : base()
        {
            this.context = context;
            this.items = list;
        }
        public override ControleLimiteCredito this[int position]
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
            var item = this[position];

            var numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda);
            var siglaMoedaUsuarioLogado = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol;
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.notafinanceira_item_lista, null);

            var txtNumeroDocumento = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_codigo);
            var txtValor = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_total);
            var txtData = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_data);

            txtNumeroDocumento.Text = item.codigo;

            var valorStringFormatted = Application.Context.Resources.GetString(Resource.String.geral_valor_monetario_label).Split('(')[0];
            txtValor.TextFormatted = Html.FromHtml(string.Format("<b>{0}({1})</b>: {2}", valorStringFormatted, siglaMoedaUsuarioLogado.Substring(0, siglaMoedaUsuarioLogado.Length - 1), string.Format(numberFormatInfo, "{0:C}", item.valorUtilizado)));
            txtData.Text = item.dataCadastro.ToShortDateString();

            return view;
        }
    }
}
