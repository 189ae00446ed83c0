using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using System;
using System.Collections.Generic;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using System.Text;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class VencimentoSimulacaoTrocaGraosAdapter : BaseAdapter<VencimentoSimulacaoTroca>
    {
        Activity context;
        List<VencimentoSimulacaoTroca> items { get; set; }
        NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(default(EnumMoedaPadrao)), default(TipoMonetario), null);

        public VencimentoSimulacaoTrocaGraosAdapter(Activity context, List<VencimentoSimulacaoTroca> list)
        {
            this.context = context;
            this.items = list;

        }

        public override VencimentoSimulacaoTroca this[int position]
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
            VencimentoSimulacaoTroca item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.linha_VencimentoSimulacaoTrocaGraos, null);
            var campanha = CampanhaTrocaRepository.Instance.GetPorID(SimulacaoTrocaRepository.Instance.GetPorID(item.IDSimulacaoTroca).IDCampanhaTroca);
            Moeda configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
            try
            {
                if (!string.IsNullOrEmpty(campanha.Moeda))
                {
                    configMoeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(campanha.Moeda)));
                }

                configMonetariaSemPrefixo.CurrencySymbol = "";
                configMonetariaSemPrefixo.CurrencyDecimalSeparator = configMoeda.SeparadorDecimal;
                configMonetariaSemPrefixo.CurrencyGroupSeparator = configMoeda.SeparadorMilhar;
                configMonetariaSemPrefixo.CurrencyDecimalDigits = campanha.CasasDecimais;
                configMonetariaSemPrefixo.PerMilleSymbol = configMoeda.ToString();

            }
            catch (Exception)
            {
                switch (campanha.Moeda)
                {
                    case "REAL":
                        configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
                        break;
                    case "GUARANI":
                        configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.GUARANI);
                        break;
                    case "DOLAR":
                        configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.DOLAR_AMERICANO);
                        break;
                    case "PESO_ARGENTINO":
                        configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PESO_ARGENTINO);
                        break;
                }

                configMonetariaSemPrefixo.CurrencySymbol = "";
                configMonetariaSemPrefixo.CurrencyDecimalSeparator = configMoeda.SeparadorDecimal;
                configMonetariaSemPrefixo.CurrencyGroupSeparator = configMoeda.SeparadorMilhar;
                configMonetariaSemPrefixo.CurrencyDecimalDigits = campanha.CasasDecimais;
                configMonetariaSemPrefixo.PerMilleSymbol = configMoeda.ToString();
            }
            #region Setando Vencimentos
            TextView TXT_DataVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataVencimento);
            TextView TXT_Parcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parcela);
            TextView TXT_Prazo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Prazo);

            TXT_DataVencimento.Text = item.DataVencimento.HasValue ? item.DataVencimento.Value.ToString("dd/MM/yyyy") : item.Prazo.ToString();
            TXT_Parcela.Text = Application.Context.Resources.GetString(Resource.String.texto_parcela) + ": " + item.Parcela.ToString();
            TXT_Prazo.Text = Application.Context.Resources.GetString(Resource.String.texto_prazo) + ": " + item.Prazo.ToString();
            TextView TXT_ValorVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);

            TXT_ValorVencimento.Visibility = ViewStates.Visible;
            TXT_ValorVencimento.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", item.Valor) + "(" + configMoeda?.Prefixo + ")";
            #endregion

            return convertView;
        }
    }
}
