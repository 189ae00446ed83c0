/*
 * Android screen for creating or editing one sales order, kept in the static RegraPedido.pedido,
 * and for a visit (RegraAtendimento.atendimento) when the order is made outside an existing visit.
 * OnCreate reads the intent extras, replaces RegraPedido.pedido with a fresh object and runs
 * PreencheTela, which loads a stored order, builds one from a crop plan, or starts a new one with
 * parameter-driven defaults; ControlarComponentes then enables, hides or locks fields. Each
 * selector click loads options, shows a popup and keeps the choice in a *Selecionado field, and
 * AssociaValoresCampos later copies those fields into the order before Salvar validates and
 * persists it through RegraPedido. Menu actions open the item, freight, due-date and other screens
 * with StartActivityForResult, and OnActivityResult refreshes totals and re-applies the locks that
 * depend on whether the order already has items.
 */
using Android.App;
using Android.Content.PM;
using System;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Linq;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.tiponegociacao;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.domain.vendedor;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.tiponegociacao;
using System.Threading.Tasks;
using CRM.Regras.regras;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.Titulos;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.activities.sincronizacao;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.safra;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// ConfigChanges covers keyboard, orientation and screen size, so Android does not recreate the
    /// activity on rotation; the fields below, which are never saved to the Bundle, survive because
    /// the same instance keeps running.
    /// </summary>
    [Activity(Label = "PedidoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PedidoActivity : CRMActivity
    {
        #region Atributos UI

        /// <summary>
        /// Read once in OnCreate from configuration; while true, ExibeAlertaTitulosVencidos warns
        /// about overdue titles both when the screen is filled and each time a new visit partner is
        /// chosen.
        /// </summary>
        private bool exibeAlertaTitulosVencidos = false;
        
        #endregion
        /// <summary>
        /// Repository singletons held in static fields, so every instance of this screen shares the
        /// same Instance references.
        /// </summary>
        private static PedidoRepository           pedidoDAO            = PedidoRepository.Instance;
        private static ItemPedidoRepository       itemPedidoDAO        = ItemPedidoRepository.Instance;
        private static PedidoFreteRepository      pedidoFreteDAO       = PedidoFreteRepository.Instance;
        private static CotacaoVencimentoRepository pedidoVencimentoDAO = CotacaoVencimentoRepository.Instance;
        private static VendedorRepository         vendedorDAO          = VendedorRepository.Instance;
        private static ParceiroRepository         parceiroDAO          = ParceiroRepository.Instance;
        private static CondicaoDePagamentoRepository condicaoDePagamentoDAO = CondicaoDePagamentoRepository.Instance;

        private static LocalRepository localDAO = LocalRepository.Instance;

        /// <summary>
        /// The field has the same name as its type, so calls written as
        /// ConfiguracoesBO.GetConfiguracao inside this class run on this instance.
        /// </summary>
        private readonly ConfiguracoesBO ConfiguracoesBO = new ConfiguracoesBO();
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Starts true and is replaced in PreencheTela only when the order belongs to a visit; when
        /// false, save, finish and delete stay hidden, freight, payment and location fields are
        /// disabled, OnActivityResult stops early and OnBackPressed leaves without saving.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = true;
        /// <summary>
        /// Set true only in the new-order branch of PreencheTela; AtualizaTotalizadores clears it
        /// as soon as the order is found in storage. It gates the billing-location prefill in
        /// OnCreate and the delete menu item.
        /// </summary>
        private bool novoPedido;
        /// <summary>
        /// Intent extra. When true there is no current visit: OnCreate clears the shared visit, the
        /// partner and visit-type rows are shown, AssociaValoresCampos builds a visit when none is
        /// stored, and save or back closes that visit and may start automatic sending.
        /// </summary>
        private bool pedidoForaDoAtendimento;
        /// <summary>
        /// Loaded in ControlarComponentes from a per-branch parameter; when true, choosing a visit
        /// partner looks for a visit already recorded for that partner and reuses it instead of the
        /// new one.
        /// </summary>
        private bool restringirUmAtendimentoPorDia = false;
        /// <summary>
        /// Intent extra copied onto the loaded order; when the order carries it, OnBackPressed
        /// saves a changed order directly instead of asking.
        /// </summary>
        private bool repetindoPedido;
        /// <summary>
        /// Starts true, becomes false when a visit partner is picked and true again if an existing
        /// visit for the day is reused. Deleting an order made outside a visit also deletes the
        /// visit only while this is false.
        /// </summary>
        private bool pedidoEncontradoParaODia = true;
        /// <summary>
        /// Static, so the value persists between instances; CarregaConfiguradores resets it on each
        /// OnCreate. When true, CIF freight lines without value lead to a confirmation dialog in
        /// Salvar and OnBackPressed instead of the blocking checks VerificaFreteCifSemValor and
        /// ExisteFreteCifSemTabelaDePrecoEscolhida.
        /// </summary>
        private static bool NotificarValorZeradoFreteCIF = false;

        /// <summary>
        /// The value "planoSafra" switches PreencheTela and the insert-item menu to the crop-plan
        /// flow; OnCreate defaults it to an empty string, so the Equals calls never run on null.
        /// </summary>
        private string origem;
        /// <summary>
        /// Each option list below holds the last set loaded for a selector popup, and the matching
        /// selected field holds the user's choice or a placeholder rebuilt from stored ids;
        /// AssociaValoresCampos copies every non-null selection into the order.
        /// </summary>
        private List<domain.parceiro.Parceiro> parceirosDoAtendimentoDisponiveis;
        private domain.parceiro.Parceiro parceiroDoAtendimentoSelecionado;
        private List<domain.tipoatendimento.TipoAtendimento> tiposDeAtendimentoDisponiveis;
        private domain.tipoatendimento.TipoAtendimento tipoDoAtendimentoSelecionado;
        private List<domain.local.Local> locaisDeFaturamentoDisponiveis;
        private domain.local.Local localDoFaturamentoSelecionado;
        private List<domain.local.Local> locaisDeEntregaDisponiveis;
        private domain.local.Local localDeEntregaSelecionado;
        private List<domain.parceiro.Parceiro> parceirosDeEntregaDisponiveis;
        private domain.parceiro.Parceiro parceiroDeEntregaSelecionado;
        private List<domain.tiponegociacao.TipoNegociacao> tiposDeNegociacaoDisponiveis;
        private domain.tiponegociacao.TipoNegociacao _tipoNegociacaoSelecionado;
        private List<domain.condicaopagamento.CondicaoDePagamento> condicoesDePagamentoDisponiveis;
        /// <summary>
        /// Public and static, so it keeps its value across instances of this screen and other
        /// classes can read it. It is assigned by the payment-condition popup,
        /// selecionaCondicaoDePagamento, InicializaSeletores, the crop-plan flow and
        /// LocalFaturamentoChanged, and ControlarComponentes re-applies it whenever the order
        /// already has a payment condition id.
        /// </summary>
        public static domain.condicaopagamento.CondicaoDePagamento condicaoDePagamentoSelecionada;
        private List<domain.tipodocumentocobranca.TipoDocumentoCobranca> tiposDeDocumentoDeCobrancaDisponiveis;
        private domain.tipodocumentocobranca.TipoDocumentoCobranca tipoDocumentoCobrancaSelecionado;
        private List<domain.safra.Safra> safrasDisponiveis;
        private domain.safra.Safra safraSelecionada;
        /// <summary>
        /// Result of RegraPedido.GerarPedidoPorPlanoSafraAsync: Item1 is the visit, Item2 the order
        /// and Item3 the planned inputs. Item3 is cleared once its items are saved, so a later
        /// insert-item action goes straight to the items screen.
        /// </summary>
        private Tuple<domain.atendimento.Atendimento, domain.pedido.Pedido, List<domain.insumoplanejado.InsumoPlanejado>> dadosPlanoSafra;
        /// <summary>
        /// Loaded in ControlarComponentes for the visit start date; it supplies the default payment
        /// condition, its description and user id, and whether that condition is fixed.
        /// </summary>
        private domain.vendedor.Vendedor vendedor;

        /// <summary>
        /// Every assignment, including the placeholder from InicializaSeletores and the default set
        /// in PreencheTela, recomputes bloqueadoPorProcesso from the new type and calls
        /// AtualizaTotalizadores, which reads the order and its freight from storage.
        /// </summary>
        private domain.tiponegociacao.TipoNegociacao tipoNegociacaoSelecionado
        {
            get { return _tipoNegociacaoSelecionado; }
            set
            {
                _tipoNegociacaoSelecionado = value;
                RegraPedido.regraPedidoControle.bloqueadoPorProcesso = RegraPedido.TipoNegociacaoAprovacaoDireta(value);
                AtualizaTotalizadores();
            }
        }
        
        /// <summary>
        /// These properties call FindViewById on every access instead of caching the view, so they
        /// resolve against the layout set by SetContentView(Resource.Layout.pedido) and return null
        /// if read before it.
        /// </summary>
        private TableLayout  ovTL_Parent                        { get { return FindViewById<Android.Widget.TableLayout > (Resource.Id.ovTL_Parent                       ); } }
        private TableRow     ovTR_ParceiroAtendimento           { get { return FindViewById<Android.Widget.TableRow  > (Resource.Id.ovTR_ParceiroAtendimento          ); } }
        private TableRow     ovTR_TipoAtendimento               { get { return FindViewById<Android.Widget.TableRow  > (Resource.Id.ovTR_TipoAtendimento              ); } }
        private LinearLayout ovLL_TotalFrete                    { get { return FindViewById<Android.Widget.LinearLayout  > (Resource.Id.ovLL_TotalFrete                   ); } }
        private LinearLayout ovLL_ValorTotal                    { get { return FindViewById<Android.Widget.LinearLayout  > (Resource.Id.ovLL_ValorTotal                   ); } }
        private LinearLayout ovLL_TipoDeDocDeCobranca           { get { return FindViewById<Android.Widget.LinearLayout  > (Resource.Id.ovLL_TipoDeDocDeCobranca          ); } }
        private LinearLayout ovLL_DescontoPontualidade          { get { return FindViewById<Android.Widget.LinearLayout  > (Resource.Id.ovLL_DescontoPontualidade         ); } }
        private EditText     ovTXT_Codigo                       { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_Codigo                      ); } }
        private EditText     ovTXT_Status                       { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_Status                      ); } }
        private EditText     ovTXT_StatusERP                       { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_StatusERP                      ); } }
        private EditText     ovTXT_TotalFrete                   { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_TotalFrete                  ); } }
        private EditText     ovTXT_ValorTotal                   { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_ValorTotal                  ); } }
        private TextView     ovTV_ClienteDeEntrega              { get { return FindViewById<Android.Widget.TextView      > (Resource.Id.ovTV_ClienteDeEntrega             ); } }
        private TextView     ovTV_ParceiroAtendimento           { get { return FindViewById<Android.Widget.TextView      > (Resource.Id.ovTV_ParceiroAtendimento          ); } }
        private EditText     ovTXT_ParceiroAtendimento          { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_ParceiroAtendimento         ); } }
        private EditText     ovTXT_TipoAtendimento              { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_TipoAtendimento             ); } }
        private EditText     ovTXT_LocalDeFaturamento           { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_LocalDeFaturamento          ); } }
        private EditText     ovTXT_ParceiroDeEntrega            { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_ParceiroDeEntrega           ); } }
        private EditText     ovTXT_LocalDeEntrega               { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_LocalDeEntrega              ); } }
        private EditText     ovTXT_TipoDeNegociacao             { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_TipoDeNegociacao            ); } }
        private EditText     ovTXT_CondicaoDePagamento          { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CondicaoDePagamento         ); } }
        private TableRow     ovTR_DataVencimentoParcelaUnica    { get { return FindViewById<Android.Widget.TableRow     > (Resource.Id.ovTR_DataVencimentoParcelaUnica   ); } }
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText  ovTXT_DataVencimentoParcelaUnica   { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText> (Resource.Id.ovTXT_DataVencimentoParcelaUnica  ); } }
        private EditText     ovTXT_TipoDeDocumentoDeCobranca    { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_TipoDeDocumentoDeCobranca   ); } }
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText  ovTXT_Safra                        { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText> (Resource.Id.ovTXT_Safra                       ); } }
        private TableRow     ovTR_Safra                         { get { return FindViewById<Android.Widget.TableRow     > (Resource.Id.ovTR_Safra                        ); } }
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText  ovTXT_DataDeEntrega                 { get { return FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText> (Resource.Id.ovTXT_DataDeEntrega                ); } }
        private EditText     ovTXT_DescontoPontualidade         { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_DescontoPontualidade        ); } }
        private RadioGroup   ovRG_TipoDeFrete                   { get { return FindViewById<Android.Widget.RadioGroup   > (Resource.Id.ovRG_TipoDeFrete                  ); } }
        private RadioGroup   ovRG_Vencimento                    { get { return FindViewById<Android.Widget.RadioGroup   > (Resource.Id.ovRG_Vencimento                   ); } }
        private RadioButton  ovRB_FOB                           { get { return FindViewById<Android.Widget.RadioButton  > (Resource.Id.ovRB_FOB                          ); } }
        private RadioButton  ovRB_CIF                           { get { return FindViewById<Android.Widget.RadioButton  > (Resource.Id.ovRB_CIF                          ); } }
        private RadioButton  ovRB_Pedido                        { get { return FindViewById<Android.Widget.RadioButton  > (Resource.Id.ovRB_Pedido                       ); } }
        private RadioButton  ovRB_Faturamento                   { get { return FindViewById<Android.Widget.RadioButton  > (Resource.Id.ovRB_Faturamento                  ); } }
        private TableRow     ovTR_ParceiroDeEntrega             { get { return FindViewById<Android.Widget.TableRow     > (Resource.Id.ovTR_ParceiroDeEntrega            ); } }


        /// <summary>
        /// Recomputed on each read: MobileContext returns the partner term, receiving the
        /// v_nomenclatura_cliente resource as its argument; used in messages, labels and popup
        /// titles.
        /// </summary>
        private String nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.v_nomenclatura_cliente)); } }
        /// <summary>
        /// Formats the v_nomenclatura_filial resource with the branch term from MobileContext; the
        /// crop-plan flow puts the result into its {{NOMENCLATURA_FILIAL}} placeholders.
        /// </summary>
        private String nomenclaturaFilial { get { return String.Format(GetString(Resource.String.v_nomenclatura_filial), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.v_nomenclatura_filial_abrev))); } }
        /// <summary>
        /// Read once when the instance is constructed and used only as the texts of the CIF and FOB
        /// radio buttons in PreencheTela.
        /// </summary>
        private String metaCIF = MobileContext.Instance.getNomenclaturaCIF();
        private String metaFOB = MobileContext.Instance.getNomenclaturaFOB();

        private EditText     ovTXT_CommoditeValorCompra              { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CommoditeValorCompra        ); } }
        private EditText     ovTXT_CommoditeValorVenda               { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CommoditeValorVenda         ); } }
        private EditText     ovTXT_CommoditeNumeroContrato           { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CommoditeNumeroContrato     ); } }
        private EditText     ovTXT_CommoditeCultura                  { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CommoditeCultura            ); } }
        private EditText     ovTXT_CommoditeValorFrete               { get { return FindViewById<Android.Widget.EditText     > (Resource.Id.ovTXT_CommoditeValorFrete         ); } }


        /// <summary>
        /// The base class receives content_scrolled and an empty string; OnCreate then replaces the
        /// content with the pedido layout.
        /// </summary>
        public PedidoActivity() : base(Resource.Layout.content_scrolled, string.Empty) { }

        /// <summary>
        /// async void: the steps after await PreencheTela run only when the screen has been filled,
        /// so form elements, validation and every event handler are attached after all the
        /// programmatic field assignments.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stops before any layout is set when FechandoActivity reports true.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.pedido);
            
            //variaveis da classe
            origem                 = Intent.GetStringExtra("origem") ?? string.Empty;
            // Read before PreencheTela, which copies it onto a stored order and uses
            // pedidoForaDoAtendimento to decide whether visit data is copied.
            repetindoPedido        = Intent.GetBooleanExtra("repetindoPedido", false);
            pedidoForaDoAtendimento= Intent.GetBooleanExtra("pedidoForaDoAtendimento", false);
            // Outside a visit the shared visit is cleared so no data from an earlier visit reaches
            // this order; a partner must then be chosen on this screen.
            if (pedidoForaDoAtendimento)
                RegraAtendimento.atendimento = null;

            
            // A new empty order replaces whatever RegraPedido.pedido held. The idPedido extra,
            // when present, is what PreencheTela uses to decide between loading a stored order and
            // creating a new one; Convert.ToInt64 throws FormatException if the text is not a
            // number.
            RegraPedido.pedido = new domain.pedido.Pedido(); 
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPedido")))
                RegraPedido.pedido.idPedido = Convert.ToInt64(Intent.GetStringExtra("idPedido"));
            
            exibeAlertaTitulosVencidos = ConfiguracoesBO.GetConfiguracaoBool(CRM.DAO.utils.DCConfiguracao.EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO, "1");

            // Kept on RegraAtendimento and later passed as restringeLocal when the
            // payment-condition options are loaded.
            RegraAtendimento.restringeFilialEntrega = UsuarioRepository.Instance.checkRestringirFilialEntrega(Contexto.Instance.IDUsuario);

            // Sets NotificarValorZeradoFreteCIF, which decides which freight checks Salvar and
            // OnBackPressed apply.
            CarregaConfiguradores();

            await PreencheTela();
            
            if (RegraAtendimento.atendimento != null)
            {
                // Only a brand-new order inside a visit that has a location, and only when
                // PREENCHER_LOCAL_FATURAMENTO_PEDIDO is on, gets its billing location prefilled
                // from the visit.
                if (novoPedido && RegraAtendimento.atendimento.idLocal != null && ConfiguracoesBO.GetConfiguracaoBool(CRM.DAO.utils.DCConfiguracao.PREENCHER_LOCAL_FATURAMENTO_PEDIDO, "1"))
                {
                    // Reloads the partner's locations and looks for the visit's idLocal; if that
                    // location is not among them the billing field stays empty.
                    locaisDeFaturamentoDisponiveis = SeletorRepository.LocalEntregaFaturamentoPorParceiroPedido(RegraPedido.pedido.idParceiro);
                    localDoFaturamentoSelecionado = locaisDeFaturamentoDisponiveis.Where(w => w.idLocal == (long)RegraAtendimento.atendimento.idLocal).FirstOrDefault();
                    if (localDoFaturamentoSelecionado != null)
                    {
                        // With a selection present, LocalFaturamentoChanged only fills the text,
                        // re-derives the payment condition and may mirror the location into the
                        // delivery field.
                        LocalFaturamentoChanged();
                    }
                }
            }

            FormElements = el.ItensMenu(ovTL_Parent, false, false, true);

            //Inserindo o simbolo monetário no formELements
            string simbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.SimboloAbreviado)).CurrencySymbol;
            // Each label's SIMBOLO_MONETARIO placeholder is replaced with the trimmed currency
            // symbol of the default currency formatter.
            foreach (ItemForm form in FormElements)
            {
                form.Label.Text = form.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simbolo.Trim(), true);
            }

            fv.PrepareValidation(FormElements.ToArray(), !permiteEditarAtendimentoRetroativo, true);

            // Subscribed only after the screen is filled, so setting ovRB_CIF and ovRB_FOB in
            // PreencheTela does not fire OvRG_TipoDeFrete_CheckedChange; later changes made by
            // ControlaTipoFrete or selecionaCondicaoDePagamento do fire it.
            ovTXT_ParceiroAtendimento.Click           += OvTXT_ParceiroAtendimento_Click;
            ovTXT_TipoAtendimento.Click               += OvTXT_TipoAtendimento_Click;
            ovTXT_LocalDeFaturamento.Click            += OvTXT_LocalDeFaturamento_Click;
            ovTXT_ParceiroDeEntrega.Click             += OvTXT_ParceiroDeEntrega_Click;
            ovTXT_LocalDeEntrega.Click                += OvTXT_LocalDeEntrega_Click;
            ovTXT_TipoDeNegociacao.Click              += OvTXT_TipoDeNegociacao_Click;
            ovTXT_CondicaoDePagamento.Click           += OvTXT_CondicaoDePagamento_Click;
            ovTXT_TipoDeDocumentoDeCobranca.Click     += OvTXT_TipoDeDocumentoDeCobranca_Click;
            ovTXT_Safra.Click                         += OvTXT_Safra_Click;
            ovRG_TipoDeFrete.CheckedChange += OvRG_TipoDeFrete_CheckedChange;
            ovRG_Vencimento.Click += OvRG_Vencimento_Click;

            ovTXT_DataDeEntrega.FocusChange                  += OvTXT_DataDeEntrega_FocusChange;
            ovTXT_DataVencimentoParcelaUnica.FocusChange     += ovTXT_DataVencimentoParcelaUnica_FocusChange;
            ovTXT_DataVencimentoParcelaUnica.TextChanged     += ovTXT_DataVencimentoParcelaUnica_TextChanged;
            // Runs last; it rebuilds the temporary product table only when DroidUtils allows it
            // and ProdutoRepository reports it is needed.
            ProcessaTabelaTemporariaDeProdutos(this);
        }


        /// <summary>
        /// Checks the delivery date only when the field loses focus; a failed check leaves the text
        /// in place and shows the messages RegraPedido collected.
        /// </summary>
        private void OvTXT_DataDeEntrega_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (!RegraPedido.ValidaDataEntregaDataAtendimento(RegraPedido.pedido, ((sender as EditText).Text).ParseDateTime(), RegraPedido.pedido.dataInicioAtendimento))
                {
                    MostrarMensagens();
                }
            }
        }

        /// <summary>
        /// For an order already in storage the new freight type is written at once, and the freight
        /// and due dates are rebuilt before totals refresh; an unsaved order only changes the
        /// screen, and AssociaValoresCampos later copies the radio state into it.
        /// </summary>
        private async void OvRG_TipoDeFrete_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            switch ((sender as RadioGroup).CheckedRadioButtonId)
            {
                case (Resource.Id.ovRB_CIF):
                    {
                        if (pedidoDAO.ExistePedido(RegraPedido.pedido.idPedido))
                        {
                            // The lambda posts the work back with RunOnUiThread, so the database
                            // update and the view changes run on the UI thread; the group is
                            // disabled while that block runs.
                            await DroidUtils.ExecuteTask(() =>

                                RunOnUiThread(() =>
                                {
                                    (sender as RadioGroup).Enabled = false;
                                    RegraPedido.pedido.freteCif = true;
                                    pedidoDAO.UpdateFreteCif(RegraPedido.pedido.idPedido, true);
                                    RegraPedido.RemontarFreteVencimento();
                                    AtualizaTotalizadores();
                                    (sender as RadioGroup).Enabled = true;
                                }));
                        }
                    
                        // CIF shows the freight total, and the total value takes weight 0.5 so
                        // both share the row; the freight menu item is toggled only if the menu
                        // already exists.
                        ovLL_TotalFrete.Visibility = ViewStates.Visible;
                        ovLL_ValorTotal.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.5f);
                        if (menu != null)
                            menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(true);

                        break;
                    }

                case (Resource.Id.ovRB_FOB):
                    {
                        if (pedidoDAO.ExistePedido(RegraPedido.pedido.idPedido))
                        {
                            await DroidUtils.ExecuteTask(() =>


                                RunOnUiThread(() =>
                                {
                                    (sender as RadioGroup).Enabled = false;
                                    RegraPedido.pedido.freteCif = false;
                                    pedidoDAO.UpdateFreteCif(RegraPedido.pedido.idPedido, false);
                                    RegraPedido.RemontarFreteVencimento();
                                    AtualizaTotalizadores();
                                    (sender as RadioGroup).Enabled = true;

                                }));
                        }

                        // FOB hides the freight total and gives the total value the whole row with
                        // weight 1.
                        ovLL_TotalFrete.Visibility = ViewStates.Gone;
                        ovLL_ValorTotal.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                        if (menu != null)
                            menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(false);
                        break;
                    }

            }
        }

        private void OvRG_Vencimento_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the partner options, then on selection checks the ERP key, resets the billing
        /// location and payment condition tied to the previous partner, and starts a new in-memory
        /// visit for the chosen partner.
        /// </summary>
        private async void OvTXT_ParceiroAtendimento_Click(object sender, EventArgs e)
        {
            var parceiros = await DroidUtils.EditTextTask(() => parceiroDAO.FindParceirosDoUsuarioSuperiorAsync((long?)null), ((EditText)sender));
            parceirosDoAtendimentoDisponiveis = parceiros;

            abreSeletorPopup<DBNull>(ovTV_ClienteDeEntrega.Text, parceirosDoAtendimentoDisponiveis, view: (View)sender, evento: async (s1, e1) =>
            {
                // The popup is titled with the delivery-client label text, the same one used for
                // the delivery partner popup.
                parceiroDoAtendimentoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.parceiro.Parceiro>();
                if (!ValidaChaveErpParceiro(parceiroDoAtendimentoSelecionado))
                {
                    DCUtils.MostraMensagem(Resource.String.DC34_mensagem_atencao, string.Format(GetString(Resource.String.DC34032), GetString(Resource.String.v_nomenclatura_cliente)));
                    // A rejected partner clears the selection and returns before any order or
                    // visit field is changed.
                    parceiroDoAtendimentoSelecionado = null;
                    return;
                }
                ovTXT_ParceiroAtendimento.Text = parceiroDoAtendimentoSelecionado.nome;
                RegraPedido.pedido.idParceiro = parceiroDoAtendimentoSelecionado.idParceiro;
                localDoFaturamentoSelecionado = null;
                ovTXT_LocalDeFaturamento.Text = null;
                condicaoDePagamentoSelecionada = null;
                ovTXT_CondicaoDePagamento.Text = "";
                pedidoEncontradoParaODia = false;
                // The visit is created only in memory here; its idAtendimento is copied to the
                // order, and AssociaValoresCampos checks later whether such a visit exists in
                // storage.
                RegraAtendimento.atendimento = new Atendimento();
                RegraAtendimento.atendimento.idParceiro = parceiroDoAtendimentoSelecionado.idParceiro;
                RegraPedido.pedido.idAtendimento = RegraAtendimento.atendimento.idAtendimento;

                // With the one-visit-per-day rule, an existing visit for this partner is loaded
                // into RegraAtendimento.atendimento in place of the new one, and its visit type is
                // shown; without such a visit the type field is cleared.
                if (restringirUmAtendimentoPorDia)
                {
                    var idAtendimentoExistente = AtendimentoRepository.Instance.findAtendimentoNaData(parceiroDoAtendimentoSelecionado.idParceiro);
                    if (idAtendimentoExistente.HasValue)
                    {
                        DCUtils.MostraMensagem(null, Resource.String.DC34_O_atendimento_jafoi_encerrado, DCMessagePosition.Top);
                        pedidoEncontradoParaODia = true;
                        await CarregaDadosAtendimento(idAtendimentoExistente);
                        ovTXT_TipoAtendimento.Text = tipoDoAtendimentoSelecionado.descricao;
                    }
                    else
                    {
                        ovTXT_TipoAtendimento.Text = null;
                    }
                }
                ExibeAlertaTitulosVencidos();
                // Called with the billing location already cleared, so it reloads the new
                // partner's locations and picks one automatically only when exactly one exists.
                LocalFaturamentoChanged();
            }, selectedItemNull: () => DBNull.Value);
        }

        #region MetodosExtraidosDoProgress_TelaPedido

        /// <summary>
        /// Retona false quando a configuração "Bloquear Parceiros Sem Chave ERP" está ativa e o parceiro selecionado não possui chave ERP cadastrada
        /// </summary>
        /// <param name="parceiroSelecionado"></param>
        /// <returns></returns>
        private bool ValidaChaveErpParceiro(Parceiro parceiroSelecionado)
        {
            // Returns true at once when the configuration is off. With it on, a chaveErp of null
            // becomes an empty string through ??, so both null and "" return false.
            if (!ConfiguracoesBO.GetConfiguracaoBool(CRM.DAO.utils.DCConfiguracao.PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP, "1"))
                return true;

            return (parceiroSelecionado.chaveErp ?? string.Empty) != string.Empty;
        }

        /// <summary>
        /// Loads the visit, links the order to it, then resolves the partner from the user's
        /// partners or, failing that, builds a placeholder from the partner fields stored on the
        /// visit; the visit type is resolved the same way. The cast of idAtendimento sits inside
        /// the try, so a null id ends in the catch block, which reports the error and hides the
        /// progress indicator.
        /// </summary>
        private async Task CarregaDadosAtendimento(long? idAtendimento)
        {
            try
            {
                SetProgressBarIndeterminateVisibility(true);
                RegraAtendimento.atendimento = await AtendimentoRepository.Instance.GetPorIDAsync((long)idAtendimento);
                if (RegraAtendimento.atendimento != null)
                {
                    RegraPedido.pedido.idAtendimento = RegraAtendimento.atendimento.idAtendimento;


                    parceiroDoAtendimentoSelecionado = (await parceiroDAO.findParceirosDoUsuarioAsync(RegraAtendimento.atendimento.idParceiro)).FirstOrDefault() ??
                            new domain.parceiro.Parceiro
                            {
                                idParceiro = RegraAtendimento.atendimento.idParceiro,
                                nome = RegraAtendimento.atendimento.parceiro_nome,
                                bloqueio = RegraAtendimento.atendimento.parceiro_bloqueio
                            };

                    // A visit type of null or 0 leaves tipoDoAtendimentoSelecionado unchanged.
                    if (RegraAtendimento.atendimento.idTipoAtendimento.HasValue && RegraAtendimento.atendimento.idTipoAtendimento != 0)
                    {
                        var tipoDeAtendimento = (await TipoAtendimentoRepository.Instance.findTipoAtendimentoaAsync()).FirstOrDefault(x => x.idTipoAtendimento == RegraAtendimento.atendimento.idTipoAtendimento);
                        if (tipoDeAtendimento == null)
                            tipoDoAtendimentoSelecionado = new TipoAtendimento() { idTipoAtendimento = (long)RegraAtendimento.atendimento.idTipoAtendimento, descricao = RegraAtendimento.atendimento.tipo_atendimento_descricao };
                        else
                            tipoDoAtendimentoSelecionado = tipoDeAtendimento;
                    }
                }
                SetProgressBarIndeterminateVisibility(false);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                this.Log("CATCH| OnCreate() 1");
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                SetProgressBarIndeterminateVisibility(false);
            }
        }



        #endregion

        private async void OvTXT_TipoAtendimento_Click(object sender, EventArgs e)
        {
            // Options are reloaded on each click; the choice is written straight to the order's
            // idTipoAtendimento and, outside a visit, AssociaValoresCampos also copies it to the
            // visit.
            tiposDeAtendimentoDisponiveis = await TipoAtendimentoRepository.Instance.findTipoAtendimentoaAsync();

            abreSeletorPopup<DBNull>(Resource.String.v_tipo_atendimento, tiposDeAtendimentoDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                tipoDoAtendimentoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoAtendimento>();
                ovTXT_TipoAtendimento.Text = tipoDoAtendimentoSelecionado.descricao;
                RegraPedido.pedido.idTipoAtendimento = tipoDoAtendimentoSelecionado.idTipoAtendimento;
            }, function: () => DBNull.Value);
        }

        /// <summary>
        /// async void, so callers continue before the locations are loaded. With no selection it
        /// reloads the options for a chosen partner (idParceiro -1 means none, and then the
        /// previous list is reused) and selects automatically only when exactly one exists; with
        /// zero or several it returns, leaving the field empty.
        /// </summary>
        private async void LocalFaturamentoChanged()
        {
            if (localDoFaturamentoSelecionado == null)
            {
                if (RegraPedido.pedido.idParceiro != -1)
                {
                    locaisDeFaturamentoDisponiveis = await DroidUtils.EditTextTask(() => SeletorRepository.LocalEntregaFaturamentoPorParceiroPedidoAsync(RegraPedido.pedido.idParceiro), ovTXT_LocalDeFaturamento);
                }
                if (locaisDeFaturamentoDisponiveis.Count == 1)
                    localDoFaturamentoSelecionado = locaisDeFaturamentoDisponiveis.FirstOrDefault();
                else
                    return;
            }
            ovTXT_LocalDeFaturamento.Text = localDoFaturamentoSelecionado.descLocal;
            // Any billing change re-derives the payment condition while that field is editable:
            // the seller's default when he has one, otherwise the selection and text are cleared.
            if (ovTXT_CondicaoDePagamento.Enabled)
            {
                if (vendedor != null && vendedor.idCondicaoDePagamento != null)
                    selecionaCondicaoDePagamento(null, vendedor.condicaoDePagamentoDescricao, vendedor.idUsuario);
                else
                {
                    condicaoDePagamentoSelecionada = null;
                    ovTXT_CondicaoDePagamento.Text = "";
                }
            }
            // When delivery to a third party is off (parameter missing or "0") and
            // LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO is "1", the delivery location becomes the same
            // object as the billing location.
            if (DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO") == null || DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO").Equals("0"))
            {
                if ("1".Equals(DataUtils.GetParameterValue("LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO")))
                {
                    localDeEntregaSelecionado = localDoFaturamentoSelecionado;
                    ovTXT_LocalDeEntrega.Text = localDoFaturamentoSelecionado.descLocal;
                }
            }
        }

        private async void OvTXT_LocalDeFaturamento_Click(object sender, EventArgs e)
        {
            // -1 is the sentinel for an order without a partner; locations are partner-specific,
            // so the popup is refused until one is chosen.
            if (RegraPedido.pedido.idParceiro == -1)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.v_selecione_para_exibir_locais_de_faturamento), nomenclaturaParceiro));
                return;
            }

            var locaisDeFaturamento = await DroidUtils.ExecuteTask(() => SeletorRepository.LocalEntregaFaturamentoPorParceiroPedido(RegraPedido.pedido.idParceiro));
            locaisDeFaturamentoDisponiveis = locaisDeFaturamento;

            abreSeletorPopup<DBNull>(Resource.String.v_local_de_faturamento, locaisDeFaturamentoDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                localDoFaturamentoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.local.Local>();
                LocalFaturamentoChanged();

            }, function: () => DBNull.Value);
        }

        /// <summary>
        /// Works only when LOCAL_ENTREGA_TERCEIRO_PEDIDO is "1". Choosing a partner clears the
        /// delivery location, which belongs to the previous one, and the deselect callback clears
        /// both partner and location.
        /// </summary>
        private async void OvTXT_ParceiroDeEntrega_Click(object sender, EventArgs e)
        {
            if (DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO") == null || DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO").Equals("0"))
            {
                return;
            }
            var parceiros = await DroidUtils.EditTextTask(() => parceiroDAO.FindParceirosDoUsuarioSuperiorAsync((long?)null), ((EditText)sender));
            parceirosDeEntregaDisponiveis = parceiros;

            abreSeletorPopup<DBNull>(ovTV_ClienteDeEntrega.Text, parceirosDeEntregaDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                parceiroDeEntregaSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.parceiro.Parceiro>();
                ovTXT_ParceiroDeEntrega.Text = parceiroDeEntregaSelecionado.nome;
                localDeEntregaSelecionado = null;
                ovTXT_LocalDeEntrega.Text = null;
            }, function: () => DBNull.Value, deselect: (s1, e1) =>
        {
            parceiroDeEntregaSelecionado = null;
            ovTXT_ParceiroDeEntrega.Text = null;
            localDeEntregaSelecionado = null;
            ovTXT_LocalDeEntrega.Text = null;
        });
        }

        private async void OvTXT_LocalDeEntrega_Click(object sender, EventArgs e)
        {
            // While the delivery partner row is visible a delivery partner must be chosen before
            // locations can be listed.
            if (ovTR_ParceiroDeEntrega.Visibility == ViewStates.Visible && parceiroDeEntregaSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.v_informe_cliente_entrega), ovTV_ClienteDeEntrega.Text));
                return;
            }
            // Locations come from the delivery partner unless it is null or the -1 placeholder
            // from InicializaSeletores; then the ternary yields null and ?? falls back to the
            // order's partner. Example: a placeholder with idParceiro -1 lists the order partner's
            // locations.
            locaisDeEntregaDisponiveis = await DroidUtils.ExecuteTask(() => SeletorRepository.LocalEntregaFaturamentoPorParceiroPedido((parceiroDeEntregaSelecionado?.idParceiro == -1 ? null : parceiroDeEntregaSelecionado?.idParceiro) ?? RegraPedido.pedido.idParceiro));
            abreSeletorPopup<DBNull>(Resource.String.v_local_de_entrega, locaisDeEntregaDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                localDeEntregaSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.local.Local>();
                ovTXT_LocalDeEntrega.Text = localDeEntregaSelecionado.descLocal;
            }, function: () => DBNull.Value);
        }

        private async void OvTXT_TipoDeNegociacao_Click(object sender, EventArgs e)
        {
            var tipoDeNegociacao = await DroidUtils.ExecuteTask(() => SeletorRepository.TipoNegociacao());
            tiposDeNegociacaoDisponiveis = tipoDeNegociacao;


            abreSeletorPopup<DBNull>(Resource.String.v_tipo_de_negociacao, tiposDeNegociacaoDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                // Assigned through the property, so picking a type also recomputes
                // bloqueadoPorProcesso and refreshes the totals.
                tipoNegociacaoSelecionado = (e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.tiponegociacao.TipoNegociacao>());
                ovTXT_TipoDeNegociacao.Text = tipoNegociacaoSelecionado.descricao;

            }, function: () => DBNull.Value);
        }

        private async void OvTXT_CondicaoDePagamento_Click(object sender, EventArgs e)
        {
            // Options depend on the visit start date, the selected billing location (null when
            // none) and the branch restriction read in OnCreate.
            condicoesDePagamentoDisponiveis = await DroidUtils.ExecuteTask(() => SeletorRepository.CondicaoDePagamento(pedidoDataCadastro: RegraPedido.pedido.dataInicioAtendimento,
                                                                                                                       pedidoIDLocal: localDoFaturamentoSelecionado?.idLocal,
                                                                                                                       restringeLocal: RegraAtendimento.restringeFilialEntrega));

            abreSeletorPopup<DBNull>(Resource.String.v_condicao_de_pagamento, condicoesDePagamentoDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                condicaoDePagamentoSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.condicaopagamento.CondicaoDePagamento>();
                ovTXT_CondicaoDePagamento.Text = condicaoDePagamentoSelecionada.descricao;
                // selecionaCondicaoDePagamento applies the due-date row, forced FOB and
                // document-type rules of the chosen condition; the punctuality discount is
                // recomputed afterwards because it depends on that condition.
                selecionaCondicaoDePagamento(condicaoDePagamentoSelecionada, null, null);
                CalculaDescontoPontualidade();
            }, function: () => DBNull.Value);
        }

        private async void OvTXT_TipoDeDocumentoDeCobranca_Click(object sender, EventArgs e)
        {
            // Only active document types are offered; a null ativo counts as active through ??
            // true.
            var tiposDeDocumentoCobranca = await DroidUtils.ExecuteTask(() => SeletorRepository.TipoDocumentoCobranca().Where(s => s.ativo ?? true).ToList());
            tiposDeDocumentoDeCobrancaDisponiveis = tiposDeDocumentoCobranca;

            abreSeletorPopup<DBNull>(Resource.String.v_tipo_de_documento_de_cobranca, tiposDeDocumentoDeCobrancaDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                tipoDocumentoCobrancaSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<domain.tipodocumentocobranca.TipoDocumentoCobranca>();
                ovTXT_TipoDeDocumentoDeCobranca.Text = tipoDocumentoCobrancaSelecionado.descricao;

            }, function: () => DBNull.Value);
        }

        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            var safras = await DroidUtils.ExecuteTask(() => SeletorRepository.Safras());
            safrasDisponiveis = safras;

            abreSeletorPopup<DBNull>(Resource.String.v_safra, safrasDisponiveis, view: (View)sender, evento: (s1, e1) =>
            {
                // The choice is kept as a Safra object; AssociaValoresCampos turns its id into the
                // order's idSafra.
                safraSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                ovTXT_Safra.Text = safraSelecionada.descricao;
            }, function: () => DBNull.Value);
        }

        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs, which is why every other menu toggle checks
        /// it first.
        /// </summary>
        IMenu menu { get; set; }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu_pedido, menu);

            // Save needs an editable order in an editable visit; finish also needs
            // PEDIDO_FINALIZAR_DIGITACAO.
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_finalizar).SetVisible((RegraPedido.PEDIDO_FINALIZAR_DIGITACAO) && RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo);
            // Delete is always offered outside a visit; inside one, only for an editable order
            // that is no longer new.
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(pedidoForaDoAtendimento || (!novoPedido && RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo));
            menu.FindItem(Resource.Id.menu_inserir_Item).SetVisible(true);
            menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(RegraPedido.pedido.freteCif);
            menu.FindItem(Resource.Id.menu_inserir_vencimentos).SetVisible(true);
            menu.FindItem(Resource.Id.menu_inserir_observacao).SetVisible(true);
            // The credit-limit item is hidden only when EXIBIR_LIMITE_CREDITO is set to something
            // other than "1"; a missing value counts as "1".
            menu.FindItem(Resource.Id.menu_limite_credito).SetVisible((DataUtils.GetParameterValue("EXIBIR_LIMITE_CREDITO") ?? "1").Equals("1"));
            menu.FindItem(Resource.Id.menu_atendido).SetVisible(true);
            menu.FindItem(Resource.Id.menu_dados_produtor).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.detalhesProdutor));
            menu.FindItem(Resource.Id.menu_assinatura_cliente).SetVisible(true);
            menu.FindItem(Resource.Id.menu_resumo_financeiro).SetVisible(true);

            this.menu = menu;

            // Run again now that the menu exists, so a payment condition that forces FOB can also
            // hide the freight item.
            ControlaTipoFrete();
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:
                    {
                        // Save requires items (validarItens true) but does not finalize; the
                        // screen closes only when date checks and Salvar both succeed.
                        if (ValidaDataEntrega() && Salvar(true, false))
                        {
                            Finish();
                        }
                        break;
                    }
                case Resource.Id.menu_finalizar:
                    {
                        if (RegraPedido.PEDIDO_FINALIZAR_DIGITACAO)
                        {
                            abreConfirmacao(Resource.String.v_sair, "Deseja finalizar a digitação do Pedido?", (s1, e1) =>
                            {
                                // Finishing saves with deveFinalizar, closes this screen and opens
                                // synchronization to send the data automatically.
                                if (ValidaDataEntrega() && Salvar(true, true))
                                {
                                    Finish();
                                    Intent itt = new Intent(this, typeof(SincronizacaoActivity));
                                    itt.PutExtra("EnviarDados", DroidUtils.EnviarDadosNewSync());
                                    itt.PutExtra("EnviarAutomatico", "1");
                                    StartActivity(itt);
                                }
                            }, (s1, e1) => { });
                        }
                        break;
                    }
                case Resource.Id.menu_excluir:
                    {
                        abreConfirmacao(Resource.String.v_sair, Resource.String.DC34_ExcluirPedido, (s1, e1) =>
                        {
                            // Outside a visit, a stored order (id not -1) that is deleted also
                            // takes its visit with it, but only if that visit was created on this
                            // screen; the screen is closed whether or not either deletion
                            // succeeds.
                            if (pedidoForaDoAtendimento)
                            {
                                if (RegraPedido.pedido.idPedido != -1 && RegraPedido.ExcluirPedido(RegraPedido.pedido.idPedido))
                                {
                                    if (!pedidoEncontradoParaODia)
                                        if (RegraAtendimento.Excluir(RegraAtendimento.atendimento?.idAtendimento))
                                        {
                                            Finish();
                                        }
                                }
                                Finish();
                                return;
                            }
                            if (RegraPedido.ExcluirPedido(RegraPedido.pedido.idPedido))
                            {
                                Finish();
                            }
                        }, (s1, e1) => { });
                        break;
                    }
                case Resource.Id.menu_inserir_Item:
                    {
                        // The form is validated and copied into the order first so the items
                        // screen works on current header values; in the crop-plan flow the plan's
                        // items are generated before that screen opens.
                        if (AssociaValoresCampos())
                        {
                            if (origem.Equals("planoSafra"))
                            {
                                GerarItensPedidoPorPlanoSafra();
                            }
                            else
                            {
                                intent = new Intent(this, typeof(ConsultaItensActivity));
                                intent.PutExtra("idPedido", RegraPedido.pedido.idPedido.ToString());
                                StartActivityForResult(intent, 0);
                            }
                        }

                        break;
                    }
                case Resource.Id.menu_atualizarfrete:
                    {
                        // Freight needs at least one item, current header values, and
                        // RegraPedido.DevePermitirAcessoFrete; each refusal shows the collected
                        // messages.
                        if (RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true))
                        {

                            if (AssociaValoresCampos())
                            {
                                if (!RegraPedido.DevePermitirAcessoFrete())
                                {
                                    MostrarMensagens();
                                    break;
                                }
                                intent = new Intent(this, typeof(ConsultaFreteActivity));
                                intent.PutExtra("idPedido", RegraPedido.pedido.idPedido.ToString());
                                StartActivityForResult(intent, 0);
                            }

                        }
                        else
                        {
                            MostrarMensagens();
                        }
                        break;
                    }
                case Resource.Id.menu_inserir_vencimentos:
                    {
                        // Due dates need items and no CIF freight line without value.
                        if (RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true) && !RegraPedido.ExisteFreteCifSemValor())
                        {
                            if (AssociaValoresCampos())
                            {
                                intent = new Intent(this, typeof(ConsultaVencimentosActivity));
                                intent.PutExtra("idPedido", RegraPedido.pedido.idPedido.ToString());
                                StartActivityForResult(intent, 0);
                            }
                        }
                        else
                        {
                            MostrarMensagens();
                        }
                        break;
                    }
                case Resource.Id.menu_inserir_observacao:
                    {
                        if (AssociaValoresCampos())
                        {
                            intent = new Intent(this, typeof(PedidoObservacaoActivity));
                            StartActivityForResult(intent, 0);
                        }
                        else
                        {
                            MostrarMensagens();
                        }
                        break;
                    }
                case Resource.Id.menu_limite_credito:
                    {
                        // A missing visit or a partner id of 0 both count as no partner.
                        if ((RegraAtendimento.atendimento?.idParceiro ?? 0) == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, "Selecione um " + nomenclaturaParceiro);
                        }
                        else
                        {
                            intent = new Intent(this, typeof(ConsultaLimiteCreditoActivity));
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    }
                case Resource.Id.menu_atendido:
                    {
                        intent = new Intent(this, typeof(ConsultaPedidoAtendidoActivity));
                        StartActivityForResult(intent, 0);

                        break;
                    }
                case Resource.Id.menu_dados_produtor:
                    {
                        if ((RegraAtendimento.atendimento?.idParceiro ?? 0) == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, "Selecione um " + nomenclaturaParceiro);
                        }
                        else
                        {
                            intent = new Intent(this, typeof(DetalhesProdutorActivity));
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    }
                case Resource.Id.menu_resumo_financeiro:
                    {
                        // A configuration value of "0", which is also returned when none is
                        // stored, opens the simplified financial summary.
                        if (GetConfiguracaoResumoFinanceiro() == "0")
                        {
                            intent = new Intent(this, typeof(ResumoFinanceiroSimplificadoActivity));
                        }
                        else
                        {
                            intent = new Intent(this, typeof(ResumoFinanceiroActivity));
                        }
                        intent.PutExtra("idParceiro", RegraPedido.pedido.idParceiro.ToString());
                        StartActivityForResult(intent, 0);
                        break;
                    }
                case Resource.Id.menu_assinatura_cliente:
                    {
                        if (RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true))
                        {
                            intent = new Intent(this, typeof(PedidoColetarAssinaturaActivity));
                            StartActivityForResult(intent, 0);
                        }
                        else
                        {
                            MostrarMensagens();
                        }
                        break;
                    }
                default:
                    break;
            }

            // Every branch falls through to the base call, whatever it did.
            return base.OnOptionsItemSelected(item);
        }


        #region Métodos Assincronos
        private void CarregaConfiguradores()
        {
            try
            {
                // Only the exact value "1" turns the notification on; a missing configuration
                // yields null, and any exception also leaves it off.
                NotificarValorZeradoFreteCIF = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PEDIDO_FRETECIFNOTIFICARVALORZERADO)?.Valor == "1";
            }
            catch
            {
                NotificarValorZeradoFreteCIF = false;
            }
        }

        private async Task PreencheTela()
        {
            // The punctuality discount row is hidden only when OCULTAR_DESC_PONTUALIDADE is "1";
            // the row's visibility later decides whether the discount is shown, computed and
            // saved.
            if ((DataUtils.GetParameterValue("OCULTAR_DESC_PONTUALIDADE") ?? "0").Equals("1"))
            {
                ovLL_DescontoPontualidade.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLL_DescontoPontualidade.Visibility = ViewStates.Visible;
            }

            // Inside a visit, RegraAtendimento.atendimento must already be set, since its date,
            // partner and id are read here without a null check.
            if (!pedidoForaDoAtendimento)
            {
                permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
                RegraPedido.pedido.dataInicioAtendimento = RegraAtendimento.atendimento.dataInicio;
                RegraPedido.pedido.idParceiro = RegraAtendimento.atendimento.idParceiro;
                RegraPedido.pedido.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
            }

            // The crop-plan flow replaces the whole order-loading branch below.
            if (origem.Equals("planoSafra"))
            {
                await GerarPedidoPorPlanoSafraAsync();
            }
            else
            {
                if (pedidoDAO.ExistePedido(RegraPedido.pedido.idPedido))
                {
                    // The stored order replaces the fresh object from OnCreate, so its freight
                    // lines and the repeating flag are set again on the loaded instance.
                    RegraPedido.pedido = pedidoDAO.GetPorID(RegraPedido.pedido.idPedido);
                    RegraPedido.pedido.listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(RegraPedido.pedido.idPedido);
                    RegraPedido.pedido.repetindoPedido = repetindoPedido;
                    // Outside a visit the visit is loaded from the order's own idAtendimento; the
                    // stored visit's date, partner and id then overwrite those on the order.
                    if (pedidoForaDoAtendimento && RegraAtendimento.atendimento == null)
                        await CarregaDadosAtendimento(RegraPedido.pedido.idAtendimento);
                    if (RegraAtendimento.atendimento != null)
                    {
                        RegraPedido.pedido.dataInicioAtendimento = RegraAtendimento.atendimento.dataInicio;
                        RegraPedido.pedido.idParceiro = RegraAtendimento.atendimento.idParceiro;
                        RegraPedido.pedido.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
                    }
                    
                    // Rebuilds every selection from the stored ids and descriptions, so
                    // AssociaValoresCampos writes back the same values if the user changes
                    // nothing.
                    InicializaSeletores();
                    var localFaturamneto = localDAO.GetPorID(RegraPedido.pedido.idLocalFaturamento);
                    ovTXT_LocalDeFaturamento.Text = localFaturamneto?.descLocal;
                    var localEntrega     = localDAO.GetPorID(RegraPedido.pedido.idLocalEntrega);
                    ovTXT_LocalDeEntrega.Text = localEntrega?.descLocal;
                    ovTXT_TipoDeNegociacao.Text = RegraPedido.pedido.tipoNegociacao_descricao;
                    ovTXT_CondicaoDePagamento.Text = RegraPedido.pedido.condPag_descricao;
                    ovTXT_TipoDeDocumentoDeCobranca.Text = RegraPedido.pedido.tipoDocCob_descricao;
                    ovTXT_Safra.Text = RegraPedido.pedido.safra_descricao;
                    ovTXT_TotalFrete.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.ValorFretePorPedido(RegraPedido.pedido.idPedido));
                    ovTXT_DataDeEntrega.Text = (RegraPedido.pedido.dataEntrega.HasValue ? RegraPedido.pedido.dataEntrega.Value.ToShortDateString() : null);
                    if (ovLL_DescontoPontualidade.Visibility == ViewStates.Visible)
                        ovTXT_DescontoPontualidade.Text = (RegraPedido.pedido.descontoPontualidade.HasValue ? RegraPedido.pedido.descontoPontualidade.Value.ToPercentual() : null);
                    if (RegraPedido.pedido.idParceiroEntrega != null)
                    {
                        // The delivery partner's name is shown only when third-party delivery is
                        // enabled, even if the order has one stored.
                        if (DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO")?.Equals("1") == true)
                        {
                            ovTXT_ParceiroDeEntrega.Text = RegraPedido.pedido.parceiroEntrega;
                        }
                    }

                    RegraPedido.AtualizarItensControleBloqueio();

                    // Passing true makes the check record its messages, which are shown when the
                    // order is no longer editable.
                    if (!RegraPedido.PedidoPodeSerEditado(true))
                    {
                        MostrarMensagens();
                    }
                }
                else
                {
                    // A new order starts blocked when PEDIDO_BLOQUEADO is "1"; that flag also
                    // drives bloqueado, aprovado and the status text just below.
                    RegraPedido.pedido.pedidoBloqueado = "1".Equals(DataUtils.GetParameterValue("PEDIDO_BLOQUEADO"));

                    RegraPedido.regraPedidoControle.bloqueadoPorParametro = RegraPedido.pedido.pedidoBloqueado;


                    // The id comes from DralaTra; the code is the absolute id plus "P", so an id
                    // of -42 gives "42P".
                    RegraPedido.pedido.idPedido = DralaTra.getInstance().getNextID("PEDIDO");
                    RegraPedido.pedido.codigo = Math.Abs(RegraPedido.pedido.idPedido).ToString() + "P";
                    RegraPedido.pedido.bloqueado = RegraPedido.pedido.pedidoBloqueado;
                    RegraPedido.pedido.aprovado = !RegraPedido.pedido.pedidoBloqueado;
                    RegraPedido.pedido.status = !RegraPedido.pedido.pedidoBloqueado ? "APROVADO" : "BLOQUEADO";
                    // integrado is -1 when ENVIAR_EXPEDICAO is "1" and 0 otherwise, a missing
                    // parameter counting as "0".
                    RegraPedido.pedido.integrado = Convert.ToDecimal(((DataUtils.GetParameterValue("ENVIAR_EXPEDICAO")) ?? "0").Equals("1") ? -1 : 0);
                    // Due dates default to billing unless VENCIMENTO_PADRAO_NO_PEDIDO is set to
                    // something other than "0"; freight defaults to CIF unless FRETE_PADRAO_FOB is
                    // set to something other than "0", so with neither parameter stored the order
                    // is CIF with due dates on billing.
                    RegraPedido.pedido.vencimentoNoFaturamento = ((DataUtils.GetParameterValue("VENCIMENTO_PADRAO_NO_PEDIDO")) ?? "0").Equals("0");
                    RegraPedido.pedido.freteCif = ((DataUtils.GetParameterValue("FRETE_PADRAO_FOB")) ?? "0").Equals("0");

                    RegraPedido.pedido.dataCadastro = CRM.DAO.Contexto.Instance.DataHoraAtual;

                    //Inicializar a DataInicialAtendimento.
                    RegraPedido.pedido.dataInicioAtendimento = CRM.DAO.Contexto.Instance.DataHoraAtual;

                    // With no finishing step configured an order counts as finished from the
                    // start.
                    RegraPedido.pedido.finalizado = !RegraPedido.PEDIDO_FINALIZAR_DIGITACAO;
                    novoPedido = true;

                    // The default negotiation type is applied only when configured and found;
                    // assigning through the property also refreshes blocking and totals.
                    var idtipoDeNegociacao = ConfiguracoesBO.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.PEDIDO_TIPODENEGOCIACAOPADRAO)?.Valor;
                    if (!string.IsNullOrEmpty(idtipoDeNegociacao))
                    {
                        var tipoNegociacao = TipoNegociacaoRepository.Instance.GetPorID(Convert.ToInt64(idtipoDeNegociacao));
                        if (tipoNegociacao != null)
                        {
                            RegraPedido.pedido.idTipoNegociacao = tipoNegociacao.idTipoNegociacao;
                            RegraPedido.pedido.tipoNegociacao_descricao = tipoNegociacao.descricao;
                            tipoNegociacaoSelecionado = tipoNegociacao;
                            ovTXT_TipoDeNegociacao.Text = RegraPedido.pedido.tipoNegociacao_descricao;
                        }
                    }

                    var diasDeEntrega = ConfiguracoesBO.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.PEDIDO_DIASDEENTREGAPADRAO)?.Valor;
                    if (!string.IsNullOrEmpty(diasDeEntrega))
                    {
                        RegraPedido.pedido.dataEntrega = CRM.DAO.Contexto.Instance.DataHoraAtual.Date.AddDays(Convert.ToDouble(diasDeEntrega));
                        ovTXT_DataDeEntrega.Text = (RegraPedido.pedido.dataEntrega.HasValue ? RegraPedido.pedido.dataEntrega.Value.ToShortDateString() : null);
                    }
                }
            }

            // Runs for all three ways of loading the order, after the order object is final.
            RegraPedido.VerificaParametros(true);

            // A mandatory approval step blocks the order and warns that it will be created
            // blocked.
            RegraPedido.regraPedidoControle.bloqueadoPorEtapaObrigatoria = RegraPedido.regraPedidoControle.aprovacao.temEtapaObrigatoria;
            if (RegraPedido.regraPedidoControle.bloqueadoPorEtapaObrigatoria)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.DC34_pedido_sera_criado_com_status_bloqueado));
                RegraPedido.BloquearPedido();
            }

            // Reset on each load so no earlier item query text is kept on the order.
            RegraPedido.pedido.ultimaConsultaItem = string.Empty;

            ovTXT_Codigo.Text = RegraPedido.pedido.codigo;
            ovTXT_Status.Text = RegraPedido.pedido.status;
            ovTXT_StatusERP.Text = RegraPedido.pedido.statuserp;
            ovTXT_ValorTotal.Text = (RegraPedido.pedido.valorTotal.HasValue ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.pedido.valorTotal) : null);
            // CIF and FOB are set as opposites from freteCif, likewise order and billing due
            // dates; the change handler is not attached yet, so these assignments write nothing to
            // storage.
            ovRB_CIF.Checked = RegraPedido.pedido.freteCif;
            ovRB_CIF.Text = metaCIF;
            ovRB_FOB.Checked = !RegraPedido.pedido.freteCif;
            ovRB_FOB.Text = metaFOB;
            ovRB_Pedido.Checked = !RegraPedido.pedido.vencimentoNoFaturamento;
            ovRB_Faturamento.Checked = RegraPedido.pedido.vencimentoNoFaturamento;

            // Prepares the credit-limit data for the order's partner before any due-date work.
            RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraPedido.pedido.idParceiro);

            

            // ControlarComponentes picks the payment condition, and CalculaDescontoPontualidade,
            // which depends on that condition, must follow it.
            ControlarComponentes();
            CalculaDescontoPontualidade();

            ExibeAlertaTitulosVencidos();

            // After the discount calculation, the field's enabled state is set again from
            // editability alone.
            ovTXT_DescontoPontualidade.Enabled = RegraPedido.PedidoPodeSerEditado(false);

            // With commodity information off only the rows are hidden; AssociaValoresCampos still
            // reads these fields and writes their text into the order.
            if (ConfiguracoesBO.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.PEDIDO_EXIBIR_INFORMACOES_COMMODITIES)?.Valor == "1")
            {
                ovTXT_CommoditeValorCompra.Text = RegraPedido.pedido.commoditevalorcompra != null ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.pedido.commoditevalorcompra) : "";
                ovTXT_CommoditeValorVenda.Text = RegraPedido.pedido.commoditevalorvenda != null ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.pedido.commoditevalorvenda) : "";
                ovTXT_CommoditeValorFrete.Text = RegraPedido.pedido.commoditevalorfrete != null ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.pedido.commoditevalorfrete) : "";
                ovTXT_CommoditeCultura.Text = RegraPedido.pedido.commoditecultura ?? "";
                ovTXT_CommoditeNumeroContrato.Text = RegraPedido.pedido.commoditecontrato ?? "";
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.ovLL_CommoditeValorCompra).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.ovLL_CommoditeValorVenda).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.ovLL_CommoditeValorFrete).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.ovLL_CommoditeCultura).Visibility = ViewStates.Gone;
                FindViewById<LinearLayout>(Resource.Id.ovLL_CommoditeNumeroContrato).Visibility = ViewStates.Gone;
            }
        }
        #endregion

        private async Task GerarPedidoPorPlanoSafraAsync()
        {
            // guarda o idPlanoInsumo recebido pela intent e converte para long
            long idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoInsumo"));
            long idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            // Seta em "dadosPlanoSafra" os valores de Atendimento, Pedido com seus itens e a lista de InsumosPlanejados (que possui dados de Insumo e Produto)
            dadosPlanoSafra = await RegraPedido.GerarPedidoPorPlanoSafraAsync(idPlanoInsumo, idParceiro);

            // Without a visit from the plan, nothing is replaced and the fresh empty order from
            // OnCreate stays in place.
            if (dadosPlanoSafra.Item1 == null)
                return;

            RegraAtendimento.atendimento = dadosPlanoSafra.Item1;
            RegraPedido.pedido = dadosPlanoSafra.Item2;

            RegraPedido.pedido.listPedidoFrete = pedidoFreteDAO.findPedidoFretePorPedido(RegraPedido.pedido.idPedido);
            RegraPedido.pedido.repetindoPedido = repetindoPedido;
            RegraPedido.pedido.dataInicioAtendimento = RegraAtendimento.atendimento.dataInicio;
            RegraPedido.pedido.idParceiro = RegraAtendimento.atendimento.idParceiro;
            RegraPedido.pedido.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
            // The payment condition is loaded in full, while the crop is rebuilt as a placeholder
            // whose id is -1 when the order has none.
            condicaoDePagamentoSelecionada = condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento);
            safraSelecionada = new Safra { idSafra = RegraPedido.pedido.idSafra ?? -1, descricao = RegraPedido.pedido.safra_descricao };
            ovTXT_TipoDeNegociacao.Text = RegraPedido.pedido.tipoNegociacao_descricao;
            ovTXT_CondicaoDePagamento.Text = RegraPedido.pedido.condPag_descricao;
            ovTXT_TipoDeDocumentoDeCobranca.Text = RegraPedido.pedido.tipoDocCob_descricao;
            ovTXT_Safra.Text = RegraPedido.pedido.safra_descricao;
            ovTXT_TotalFrete.Text = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", RegraPedido.ValorFretePorPedido(RegraPedido.pedido.idPedido));
            ovTXT_DataDeEntrega.Text = (RegraPedido.pedido.dataEntrega.HasValue ? RegraPedido.pedido.dataEntrega.Value.ToShortDateString() : null);
            if (ovLL_DescontoPontualidade.Visibility == ViewStates.Visible)
                ovTXT_DescontoPontualidade.Text = (RegraPedido.pedido.descontoPontualidade.HasValue ? RegraPedido.pedido.descontoPontualidade.Value.ToPercentual() : null);
            if (RegraPedido.pedido.idParceiroEntrega != null)
            {
                // As for stored orders, the delivery partner's name is shown only with third-party
                // delivery on.
                if ((DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO") ?? "0").Equals("1"))
                    ovTXT_ParceiroDeEntrega.Text = RegraPedido.pedido.parceiroEntrega;
            }

            RegraPedido.AtualizarItensControleBloqueio();

            if (!RegraPedido.PedidoPodeSerEditado(true))
                MostrarMensagens();
        }

        /// <summary>
        /// async void started from the menu. It inserts the plan's items only while the order has
        /// none and the plan still has inputs, then always shows messages and opens the items
        /// screen unless a dialog is cancelled.
        /// </summary>
        private async void GerarItensPedidoPorPlanoSafra()
        {
            if (((RegraPedido.pedido.listItemPedido?.Count ?? 0) == 0) && dadosPlanoSafra?.Item3?.Count > 0) // Verifica se o pedido criado via plano já possui os itens do plano
            {
                var produtosEInsumos = await RegraPedido.GetProdutosComTabelaPrecoVigenteDoPlanoAsync(RegraPedido.pedido, dadosPlanoSafra.Item3);
                // Item1 lists products without a current price table; the user must accept
                // inserting them without value or the whole action stops.
                if (produtosEInsumos.Item1.Count > 0)
                {
                    ListView lView = new ListView(this);
                    lView.Adapter = new adapters.pedido.ItensSemTabelaPrecoAdapter(this, produtosEInsumos.Item1);
                    if (await Show_Dialog.Alert(Title: GetString(Resource.String.v_itens_nao_possuem_tabelapreco), Message: GetString(Resource.String.v_itens_nao_possuem_tabelapreco_deseja_inserir_sem_valor), SetInverseBackgroundForced: false, SetCancelable: false, PositiveButton: Show_Dialog.MessageResult.OK, NegativeButton: Show_Dialog.MessageResult.CANCEL, View: lView) == Show_Dialog.MessageResult.CANCEL)
                        return;
                }
                if (produtosEInsumos.Item2.Count > 0)
                {
                    #region Alerta FilialEntrega

                    // Item2 holds the items to insert; one delivery branch is chosen for all of
                    // them in a dialog.
                    using (var view = this.LayoutInflater.Inflate(Resource.Layout.dialog_multi_select, null))
                    {
                        var spnFiliaisEntrega = view.FindViewById<Spinner>(Resource.Id.spnFiliaisEntrega);
                        var filiaisDoUsuario = await SeletorRepository.FiliaisDoUsuarioAsync();
                        // A blank entry with idFilial -1 is put first so no real branch is
                        // preselected.
                        filiaisDoUsuario?.Insert(0, new UsuarioFilial { idFilial = -1, descricao = string.Empty });
                        spnFiliaisEntrega.Adapter = CRMActivity.getArrayAdapter(this, filiaisDoUsuario);
                        spnFiliaisEntrega.ItemSelected += (sender, e) =>
                                                              {
                                                                  UsuarioFilial usuarioFilial = e.Parent.GetItemAtPosition(e.Position).Cast<UsuarioFilial>();
                                                                  // Selecting a real branch sets it on every item;
                                                                  // selecting the blank entry leaves earlier values
                                                                  // untouched.
                                                                  if (usuarioFilial.idFilial != -1)
                                                                      produtosEInsumos.Item2.ForEach(s => s.idFilialEntrega = usuarioFilial.idFilial);
                                                              };

                        var alerta = await Show_Dialog.Alert(Title: GetString(Resource.String.v_selecione_a_filial_de_entrega).Replace("{{NOMENCLATURA_FILIAL}}", nomenclaturaFilial), SetInverseBackgroundForced: false,
                                                             SetCancelable: false, PositiveButton: Show_Dialog.MessageResult.SAVE, NegativeButton: Show_Dialog.MessageResult.CANCEL,
                                                             View: view);

                        if (alerta == Show_Dialog.MessageResult.CANCEL)
                            return;
                    }

                    #endregion Alerta FilialEntrega

                    // Items still at -1, for example after saving the dialog on the blank entry,
                    // stop the insertion with a message.
                    if (produtosEInsumos.Item2.Where(s => s.idFilialEntrega == -1).Count() > 0)
                    {
                        DCUtils.MostraMensagem(GetString(Resource.String.v_itens_sem_filial_de_entrega).Replace("{{NOMENCLATURA_FILIAL}}", nomenclaturaFilial));
                        return;
                    }

                    foreach (ItemPedido itemPedido in produtosEInsumos.Item2)
                    {
                        // Each item is saved against the plan's visit and partner; none is saved
                        // if the branch check above fails.
                        RegraItemPedido.SalvarOuAtualizar(itemPedido, RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio, true, false);
                    }
                    // Clearing the inputs makes the next call skip insertion and go straight to
                    // the items screen.
                    dadosPlanoSafra.Item3.Clear();
                }
            }

            MostrarMensagens();

            var intent = new Intent(this, typeof(ConsultaItensActivity));

            intent.PutExtra("idPedido", RegraPedido.pedido.idPedido.ToString());
            StartActivityForResult(intent, 0);
        }

        private void ExibeAlertaTitulosVencidos()
        {
            // No warning unless the alert configuration is on and the order's partner has overdue
            // titles.
            if(exibeAlertaTitulosVencidos && TitulosRepository.Instance.TitulosVencidos(RegraPedido.pedido.idParceiro))
            DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.v_parceiro_possui_titulos_vencidos), nomenclaturaParceiro.ToUpper()));
        }

        private void ControlarComponentes()
        {
            // Labels take the configured partner term, and the delivery partner row appears only
            // when LOCAL_ENTREGA_TERCEIRO_PEDIDO is "1".
            ovTV_ClienteDeEntrega.Text = string.Format(GetString(Resource.String.v_cliente_de_entrega), nomenclaturaParceiro);
            if ((DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO") ?? "0").Equals("1"))
            {
                ovTR_ParceiroDeEntrega.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_ParceiroDeEntrega.Visibility = ViewStates.Gone;
            }
            ovTV_ParceiroAtendimento.Text = nomenclaturaParceiro;


            // The seller is looked up by the visit date; PreencheTela has set that date in every
            // branch before this runs.
            vendedor = vendedorDAO.findVendedor(RegraPedido.pedido.dataInicioAtendimento);
            // An order with no payment condition (-1) gets the seller's default if he has one;
            // otherwise the static selection is re-applied, which also sets the due-date row,
            // freight lock and document type.
            if (RegraPedido.pedido.idCondicaoPagamento == -1)
            {
                if ((vendedor != null) && (vendedor.idCondicaoDePagamento != null))
                    selecionaCondicaoDePagamento(null, vendedor.condicaoDePagamentoDescricao, vendedor.idUsuario);
            }
            else
                selecionaCondicaoDePagamento(condicaoDePagamentoSelecionada, null, null);
            // Order matters: each of these calls sets Enabled on some of the same fields, and the
            // last call to touch a field decides its state.
            ControlaLocalDeFaturamentoEEntrega();
            ControlaCondicaoPagamento();
            ControlaTipoFrete();


            ControlaCamposComItensNoPedido();

            // A stored order re-enables these fields; |= turns the discount field on while its row
            // is visible and never turns it off.
            if (!RegraPedido.pedido.novo)
            {
                ovTXT_TipoDeNegociacao.Enabled = true;
                ovTXT_Safra.Enabled = true;
                ovTXT_DataDeEntrega.Enabled = true;
                ovTXT_DescontoPontualidade.Enabled |= ovLL_DescontoPontualidade.Visibility == ViewStates.Visible;
                ovRB_Pedido.Enabled = true;
                ovRB_Faturamento.Enabled = true;
            }

            // Freight total row and menu item follow the CIF radio, which was set from the order
            // or forced to FOB by the payment condition.
            if (ovRB_CIF.Checked == true)
            {
                ovLL_TotalFrete.Visibility = ViewStates.Visible;
                if (menu != null)
                    menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(true);
            }

            else
            {
                ovLL_TotalFrete.Visibility = ViewStates.Gone;
                ovLL_ValorTotal.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                if (menu != null)
                    menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(false);
            }

            // The crop row is hidden unless EXIBIR_SAFRA_PEDIDO is "1", and the crop is then no
            // longer required; the document-type block widens to weight 1.
            if ((DataUtils.GetParameterValue("EXIBIR_SAFRA_PEDIDO") ?? "0").Equals("0"))
            {
                ovTXT_Safra.attr_isRequired = false;
                ovTR_Safra.Visibility = ViewStates.Gone;
                ovLL_TipoDeDocDeCobranca.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
            }

            #region pedidoForaDoAtendimeto

            // Outside a visit the partner and visit-type rows are shown and the configured default
            // visit type is preselected when it exists.
            if (pedidoForaDoAtendimento)
            {
                ovTR_ParceiroAtendimento.Visibility = ViewStates.Visible;
                ovTR_TipoAtendimento.Visibility = ViewStates.Visible;

                var tipoAtendimentoPadrao = ConfiguracoesBO.GetConfiguracao(CRM.DAO.utils.DCConfiguracao.ATENDIMENTO_TIPODEATENDIMENTOPADRAO)?.Valor;
                if (!string.IsNullOrEmpty(tipoAtendimentoPadrao))
                {
                    tipoDoAtendimentoSelecionado = TipoAtendimentoRepository.Instance.GetPorID(Convert.ToInt64(tipoAtendimentoPadrao));
                    if (tipoDoAtendimentoSelecionado != null)
                    {
                        ovTXT_TipoAtendimento.Text = tipoDoAtendimentoSelecionado.descricao;
                    }
                }
            }
            #endregion


            #region restringirUmAtendimentoPorDia

            try
            {
                // Only "1" for the current branch turns the rule on; any exception is ignored and
                // leaves the earlier value.
                restringirUmAtendimentoPorDia = "1".Equals(DataUtils.GetParameterValue("RESTRINGIR_UM_ATENDIMENTO_DIA", pIDFilial: CRM.DAO.Contexto.Instance.IDFilial));
            }
            catch
            {
            }
            #endregion

            if (!RegraPedido.PedidoPodeSerEditado(false))
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
        }



        /// <summary>
        /// Only ever disables: retroactive editing off, or a seller whose payment condition is
        /// fixed. Re-enabling happens elsewhere.
        /// </summary>
        private void ControlaCondicaoPagamento()
        {
            if (!permiteEditarAtendimentoRetroativo)
            {
                ovTXT_CondicaoDePagamento.Enabled = false;
                return;
            }
            if (vendedor != null && vendedor.condicaoDePagamentoFixa)
                ovTXT_CondicaoDePagamento.Enabled = false;
        }

        /// <summary>
        /// With retroactive editing off, billing and delivery fields are locked. Otherwise delivery
        /// fields are editable only while the order has no items and either third-party delivery is
        /// on or delivery is not forced equal to billing; for example TERCEIRO "0" with IGUAL "1"
        /// disables them.
        /// </summary>
        private void ControlaLocalDeFaturamentoEEntrega()
        {
            if (!permiteEditarAtendimentoRetroativo)
            {
                ovTXT_LocalDeFaturamento.Enabled = false;
                ovTXT_ParceiroDeEntrega.Enabled = false;
                ovTXT_LocalDeEntrega.Enabled = false;
                return;
            }
            var noItems = itemPedidoDAO.countItensPorPedido(RegraPedido.pedido.idPedido) == 0;
            var condicionais = "1".Equals(DataUtils.GetParameterValue("LOCAL_ENTREGA_TERCEIRO_PEDIDO") ?? "0") ||
                               "0".Equals(DataUtils.GetParameterValue("LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO") ?? "0");

            ovTXT_ParceiroDeEntrega.Enabled = noItems && condicionais;
            ovTXT_LocalDeEntrega.Enabled = noItems && condicionais;
        }

        /// <summary>
        /// Billing location and payment condition are editable only while the order has no items;
        /// partner and visit type are locked once an item exists and are not re-enabled here.
        /// </summary>
        private void ControlaCamposComItensNoPedido()
        {
            var noItems = itemPedidoDAO.countItensPorPedido(RegraPedido.pedido.idPedido) == 0;

            ovTXT_LocalDeFaturamento.Enabled = noItems;
            ovTXT_CondicaoDePagamento.Enabled = noItems;

            if (!noItems)
            {
                ovTXT_ParceiroAtendimento.Enabled = false;
                ovTXT_TipoAtendimento.Enabled     = false;
            }
        }

        /// <summary>
        /// A condition that reprocesses the base price forces FOB and locks freight; otherwise
        /// freight can change only while the order has no items. Setting ovRB_FOB.Checked fires the
        /// change handler once attached, which writes FOB for a stored order.
        /// </summary>
        private void ControlaTipoFrete()
        {
            if (!permiteEditarAtendimentoRetroativo)
            {
                ovRG_TipoDeFrete.Enabled = false;
                ovRG_Vencimento.Enabled = false;
                return;
            }
            if (condicaoDePagamentoSelecionada != null && condicaoDePagamentoSelecionada.ReprocessarPrecoBaseVencimentos)
            {
                ovRB_FOB.Checked = true;
                
                ovRB_CIF.Enabled = ovRB_FOB.Enabled = ovRG_TipoDeFrete.Enabled = false;
                if (menu != null)
                    menu.FindItem(Resource.Id.menu_atualizarfrete).SetVisible(false);

            }
            else
                ovRB_CIF.Enabled = ovRB_FOB.Enabled = ovRG_TipoDeFrete.Enabled = itemPedidoDAO.countItensPorPedido(RegraPedido.pedido.idPedido) == 0;
        }

        private void InicializaSeletores()
        {
            // Placeholders built from the stored order's ids and descriptions; the delivery
            // partner gets idParceiro -1 when the order has none, which OvTXT_LocalDeEntrega_Click
            // treats as no partner.
            localDoFaturamentoSelecionado = new domain.local.Local
            {
                idLocal = RegraPedido.pedido.idLocalFaturamento,
                descricao = RegraPedido.pedido.localFat_descricao
            };
            parceiroDeEntregaSelecionado = new domain.parceiro.Parceiro
            {
                idParceiro = RegraPedido.pedido.idParceiroEntrega ?? -1,
                nome = RegraPedido.pedido.parceiroEntrega
            };
            localDeEntregaSelecionado = new domain.local.Local
            {
                idLocal = RegraPedido.pedido.idLocalEntrega,
                descricao = RegraPedido.pedido.localEntrega_descricao
            };
            tipoNegociacaoSelecionado = new domain.tiponegociacao.TipoNegociacao
            {
                idTipoNegociacao = RegraPedido.pedido.idTipoNegociacao,
                descricao = RegraPedido.pedido.tipoNegociacao_descricao
            };
            // The payment condition is loaded from storage rather than built, since its flags
            // drive due dates, freight and document type.
            condicaoDePagamentoSelecionada = condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento);
            tipoDocumentoCobrancaSelecionado = new domain.tipodocumentocobranca.TipoDocumentoCobranca
            {
                idTipoDocumentoCobranca = RegraPedido.pedido.idTipoDocumentoCobranca,
                descricao = RegraPedido.pedido.tipoDocCob_descricao
            };
            safraSelecionada = new Safra
            {
                idSafra = RegraPedido.pedido.idSafra ?? -1,
                descricao = RegraPedido.pedido.safra_descricao
            };
        }

        /// <summary>
        /// Returns true without copying anything when the order cannot be edited. With validar,
        /// form and order rules must pass; without it, values are copied even if invalid, as
        /// OnBackPressed needs to detect changes.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {

            if (!RegraPedido.PedidoPodeSerEditado(false))
                return true;

            if (validar && !fv.Validate(FormElements.ToArray()))
                return false;


            // Moving focus to the table makes the field being edited lose focus, so its focus-lost
            // handlers run before the values are read.
            ovTL_Parent.RequestFocus();

            if (localDoFaturamentoSelecionado != null)
            {
                RegraPedido.pedido.idLocalFaturamento = localDoFaturamentoSelecionado.idLocal;
                RegraPedido.pedido.localFat_descricao = localDoFaturamentoSelecionado.descricao;
            }

            if (localDeEntregaSelecionado != null)
            {
                RegraPedido.pedido.idLocalEntrega = localDeEntregaSelecionado.idLocal;
                RegraPedido.pedido.localEntrega_descricao = localDeEntregaSelecionado.descricao;
            }

            if (parceiroDeEntregaSelecionado != null)
            {
                RegraPedido.pedido.idParceiroEntrega = parceiroDeEntregaSelecionado.idParceiro;
                // Copies the selected delivery partner's descricao into parceiroEntrega.
                RegraPedido.pedido.parceiroEntrega = parceiroDeEntregaSelecionado.descricao;
            }

            if (tipoNegociacaoSelecionado != null)
            {
                RegraPedido.pedido.idTipoNegociacao = tipoNegociacaoSelecionado.idTipoNegociacao;
                RegraPedido.pedido.tipoNegociacao_descricao = tipoNegociacaoSelecionado.descricao;
                // obrigaObservacao is true only when obrigarobservacao equals 1.
                RegraPedido.pedido.obrigaObservacao = tipoNegociacaoSelecionado.obrigarobservacao == 1;
            }

            if (condicaoDePagamentoSelecionada != null)
            {
                RegraPedido.pedido.idCondicaoPagamento = condicaoDePagamentoSelecionada.idCondicaoPagamento;
                RegraPedido.pedido.condPag_descricao = condicaoDePagamentoSelecionada.descricao;
            }

            if (tipoDocumentoCobrancaSelecionado != null)
            {
                RegraPedido.pedido.idTipoDocumentoCobranca = tipoDocumentoCobrancaSelecionado.idTipoDocumentoCobranca;
                RegraPedido.pedido.tipoDocCob_descricao = tipoDocumentoCobrancaSelecionado.descricao;
            }

            // The -1 placeholder and a missing crop both become a null idSafra.
            RegraPedido.pedido.idSafra = safraSelecionada == null || safraSelecionada.idSafra == -1 ? (long?)null : (long?)safraSelecionada.idSafra;
            RegraPedido.pedido.safra_descricao = safraSelecionada?.descricao;

            RegraPedido.pedido.dataEntrega = ovTXT_DataDeEntrega.Text.ParseDateTime();

            // While the row is hidden the stored discount is kept as it is.
            if (ovLL_DescontoPontualidade.Visibility == ViewStates.Visible)
                RegraPedido.pedido.descontoPontualidade = ovTXT_DescontoPontualidade.Text.ToDecimal();

            // Radio states are the source of truth for freight type and due-date basis at save
            // time.
            RegraPedido.pedido.freteCif = ovRB_CIF.Checked;
            RegraPedido.pedido.vencimentoNoFaturamento = ovRB_Faturamento.Checked;




            RegraPedido.pedido.commoditevalorcompra = ovTXT_CommoditeValorCompra.Text.ToDecimal();
            RegraPedido.pedido.commoditevalorvenda = ovTXT_CommoditeValorVenda.Text.ToDecimal();
            RegraPedido.pedido.commoditevalorfrete = ovTXT_CommoditeValorFrete.Text.ToDecimal();
            RegraPedido.pedido.commoditecultura = ovTXT_CommoditeCultura.Text;
            RegraPedido.pedido.commoditecontrato = ovTXT_CommoditeNumeroContrato.Text;

            // Verifica se o pedido é válido
            if (validar && !RegraPedido.ValidaPedido(RegraPedido.pedido, RegraPedido.pedido.dataInicioAtendimento))
            {
                MostrarMensagens();
                return false;
            }

            // Outside a visit, if the order's visit is not in storage its start is reset to now
            // and a visit is built from the order, or null when no partner is chosen; the selected
            // partner and type then overwrite the visit's.
            if (pedidoForaDoAtendimento)
            {
                if (!AtendimentoRepository.Instance.ExisteAtendimento(RegraPedido.pedido.idAtendimento))
                {
                    RegraPedido.pedido.dataInicioAtendimento = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    RegraAtendimento.atendimento = GerarAtendimento(RegraPedido.pedido);
                }

                if (RegraAtendimento.atendimento != null)
                {
                    if (parceiroDoAtendimentoSelecionado != null)
                    {
                        RegraAtendimento.atendimento.idParceiro = parceiroDoAtendimentoSelecionado.idParceiro;
                    }

                    if (tipoDoAtendimentoSelecionado != null)
                    {
                        RegraAtendimento.atendimento.idTipoAtendimento = tipoDoAtendimentoSelecionado.idTipoAtendimento;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// With no condition given, the first default for the user, description and visit date is
        /// selected; otherwise the given one. The chosen condition then drives the single-due-date
        /// row, FOB, the freight lock and the document type.
        /// </summary>
        private void selecionaCondicaoDePagamento(domain.condicaopagamento.CondicaoDePagamento condicaoPagamento, string descricaoCondicaoDePagamento, long? IDUsuario)
        {
            if (condicaoPagamento == null)
            {
                var condicoesDePagamentoPadrao = condicaoDePagamentoDAO.findCondicaoDePagamentoPadraoPorUsuario(IDUsuario, descricaoCondicaoDePagamento, RegraPedido.pedido.dataInicioAtendimento);
                if ((condicoesDePagamentoPadrao != null) && (condicoesDePagamentoPadrao.Count > 0))
                {
                    condicaoDePagamentoSelecionada = condicoesDePagamentoPadrao.FirstOrDefault();
                    ovTXT_CondicaoDePagamento.Text = condicaoDePagamentoSelecionada.descricao;
                }
            }
            else
                condicaoDePagamentoSelecionada = condicaoPagamento;

            if (condicaoDePagamentoSelecionada != null)
            {
                // A condition that reprocesses the base price always shows the single due-date row
                // and forces FOB.
                if (condicaoDePagamentoSelecionada.ReprocessarPrecoBaseVencimentos)
                {
                    ovTR_DataVencimentoParcelaUnica.Visibility = ViewStates.Visible;
                    // Without stored due dates, AFV builds leave the date empty and other builds
                    // prefill the condition's first installment date; otherwise the stored due
                    // dates are loaded, rebuilt if empty, and the first one is shown.
                    if (!RegraPedido.ExistemVencimentosNoPedido(RegraPedido.pedido.idPedido, false))
                    {
                        if (tipoCompilacao == DroidUtils.TipoCompilacao.AFV)
                        {
                            ovTXT_DataVencimentoParcelaUnica.Text = null;
                        }
                        else
                        {
                            ovTXT_DataVencimentoParcelaUnica.Text = condicaoDePagamentoSelecionada.dataVencimentoPrimeiraParcela.ToShortDateString();
                        }
                    }
                    else
                    {
                        if (RegraPedido.pedido.listPedidoVencimento == null)
                            RegraPedido.pedido.listPedidoVencimento = pedidoVencimentoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);

                        if (RegraPedido.pedido.listPedidoVencimento.Count == 0)
                        {
                            RegraPedido.recuperaPedidoVencimento(RegraPedido.pedido.idCondicaoPagamento, "");
                        }

                        ovTXT_DataVencimentoParcelaUnica.Text = RegraPedido.pedido.listPedidoVencimento[0].dataVencimento.Value.ToShortDateString();
                    }
                    ovRB_FOB.Checked = true;
                }
                else
                {
                    ovTR_DataVencimentoParcelaUnica.Visibility = ViewStates.Gone;
                    ovTXT_DataVencimentoParcelaUnica.Text = null;
                }

                ControlaTipoFrete();

                // An order without a document type (-1) takes the condition's; a fixed document on
                // the condition replaces a different one on the order; otherwise the order's own
                // type is kept. The field is locked when the document is fixed.
                if (RegraPedido.pedido.idTipoDocumentoCobranca == -1)
                    selecionaTipoDocumentoCobranca(condicaoDePagamentoSelecionada.idTipoDocumentoCobranca);
                else
                {
                    if (condicaoDePagamentoSelecionada.documentoCobrancaFixo && (condicaoDePagamentoSelecionada.idTipoDocumentoCobranca != RegraPedido.pedido.idTipoDocumentoCobranca))
                        selecionaTipoDocumentoCobranca(condicaoDePagamentoSelecionada.idTipoDocumentoCobranca);
                    else
                        selecionaTipoDocumentoCobranca(RegraPedido.pedido.idTipoDocumentoCobranca);
                }
                ovTXT_TipoDeDocumentoDeCobranca.Enabled = !condicaoDePagamentoSelecionada.documentoCobrancaFixo;
            }
        }

        /// <summary>
        /// Clears the selection first, so when no active type matches the id (null becomes -1) the
        /// field ends empty.
        /// </summary>
        private void selecionaTipoDocumentoCobranca(long? idTipoDocumentoCobranca)
        {
            ovTXT_TipoDeDocumentoDeCobranca.Text = null;
            tipoDocumentoCobrancaSelecionado = null;

            var tiposDocumentoCobranca = SeletorRepository.TipoDocumentoCobranca(idTipoDocumentoCobranca ?? -1).Where(s => s.ativo ?? true).ToList();
            if ((tiposDocumentoCobranca != null) && (tiposDocumentoCobranca.Count > 0))
            {
                tipoDocumentoCobrancaSelecionado = tiposDocumentoCobranca.FirstOrDefault();
                ovTXT_TipoDeDocumentoDeCobranca.Text = tipoDocumentoCobrancaSelecionado.descricao;
            }
        }

        /// <summary>
        /// Shows freight computed from RegraPedido and reads the order from storage for the total.
        /// Only a stored order updates total, status, novoPedido and the delete item (any exception
        /// from the menu call, such as a null menu, is swallowed); for an unsaved order the freight
        /// text is cleared.
        /// </summary>
        private void AtualizaTotalizadores()
        {
   
            var format = DCConfiguracoesMonetarias.GetNumberFormatter();
            decimal totalFrtete = RegraPedido.ValorFretePorPedido(RegraPedido.pedido.idPedido);
            ovTXT_TotalFrete.Text = string.Format(format, "{0:C}", totalFrtete);
            //Ao Salvar o pedido com frete CIF, o valor total do frete não estava sendo considerado, ao recalcular a tela.
            var pedido = pedidoDAO.GetPorID(RegraPedido.pedido.idPedido);
            if (pedido != null)
            {
                ovTXT_ValorTotal.Text = string.Format(format, "{0:C}", pedido.valorTotal.GetValueOrDefault(0));
                ovTXT_Status.Text = RegraPedido.pedido.status;
                novoPedido = false;
                try
                {
                    menu.FindItem(Resource.Id.menu_excluir).SetVisible(pedidoForaDoAtendimento || (!novoPedido && RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo));
                }
                catch { }
                RegraPedido.AtualizaStatus(pedido);
            }
            else
                ovTXT_TotalFrete.Text = null;
        }

        /// <summary>
        /// Steps, each of which can stop the save: copy and validate fields, require items when
        /// asked, freight checks, negotiation type, due dates, closing a visit made outside one,
        /// then RegraPedido.SalvarOuAtualizar; automatic sending follows for orders made outside a
        /// visit.
        /// </summary>
        private bool Salvar(bool validarItens = false, bool deveFinalizar = false, bool mostrarMensagemValidacaoFreteCifSemValor = true)
        {
            if (!AssociaValoresCampos())
                return false;

            //Foi feito isso para evitar que o mask do totalFreteContainer aplica-se seu valor ao campo editável.
            ovTL_Parent.RequestFocus();


            if ((validarItens || deveFinalizar) && !RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true))
            {
                MostrarMensagens();
                return false;
            }

            // Validações do Pedido
            if (RegraPedido.pedido.freteCif && NotificarValorZeradoFreteCIF)
            {
                if (mostrarMensagemValidacaoFreteCifSemValor && !VerificaSeTodosFretesPossuemValor())
                {
                    MsgmValidaFreteSemValor_OnSave(validarItens, deveFinalizar);
                    return false;
                }
            }
            else
            {
                if (!VerificaFreteCifSemValor())
                    return false;

                if (ExisteFreteCifSemTabelaDePrecoEscolhida())
                    return false;
            }

            if (!VerificaTipoNegociacao())
                return false;

            // A new order without due dates gets them rebuilt before the finishing check below.
            if (RegraPedido.pedido.novo && !RegraPedido.ExistemVencimentosNoPedido(RegraPedido.pedido.idPedido, true))
            {
                RegraPedido.RemontarVencimento();
            }

            if (deveFinalizar && (!RegraPedido.ExistemVencimentosNoPedido(RegraPedido.pedido.idPedido, true)))
            {
                MostrarMensagens();
                return false;
            }

            if (pedidoForaDoAtendimento)
            {
                // Only a real visit id (neither -1 nor 0) closes the visit: the end date and an
                // "hh:mm" time such as "14:05" are written to storage before the order itself is
                // saved.
                if((RegraPedido.pedido?.idAtendimento ?? -1) != -1 && RegraPedido.pedido?.idAtendimento != 0)
                {
                    RegraAtendimento.atendimento.dataFim = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    RegraAtendimento.atendimento.horaFim = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");
                    AtendimentoRepository.Instance.updateAtendimentoDataHoraTermino(RegraAtendimento.atendimento);
                }
                
            }

            if (!RegraPedido.SalvarOuAtualizar(RegraPedido.pedido.idAtendimento, RegraPedido.pedido.idParceiro, RegraPedido.pedido.dataInicioAtendimento, deveFinalizar))
            {
                MostrarMensagens();
                return false;
            }

            if (pedidoForaDoAtendimento)
                EnviarAutomatico();

            return true;
        }

        private bool VerificaTipoNegociacao()
        {
            // The order is refused when RegraPedido.deveVerificarValorFreteCif is set and
            // TipoNegociacaoObrigaObservacao reports false for the selected type.
            if (RegraPedido.deveVerificarValorFreteCif && !RegraPedido.TipoNegociacaoObrigaObservacao(tipoNegociacaoSelecionado))
            {
                MostrarMensagens();
                return false;
            }

            // Recomputed here because the type may have been set without going through the
            // property.
            RegraPedido.regraPedidoControle.bloqueadoPorProcesso = RegraPedido.TipoNegociacaoAprovacaoDireta(tipoNegociacaoSelecionado);
            return true;
        }

        private bool VerificaSeTodosFretesPossuemValor()
        {
            // A null or empty freight list counts as all valued; otherwise any line whose Valor
            // satisfies IsNullOrValue(0) makes this false.
            if (RegraPedido.pedido.listPedidoFrete != null && RegraPedido.pedido.listPedidoFrete.Count() > 0)
            {
                if (RegraPedido.pedido.listPedidoFrete.Where(x => x.Valor.IsNullOrValue(0)).ToList().Count() > 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void MsgmValidaFreteSemValor_OnSave(bool validarItens = false, bool deveFinalizar = false)
        {
            // On confirm, the save is retried without the freight-value message and the screen
            // closes through base.OnBackPressed, bypassing this class's override; declining keeps
            // the user on the screen.
            this.abreConfirmacao(Resource.String.v_atencao,
                                 Drarator.Commom.TZ.MSG_REGISTROSSEMVALORDEFRETEDESEJASALVAR(),
                                 (s, a) =>
                                 {
                                     if (Salvar(validarItens, deveFinalizar, false))
                                     {
                                         base.OnBackPressed();
                                     }
                                 },
                                 (s, a) => { }, false,
                                 false,
                                 Drarator.Commom.TZ.BTN_SALVAR(),
                                 Drarator.Commom.TZ.BTN_VOLTAR());
        }

        /// <summary>
        /// Validar Frete CIF sem Valor de frete
        /// </summary>
        /// <returns></returns>
        private bool VerificaFreteCifSemValor()
        {
          
            // Blocks only when RegraPedido.deveVerificarValorFreteCif is set and some CIF freight
            // line has no value.
            if (RegraPedido.deveVerificarValorFreteCif && RegraPedido.ExisteFreteCifSemValor(RegraPedido.pedido.listPedidoFrete))
            {
                MostrarMensagens();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Unlike the checks around it, true means a problem was found, after which the messages
        /// have already been shown.
        /// </summary>
        private bool ExisteFreteCifSemTabelaDePrecoEscolhida()
        {
            if (RegraPedido.ExisteFreteCifSemTabelaDePrecoEscolhida())
            {
                MostrarMensagens();
                return true;
            }

            return false;
        }

        private bool ValidaDataEntrega()
        {
            // An empty delivery date passes; a filled one must satisfy both the order's date rule
            // and every item's delivery date.
            if (!ovTXT_DataDeEntrega.Text.IsNullOrEmpty())
            {
                if (!RegraPedido.ValidaDataEntregaDataAtendimento(RegraPedido.pedido, ovTXT_DataDeEntrega.Text.ParseDateTime(), RegraPedido.pedido.dataInicioAtendimento)
                    || !RegraItemPedido.ValidaDataEntregaItensPedido())
                {
                    MostrarMensagens();
                    return false;
                }
            }
            return true;
        }

        public override void OnBackPressed()
        {
            // A locked order, or an order in a visit that cannot be edited retroactively, leaves
            // at once with no checks.
            if (!(RegraPedido.PedidoPodeSerEditado(false) && permiteEditarAtendimentoRetroativo))
            {
                base.OnBackPressed();
                return;
            }

            // Fields are copied without validation so RegraPedido.AlterouRegistro can compare them
            // with what was loaded.
            AssociaValoresCampos(false);

            if (pedidoForaDoAtendimento)
            {
                // The visit end time is written on every back press with a real visit id, before
                // any save decision.
                if ((RegraPedido.pedido?.idAtendimento ?? -1) != -1 && RegraPedido.pedido?.idAtendimento != 0)
                {
                    RegraAtendimento.atendimento.dataFim = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    RegraAtendimento.atendimento.horaFim = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");
                    AtendimentoRepository.Instance.updateAtendimentoDataHoraTermino(RegraAtendimento.atendimento);
                }

            }


            // A changed order must pass the date checks and, unless zero-freight notification is
            // on, the freight checks before the save prompt.
            if (RegraPedido.AlterouRegistro())
            {
                if (!ValidaDataEntrega())
                {
                    return;
                }


                if (!NotificarValorZeradoFreteCIF)
                {
                    if (!VerificaFreteCifSemValor())
                    {
                        return;
                    }

                    if (ExisteFreteCifSemTabelaDePrecoEscolhida())
                    {
                        return;
                    }
                }

                // A repeated order is saved without asking and the screen closes only if the save
                // succeeds.
                if (RegraPedido.pedido.repetindoPedido)
                {
                    if (Salvar(true))
                    {
                        base.OnBackPressed();
                    }
                }
                else
                {
                    this.abreConfirmacao(Resource.String.v_sair, string.Format("Gostaria de Salvar este {0}?", GetString(Resource.String.v_nomenclatura_atendimento)), (s, a) =>
                                                                  {
                        // Saving from the prompt reuses the zero-freight confirmation, which on
                        // success also leaves the screen.
                        if (RegraPedido.pedido.freteCif && NotificarValorZeradoFreteCIF && !VerificaSeTodosFretesPossuemValor())
                        {
                            MsgmValidaFreteSemValor_OnSave(true, false);
                            return;
                        }

                        if (Salvar(true))
                        {
                            base.OnBackPressed();
                        }
                    }, (s, a) =>
                    {
                        // Declining keeps an already-saved order only if it has items, then sends
                        // it when made outside a visit; an unsaved order is simply left.
                        if (RegraPedido.PedidoJaFoiSalvo())
                        {
                            if (!RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true))
                            {
                                MostrarMensagens();
                                return;
                            }
                            if (pedidoForaDoAtendimento)
                                EnviarAutomatico();
                            base.OnBackPressed();
                            return;
                        }
                        base.OnBackPressed();

                    });
                }
            }
            else
            {
                // An unchanged order may be left only when RegraPedido.ExistemItensNoPedido
                // reports items; orders made outside a visit are then sent automatically.
                if (!RegraPedido.ExistemItensNoPedido(RegraPedido.pedido.idPedido, true))
                {
                    MostrarMensagens();
                    return;
                } 
                if(pedidoForaDoAtendimento)
                {
                    if (pedidoForaDoAtendimento)
                        EnviarAutomatico();
                    base.OnBackPressed();
                    return;
                }
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Runs after any child screen, whatever its request and result codes, since every menu
            // action uses request code 0.
            base.OnActivityResult(requestCode, resultCode, data);
            if (!permiteEditarAtendimentoRetroativo)
                return;

            // Only editable orders refresh item blocking, totals, the punctuality discount and the
            // consistency check, because children may have changed items, freight or due dates.
            if (RegraPedido.PedidoPodeSerEditado(false))
            {
                fv.PrepareValidation(FormElements.ToArray(), false, true, null);

                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);

                RegraItemPedido.AtualizaStatusBloqueio();
                AtualizaTotalizadores();
                CalculaDescontoPontualidade();
                if (!RegraPedido.ValidaPedidoConsistencia())
                    MostrarMensagens();
            }
            // Item count may have changed, so the locks on partner, payment, locations and freight
            // are applied again.
            ControlaCamposComItensNoPedido();
            ControlaCondicaoPagamento();
            ControlaLocalDeFaturamentoEEntrega();
            ControlaTipoFrete();
        }

        /// <summary>
        /// Reloads the items and, when the condition grants punctuality discount, shows the
        /// weighted discount rounded to two places. Example: 2 × 100 at 5% and 4 × 50 at 0%, both
        /// priced from a table, give 10 / 400 × 100 = 2.5%. Items without a table price add to the
        /// numerator only; a zero denominator leaves the text unchanged.
        /// </summary>
        public void CalculaDescontoPontualidade()
        {
            if (condicaoDePagamentoSelecionada != null && condicaoDePagamentoSelecionada.pontualidadeDesconto)
            {
                RegraPedido.pedido.listItemPedido = itemPedidoDAO.GetPorIDPedido(RegraPedido.pedido.idPedido);
                decimal valorZGAsolicitado = 0, valorAPagarZGA = 0;
                foreach (ItemPedido itemPedido in RegraPedido.pedido.listItemPedido)
                {
                    if (itemPedido.valorItemTabelaPreco != null)
                        valorZGAsolicitado += itemPedido.valorLiquidoUnitario * itemPedido.quantidade;
                    valorAPagarZGA += (itemPedido.valorLiquidoUnitario * itemPedido.quantidade) * (itemPedido.percentualDescontoPontualidade / 100);
                }
                if (ovLL_DescontoPontualidade.Visibility == ViewStates.Visible)
                {
                    // The computed discount cannot be typed over; conditions without punctuality
                    // discount re-enable the field while its row is visible.
                    ovTXT_DescontoPontualidade.Enabled = false;
                    if (valorZGAsolicitado > 0)
                        ovTXT_DescontoPontualidade.Text = Math.Round((valorAPagarZGA / valorZGAsolicitado) * 100, 2, MidpointRounding.AwayFromZero).ToPercentual();
                }
            }
            else
            {
                if (ovLL_DescontoPontualidade.Visibility == ViewStates.Visible)
                    ovTXT_DescontoPontualidade.Enabled = true;
            }
        }

        private void ovTXT_DataVencimentoParcelaUnica_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                // On losing focus the single due date is checked against the visit start; the text
                // is kept even when invalid.
                if (!RegraPedido.validaDataVencimentoDataAtendimento(((EditText)sender).Text.ParseDateTime(), RegraPedido.pedido.dataInicioAtendimento))
                {
                    MostrarMensagens();
                }
            }

        }

        /// <summary>
        /// Runs on every text change: stores the parsed date, resets the rate, and for a date
        /// derives the rate from the day count since the visit start, for example visit day 1 and
        /// due day 31 give 30 days, then applies it to the items and refreshes totals.
        /// </summary>
        private void ovTXT_DataVencimentoParcelaUnica_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var data = ((EditText)sender).Text.ParseDateTime();
            if (!RegraPedido.validaDataVencimentoDataAtendimento(data, RegraPedido.pedido.dataInicioAtendimento))
            {
                MostrarMensagens();
            }
            
            RegraPedido.dataVencimentoParcelaUnica = data;
            RegraPedido.taxa = null;

            if (data != null)
            {
                RegraPedido.taxa = RegraPedido.getTaxaAjuste(condicaoDePagamentoSelecionada, (data.Value.Date - RegraPedido.pedido.dataInicioAtendimento.Date).Days, RegraPedido.pedido.dataInicioAtendimento);
                RegraItemPedido.aplicaTaxaEmItens((double)RegraPedido.taxa);
                AtualizaTotalizadores();
            }
            MostrarMensagens();
        }

        /// <summary>
        /// Static, so it uses only the order and shared services. Returns null when the order has
        /// no partner. The new visit's id is copied onto the order, the address comes from the
        /// partner location matching the billing location, the start is the order's visit date and
        /// the end is now.
        /// </summary>
        public static Atendimento GerarAtendimento(domain.pedido.Pedido pedido)
        {
            if (pedido.idParceiro == -1)
            {
                return null;
            }
            var atendimento = new Atendimento();

            pedido.idAtendimento = atendimento.idAtendimento;

            atendimento.idParceiro = pedido.idParceiro;
            atendimento.idTipoAtendimento = pedido.idTipoAtendimento;
            atendimento.idLocal = pedido.idLocalFaturamento;

            var locais = LocalRepository.Instance.findLocaisPorParceiroAtendimento(pedido.idParceiro, true);

            if (locais.Count > 0)
                if (atendimento.idLocal != -1)
                    atendimento.endereco = locais.Where(x => x.idLocal == atendimento.idLocal).FirstOrDefault()?.endereco;

            atendimento.dataInicio = pedido.dataInicioAtendimento;
            atendimento.horaInicio = pedido.dataInicioAtendimento.TimeOfDay.ToString(@"hh\:mm");
            atendimento.dataFim = CRM.DAO.Contexto.Instance.DataHoraAtual;
            atendimento.horaFim = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay.ToString(@"hh\:mm");

            var coletaPontoAtendimento = false;
            try
            {
                // Coordinates are recorded only when COLETA_PONTO_ATENDIMENTO is "1" for the
                // branch and a GPS fix exists; decimal commas become dots, so "-23,5" is stored as
                // "-23.5". Any exception leaves collection off.
                coletaPontoAtendimento = ("1".Equals(DataUtils.GetParameterValue("COLETA_PONTO_ATENDIMENTO", pIDFilial: CRM.DAO.Contexto.Instance.IDFilial)));
            }
            catch { }

            atendimento.latitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
            atendimento.longitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
            atendimento.altitude = coletaPontoAtendimento && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".") : null;
            atendimento.statusgps = coletaPontoAtendimento ? CRM_GPS.Status : null;

            return atendimento;
        }

        private void EnviarAutomatico()
        {
            // No sending for an order already synchronized, not yet saved, or for a user whose
            // ENVIAATENDIMENTOAUTOMATICO flag is 0.
            if (RegraPedido.pedido.sincronizado)
                return;

            if (!RegraPedido.PedidoJaFoiSalvo())
                return;

            {
                if (DCConnectionSinc.GetConnectionSinc().ExecuteScalar<int>("SELECT ENVIAATENDIMENTOAUTOMATICO FROM USUARIO WHERE IDUSUARIO = ?", CRM.DAO.Contexto.Instance.IDUsuario) == 0)
                    return;
            }
            // Opens synchronization with sending requested and the automatic flag "1", the same
            // extras the finish action uses.
            Intent itt = new Intent(this, typeof(SincronizacaoActivity));
            itt.PutExtra("EnviarDados", true);
            itt.PutExtra("EnviarAutomatico", "1");
            StartActivity(itt);
        }

        public void ProcessaTabelaTemporariaDeProdutos(Activity contexto)
        {
            // The synchronizer version defaults to "1" when not configured; Convert.ToInt16 throws
            // for values outside the Int16 range or non-numeric text.
            int versaosync = Convert.ToInt16(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.VERSAO_SINCRONIZADOR)?.valor ?? "1");
            if (DroidUtils.PermiteUsarTabelaTempProduto() &&
                ProdutoRepository.Instance.NecessitaMontarTempProdutos()
            )
            {

                // Two-step progress: PassoInterno advances it from the background work through
                // RunOnUiThread and updates the text only for a non-null message.
                var progresso = DroidUtils.CriaProgressBar(contexto, 2);
                progresso.SetText(contexto.GetString(Resource.String.v_aguarde_atualizando_produtos));
                Action<string> PassoInterno = (msg) =>
                {
                    this.RunOnUiThread(() =>
                    {
                        if (msg != null)
                            progresso.SetText(msg);
                        progresso.StepIt(1);
                    });
                };

                progresso.Executar(contexto, () =>
                {
                    // The bar is closed after the build succeeds; an exception shows its message
                    // instead.
                    try
                    {
                        PassoInterno(null);
                        ProdutoRepository.Instance.montaTEMP_ProdutoComTabelaDePrecoViaCondicaoDePagamento(versaosync);
                        PassoInterno(null);

                        RunOnUiThread(() => { if (progresso != null) progresso.Close(); });
                    }
                    catch (Exception exp)
                    {
                        DCUtils.MostraMensagem(string.Empty, exp.Message);
                    }
                });

            }

        }
        public string GetConfiguracaoResumoFinanceiro()
        {
            // A missing configuration is reported as "0", which OnOptionsItemSelected maps to the
            // simplified summary.
            if (configuracaoDAO.GetValorConfiguracao(DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO) == null)
                return "0";
            return configuracaoDAO.GetValorConfiguracao(DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO);
        }

    }
}
