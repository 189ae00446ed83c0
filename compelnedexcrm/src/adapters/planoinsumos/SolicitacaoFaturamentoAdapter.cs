using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.adapters.planoinsumos
{
    public class SolicitacaoFaturamentoAdapter : BaseAdapter<SolicitacaoFaturamento>
    {
        Activity context;

        List<SolicitacaoFaturamento> items { get; set; }

        System.Globalization.NumberFormatInfo configMonetaria = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true, arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaPadrao(arquitetura.cm.geral.EnumMoedaPadrao.Monetaria), arquitetura.cm.geral.TipoMonetario.Comercializacao);

        public SolicitacaoFaturamentoAdapter(Activity context, List<SolicitacaoFaturamento> list)
        {
            this.context = context;
            items = list;
        }

        public override SolicitacaoFaturamento this[int position]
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
            SolicitacaoFaturamento item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_solicitacaofaturamento_busca, null);
            TextView txtFilial = view.FindViewById<TextView>(Resource.Id.ovItemFilial);
            TextView txtData = view.FindViewById<TextView>(Resource.Id.ovItemData);
            TextView txtProdutos = view.FindViewById<TextView>(Resource.Id.ovItemProdutos);
            TextView txtItens = view.FindViewById<TextView>(Resource.Id.ovItemItens);
            TextView txtValor = view.FindViewById<TextView>(Resource.Id.ovItemValor);

            txtFilial.Text = item.FilialSolicitacao;
            txtData.Text = item.DataHoraCadastro.ToShortDateString();

            switch (item.QuantidadeProdutos)
            {
                case 0:
                    txtProdutos.Text = "Nenhum produto";
                    break;
                case 1:
                    txtProdutos.Text = "Apenas 1 produto";
                    break;
                default:
                    txtProdutos.Text = item.QuantidadeProdutos + " produtos";
                    break;
            }

            switch (item.QuantidadeItens)
            {
                case 0:
                    txtItens.Text = "Nenhum item";
                    break;
                case 1:
                    txtItens.Text = "Apenas 1 item";
                    break;
                default:
                    txtItens.Text = item.QuantidadeItens + " itens";
                    break;
            }

            txtValor.Text = string.Format(configMonetaria, "{0:C}",item.Valor);

            return view;
        }
    }
}
