using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.precoestoque;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.configuracao;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.domain.configuracao;

using CRM.DAO;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.precoestoque
{
    public class PrecoEstoqueAdapter : ArrayAdapter<Estoque>
    {
        IConfiguracaoRepository confRepository = ConfiguracaoRepository.Instance;

        Activity context;
        bool exibirTRFProprioDisponivel;
        bool exibirCondicaoPgtoJuroDataVencimento;
        bool habilitarSaldoFisicoDisponivel;
        List<Estoque> items { get; set; }
        IConfiguracaoRepository configuracaoDAO { get; set; } = ConfiguracaoRepository.Instance;

        public PrecoEstoqueAdapter(Activity context, List<Estoque> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            Configuracao config = confRepository.GetConfiguracao(DCConfiguracao.EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS);
            exibirTRFProprioDisponivel = config?.valor == "1";
            config = confRepository.GetConfiguracao(DCConfiguracao.EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO);
            exibirCondicaoPgtoJuroDataVencimento = config?.valor == "1";
            config = confRepository.GetConfiguracao(DCConfiguracao.ESTOQUE_HABILITARSALDOFISICODISPONIVEL);
            habilitarSaldoFisicoDisponivel = config?.valor == "1";
        }
        public override int Count { get { return items.Count; } }
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.consulta_estoque_detalhe_view_holder, null);

            TextView filial = convertView.FindViewById<TextView>(Resource.Id.txvFilial);
            TextView data = convertView.FindViewById<TextView>(Resource.Id.txvData);
            TextView qtdDisponivel = convertView.FindViewById<TextView>(Resource.Id.txvQtdDisponivel);

            TextView trfValue = convertView.FindViewById<TextView>(Resource.Id.txvTrf);
            TextView proprioValue = convertView.FindViewById<TextView>(Resource.Id.txvProprio);

            TextView frete = convertView.FindViewById<TextView>(Resource.Id.txvFrete);
            TextView juros = convertView.FindViewById<TextView>(Resource.Id.txvJuros);
            TextView vencimento = convertView.FindViewById<TextView>(Resource.Id.txvVencimento);
            TextView saldoFisico = convertView.FindViewById<TextView>(Resource.Id.txvSaldoFisico);

            if ("1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.CONSULTAPRODUTO_DESABILITAR_DESCRICAOFILIAL)?.valor))
                filial.Visibility = ViewStates.Invisible;
            else
                filial.Text = item.filial_descricao.ToString();

            data.Text = item.data?.ToShortDateString();
            qtdDisponivel.Text = item.exibirestoque ? item.quantidade?.ToString() : "-";

            trfValue.Visibility = exibirTRFProprioDisponivel ? ViewStates.Visible : ViewStates.Gone;
            proprioValue.Visibility = exibirTRFProprioDisponivel ? ViewStates.Visible : ViewStates.Gone;
            trfValue.Text = $"TRF (Vendas Tradição Futura): {item.vendasTradicaoFutura?.ToString("N3")}";
            proprioValue.Text = $"Próprio Disponível: {item.proprioDisponivel?.ToString("N3")}";

            frete.Visibility = exibirCondicaoPgtoJuroDataVencimento ? ViewStates.Visible : ViewStates.Gone;
            juros.Visibility = exibirCondicaoPgtoJuroDataVencimento ? ViewStates.Visible : ViewStates.Gone;
            vencimento.Visibility = exibirCondicaoPgtoJuroDataVencimento ? ViewStates.Visible : ViewStates.Gone;

            if (habilitarSaldoFisicoDisponivel)
            {
                saldoFisico.Text = Android.App.Application.Context.Resources.GetString(Resource.String.SaldoFisicoDisponivel)
                    + ": " + item.proprioDisponivel?.ToNumero(3);
                saldoFisico.Visibility = ViewStates.Visible;
            }

            if (item.condicaoDePagamento_descricao != null)
            {
                frete.Text = item.condicaoDePagamento_descricao;
            }
            else
            {
                frete.Visibility = ViewStates.Gone;
            }

            juros.Text = $"Juros: {string.Format("{0:N3}", item.percentualjuros ?? 0)}%";

            if (item.quantidade > 0 && item.datavencimento != null)
            {
                vencimento.Text = $"Data Vencimento: {(item.quantidade > 0 && item.datavencimento != null ? item.datavencimento.Value.ToShortDateString() : "")}";
            }
            else
            {
                vencimento.Visibility = ViewStates.Gone;
            }

            return convertView;
        }
    }
}
