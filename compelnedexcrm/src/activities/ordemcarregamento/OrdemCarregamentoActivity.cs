/*
 * Drives the screen for creating, editing, finalizing and reversing a loading order, with the
 * order itself held in the shared OrdemCarregamentoController.OrdemCarregamento. OnCreate either
 * starts a new order (IDOrdemCarregamento -1 with the next code) or loads the stored one, then
 * fills the form and applies configuration rules. The partner and type pickers store their choices
 * in fields that AssociaValoresCampos copies into the shared order before any save or comparison.
 * Salvar persists only when the order already has pedidos, and reports success through a callback
 * that the menu actions and back handling chain their next steps on. After the query screen
 * returns, OnActivityResult reloads the order and rebuilds the menu.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using CRM.Entidades.entidades;
using System;
using System.Threading;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Regras.regras;
using com.pelnedex.crm.utils.componentes;
using Drarator.Commom;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.enums;
using System.Linq;
using CRM.Entidades.EnumDescription;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    [Activity(Label = "OrdemCarregamentoActivity",
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale)]
    public class OrdemCarregamentoActivity : CRMActivity
    {
        /// <summary>
        /// Each of these view properties calls FindViewById on every access instead of caching the
        /// view, so they are only usable after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        Thread ThreadRelatorio;

        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.LBL_Parceiro);
        private CustomFormEditText ovTXT_Codigo => FindViewById<CustomFormEditText>(Resource.Id.TXT_Codigo);
        private CustomFormEditText ovTXT_Status => FindViewById<CustomFormEditText>(Resource.Id.TXT_Status);
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.TXT_Parceiro);
        private CustomFormEditText ovTXT_Tipo => FindViewById<CustomFormEditText>(Resource.Id.TXT_Tipo);
        private CustomFormEditText ovTXT_DataMovimento => FindViewById<CustomFormEditText>(Resource.Id.TXT_DataMovimento);
        private CustomFormEditText ovTXT_DescricaoTransportadora => FindViewById<CustomFormEditText>(Resource.Id.TXT_DescricaoTransportadora);
        private TableRow ovTR_Parceiro => FindViewById<TableRow>(Resource.Id.TR_Parceiro);
        private TableRow ovTR_Justificativa=> FindViewById<TableRow>(Resource.Id.TR_Justificativa);
        private CustomFormEditText ovTXT_Justificativa => FindViewById<CustomFormEditText>(Resource.Id.TXT_Justificativa);

        
        /// <summary>
        /// Partner chosen in the popup, or the stored partner for an existing order;
        /// AssociaValoresCampos copies both its id and the entity into the shared order, and a null
        /// here clears IDParceiro.
        /// </summary>
        CRM.Entidades.entidades.Parceiro ParceiroSelecionado = null;
        /// <summary>
        /// Recomputed on every read from MobileContext, using the plan rule string as input, and
        /// shown as the partner label text.
        /// </summary>
        string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.REGRA_ProdutorProdutores_FREMIUM)); } }
        TipoOrdemCarregamento TipoOrdemCarregamentoSelecionada { get; set; }
        /// <summary>
        /// Loaded once in OnCreate; when no configuration record exists a default instance is used,
        /// so ControlaComponentes can read its flags without a null check.
        /// </summary>
        ConfOrdemCarregamento ConfOrdemCarregamento = null;

        private OrdemCarregamentoBO OrdemCarregamentoBO { get; set; }
        private OrdemCarregamentoPedidoBO OrdemCarregamentoPedidoBO { get; set; }
        private OrdemCarregamentoEstornoBO OrdemCarregamentoEstornoBO { get; set; }
        private BuscaParceiroBO BuscaParceiroBO { get; set; }

        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs, which is why ControlesDaTela reaches the save
        /// item through the null-conditional operator.
        /// </summary>
        private IMenu iMenu = null;

        /// <summary>
        /// Caps the partner lists in the picker, both for the first load and for each text search,
        /// at 100 rows.
        /// </summary>
        private int LIMITE_RESULTADOS = 100;

        /// <summary>
        /// Id taken from the intent extra; -1 marks an order not yet stored, and the menu and back
        /// handling use this value to decide what is allowed.
        /// </summary>
        private long IDOrdemCarregamento = -1;

        /// <summary>
        /// The business objects are built once per activity instance with null constructor
        /// arguments and reused by every handler below.
        /// </summary>
        public OrdemCarregamentoActivity()
                : base(Resource.String.REGRA_OrdemCarregamento) {
            OrdemCarregamentoBO = new OrdemCarregamentoBO(null, null);
            OrdemCarregamentoPedidoBO = new OrdemCarregamentoPedidoBO(null, null);
            OrdemCarregamentoEstornoBO = new OrdemCarregamentoEstornoBO(null, null);
            BuscaParceiroBO = new BuscaParceiroBO(null, null);
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            // When the base class reports the activity is closing, setup stops here before any
            // layout or shared order state is touched.
            if (FechandoActivity()) {
                return;
            }

            SetContentView(Resource.Layout.Activity_ordemcarregamento);
            ConfOrdemCarregamento = new ConfOrdemCarregamentoBO(null, null)
                .GetFirst(true)
                ?? new CRM.Entidades.entidades.ConfOrdemCarregamento();
          
            // Without the extra the default -1 applies, so a new order is started with the next
            // CODIGO from the ORDEMCARREGAMENTO sequence; otherwise the stored order and its
            // attributes are loaded.
            IDOrdemCarregamento = Intent.GetLongExtra("IDOrdemCarregamento", -1);
            if (IDOrdemCarregamento == -1) {
                OrdemCarregamentoController.OrdemCarregamento = new OrdemCarregamento() { IDOrdemCarregamento = -1 };
                OrdemCarregamentoController.OrdemCarregamento.Codigo = Convert.ToInt32(DralaTraController.Instance
                    .GetProxCodigoS("ORDEMCARREGAMENTO", "CODIGO"));
            }
            else {
                CarregaOrdem();
            }

            // The form is filled first and the configuration rules applied after, so the enabled
            // and required flags set in ControlaComponentes are in place before the validation
            // list is rebuilt on the next two lines.
            PreencheTela();
            ControlaComponentes();
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);

            // The pickers are attached last, once the selection fields hold the stored values from
            // PreencheTela.
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovTXT_Tipo.Click += OvTXT_Tipo_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            if (FechandoActivity()) {
                return false;
            }
            
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.Menu_OrdemCarregamento, menu);
            // Visibility example: a new editable order (id -1) shows only save and query; a stored
            // open order also shows report and finalize; a finalized order shows reverse even when
            // it is read-only.
            menu.FindItem(Resource.Id.action_salvar_ordem_carregamento).SetVisible(!OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura);
            menu.FindItem(Resource.Id.action_relatorio_ordem_carregamento).SetVisible(!OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura && IDOrdemCarregamento != -1);
            menu.FindItem(Resource.Id.action_ordem_carregamento_finalizar).SetVisible(!OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura && IDOrdemCarregamento != -1 && OrdemCarregamentoController.OrdemCarregamento.Status == OrdemCarregamentoStatus.Aberta);
            menu.FindItem(Resource.Id.menu_consultas_principal).SetVisible(true);
            menu.FindItem(Resource.Id.action_ordem_carregamento_estornarFinalizada).SetVisible(IDOrdemCarregamento != -1 && OrdemCarregamentoController.OrdemCarregamento.Status == OrdemCarregamentoStatus.Finalizada);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            // Assigned only inside the query callback; every branch falls through to the base
            // handler whatever the outcome.
            var intent = (Intent)null;

            switch (item.ItemId) {
                case Resource.Id.action_salvar_ordem_carregamento:
                    // The activity closes only when Salvar reports true; on validation failure the
                    // screen stays open for correction.
                    Salvar(callback: (bool salvou) =>
                    {
                        if (salvou) {
                            Finish();
                        }
                    });
                    break;

                case Resource.Id.action_ordem_carregamento_finalizar:
                    // After confirmation this loads the order's pedidos into the shared order,
                    // then passes the order to RemoverAsync and closes; an error also closes the
                    // screen and then shows the message.
                    this.abreConfirmacao(Resource.String.REGRA_Atencao, Resource.String.MSG_ORDEMCARREGAMENTO_CONFIRMAR, (async (s1, e1) => 
                    {
                        var tpd = new TransparentProgressDialog(this, Resource.Drawable.progress_spinner);
                        tpd.Show();
                        try {
                            // An order still at -1 was never stored, so nothing is removed and the
                            // progress dialog is simply dismissed.
                            if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento != -1) {
                                OrdemCarregamentoController.OrdemCarregamento.ListaOrdemCarregamentoPedido = await OrdemCarregamentoPedidoBO
                                    .GetListPorOrdemCarregamentoSmartAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento, true);
                                await OrdemCarregamentoBO.RemoverAsync(OrdemCarregamentoController.OrdemCarregamento);
                                Finish();
                            }
                        }
                        catch (Exception ex) {
                            Finish();
                            DCUtils.MostraMensagem(ex.Message);
                        }
                        finally {
                            tpd.Dismiss();
                        }
                    }), (e1, e2) => {}); ;
                    break;
                case Resource.Id.action_relatorio_ordem_carregamento:
                    this.abreConfirmacao(Resource.String.REGRA_Atencao, Drarator.Commom.TZ.MSG_ORDEMCARREGAMENTO_FINALIZAR(OrdemCarregamentoController.OrdemCarregamento.Codigo.ToString()), async (s1, e1) => {
                        if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento == -1) {
                            return;
                        }

                        // Only rows linked to a sales order (IDPVPedido other than 0) are checked
                        // for balance.
                        var pedidos = (await OrdemCarregamentoPedidoBO
                            .GetListPorOrdemCarregamentoSmartAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento, true))
                            .Where(x => x.IDPVPedido != 0)
                            .ToList();
                        foreach (var pedido in pedidos)
                        {
                            // The difference is negative when the remaining balance exceeds the
                            // fixed balance; for example a fixed 10 and a current 12 give -2, so
                            // finalization is refused and nothing is saved.
                            if (pedido.SaldoACarregarFixo - pedido.SaldoACarregar < 0)
                            {
                                DCUtils.MostraMensagem(Resource.String.MSG_ORDEMCARREGAMENTO_INCONSISTENCIAFINALIZAR);
                                return;
                            }
                        }

                        // The status is set before Salvar, so the stored record becomes finalized
                        // only if the save succeeds; the order is then reloaded, its PDF built and
                        // sent by e-mail before closing.
                        OrdemCarregamentoController.OrdemCarregamento.Status = OrdemCarregamentoStatus.Finalizada;
                        Salvar(callback: async (bool salvou) => {
                            if (!salvou) {
                                return;
                            }

                            var ordemCarregamento = await OrdemCarregamentoBO.GetAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento, true, false);
                            byte[] Relatorio = await RecuperaRelatorio(ordemCarregamento);

                            new ServiceGerarEmailBO(null, null)
                            .GerarEmailOrdemCarregamento(ordemCarregamento.IDOrdemCarregamento, ordemCarregamento.Codigo, Relatorio);
                            Finish();
                        });
                    }, (e1, e2) => { });
                    break;
                case Resource.Id.menu_consultas_principal:
                    // With SalvarNoBanco false this only validates and copies the form into the
                    // shared order, then opens the query screen, whose return is handled in
                    // OnActivityResult.
                    Salvar(false, callback: (bool salvou) =>
                    {
                        if (!salvou) {
                            return;
                        }

                        intent = new Intent(this, typeof(ConsultaOrdemCarregamentoDadosActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;

                case Resource.Id.action_ordem_carregamento_estornarFinalizada:
                    this.abreConfirmacao(Resource.String.REGRA_Atencao, Drarator.Commom.TZ.MSG_ORDEMCARREGAMENTO_CONFIRMARESTORNAR(OrdemCarregamentoController.OrdemCarregamento.Codigo.ToString()), async (s1, e1) =>
                    {
                        // The reason text is asked for before saving; cancelling this dialog stops
                        // the whole reversal.
                        var result = await Show_Dialog.AbreTelaTextAreaAsync(GetString(Resource.String.MSG_ORDEMCARREGAMENTO_MOTIVOESTORNO), "");
                        if (result.Cancelou) {
                            return;
                        }

                        // The reversal record is stored only after a successful save and only with
                        // a non-empty reason; it is then followed by reloading the order, building
                        // the report, e-mailing it and closing.
                        Salvar(callback: async (bool salvou) => 
                        {
                            if (!salvou) {
                                return;
                            }

                            var ordemCarregamentoEstorno = new OrdemCarregamentoEstorno();
                            ordemCarregamentoEstorno.Justificativa = result.Valor;
                            ordemCarregamentoEstorno.IDOrdemCarregamento = OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento;
                            if (result.Valor != null && result.Valor != "")
                            {
                                await OrdemCarregamentoEstornoBO.Salvar(ordemCarregamentoEstorno);
                                var ordemCarregamento = await OrdemCarregamentoBO.GetAsync(ordemCarregamentoEstorno.IDOrdemCarregamento, true, false);

                                byte[] Relatorio = await RecuperaRelatorio(ordemCarregamento);

                                await new ServiceGerarEmailBO(null, null)
                                    .GerarEmailOrdemCarregamentoEstorno(ordemCarregamentoEstorno, Relatorio);

                                DCUtils.MostraMensagem(TZ.MSG_ORDEMCARREGAMENTO_ESTORNARSUCESSO());
                                Finish();
                            }
                            else
                            {
                                DCUtils.MostraMensagem(Resource.String.MSG_ORDEMCARREGAMENTO_MOTIVOESTORNOOBRIGATORIO);
                            }

                        });
                    }, (e1, e2) => { });

                    
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void CarregaOrdem() {
            // Replaces the shared order with the stored one and loads its related attributes,
            // which PreencheTela later reads, such as ParceiroEntidade.
            OrdemCarregamentoController.OrdemCarregamento = OrdemCarregamentoBO.Get(IDOrdemCarregamento);
            OrdemCarregamentoBO.CarregaAtributos(OrdemCarregamentoController.OrdemCarregamento);
        }

        /// <summary>
        /// Callers chain their next step on the callback. It receives false only when form
        /// validation fails, and true when saving is skipped or succeeds. When the order has no
        /// pedidos or the save throws, a message is shown and the callback is not invoked.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null) {
            if (!AssociaValoresCampos()) {
                callback?.Invoke(false);
                return;
            }

            if (!SalvarNoBanco) {
                callback?.Invoke(true);
                return;
            }
            
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.progress_spinner);
            tpd.Show();
            // Save controls are disabled for the duration of the asynchronous work and restored in
            // the finally block on every path.
            ControlesDaTela(false);

            try {
                // An order is persisted only when the database already holds at least one pedido
                // for its id, so an order with no items cannot be saved.
                if ((await OrdemCarregamentoPedidoBO
                    .GetListPorOrdemCarregamentoAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento))
                    .Count() > 0) {
                    // The in-memory pedido list is cleared before saving, so SalvarAsync receives
                    // the order without its pedido list.
                    OrdemCarregamentoController.OrdemCarregamento.ListaOrdemCarregamentoPedido = null;
                    await OrdemCarregamentoBO.SalvarAsync(OrdemCarregamentoController.OrdemCarregamento);

                    callback?.Invoke(true);
                }
                else {
                    DCUtils.MostraMensagem(Resource.String.MSG_ORDEMCARREGAMENTO_SEMITEMFINALIZAR);
                }
            }
            catch (Exception ex) {
                DCUtils.MostraMensagem(ex.Message);
            }
            finally {
                tpd.Dismiss();
                ControlesDaTela(true);
            }
        }

        /// <summary>
        /// Toggles the activity's indeterminate progress indicator and the save menu item together;
        /// passing false marks the screen as busy.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.action_salvar_ordem_carregamento).SetEnabled(liberarControles);
        }

        private bool AssociaValoresCampos() {
            // Focus moves to the container first, so a field still being edited leaves focus
            // before the validator reads it.
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements)) {
                ControlesDaTela(true);
                return false;
            }
            try {
                // Copies the current selections and the carrier text into the shared order; every
                // later save and the change check in AlterouRegistro read these values.
                OrdemCarregamentoController.OrdemCarregamento.IDParceiro = ParceiroSelecionado?.IDParceiro;
                OrdemCarregamentoController.OrdemCarregamento.ParceiroEntidade = ParceiroSelecionado;
                OrdemCarregamentoController.OrdemCarregamento.TipoOrdemCarregamento = TipoOrdemCarregamentoSelecionada;
                OrdemCarregamentoController.OrdemCarregamento.DescricaoTransportadora = ovTXT_DescricaoTransportadora.Text;
                return true;
            }
            catch (Exception ex) {
                string t = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The first list shows up to LIMITE_RESULTADOS partners for the current branch, user and
        /// business group; typing in the popup runs the synchronous search with the text as a name
        /// filter.
        /// </summary>
        private async void OvTXT_Parceiro_Click(object sender, EventArgs e) {
            var parametrosBusca = new ContainerBuscaParceiro() {
                IDFilial = Contexto.Instance.IDFilial,
                IDUsuario = Contexto.Instance.IDUsuario,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                Limit = LIMITE_RESULTADOS
            };

            var ParceiroLiskSource = await DroidUtils.EditText(async () => (await BuscaParceiroBO.BuscaParceiroAsync(parametrosBusca)).ReturnListParceiro, sender, true);

            abreSeletorPopupLimitado(
                MobileContext.Instance.getNomenclaturaProdutor(this.GetString(Resource.String.REGRA_ProdutorProdutores_FREMIUM))
                , ParceiroLiskSource, (View)sender
                , (s1, e1) => 
                {
                    // The popup item is cast back to a partner, whose name then fills the tapped
                    // field.
                    ParceiroSelecionado = ObjectTypeHelper.Cast<CRM.Entidades.entidades.Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = ParceiroSelecionado.nome;
                }
                , (string descricao) =>   
                {
                    parametrosBusca = new ContainerBuscaParceiro() 
                    {
                        IDFilial = Contexto.Instance.IDFilial,
                        IDUsuario = Contexto.Instance.IDUsuario,
                        IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                        IlikeNomeParceiro = descricao,
                        Limit = LIMITE_RESULTADOS
                    };
                    return BuscaParceiroBO.BuscaParceiro(parametrosBusca, null).ReturnListParceiro;
                }, null
                , (ev, ar) => 
                {
                    // The clear action empties both the selection and the field, so the next save
                    // sends a null partner id.
                    ParceiroSelecionado = null;
                    ovTXT_Parceiro.Text = "";
                }
            );
        }
        
        private async void OvTXT_Tipo_Click(object sender, EventArgs e)
        {
            // Builds the picker items from the enum values and replaces each displayed text with
            // the localized description of its id.
            var ItensSeletor = await DroidUtils.EditText(() => 
            {
                var itensSeletor = CRM.ObjectExtensions.ToList<TipoOrdemCarregamento>(typeof(TipoOrdemCarregamento));
                foreach (EnumValues enumValue in itensSeletor)
                {
                    enumValue.Value = GetDescricaoTipoOrderCarregamento((TipoOrdemCarregamento)Convert.ToInt32(enumValue.ID));                    
                }
                return itensSeletor;
            }, sender, true);

            this.abreSeletorPopup(GetString(Resource.String.REGRA_SelecioneATransportadora), ItensSeletor, (View)sender
                , (s1, e1) => {
                    // The selected id is cast back to the enum; only Outros enables the carrier
                    // description, and any other type also empties it, so no stale text is saved.
                    TipoOrdemCarregamentoSelecionada = (TipoOrdemCarregamento)ObjectTypeHelper.Cast<EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID;
                    ((EditText)sender).Text = GetDescricaoTipoOrderCarregamento(TipoOrdemCarregamentoSelecionada);
                    ovTXT_DescricaoTransportadora.Enabled = TipoOrdemCarregamentoSelecionada == TipoOrdemCarregamento.Outros;
                    if (TipoOrdemCarregamentoSelecionada != TipoOrdemCarregamento.Outros)
                    {
                        ovTXT_DescricaoTransportadora.Text = "";
                    }
                    // The validation list is rebuilt because enabling or disabling the description
                    // field changes what the form validator checks.
                    FormElements = el.ItensMenu(ovTL_Parent);
                    fv.PrepareValidation(FormElements);
                }
                , () => DBNull.Value, null, (ev, ar) => { TipoOrdemCarregamentoSelecionada = TipoOrdemCarregamento.Entrega; }
                , null, true
                ,false
                );
        }

        /// <summary>
        /// Maps each known type to its localized label; any other value, such as an unmapped enum
        /// number, shows "[ND]".
        /// </summary>
        private string GetDescricaoTipoOrderCarregamento(TipoOrdemCarregamento tipoOrdemCarregamento) {
            switch (tipoOrdemCarregamento) {
                case TipoOrdemCarregamento.Entrega:
                    return GetString(Resource.String.REGRA_OrdemCarregamentoEtrega);
                case TipoOrdemCarregamento.Retira:
                    return GetString(Resource.String.REGRA_OrdemCarregamentoRetira);
                case TipoOrdemCarregamento.Consignado:
                    return GetString(Resource.String.REGRA_OrdemCarregamentoConsignado);
                case TipoOrdemCarregamento.Outros:
                    return GetString(Resource.String.REGRA_OrdemCarregamentoOutros);
                default:
                    return "[ND]";
            }
        }

        private void PreencheTela() {
            try {
                // A missing shared order leaves every field empty and only shows a message.
                if (OrdemCarregamentoController.OrdemCarregamento == null) 
                {                    
                    DCUtils.MostraMensagem(GetString(Resource.String.REGRA_NenhumaOrdemCarregamento));
                    return;
                }

                ovTXT_Codigo.Text = OrdemCarregamentoController.OrdemCarregamento.Codigo.ToString();
                switch (OrdemCarregamentoController.OrdemCarregamento.Status) {
                    case OrdemCarregamentoStatus.NaoPreenchida:
                        ovTXT_Status.Text = GetString(Resource.String.REGRA_OrdemCarregamentoNaoPreenchida);
                        break;
                    case OrdemCarregamentoStatus.Aberta:
                        ovTXT_Status.Text = GetString(Resource.String.REGRA_OrdemCarregamentoAberta);
                        break;
                    case OrdemCarregamentoStatus.Finalizada:
                        ovTXT_Status.Text = GetString(Resource.String.REGRA_OrdemCarregamentoFinalizada);
                        break;
                    default:
                        ovTXT_Status.Text = "[ND]";
                        break;
                }
                TipoOrdemCarregamentoSelecionada = OrdemCarregamentoController.OrdemCarregamento.TipoOrdemCarregamento;
                ovTXT_Tipo.Text = GetDescricaoTipoOrderCarregamento(TipoOrdemCarregamentoSelecionada);
                ovTXT_DescricaoTransportadora.Text = OrdemCarregamentoController.OrdemCarregamento.DescricaoTransportadora;

                // A stored order has its partner locked and shows its registration date; a new one
                // shows today's date from the context.
                if (OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento != -1) {
                    ovTXT_Parceiro.Text = OrdemCarregamentoController.OrdemCarregamento.ParceiroEntidade.nome;
                    ovTXT_Parceiro.Enabled = false;
                    // The registration date is converted to text and parsed again, then shown in
                    // short date format.
                    ovTXT_DataMovimento.Text = Convert.ToDateTime(OrdemCarregamentoController.OrdemCarregamento.DataHoraCadastro.ToString()).ToShortDateString();
                    // Seeds the selection fields from the stored order so that saving without
                    // touching the pickers writes the same values back.
                    InicializaSeletores(OrdemCarregamentoController.OrdemCarregamento);
                }
                else {
                    ovTXT_DataMovimento.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                }
            }
            catch (Exception ex) {
                string t = ex.Message;
            }
        }

        private void ControlaComponentes() {
            ovLBL_Parceiro.Text = nomenclaturaParceiro;
            ovTXT_Tipo.attr_isRequired = true;
            // The type field is editable only when the configuration says EditavelSempre; it is
            // marked required either way.
            ovTXT_Tipo.Enabled = ovTXT_Tipo.FocusableInTouchMode = ConfOrdemCarregamento.ComportamentoCampoTipoOrdemCarregamento == ComportamentoCampoTipoOrdemCarregamento.EditavelSempre;
            ovTXT_DescricaoTransportadora.Enabled = ovTXT_Tipo.FocusableInTouchMode = OrdemCarregamentoController.OrdemCarregamento.TipoOrdemCarregamento == TipoOrdemCarregamento.Outros;
            // With multiple partners allowed per order the partner row is hidden and no longer
            // required, so an order can be saved without one.
            if (ConfOrdemCarregamento.PermitirMultiplosParceirosNaOrdemDeCarregamento) {
                ovTXT_Parceiro.attr_isRequired = false;
                ovTR_Parceiro.Visibility = ViewStates.Gone;
            }

            FormElements = el.ItensMenu(ovTL_Parent);
            // The read-only flag of the order is passed to the validator setup.
            fv.PrepareValidation(FormElements, OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura);
        }

        private void InicializaSeletores(OrdemCarregamento OrdemCarregamento) {
            ParceiroSelecionado = OrdemCarregamento.ParceiroEntidade;
            TipoOrdemCarregamentoSelecionada = OrdemCarregamento.TipoOrdemCarregamento;
        }



        public override async void OnBackPressed() {
            // With no order or a read-only one there is nothing to save, so the screen closes at
            // once.
            if (OrdemCarregamentoController.OrdemCarregamento == null || OrdemCarregamentoController.OrdemCarregamento.SomenteLeitura) {
                base.OnBackPressed();
                return;
            }

            if (OrdemCarregamentoJaFoiSalvo()) {
                ControlesDaTela(false);
                if (!ValidarOrdemCarregamento(OrdemCarregamentoController.OrdemCarregamento)) {
                    ControlesDaTela(true);
                    return;
                }
            }

            // A stored order with no pedidos cannot be left through the back button; the message
            // is shown and controls are re-enabled.
            if (IDOrdemCarregamento != -1)
            {
                if ((await OrdemCarregamentoPedidoBO
                    .GetListPorOrdemCarregamentoAsync(OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento))
                    .Count() == 0)
                {
                    DCUtils.MostraMensagem(Resource.String.MSG_ORDEMCARREGAMENTO_SEMITEMFINALIZAR);
                    ControlesDaTela(true);
                    return;
                }
            }

            
            // When the form validates and differs from the stored order, the confirmation
            // offers to save or to leave without saving.
            if (AssociaValoresCampos() && await AlterouRegistro(OrdemCarregamentoController.OrdemCarregamento)) {
                this.abreConfirmacao(Resource.String.REGRA_Atencao, Resource.String.MSG_GERAL_ALTEROU_REGISTRO, (s, a) => {
                    Salvar(callback: (bool salvou) =>
                    {
                        if (salvou) {
                            base.OnBackPressed();
                        }
                    });
                }, (s, a) => {
                    base.OnBackPressed();
                });
            }
            else {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Returns true when the given order is null, when the lookup by its id returns null, when
        /// any of partner, status, type or carrier description differs, or when the lookup throws.
        /// </summary>
        public async Task<bool> AlterouRegistro(OrdemCarregamento OrdemCarregamento) {
            try {
                if (OrdemCarregamento == null)
                    return true;

                var ordemCarregamentoBanco = await this.OrdemCarregamentoBO.GetAsync(OrdemCarregamento.IDOrdemCarregamento, true, false);
                if (ordemCarregamentoBanco == null) {
                    return true;
                }

                if (!ordemCarregamentoBanco.IDParceiro.Equals(OrdemCarregamento.IDParceiro))
                    return true;
                if (!ordemCarregamentoBanco.Status.Equals(OrdemCarregamento.Status))
                    return true;
                if (!ordemCarregamentoBanco.TipoOrdemCarregamento.Equals(OrdemCarregamento.TipoOrdemCarregamento))
                    return true;
                // Null and empty carrier descriptions count as equal, so a stored null against an
                // empty field is not a change.
                if (!(ordemCarregamentoBanco.DescricaoTransportadora ?? "").Equals(OrdemCarregamento.DescricaoTransportadora ?? ""))
                    return true;

                return false;
            }
            catch (Exception ex) {
                string er = ex.Message;
                return true;
            }
        }
        /// <summary>
        /// True once the shared order has a real id, meaning it exists in the database.
        /// </summary>
        public bool OrdemCarregamentoJaFoiSalvo() {
            return OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento != -1;
        }

        public bool ValidarOrdemCarregamento(OrdemCarregamento ordemCarregamento) {
            return true;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
            // The id is refreshed from the shared order, which may have changed while the other
            // screen was open.
            IDOrdemCarregamento = OrdemCarregamentoController.OrdemCarregamento.IDOrdemCarregamento;
            
            if (IDOrdemCarregamento != -1) {
                // Reloads the stored order and its attributes so the menu rebuilt below reflects
                // its current status.
                OrdemCarregamentoController.OrdemCarregamento = await OrdemCarregamentoBO.GetAsync(IDOrdemCarregamento, false, false);
                OrdemCarregamentoBO.CarregaAtributos(OrdemCarregamentoController.OrdemCarregamento);
            }
            // The menu is invalidated so the framework rebuilds it from a cleared menu.
            InvalidateOptionsMenu();
            
            base.OnActivityResult(requestCode, resultCode, data);

            // The validation list is rebuilt after returning from the other screen.
            FormElements = el.ItensMenu(ovTL_Parent);
            
        }


        /// <summary>
        /// Builds the report in memory in the order Begin, CreateReport, End, then returns its
        /// bytes; for example an order with Codigo 42 is named OrdemCarregamento_42.pdf.
        /// </summary>
        private async Task<byte[]> RecuperaRelatorio(OrdemCarregamento ordemCarregamento) {

            OrdemCarregamentoPDF pdf = new OrdemCarregamentoPDF(this, string.Format("OrdemCarregamento_{0}.pdf", ordemCarregamento.Codigo));
            pdf.BeginPDF();
            await pdf.CreateReport(ordemCarregamento);
            pdf.EndPDF();
            return pdf.GetContent();
        }
    }
}
