using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.constantes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The order header's filling of a new order, its required freight fields, the service state
    /// of the delivery place and the release of an order that needs approval.
    /// </summary>
    public partial class PVPedidoFragment
    {
        /// <summary>1 when the order was quoted (nothing sets it yet, so the box stays as it is).</summary>
        int pvPedidoCotado;

        /// <summary>The adapter of the crop-plan lines (none is attached to the header yet).</summary>
        BaseAdapter pvCondicaoPagamentoAdapter;
        /// <summary>The price of the plans not negotiated (none is chosen on the header yet).</summary>
        PVPreco pvPrecoNaoNegociado;
        /// <summary>The partner rule in force for the order (none is loaded on the header yet).</summary>
        object pvRegraParceiroEntity;
        /// <summary>The price table new crop-plan lines take (none is chosen on the header yet).</summary>
        TabelaDePreco PVTabelaDePreco;

        /// <summary>The messages about the crop-plan lines, in the objective and in the list view.</summary>
        LinearLayout ovFLE_MensagemItens_Objetiva => view.FindViewById<LinearLayout>(Resource.Id.ovFLE_MensagemItens_Objetiva);
        LinearLayout ovFLE_MensagemItens_Lista => view.FindViewById<LinearLayout>(Resource.Id.ovFLE_MensagemItens_Lista);

        ValidarMotivoPVPedido validarMotivoPVPedido;

        /// <summary>Asks the seller for the reason of an order that needs approval.</summary>
        ValidarMotivoPVPedido ValidarMotivoPVPedido => validarMotivoPVPedido ??= new ValidarMotivoPVPedido(activity);

        /// <summary>
        /// Fills the header of a new order: it is open, registered now, moves today in the
        /// logged-in branch (the branch the negotiation type and payment term are looked up in).
        /// </summary>
        private async Task PreencheTelaInclusao()
        {
            pvPedido.Situacao = PVPedidoSituacao.Aberto;
            pvPedido.DataMovimento = DateTime.Today;
            if (pvPedido.IDFilial == 0)
                pvPedido.IDFilial = MobileContext.Instance.getIdFilial();
            filialMovimento ??= await new FilialBO().GetAsync(pvPedido.IDFilial);

            ovLBL_DataHoraPedido.Text = DateTime.Now.ToString(DCUtils.ObterFormatoData("dd/MM/yyyy HH:mm"));
            ovLBL_PedidoNumero.Text = string.Empty;
            ovTXT_Situacao.Text = CRM.ObjectExtensions.GetEnumDescription(pvPedido.Situacao);
            ovTXT_DataMovimento.Text = pvPedido.DataMovimento.ToShortDateString();
            ovTXT_FilialMovimento.Text = filialMovimento?.Descricao ?? MobileContext.Instance.getFilialDescricao() ?? string.Empty;
        }

        /// <summary>
        /// Takes the header's choices from the stored order (as the save writes them back) and shows
        /// its status and movement date (as a new order's fill does): its branch, partner, places,
        /// negotiation type with its settings, currency, payment term, crop, season, barter campaign
        /// and the user's business area it names.
        /// </summary>
        private async Task CarregaCamposEdicao()
        {
            filialMovimento = pvPedido.FilialEntidade;
            parceiro = pvPedido.ParceiroEntidade;
            localFaturamento = pvPedido.LocalFaturamentoEntidade;
            localEntrega = pvPedido.LocalEntregaEntidade;
            pvTipoDeNegociacao = pvPedido.PVTipoDeNegociacaoEntidade;
            if (pvTipoDeNegociacao != null)
                pvTipoDeNegociacao.ConfiguradorTipoNegociacao ??= pvPedido.PVConfiguradorTipoNegociacaoEntidade;
            pvMoeda = pvPedido.PVMoedaEntidade;
            pvCondicaoPagamento = pvPedido.IDPVCondicaoPagamento == null ? null : pvPedido.PVCondicaoPagamentoEntidade;
            cultura = pvPedido.IDCultura == null ? null : pvPedido.CulturaEntidade;
            safra = pvPedido.IDSafra == null ? null : pvPedido.SafraEntidade;
            pvCampanhaTroca = pvPedido.IDPVCampanhaTroca == null ? null : pvPedido.PVCampanhaTrocaEntidade;
            ovTXT_Situacao.Text = CRM.ObjectExtensions.GetEnumDescription(pvPedido.Situacao);
            ovTXT_DataMovimento.Text = pvPedido.DataMovimento.ToShortDateString();
            areadenegocio = (await AreaDeNegocioBO.GetAreasNegocioUsuarioAsync(Contexto.Instance.IDUsuario))?.FirstOrDefault(a => a.idareadenegocio == pvPedido.IDAreadenegocio);
        }

        /// <summary>
        /// Writing the stored order's negotiation type clears the crop, season and payment term
        /// it governs; they show the stored order's again, as their pickers leave them.
        /// </summary>
        private void PreencheDependentesTipoNegociacaoEdicao()
        {
            ovTXT_Cultura.Text = cultura?.Descricao;
            ovTXT_Safra.Text = safra?.Descricao;
            ovTXT_CondicaoPagamento.Text = pvCondicaoPagamento?.Descricao;
        }

        /// <summary>
        /// The freight type, its charging mode (when its field is a form field) and the delivery
        /// place are required when the negotiation type uses freight.
        /// </summary>
        private void RequiredoTipoFreteELocalEntrega(PVConfiguradorTipoNegociacao pvConfiguradorTipoNegociacao)
        {
            var utilizaFrete = pvConfiguradorTipoNegociacao != null && pvConfiguradorTipoNegociacao.UtilizaFreteTipo != PVUtilizaFreteTipo.NaoExibir;

            ovTXT_FreteTipo.attr_isRequired = utilizaFrete;
            if (ovTXT_FreteModalidade is global::com.pelnedex.crm.utils.componentes.CustomFormEditText freteModalidade)
                freteModalidade.attr_isRequired = utilizaFrete;
            ovTXT_LocalEntrega.attr_isRequired = utilizaFrete;
        }

        /// <summary>A service order is rendered in the state (UF) of its delivery place.</summary>
        private void PreencheUFPrestacaoServicoSeMobile()
        {
            if (!pvPedido.IsServicoAtendimento || localEntrega == null)
                return;

            pvPedido.IDUFPrestacaoServico = new CidadeDAO(null).GetPorIDLocal(localEntrega.IDLocal)?.IDUnidadeFederativa;
        }

        /// <summary>Saves and releases the order again once the reason was given.</summary>
        private void LiberarPedido(Action<bool> callBack)
        {
            pvPedido.ValidarAlertaBloqueioAprovacao = false;
            Salvar(callBack, true);
        }
    }

    /// <summary>The result of saving the order from the header.</summary>
    public class ContainerSalvarPedido
    {
        public PVPedido PVPedido { get; set; }
    }

    /// <summary>The saved order is outside the predefined parameters and needs approval.</summary>
    public class AlertaPVPedidoBloqueioAprovacaoException : Exception
    {
        public AlertaPVPedidoBloqueioAprovacaoException(string mensagem) : base(mensagem) { }
    }

    /// <summary>The saved order passes the partner's credit limit and is met by the revolving credit.</summary>
    public class AlertaPVPedidoAtendeCreditoRotativoException : Exception
    {
        public AlertaPVPedidoAtendeCreditoRotativoException(string mensagem) : base(mensagem) { }
    }

    /// <summary>The seller sent an order met by the revolving credit to its approver.</summary>
    public class PVPedidoAtendeAprovadorCreditoRotativoException : Exception
    {
        public PVPedidoAtendeAprovadorCreditoRotativoException(string mensagem) : base(mensagem) { }
    }

    public static class PVPedidoBOPedidoExtensoes
    {
        /// <summary>
        /// Saves the order being edited with its billing document. Once saved, an order with
        /// alerts for which the seller gave no reason yet raises
        /// AlertaPVPedidoBloqueioAprovacaoException, and an order past the partner's credit limit
        /// raises AlertaPVPedidoAtendeCreditoRotativoException.
        /// </summary>
        public static async Task<ContainerSalvarPedido> Salvar(this PVPedidoBO pvPedidoBO, PVTipoDocumentoCobranca tpd)
        {
            var pedido = PVPedidoController.pvPedido;
            if (tpd != null)
            {
                pedido.PVTipoDocumentoCobrancaEntidade = tpd;
                pedido.IDPVTipoDocumentoCobranca = tpd.IDPVTipoDocumentoCobranca;
            }

            await pvPedidoBO.Salvar(pedido, pedido.TabelaDeCambioItemEntidade, true);

            var alertas = PVPedidoController.GetAlertasByPedido();
            if (alertas.Count > 0 && string.IsNullOrWhiteSpace(pedido.MotivoAprovacao))
                throw new AlertaPVPedidoBloqueioAprovacaoException(string.Join(Environment.NewLine, alertas.Select(a => a.Mensagem)));

            var limite = await pvPedidoBO.ValidaLimiteDeCreditoAsync(pedido);
            if (limite != null)
                throw new AlertaPVPedidoAtendeCreditoRotativoException(limite);

            return new ContainerSalvarPedido { PVPedido = pedido };
        }
    }

    /// <summary>Checks the order's header is still stored before it is saved again.</summary>
    public static class PVPedidoHeaderCountHelper
    {
        /// <summary>False (with a message) when the stored order no longer exists.</summary>
        public static async Task<bool> CountCheck(PVPedido pvPedido)
        {
            if (await new PVPedidoBO().GetExists(pvPedido.IDPVPedido))
                return true;
            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem($"Pedido {pvPedido.Codigo} não encontrado.");
            return false;
        }
    }

    /// <summary>Tells the seller how the release of a saved order ended.</summary>
    public class PVPedidoLiberarDialogBo
    {
        public void MostraProcessamento(CRMActivity activity, PVPedido pvPedido)
        {
            var mensagem = pvPedido.Situacao == PVPedidoSituacao.Bloqueado
                ? Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(pvPedido.Codigo)
                : Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(pvPedido.Codigo);
            activity?.RunOnUiThread(() => Toast.MakeText(activity, mensagem, ToastLength.Long).Show());
        }
    }

    /// <summary>
    /// Asks the seller, in a dialog, the reason of an order that needs approval (or that is met
    /// by the revolving credit); the reason is kept on the order and the answer goes to the
    /// callback.
    /// </summary>
    public class ValidarMotivoPVPedido
    {
        private readonly Activity activity;

        public ValidarMotivoPVPedido(Activity activity)
        {
            this.activity = activity;
        }

        public void ValidarAlertaBloqueioAprovacaoComMotivo(PVPedido pvPedido, Action<ContainerResultDialog> callBack)
        {
            PerguntaMotivo(pvPedido, "O pedido requer aprovação. Informe o motivo:", callBack);
        }

        public Task ValidarAlertaBloqueioAprovacaoComMotivoGrupo(PVPedido pvPedido, Action<ContainerResultDialog> callBack)
        {
            PerguntaMotivo(pvPedido, "O pedido requer aprovação do grupo. Informe o motivo:", callBack);
            return Task.CompletedTask;
        }

        public Task ValidarAlertaAtendeCreditoRotativoComMotivoGrupo(PVPedido pvPedido, Action<ContainerResultDialog> callBack)
        {
            PerguntaMotivo(pvPedido, "O pedido ultrapassa o limite de crédito e será atendido pelo crédito rotativo. Informe o motivo:", callBack);
            return Task.CompletedTask;
        }

        private void PerguntaMotivo(PVPedido pvPedido, string pergunta, Action<ContainerResultDialog> callBack)
        {
            var motivo = new EditText(activity) { Text = pvPedido.MotivoAprovacao };
            new AlertDialog.Builder(activity)
                .SetMessage(pergunta)
                .SetView(motivo)
                .SetPositiveButton("Confirmar", (s, e) =>
                {
                    var texto = motivo.Text?.Trim();
                    if (string.IsNullOrEmpty(texto))
                    {
                        callBack(new ContainerResultDialog { DialogResult = DialogResult.No });
                        return;
                    }
                    pvPedido.MotivoAprovacao = texto;
                    callBack(new ContainerResultDialog { DialogResult = DialogResult.Yes });
                })
                .SetNegativeButton("Voltar", (s, e) => callBack(new ContainerResultDialog { DialogResult = DialogResult.No }))
                .Show();
        }
    }

    /// <summary>The order screen's items tab, refreshed when the header changes its lines.</summary>
    public class PVItensPedidoFragment
    {
        private readonly ConsultaPVPedidoItemFragment fragment;

        private PVItensPedidoFragment(ConsultaPVPedidoItemFragment fragment)
        {
            this.fragment = fragment;
        }

        /// <summary>The items tab of the order screen in front.</summary>
        public static PVItensPedidoFragment GetFragment()
        {
            return new PVItensPedidoFragment((Start.currentActivity as PVPedidoPrincipalActivity)?.consultaPVPedidoItemFragment);
        }

        /// <summary>Fills the items tab again from the order.</summary>
        public async void UpdateListAdapters()
        {
            if (fragment != null)
                await fragment.PreencheTela(preencheu => { });
        }
    }

    internal static class MensagensItensExtensoes
    {
        /// <summary>Removes the messages shown in the area.</summary>
        public static Task ClearAsync(this ViewGroup area)
        {
            area?.RemoveAllViews();
            return Task.CompletedTask;
        }
    }
}
