using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.adapters.planoinsumos
{
    public class ItemPlanoDeInsumoParceiroAdapter : BaseAdapter<ItemPlanoDeInsumoParceiro>
    {
        Activity context;

        List<ItemPlanoDeInsumoParceiro> items { get; set; }

        private string simboloMonetario { get => formatacaoPedidoComPrefixo.CurrencySymbol; }
        private System.Globalization.NumberFormatInfo formatacaoPedidoComPrefixo = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true , arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaPadrao(arquitetura.cm.geral.EnumMoedaPadrao.Monetaria), arquitetura.cm.geral.TipoMonetario.Comercializacao);
        private System.Globalization.NumberFormatInfo formatacaoPedidoSemPrefixo = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(false, arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaPadrao(arquitetura.cm.geral.EnumMoedaPadrao.Monetaria), arquitetura.cm.geral.TipoMonetario.Comercializacao);

        public ItemPlanoDeInsumoParceiroAdapter(Activity context, List<ItemPlanoDeInsumoParceiro> list)
        {
            this.context = context;
            items = list;
        }

        public override ItemPlanoDeInsumoParceiro this[int position]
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
            ItemPlanoDeInsumoParceiro item = this[position];

            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_planoinsumoparceiro_lancamento, null);

            TextView txtProduto = view.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoPrimario);
            TextView txtQuantidade = view.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
            TextView txtTotal = view.FindViewById<TextView>(Resource.Id.ovTXT_ValorLiquido);
            TextView txtFilial = view.FindViewById<TextView>(Resource.Id.ovTXT_FilialFaturamento);
            TextView txtSituacao = view.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
            TextView txtDesconto = view.FindViewById<TextView>(Resource.Id.txtDesconto);
            TextView txtCorrecao = view.FindViewById<TextView>(Resource.Id.txtCorrecao);
            TextView txtPontualidade = view.FindViewById<TextView>(Resource.Id.txtPontualidade);
            TextView txtAntecipacao =  view.FindViewById<TextView>(Resource.Id.txtAntecipacao);
            TextView txtPacote = view.FindViewById<TextView>(Resource.Id.txtPacote);
            TextView txtBonus = view.FindViewById<TextView>(Resource.Id.txtBonus);

            txtProduto.Text = item.Produto;
            txtQuantidade.Text = "Quantidade: " + item.Quantidade;
            txtTotal.Text = simboloMonetario + " Total Líquido: " + string.Format(formatacaoPedidoSemPrefixo,"{0:C}",item.ValorTotalLiquido);
            txtFilial.Text = "Filial de Faturamento: " + item.FilialPrevisaoFaturamento;
            txtSituacao.Text = "Situação: " + item.Situacao;
            txtDesconto.Text = string.Format("{0:N2}",item.PercentualDescontoComercial) ?? "";
            txtCorrecao.Text = string.Format("{0:N2}",item.PercentualCorrecao) ?? "";
            txtPontualidade.Text = string.Format("{0:N2}",item.PercentualPontualidade) ?? "";
            txtAntecipacao.Text = string.Format("{0:N2}",item.PercentualAntecipacao) ?? "";
            txtPacote.Text = string.Format("{0:N2}",item.PercentualPacote) ?? "";
            txtBonus.Text = string.Format("{0:N2}",item.PercentualBonus) ?? "";

            return view;
        }
    }
}
