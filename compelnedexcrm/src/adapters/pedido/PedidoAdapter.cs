using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.pedido
{
    class PedidoAdapter : BaseAdapter<Pedido>
    {
        Activity context;
        List<Pedido> items
        {
            get;
            set;
        }
        string nomenclaturaParceiro;
        public PedidoAdapter(Activity context, List<Pedido> list) : base()
        {
            this.context = context;
            this.items = list;
            this.nomenclaturaParceiro = MobileContext.Instance.getNomenclaturaProdutor(Application.Context.Resources.GetString(Resource.String.configuracao_nomenclatura_cliente));
        }
        public override Pedido this[int position]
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
            var numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda);
            var siglaMoedaUsuarioLogado = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol.Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.MoedaUsuarioLogado), TipoMonetario.Venda).CurrencySymbol.Length - 1);
            var item = this[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.pedido_lista, null);

            var txtParceiroNome = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_parceiro_nome);
            var txtStatus = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_status);
            var txtStatusErp = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_status_erp);
            var txtCodigo = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_codigo);
            var txtTotal = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_total);
            var txtData = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_data);
            var txtNumeroOportunidade = view.FindViewById<TextView>(Resource.Id.pedido_lista_item_numero_oportunidade);

            txtCodigo.Text = item.codigo;
            txtParceiroNome.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", nomenclaturaParceiro, item.parceiro_nome));
            txtStatus.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.geral_status_label), item.status));
            txtStatusErp.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.geral_status_erp_label), item.statuserp));
            txtTotal.TextFormatted = Html.FromHtml(string.Format("<b>{0}({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.geral_valor_monetario_label).Split('(')[0], siglaMoedaUsuarioLogado, (item.valorTotal.HasValue ? string.Format(numberFormatInfo, "{0:C}", item.valorTotal.Value) : null)));
            txtData.Text = item.dataCadastro.ToShortDateString();
            txtNumeroOportunidade.Visibility = ViewStates.Gone;

            return view;
        }
    }
}
