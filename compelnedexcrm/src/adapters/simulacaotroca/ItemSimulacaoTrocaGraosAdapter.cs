using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using System;
using com.pelnedex.crm.domain.simulacaotroca;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class ItemSimulacaoTrocaGraosAdapter : BaseAdapter<ItemSimulacaoTroca>
    {
        private Activity context;

        private List<ItemSimulacaoTroca> items { get; set; }


        Moeda moeda;

        public ItemSimulacaoTrocaGraosAdapter(Activity context, List<ItemSimulacaoTroca> list, Moeda moeda)
        {
            this.context = context;
            this.items = list;

            this.moeda = moeda;

        }

        #region implemented abstract members of BaseAdapter

        public override ItemSimulacaoTroca this[int position] { get { return items[position]; } }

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

            var campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(SimulacaoTrocaRepository.Instance.GetPorID(item.IDSimulacaoTroca).IDCampanhaTroca);


            var configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial);
            configMonetariaSemPrefixo.CurrencySymbol = moeda.Prefixo;
            configMonetariaSemPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
            configMonetariaSemPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;

            configMonetariaSemPrefixo.CurrencyDecimalDigits = campanhaTroca.CasasDecimais;
            configMonetariaSemPrefixo.PerMilleSymbol = moeda.ToString();


            var configMonetariaPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial);
            configMonetariaPrefixo.CurrencySymbol = "";
            configMonetariaPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
            configMonetariaPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;

            configMonetariaPrefixo.CurrencyDecimalDigits = campanhaTroca.CasasDecimais;
            configMonetariaPrefixo.PerMilleSymbol = moeda.ToString();


            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_simulacao_troca_graos_row, null);

            convertView.FindViewById<TextView>(Resource.Id.NomeProdutoSimulacaoTrocaValor).Text = item.Produto_Descricao;
            TextView txtProduto = convertView.FindViewById<TextView>(Resource.Id.NomeProdutoSimulacaoTrocaValor);
            TextView lblNumeroAplicacao = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeAdapterSimulacaoTroca);
            TextView textMoeda = convertView.FindViewById<TextView>(Resource.Id.ValorSimulacaoTrocaMoedaValor);
            TextView lblQuantidade = convertView.FindViewById<TextView>(Resource.Id.txtTotalAdapterSimulacaoTroca);
            TextView txtPrecoPostergacao = convertView.FindViewById<TextView>(Resource.Id.PrecoPostergacaoSimulacaoValor);
            TextView txtNumeroAplicacao = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeType);
            TextView txtQuantidade = convertView.FindViewById<TextView>(Resource.Id.QuantidadeSimulacaoValor);

            textMoeda.Text = Application.Context.Resources.GetString(Resource.String.ValorSimulacaoMoedaValor) + " (" + moeda.Prefixo + ")";
            lblNumeroAplicacao.Text = Application.Context.Resources.GetString(Resource.String.ProdutosNumeroAplicacao) + ":";
            lblQuantidade.Text = Application.Context.Resources.GetString(Resource.String.ProdutosQuantidade) + ":";
            txtProduto.Text = item.Produto_Descricao;
            switch (item.NumeroAplicacao)
            {
                case 0:
                    txtNumeroAplicacao.Text = "Nenhuma aplicação";
                    break;
                case 1:
                    txtNumeroAplicacao.Text = item.NumeroAplicacao.ToString() + " aplicação";
                    break;
                default:
                    txtNumeroAplicacao.Text = item.NumeroAplicacao.ToString() + " aplicações";
                    break;
            }
            txtNumeroAplicacao.Visibility = ViewStates.Visible;
            lblNumeroAplicacao.Visibility = ViewStates.Visible;
            txtQuantidade.Text = item.Quantidade.GetValueOrDefault().ToNumero(3);
            txtPrecoPostergacao.Text = string.Format(configMonetariaPrefixo, "{0:C}", item.Valor);


            return convertView;
        }

        #endregion
    }
}
