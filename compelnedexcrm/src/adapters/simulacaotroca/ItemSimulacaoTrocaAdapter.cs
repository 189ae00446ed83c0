using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.simulacaotroca;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class ItemSimulacaoTrocaAdapter : BaseAdapter<ItemSimulacaoTroca>
    {
        private Activity context;

        private List<ItemSimulacaoTroca> items { get; set; }

        public ItemSimulacaoTrocaAdapter(Activity context, List<ItemSimulacaoTroca> list)
        {
            this.context = context;
            this.items = list;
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
            var moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
            switch (campanhaTroca.Moeda)
            {
                case "REAL":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
                    break;
                case "GUARANI":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Guarani);
                    break;
                case "DOLAR":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar);
                    break;
                case "PESO_ARGENTINO":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PesoArgentino);
                    break;
            }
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
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_simulacao_troca_simulacaotroca_row, null);

            convertView.FindViewById<TextView>(Resource.Id.NomeProdutoSimulacaoTrocaValor).Text = item.Produto_Descricao;
            TextView txtProduto = convertView.FindViewById<TextView>(Resource.Id.NomeProdutoSimulacaoTrocaValor);
            TextView txtSiglaDistribuidora = convertView.FindViewById<TextView>(Resource.Id.SiglaDistribuidoraSimulacaoTrocaValor);
            TextView txtSiglaComercial = convertView.FindViewById<TextView>(Resource.Id.SiglaComercialSimulacaoTrocaValor);
            TextView textMoeda = convertView.FindViewById<TextView>(Resource.Id.ValorSimulacaoTrocaMoedaValor);
            TextView lblNumeroAplicacao = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeAdapterSimulacaoTroca);
            TextView lblQuantidade = convertView.FindViewById<TextView>(Resource.Id.txtTotalAdapterSimulacaoTroca);
            TextView txtNumeroAplicacao = convertView.FindViewById<TextView>(Resource.Id.txtQuantidadeType);
            TextView txtQuantidade = convertView.FindViewById<TextView>(Resource.Id.QuantidadeSimulacaoValor);
            TextView txtPrecoMinimoComercial = convertView.FindViewById<TextView>(Resource.Id.PrecoMinimoComercialSimulacaoValor);
            TextView txtPrecoComercial = convertView.FindViewById<TextView>(Resource.Id.PrecoComercialSimulacaoValor);
            TextView txtPrecoPostergacao = convertView.FindViewById<TextView>(Resource.Id.PrecoPostergacaoSimulacaoValor);

            txtSiglaDistribuidora.Text = String.Format(Application.Context.Resources.GetString(Resource.String.ProdutosSiglaDistribuidora), item.Sigla_Base) + ":";
            txtSiglaComercial.Text = String.Format(Application.Context.Resources.GetString(Resource.String.ProdutosSiglaComercial), item.Sigla_Comercial) + ":";
            textMoeda.Text = String.Format(Application.Context.Resources.GetString(Resource.String.ValorSimulacaoMoedaValor), configMonetariaSemPrefixo.CurrencySymbol.Trim()) + ":";
            lblNumeroAplicacao.Text = Application.Context.Resources.GetString(Resource.String.ProdutosNumeroAplicacao) + ":";
            lblQuantidade.Text = Application.Context.Resources.GetString(Resource.String.ProdutosQuantidade) + ":";
            txtProduto.Text = item.Produto_Descricao;

            txtNumeroAplicacao.Visibility = ViewStates.Gone;
            lblNumeroAplicacao.Visibility = ViewStates.Gone;
            if ((campanhaTroca?.TipoCampanhaInsumo ?? 1) == 1)
            {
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
            }
            else
            {
                txtSiglaDistribuidora.Visibility = ViewStates.Gone;
                txtPrecoMinimoComercial.Visibility = ViewStates.Gone;
                txtSiglaComercial.Visibility = ViewStates.Gone;
                txtPrecoComercial.Visibility = ViewStates.Gone;
                textMoeda.Visibility = ViewStates.Gone;
                txtPrecoPostergacao.Visibility = ViewStates.Gone;
            }
            txtQuantidade.Text = item.Quantidade.GetValueOrDefault().ToNumero(3);
            if (campanhaTroca is null || campanhaTroca.QtdeMinimaProdutos == 0)
            {
                txtPrecoMinimoComercial.Visibility = ViewStates.Gone;
                txtSiglaDistribuidora.Visibility = ViewStates.Gone;
                txtPrecoComercial.Visibility = ViewStates.Gone;
                txtSiglaComercial.Visibility = ViewStates.Gone;
                txtPrecoPostergacao.Visibility = ViewStates.Gone;
                textMoeda.Visibility = ViewStates.Gone;
            }
            else
            {
                txtPrecoMinimoComercial.Text = item.TotalBase.GetValueOrDefault().ToNumero(2) ?? "";
                txtPrecoComercial.Text = item.TotalComercial.GetValueOrDefault().ToNumero(campanhaTroca.CasasDecimais_ValorComercial) ?? "";
                txtPrecoPostergacao.Text = (campanhaTroca?.OcultarValoresSimulacaoTroca == 1) ? "" : string.Format(configMonetariaPrefixo, "{0:C}", (item.ValorTotalPostergacao.HasValue ? item.ValorTotalPostergacao.Value : item.Valor));
            }
            return convertView;
        }

        #endregion
    }
}
