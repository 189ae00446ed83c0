using Android.App;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class VencimentoSimulacaoTrocaAdapter : BaseAdapter<VencimentoSimulacaoTroca>
    {
        Activity context;
        List<VencimentoSimulacaoTroca> items { get; set; }
        NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(default(EnumMoedaPadrao)), default(TipoMonetario), null);
  
        public VencimentoSimulacaoTrocaAdapter(Activity context, List<VencimentoSimulacaoTroca> list)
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

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_VencimentoSimulacaoTroca, null);



            #region Setando Vencimentos 

            var simulacao = SimulacaoTrocaRepository.Instance.GetPorID(item.IDSimulacaoTroca);

            var campanha = CampanhaTrocaRepository.Instance.GetPorID(simulacao.IDCampanhaTroca);

            Moeda configMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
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

            configMonetariaComPrefixo.CurrencySymbol = configMoeda.Prefixo;
            configMonetariaComPrefixo.CurrencyDecimalSeparator = configMoeda.SeparadorDecimal;
            configMonetariaComPrefixo.CurrencyGroupSeparator = configMoeda.SeparadorMilhar;
            configMonetariaComPrefixo.CurrencyDecimalDigits = campanha.CasasDecimais;
            configMonetariaComPrefixo.PerMilleSymbol = configMoeda.ToString();           

            TextView TXT_DataVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataVencimento);
            TextView TXT_Parcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parcela);
            TextView TXT_Prazo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Prazo);
            TextView TXT_ValorKg = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorKg);
            TextView TXT_ValorSaca = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSaca);
            TextView TXT_ValorVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);

            TXT_DataVencimento.Text = item.DataVencimento.HasValue ? item.DataVencimento.Value.ToString("dd/MM/yyyy") : item.Prazo.ToString();
            TXT_Parcela.Text = Application.Context.Resources.GetString(Resource.String.texto_parcela) + ": " + item.Parcela.ToString();
            TXT_Prazo.Text = Application.Context.Resources.GetString(Resource.String.texto_prazo) + ": " + item.Prazo.ToString();
            if (campanha.TipoCampanhaInsumo == 0 || campanha.OcultarValoresSimulacaoTroca == 1)
            {
                TXT_ValorVencimento.Visibility = ViewStates.Invisible;
            }
            else
            {
                TXT_ValorVencimento.Visibility = ViewStates.Visible;
            }

            if (campanha.TipoCampanhaInsumo == 0)
            {
                TXT_ValorKg.Visibility = ViewStates.Gone;
                TXT_ValorVencimento.Visibility = ViewStates.Gone;
            }
            
            
                TXT_ValorVencimento.Text = string.Format(configMonetariaComPrefixo, "{0:C}", item.Valor);
            #endregion



            #region Setando Itens de Vencimento
            ItemSimulacaoTrocaRepository.Instance.GetItemSimulacaoTrocaPorIDSimulacaoTroca(item.IDSimulacaoTroca);

            if (campanha?.QtdeMinimaProdutos.GetValueOrDefault() != 0)
            {
                TXT_ValorKg.Text = string.Empty;
                TXT_ValorSaca.Text = string.Empty;
                TXT_ValorVencimento.Text = string.Empty;
            }
            else
            {
                var unidadeBase = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(item.IDUnidadeDeMedidaBase, "");
                var unidadeComercial = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(item.IDUnidadeDeMedidaComercial, "");

                TXT_ValorKg.Text = (item.ValorUndBase.HasValue ? item.ValorUndBase.Value.ToNumero() : 0m.ToNumero()) + " (" + unidadeBase.sigla + ")";
                TXT_ValorSaca.Text = (item.ValorUndComercial.HasValue ? item.ValorUndComercial.Value.ToNumero(campanha.CasasDecimais_ValorComercial) : 0m.ToNumero(campanha.CasasDecimais_ValorComercial)) + " (" + unidadeComercial.sigla + ")";

            }
            #endregion
            return convertView;
        }
    }
}
