using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The closing (fechamento) tab of the order screen: the view it inflates, the fields its pieces
    /// read and the handlers OnCreateView attaches. The order is PVPedidoController's, as on the
    /// header tab; PVPedidoPrincipalActivity fills the screen through PreencheTela and reads it back
    /// through AssociaValoresCampos when the tab is left.
    /// </summary>
    public partial class PVPedidoFechamentoFragment
    {
        private View view;

        PVPedidoPrincipalActivity activity => (PVPedidoPrincipalActivity)newActivity;
        List<ItemForm> formElements;

        /// <summary>The order being closed; reloading it replaces the controller's order.</summary>
        PVPedido pvPedido
        {
            get => PVPedidoController.pvPedido;
            set => PVPedidoController.pvPedido = value;
        }

        bool JaAcessouFechamento
        {
            get => PVPedidoController.JaAcessouFechamento;
            set => PVPedidoController.JaAcessouFechamento = value;
        }

        /// <summary>The general order settings the order screen loaded.</summary>
        ConfiguradorGeralDePedido configuradorGeral => activity.ConfiguradorGeralDePedido;
        PVCondicaoPagamento pvCondicaoPagamento;
        Local localCobranca;
        PVTipoDocumentoCobranca pvTipoDocumentoCobranca;
        PVTipoAplicacaoDocCobranca pvTipoAplicacaoDocCobranca;
        TabelaPrecoFrete tabelaPrecoFrete;
        TabelaPrecoTipoFrete pvPedidoTipoFrete;
        TipoVeiculo tipoVeiculo;
        bool? cargaPaletizada;
        bool mudouTipoDocumento;
        bool recalculandovalorfrete;
        bool bloqueiaValorSinal;
        bool bloqueiaMaquinario;

        /// <summary>The text a money field held when it took focus; the totals are recalculated only when it changed.</summary>
        string valorAtual = string.Empty;
        /// <summary>Set by the focus handler of one discount field so the other field's calculation skips one pass.</summary>
        bool EntrouCampoPercentualDesconto;
        bool EntrouCampoValorDesconto;
        /// <summary>Net total the discount calculation left; when nonzero it is the base of the net total.</summary>
        decimal resultado;
        /// <summary>The order's total before the closing discount: the sum of its items' totals.</summary>
        decimal ValorTotalPedido => PVPedidoController.pvPedido?.Itens?.Sum(x => x.ValorTotal) ?? 0;
        /// <summary>The billing documents the order's negotiation type offers.</summary>
        List<PVTipoDocumentoCobranca> listaDocumentoCobranca;

        CheckBox cl_PesadosCheckBox => view.FindViewById<CheckBox>(Resource.Id.cl_PesadosCheckBox);

        Button ovBTN_Anexo => view.FindViewById<Button>(Resource.Id.ovBTN_Anexo);
        Button ovBTN_Avalistas => view.FindViewById<Button>(Resource.Id.ovBTN_Avalistas);
        Button ovBTN_DadosBancarios => view.FindViewById<Button>(Resource.Id.ovBTN_DadosBancarios);
        Button ovBTN_DadosCheques => view.FindViewById<Button>(Resource.Id.ovBTN_DadosCheques);
        Button ovBTN_DadosMaquinarioUsado => view.FindViewById<Button>(Resource.Id.ovBTN_DadosMaquinarioUsado);
        Button ovBTN_NegociacaoTroca => view.FindViewById<Button>(Resource.Id.ovBTN_NegociacaoTroca);
        Button ovBTN_Vencimentos => view.FindViewById<Button>(Resource.Id.ovBTN_Vencimentos);
        LinearLayout ovCL_DataSinal => view.FindViewById<LinearLayout>(Resource.Id.ovCL_DataSinal);
        LinearLayout ovCL_DistanciaCobrar => view.FindViewById<LinearLayout>(Resource.Id.ovCL_DistanciaCobrar);
        LinearLayout ovCL_DistanciaKM => view.FindViewById<LinearLayout>(Resource.Id.ovCL_DistanciaKM);
        LinearLayout ovCL_Empenho => view.FindViewById<LinearLayout>(Resource.Id.ovCL_Empenho);
        LinearLayout ovCL_Frete => view.FindViewById<LinearLayout>(Resource.Id.ovCL_Frete);
        LinearLayout ovCL_Hipoteca => view.FindViewById<LinearLayout>(Resource.Id.ovCL_Hipoteca);
        LinearLayout ovCL_Pesados => view.FindViewById<LinearLayout>(Resource.Id.ovCL_Pesados);
        LinearLayout ovCL_RecursoProprio => view.FindViewById<LinearLayout>(Resource.Id.ovCL_RecursoProprio);
        LinearLayout ovCL_Sinal => view.FindViewById<LinearLayout>(Resource.Id.ovCL_Sinal);
        LinearLayout ovCL_ValorAdicionalEntregaTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovCL_ValorAdicionalEntregaTonelada);
        LinearLayout ovCL_ValorBaseTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovCL_ValorBaseTonelada);
        LinearLayout ovCL_ValorDescargaTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovCL_ValorDescargaTonelada);
        LinearLayout ovCL_ValorPorTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovCL_ValorPorTonelada);
        LinearLayout ovLL_DistanciaCobrar => view.FindViewById<LinearLayout>(Resource.Id.ovLL_DistanciaCobrar);
        LinearLayout ovLL_ValorAdicionalEntregaTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorAdicionalEntregaTonelada);
        LinearLayout ovLL_ValorBaseTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorBaseTonelada);
        LinearLayout ovLL_ValorDescargaTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorDescargaTonelada);
        LinearLayout ovLL_ValorFreteNegociado => view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorFreteNegociado);
        LinearLayout ovLL_ValorPorTonelada => view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorPorTonelada);
        TableLayout ovTL_Parent => view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        TableRow ovTR_Avalistas => view.FindViewById<TableRow>(Resource.Id.ovTR_Avalistas);
        TableRow ovTR_DadosBancarios => view.FindViewById<TableRow>(Resource.Id.ovTR_DadosBancarios);
        TableRow ovTR_DadosCheques => view.FindViewById<TableRow>(Resource.Id.ovTR_DadosCheques);
        TableRow ovTR_DadosMaquinarioUsado => view.FindViewById<TableRow>(Resource.Id.ovTR_DadosMaquinarioUsado);
        TextView ovTV_DistanciaKM => view.FindViewById<TextView>(Resource.Id.ovTV_DistanciaKM);
        CustomFormEditText ovTXT_AplicarDocumentoCobranca => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AplicarDocumentoCobranca);
        CustomFormEditText ovTXT_CargaPaletizada => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CargaPaletizada);
        CustomFormEditText ovTXT_CondicaoPagamento => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CondicaoPagamento);
        CustomFormEditText ovTXT_DataPrimeiroVencimento => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataPrimeiroVencimento);
        CustomFormEditText ovTXT_DataSinal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataSinal);
        CustomFormEditText ovTXT_DescricaoCondicaoPagamento => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DescricaoCondicaoPagamento);
        CustomFormEditText ovTXT_DistanciaCobrar => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DistanciaCobrar);
        CustomFormEditText ovTXT_DistanciaKM => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DistanciaKM);
        CustomFormEditText ovTXT_Hipoteca => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Hipoteca);
        CustomFormEditText ovTXT_Hipotecas => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Hipotecas);
        CustomFormEditText ovTXT_LocalCobranca => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LocalCobranca);
        CustomFormEditText ovTXT_ObservacaoDoFechamento => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ObservacaoDoFechamento);
        CustomFormEditText ovTXT_ObservacaoFrete => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ObservacaoFrete);
        CustomFormEditText ovTXT_PercentualDeDesconto => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualDeDesconto);
        CustomFormEditText ovTXT_Pesados => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Pesados);
        CustomFormEditText ovTXT_TabelaFrete => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TabelaFrete);
        CustomFormEditText ovTXT_TipoDocumentoCobranca => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoDocumentoCobranca);
        CustomFormEditText ovTXT_TipoVeiculo => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoVeiculo);
        CustomFormEditText ovTXT_ValorAdicionalEntregaTonelada => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorAdicionalEntregaTonelada);
        CustomFormEditText ovTXT_ValorBaseTonelada => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorBaseTonelada);
        CustomFormEditText ovTXT_ValorDeDesconto => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorDeDesconto);
        CustomFormEditText ovTXT_ValorDescargaTonelada => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorDescargaTonelada);
        CustomFormEditText ovTXT_ValorDescontoBonus => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorDescontoBonus);
        CustomFormEditText ovTXT_ValorEmpenho => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorEmpenho);
        CustomFormEditText ovTXT_ValorFreteCalculado => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorFreteCalculado);
        CustomFormEditText ovTXT_ValorFreteNegociado => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorFreteNegociado);
        CustomFormEditText ovTXT_ValorPorTonelada => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorPorTonelada);
        CustomFormEditText ovTXT_ValorRecursoProprio => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorRecursoProprio);
        CustomFormEditText ovTXT_ValorSinal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorSinal);
        CustomFormEditText ovTXT_ValorTotal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotal);
        CustomFormEditText ovTXT_ValorTotalComFrete => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotalComFrete);
        CustomFormEditText ovTXT_ValorTotalLiquido => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotalLiquido);
        CustomFormEditText ovTXT_ValorTotalLiquidoCambio => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotalLiquidoCambio);
        CustomFormEditText ovTXT_ValorTotalLiquidoOrigem => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorTotalLiquidoOrigem);

        /// <summary>
        /// The pager shows the closing tab: it is filled from the order as the header and the items
        /// left it (the screen's first fill runs before a new order has a negotiation type or
        /// items).
        /// </summary>
        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                base.UserVisibleHint = value;
                if (value && view != null && pvPedido?.PVConfiguradorTipoNegociacaoEntidade != null)
                    activity.PreencheTelaFechamento();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // As on the header tab, the view is inflated once and the handlers are attached once.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.FragmentPVPedidoFechamento, container, false);

                    ovTXT_CondicaoPagamento.Click += OvTXT_CondicaoDePagamento_Click;
                    ovTXT_LocalCobranca.Click += OvTXT_LocalCobranca_Click;
                    ovTXT_TipoDocumentoCobranca.Click += OvTXT_TipoDocumentoCobranca_Click;
                    ovTXT_AplicarDocumentoCobranca.Click += OvTXT_AplicarDocumentoCobranca_Click;
                    ovTXT_TabelaFrete.Click += OvTXT_TabelaFrete_Click;
                    ovTXT_TipoVeiculo.Click += OvTXT_TipoVeiculo_Click;
                    ovTXT_CargaPaletizada.Click += OvTXT_CargaPaletizada_Click;
                    ovBTN_DadosCheques.Click += OvBTN_DadosCheques_Click;
                    ovBTN_DadosBancarios.Click += OvBTN_DadosBancarios_Click;
                    ovBTN_Avalistas.Click += OvBTN_Avalistas_Click;
                    ovBTN_DadosMaquinarioUsado.Click += OvBTN_DadosMaquinarioUsado_Click;
                    ovBTN_NegociacaoTroca.Click += OvBTN_NegociacaoTroca_Click;
                    ovBTN_Vencimentos.Click += OvBTN_Vencimentos_Click;
                    ovBTN_Anexo.Click += OvBTN_Anexo_Click;
                    ovTXT_ValorFreteNegociado.FocusChange += OvTXT_ValorFreteNegociado_FocusChange;
                    ovTXT_PercentualDeDesconto.FocusChange += OvTXT_PercentualDeDesconto_FocusChange;
                    ovTXT_ValorDeDesconto.FocusChange += OvTXT_ValorDeDesconto_FocusChange;
                    ovTXT_ValorBaseTonelada.FocusChange += ovTXT_ValorBaseTonelada_FocusChange;
                    ovTXT_ValorDescargaTonelada.FocusChange += ovTXT_ValorDescargaTonelada_FocusChange;
                    ovTXT_ValorAdicionalEntregaTonelada.FocusChange += ovTXT_ValorAdicionalEntregaTonelada_FocusChange;
                    ovTXT_DistanciaKM.FocusChange += OvTXT_DistanciaKM_FocusChange;
                    ovTXT_ValorDescontoBonus.FocusChange += OvTXT_ValorDescontoBonus_FocusChange;
                    ovTXT_ValorRecursoProprio.FocusChange += OvTXT_ValorRecursoProprio_FocusChange;
                    ovTXT_ValorSinal.FocusChange += OvTXT_ValorSinal_FocusChange;

                    formElements = CRMActivity.el.ItensMenu(ovTL_Parent, PVPedidoController.ModoVisualizacao, incluirCheckBox: false);
                    fv.PrepareValidation(formElements, PVPedidoController.ModoVisualizacao);
                }

                return view;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("Erro: " + ex.Message);
                return null;
            }
        }
    }
}
