using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Java.Lang;

namespace com.pelnedex.crm.adapters.pulverizacao
{
    public class PulverizacaoProdutoAdapter : BaseAdapter<PulverizacaoNovaProduto>
    {
        Activity context;
        List<PulverizacaoNovaProduto> items
        {
            get;
            set;
        }

        public PulverizacaoProdutoAdapter(Activity context, List<PulverizacaoNovaProduto> list)
        {
            this.context = context;
            items = list;
        }

        public override PulverizacaoNovaProduto this[int position]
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
            PulverizacaoNovaProduto item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.two_line_lsv_produtos, null);
            var nomeProdutolbl = convertView.FindViewById<TextView>(Resource.Id.nome_produto);
            var quantidadeProdutolbl = convertView.FindViewById<TextView>(Resource.Id.quantidade_produto);
            var doseProdutolbl = convertView.FindViewById<TextView>(Resource.Id.dose_produto);
            var unidademedidaProdutolbl = convertView.FindViewById<TextView>(Resource.Id.unidade_medida_produto);

            nomeProdutolbl.TextFormatted = Html.FromHtml(item.ProdutoEntidade.Descricao);
            quantidadeProdutolbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", "Quantidade", item.Quantidade));
            doseProdutolbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", "Dose", item.DoseManual));
            unidademedidaProdutolbl.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>: {1}", "Unidade Medida", item.ProdutoEntidade.UnidadeDeMedidaEntidade.Sigla));

            return convertView;
        }
    }
}
