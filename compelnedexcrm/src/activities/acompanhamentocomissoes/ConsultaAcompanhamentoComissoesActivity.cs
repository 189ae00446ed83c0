using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.acompanhamentocomissoes;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.domain.acompanhamentocomissoes;

namespace com.pelnedex.crm.activities.acompanhamentocomissoes
{
    /// <summary>
    /// The user's commission follow-up: the last daily position (simulated, expected and
    /// confirmed commission) above the history of commission payments.
    /// </summary>
    [Activity(Label = "ConsultaAcompanhamentoComissoesActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaAcompanhamentoComissoesActivity : CRMActivity
    {
        private TextView ovTXT_DataPosicao => FindViewById<TextView>(Resource.Id.ovTXT_DataPosicaoComissao);
        private TextView ovTXT_ComissaoSimulada => FindViewById<TextView>(Resource.Id.ovTXT_ComissaoSimulada);
        private TextView ovTXT_ComissaoPrevista => FindViewById<TextView>(Resource.Id.ovTXT_ComissaoPrevista);
        private TextView ovTXT_ComissaoConfirmada => FindViewById<TextView>(Resource.Id.ovTXT_ComissaoConfirmada);
        private ListView ovLV_Pagamentos => FindViewById<ListView>(Resource.Id.ovLV_PagamentosComissao);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyPagamentosComissao);

        public ConsultaAcompanhamentoComissoesActivity() : base(Resource.String.consulta_acompanhamento_comissoes_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_acompanhamentocomissoes);

            NumberFormatInfo moeda = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Moeda);

            // The position is null when the user is linked to no partner; the fields stay empty.
            PosicaoDiaria posicao = PosicaoDiariaRepository.Instance.findPosicaoDiaria();
            if (posicao != null)
            {
                ovTXT_DataPosicao.Text = posicao.data.ToShortDateString();
                ovTXT_ComissaoSimulada.Text = string.Format(moeda, "{0:C}", posicao.valorComissaosimulada ?? 0);
                ovTXT_ComissaoPrevista.Text = string.Format(moeda, "{0:C}", posicao.valorComissaoPrevista ?? 0);
                ovTXT_ComissaoConfirmada.Text = string.Format(moeda, "{0:C}", posicao.valorComissaoConfirmada ?? 0);
            }

            var pagamentos = HistoricoPagamentosDeComissaoRepository.Instance.findHistoricoPagamentosDeComissao() ?? new List<HistoricoPagamentosDeComissao>();
            ovLV_Pagamentos.Adapter = new AcompanhamentoComissoesAdapter(this, pagamentos);
            ovEmpty.Visibility = pagamentos.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
