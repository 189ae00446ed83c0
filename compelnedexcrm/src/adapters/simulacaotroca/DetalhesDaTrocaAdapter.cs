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
    public class DetalhesDaTrocaAdapter : BaseAdapter<VencimentoSimulacaoTroca>
    {
        Activity context;
        private List<VencimentoSimulacaoTroca> items { get; set; }
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private SimulacaoTroca simulacaotroca;
        private string moedaPadrao;
        private CampanhaTroca campanhaTroca;
        private NumberFormatInfo configMonetariaSemPrefixo;

        public DetalhesDaTrocaAdapter(Activity context, List<VencimentoSimulacaoTroca> list, SimulacaoTroca simulacaotroca)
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

            moedaPadrao = moeda.Prefixo.Trim();

            var simulacaoTrocaLocal = SimulacaoTrocaRepository.Instance.GetPorID(simulacaotroca.IDSimulacaoTroca);
            campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(simulacaoTrocaLocal.IDCampanhaTroca);

            configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.NENHUMA));
        }

        public override VencimentoSimulacaoTroca this[int position]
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
                view = context.LayoutInflater.Inflate(Resource.Layout.ItemVencimentoTroca, null);
            }

            // Textos
            var txtVencimentoTroca = view.FindViewById<TextView>(Resource.Id.txtVencimentoTroca);
            var txtPrazoVencimentoTroca = view.FindViewById<TextView>(Resource.Id.txtPrazoVencimentoTroca);
            var txtValorVencimentoTrocaMoedaNacional = view.FindViewById<TextView>(Resource.Id.txtValorVencimentoTrocaMoedaNacional);
            var txtValorVencimentoTrocaMoedaComercial = view.FindViewById<TextView>(Resource.Id.txtValorVencimentoTrocaMoedaComercial);
            var txtDataVencimentoTroca = view.FindViewById<TextView>(Resource.Id.txtDataVencimentoTroca);

            txtVencimentoTroca.Text = Application.Context.Resources.GetString(Resource.String.strVencimento) + ": ";
            txtPrazoVencimentoTroca.Text = Application.Context.Resources.GetString(Resource.String.strPrazo) + ": ";
            txtValorVencimentoTrocaMoedaNacional.Text = Application.Context.Resources.GetString(Resource.String.strValor) + " (" + moedaPadrao + "): ";
            txtValorVencimentoTrocaMoedaComercial.Text = Application.Context.Resources.GetString(Resource.String.strValor) + " (" + this.simulacaotroca.Sigla_Comercial.Trim() + "): ";
            txtDataVencimentoTroca.Text = Application.Context.Resources.GetString(Resource.String.strDataVencimento) + ": ";

            txtVencimentoTroca.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtVencimentoTroca.Text, item.Parcela));
            txtPrazoVencimentoTroca.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtPrazoVencimentoTroca.Text, item.ValorPrazo));
            txtValorVencimentoTrocaMoedaNacional.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtValorVencimentoTrocaMoedaNacional.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.Valor)));
            txtValorVencimentoTrocaMoedaComercial.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtValorVencimentoTrocaMoedaComercial.Text, string.Format(configMonetariaSemPrefixo, "{0:C}", item.ValorUndComercial)));
            txtDataVencimentoTroca.TextFormatted = Html.FromHtml(string.Format("<b>{0}</b>{1}", txtDataVencimentoTroca.Text, item.DataVencimento.HasValue ? item.DataVencimento.Value.ToShortDateString() : null));

            bool ocultar = Convert.ToBoolean(campanhaTroca.OcultarValoresSimulacaoTroca);

            if (ocultar)
            {
                txtValorVencimentoTrocaMoedaNacional.Visibility = ViewStates.Gone;
            }
            else
            {
                txtValorVencimentoTrocaMoedaNacional.Visibility = ViewStates.Visible;
            }

            return view;
        }
    }
}
