using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class DetalhesDaTrocaItemAdapter : BaseAdapter<ItemSimulacaoTroca>
    {
        Activity context;
        private List<ItemSimulacaoTroca> items { get; set; }
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private SimulacaoTroca simulacaotroca;
        private string moedaPadrao;
        private CampanhaTroca campanhaTroca;
        private NumberFormatInfo configMonetariaSemPrefixo;

        public DetalhesDaTrocaItemAdapter(Activity context, List<ItemSimulacaoTroca> list, SimulacaoTroca simulacaotroca)
        {
            this.context = context;
            this.items = list;
            this.simulacaotroca = simulacaotroca;

            Moeda moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);

            switch (configuracaoDAO.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA).valor.ToString())
            {
                case "REAL":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
                    break;
                case "GUARANI":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.GUARANI);
                    break;
                case "DOLAR":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR);
                    break;
                case "PESO_ARGENTINO":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PESO_ARGENTINO);
                    break;
            }

            moedaPadrao = moeda.Prefixo;

            var simulacaoTrocaLocal = SimulacaoTrocaRepository.Instance.GetPorID(simulacaotroca.IDSimulacaoTroca);
            campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(simulacaoTrocaLocal.IDCampanhaTroca);

            configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.NENHUMA));
        }

        public override ItemSimulacaoTroca this[int position]
        {
            get { return items[position]; }
        }

        public override Int32 Count
        {
            get { return items.Count; }
        }

        public override Int64 GetItemId(Int32 position)
        {
            return (position);
        }

        public override View GetView(Int32 position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.ItemSugestaoTroca, null);
            }

            var txtDescricao = view.FindViewById<TextView>(Resource.Id.txtDescricao);
            var txtQuantidadeSugeridaMoedaComercial = view.FindViewById<TextView>(Resource.Id.txtQuantidadeSugeridaMoedaComercial);
            var txtValorUnitarioSugeridaMoedaNacional = view.FindViewById<TextView>(Resource.Id.txtValorUnitarioSugeridaMoedaNacional);
            var txtValorTotalSugeridaMoedaNacional = view.FindViewById<TextView>(Resource.Id.txtValorTotalSugeridaMoedaNacional);
            var txtValorTotalSugeridaMoedaComercial = view.FindViewById<TextView>(Resource.Id.txtValorTotalSugeridaMoedaComercial);

            txtDescricao.Text = item.Produto_Descricao;
            txtQuantidadeSugeridaMoedaComercial.Text = Application.Context.Resources.GetString(Resource.String.strQuantidadeProduto) +
                                                                " (" + item.Sigla_Venda.Trim() + "): ";
            txtValorUnitarioSugeridaMoedaNacional.Text = Application.Context.Resources.GetString(Resource.String.strValorUnitDaMoedaPadrao) +
                                                                  " (" + moedaPadrao + "): ";
            txtValorTotalSugeridaMoedaNacional.Text = Application.Context.Resources.GetString(Resource.String.strValordaMoedaPadrao) +
                                                                  " (" + moedaPadrao + "): ";
            txtValorTotalSugeridaMoedaComercial.Text = Application.Context.Resources.GetString(Resource.String.strValordaMoedaPadrao) +
                                                                  " (" + item.Sigla_Comercial.Trim() + "): ";

            txtDescricao.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>", txtDescricao.Text));
            txtQuantidadeSugeridaMoedaComercial.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtQuantidadeSugeridaMoedaComercial.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.Quantidade)));
            txtValorUnitarioSugeridaMoedaNacional.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtValorUnitarioSugeridaMoedaNacional.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.ValorUnitarioProduto)));
            txtValorTotalSugeridaMoedaNacional.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtValorTotalSugeridaMoedaNacional.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.Valor)));
            txtValorTotalSugeridaMoedaComercial.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtValorTotalSugeridaMoedaComercial.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.TotalComercial)));

            bool ocultar = Convert.ToBoolean(campanhaTroca.OcultarValoresSimulacaoTroca);

            if (ocultar)
            {
                txtValorUnitarioSugeridaMoedaNacional.Visibility = ViewStates.Gone;
                txtValorTotalSugeridaMoedaNacional.Visibility = ViewStates.Gone;
            }
            else
            {
                txtValorUnitarioSugeridaMoedaNacional.Visibility = ViewStates.Visible;
                txtValorTotalSugeridaMoedaNacional.Visibility = ViewStates.Visible;
            }

            return view;
        }
    }
}
