using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.adapters.pedido
{
    class ItemOportunidadeAdapter : BaseAdapter<Oportunidade_Produto>
    {
        //Variables
        Activity context;
        private List<Oportunidade_Produto> items { set; get; }

        //Constructor
        public ItemOportunidadeAdapter(Activity context, List<Oportunidade_Produto> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        //Events
        public override Oportunidade_Produto this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        //View da Lista principal
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ItensOportunidade, null);
            TextView nomeProduto = view.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoNome);
            TextView quantidade = view.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
            TextView valorUnitario = view.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
            TextView total = view.FindViewById<TextView>(Resource.Id.ovTXT_Total);

            var configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, null, TipoMonetario.Geral);
            var simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, null, TipoMonetario.Geral).CurrencySymbol.Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter(true, null, TipoMonetario.Geral).CurrencySymbol.Length - 1);
            
            String valor = String.Format(configMonetaria, "{0:C}", item.Valor);
            String valorTotal = String.Format(configMonetaria, "{0:C}", item.Total);

            nomeProduto.Text = item.NomeProduto;
            quantidade.TextFormatted = Html.FromHtml($"<b>{ Application.Context.Resources.GetString(Resource.String.produtoCodigoClientePedidoConsulta) } ({ item.Sigla })</b>: {item.Quantidade}");
            valorUnitario.TextFormatted = Html.FromHtml($"<b>{ Application.Context.Resources.GetString(Resource.String.produtoPrecoTabelaClientePedidoConsulta).Replace("SIMBOLO_MONETARIO", simboloMonetario) }</b>: {valor}");
            total.TextFormatted = Html.FromHtml($"<font color='#7a716e'>{ Application.Context.Resources.GetString(Resource.String.produtoTotalClientePedidoConsulta).Replace("SIMBOLO_MONETARIO", simboloMonetario) }:</font> {valorTotal}");

            return view;
        }
    }
}
