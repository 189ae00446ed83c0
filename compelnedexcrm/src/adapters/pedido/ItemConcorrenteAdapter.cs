using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.adapters.pedido
{
    class ItemConcorrenteAdapter : BaseAdapter<Oportunidade_Concorrente>
    {
        Activity context = null;
        List<Oportunidade_Concorrente> items { get; set; }

        public ItemConcorrenteAdapter(Activity context, List<Oportunidade_Concorrente> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Oportunidade_Concorrente this[int position]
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

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            View viewItem = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.linha_concorrente, null);

            TextView ovTxtConcorrente = viewItem.FindViewById<TextView>(Resource.Id.ovTXT_Concorrente);
            TextView ovTxtProduto = viewItem.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
            TextView ovTxtValor = viewItem.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
            TextView ovTxtObservacao = viewItem.FindViewById<TextView>(Resource.Id.ovTXT_Observacao);
            NumberFormatInfo numberFormatInfo = DCConfiguracoesMonetarias.GetNumberFormatter(false);
            string moedaSimbolo = DCConfiguracoesMonetarias.GetNumberFormatter().CurrencySymbol.Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter().CurrencySymbol.Length - 1);
            string moeda = string.Format(numberFormatInfo, "{0:C}", item.valorunitario);

            ovTxtConcorrente.Text = item.EmpresaConcorrente;
            ovTxtProduto.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.pedido_item_concorrente_produto), (item.Oportunidade_Produto ?? "").Trim()));
            ovTxtValor.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.pedido_item_concorrente_valorunitario), moedaSimbolo + " " + moeda));
            ovTxtObservacao.TextFormatted = Html.FromHtml(string.Format ("<font color='#7a716e'>{0}:</font> {1}", Application.Context.Resources.GetString(Resource.String.pedido_item_concorrente_observacao), (item.Observacao ?? "").Trim() ));

            return viewItem;
        }
    }
}
