using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.domain.simulacaotroca;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class SimulacaoTrocaAdapter : BaseAdapter<SimulacaoTroca>
    {
        private Activity context;
        private List<SimulacaoTroca> items { get; set; }

        public SimulacaoTrocaAdapter(Activity context, List<SimulacaoTroca> list)
        {
            this.context = context;
            this.items = list;
        }

        #region implemented abstract members of BaseAdapter

        public override SimulacaoTroca this[int position] { get { return items[position]; } }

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
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_simulacao_troca_simulacao_row, null);

            convertView.FindViewById<TextView>(Resource.Id.txtDataSimulacaoTroca).Text = item.DataCadastro.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.txtparceiTroca).Text = item.Parceiro_Nome;
            convertView.FindViewById<TextView>(Resource.Id.txtProduTroca).Text = item.Produto_Descricao;
            convertView.FindViewById<TextView>(Resource.Id.txtCodigoBarter).Text = item.CodigoBarter;

            var campanha = CampanhaTrocaRepository.Instance.GetPorID(item.IDCampanhaTroca);


            TextView textValor = convertView.FindViewById<TextView>(Resource.Id.txtValor);
            TextView textvalorSimulacaoTrocaAdapter = convertView.FindViewById<TextView>(Resource.Id.txtValorSimulacaoTrocaAdapter);

            if (campanha.OcultarValoresSimulacaoTroca == 1)
            {
                textvalorSimulacaoTrocaAdapter.Visibility = ViewStates.Gone;
                textvalorSimulacaoTrocaAdapter.Text = string.Empty;
            } else
            {
                textvalorSimulacaoTrocaAdapter.Visibility = ViewStates.Visible;

                if (item.Valor != null)
                {
                    var configMonetariaPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial);
                    var moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt32(MobileContext.Instance.TratarConfiguracaoMonetaria(item.Moeda)));
                    configMonetariaPrefixo.CurrencySymbol = moeda.Prefixo;
                    configMonetariaPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
                    configMonetariaPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
                    configMonetariaPrefixo.CurrencyDecimalDigits = item.CasasDecimais;
                    configMonetariaPrefixo.PerMilleSymbol = moeda.ToString();

                    textvalorSimulacaoTrocaAdapter.Text = string.Format(configMonetariaPrefixo, "{0:C}", item.Valor.Value);
                }
                else
                {
                    textvalorSimulacaoTrocaAdapter.Text = "";
                }
            }

            if (item.QuantidadeProdutos.GetValueOrDefault() != 0 && item.QuantidadeMinimaProdutos.GetValueOrDefault() > item.QuantidadeProdutos.GetValueOrDefault())
            {
                textValor.Visibility = ViewStates.Gone;
                textvalorSimulacaoTrocaAdapter.Visibility = ViewStates.Gone;
            } else
            {
                textValor.Visibility = ViewStates.Visible;
                textvalorSimulacaoTrocaAdapter.Visibility = ViewStates.Visible;
            }

            TextView textStatus = convertView.FindViewById<TextView>(Resource.Id.txtStatus);

            switch (item.Status)
            {
                case 1:
                    textStatus.Text = Application.Context.Resources.GetString(Resource.String.Fechada).ToUpper();
                    break;
                case 2:
                    textStatus.Text = Application.Context.Resources.GetString(Resource.String.Aberta).ToUpper();
                    break;
                case 3:
                    textStatus.Text = Application.Context.Resources.GetString(Resource.String.PreAprovada).ToUpper();
                    break;
                case 4:
                    textStatus.Text = Application.Context.Resources.GetString(Resource.String.Aprovada).ToUpper();
                    break;
            }
            if (item.DataHoraIntegrado != null)
            {

                textStatus.Text = textStatus.Text + " - " + Application.Context.Resources.GetString(Resource.String.Finalizado).ToUpper();
            }

            textValor.Text = "Qtde.: " + item.Quantidade?.ToNumero(3) + " " + item.UnidadeMedidaQuantidade;
            if (campanha.CampanhaDeGraos == 1)
            {
                textValor.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        #endregion
    }
}
