/*
 * Drives an Android screen for creating or editing a planting plan for one partner, where the user
 * picks season, property, field, planting type and cultivar from popup selectors and types areas,
 * dates and seed data. OnCreate reads ids from the Intent, shows or hides optional sections based
 * on branch parameters, wires the handlers and awaits Inicializa, which fills the form from a
 * stored plan when an id was passed. Each selector handler clears the lists and fields that depend
 * on its choice, so the next pick reloads them. Salvar validates, then either builds a new
 * PlanoPlantio or updates the loaded one only when AlterouRegistro finds a difference, with
 * AssociaValores copying the form into it. Lease data lives in public static fields so it outlives
 * this instance and is read back when saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.croqui;
using com.pelnedex.crm.activities.propriedade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.planocultivo;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.croqui;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.contracts.questionarioaplicado;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.planodecultivo
{
    [Activity(Label = "PlanoCultivoActivity")]
    public class PlanoCultivoActivity : CRMActivity
    {
        /// <summary>
        /// Current picks from the popup selectors. When a stored plan is opened,
        /// InicializaSelecionados rebuilds them from the plan's fields instead.
        /// </summary>
        private Talhao talhaoSelecionado;
        private TipoPlantio tipoPlantioSelecionado;
        private Cultivar cultivarSelecionado;
        private VinculoImobiliario propriedadeSelecionado;
        private Safra safraSelecionado;

        /// <summary>
        /// Plan being edited or just created. It is static, so one instance is shared by every
        /// PlanoCultivoActivity and other classes can read it; Salvar replaces it with a new object
        /// for a new plan.
        /// </summary>
        public static PlanoPlantio planoPlantio;
        /// <summary>
        /// Partner, attendance and plan ids parsed from Intent string extras in OnCreate.
        /// idPlanoPlantio stays null for a new plan until the first successful save assigns it.
        /// </summary>
        private long idParceiro;
        private long? idAtendimento;
        private long? idPlanoPlantio;
        private IPlanoPlantioRepository planoPlantioRep = arquitetura.repository.planoplantio.PlanoPlantioRepository.Instance;

        private ISafraRepository safraRep = arquitetura.repository.safra.SafraRepository.Instance;

        private IPropriedadeRepository propriedadeRep = arquitetura.repository.propriedade.PropriedadeRepository.Instance;

        /// <summary>
        /// Lease data for the plan, kept static so it is shared across instances and reachable from
        /// other classes. OnCreate clears it only for a new plan with no saved state; Inicializa
        /// loads it from a stored plan; AssociaValores and AlterouRegistro read it back.
        /// </summary>
        public static string parceiroArrendatario_nome;
        public static long? idParceiroArrendatario;
        public static decimal? quantidadeProducao;
        public static decimal? percentualProducao;
        public static decimal? valorArrendamento;
        /// <summary>
        /// Set from the ASSISTTEC_REQUER_PROPRIEDADE parameter; when true, the field pickers refuse
        /// to open until a property is chosen.
        /// </summary>
        private bool requerPropriedade;

        /// <summary>
        /// Unit codes passed to ArrendamentoActivity. They stay empty until a season is picked or a
        /// stored plan is loaded.
        /// </summary>
        string siglaUnidMedProdutividade = "";
        string siglaUnidMedArea = "";

        /// <summary>
        /// Evaluated when the instance is constructed, from the static attendance in
        /// RegraAtendimento. It controls whether the save and delete menu items appear and is
        /// passed to the form preparation in OnCreate.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo =
            RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// Seasons from the most recent Safra click. Salvar searches it to set the context season,
        /// so it only holds data after the season selector has been opened.
        /// </summary>
        private List<Safra> listSelectorSafra = new List<Safra>();
        private IQuestionarioAplicadoRepository questionarioAplicadoDao = QuestionarioAplicadoRepository.Instance;
        /// <summary>
        /// Cached selector lists. A null or empty list makes the matching click handler reload it,
        /// and handlers set a list to null when an earlier choice it depends on changes.
        /// </summary>
        private List<VinculoImobiliario> listSelectorPropriedade;
        private List<Talhao> listSelectorTalhao;
        /// <summary>
        /// Field that was selected before the current one. The field and property handlers use it
        /// to tell a description filled in automatically from one typed by the user.
        /// </summary>
        private Talhao talhaoSelecionadoAnterior;
        private List<TipoPlantio> listSelectorTipoPlantio;
        private List<Cultivar> listSelectorCultivar;
        /// <summary>
        /// Receives the remaining area from RegraPlanoCultivo.ValidaArea and is only used to build
        /// the error message when that check fails.
        /// </summary>
        private decimal areaRestante;
        private IMenu menu;
        public PlanoCultivoActivity() : base(2131558503, "", false, false)
        {
        }

        #region OVERRIDES ONG
        /// <summary>
        /// View accessors for the layout. Each one calls FindViewById on every access and caches
        /// nothing, so they return valid views only after SetContentView has run in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.tbl_Parent);
        private LinearLayout ovTLL_DadosSemente => FindViewById<LinearLayout>(Resource.Id.tll_DadosSemente);
        private LinearLayout ovLL_Florada => FindViewById<LinearLayout>(Resource.Id.ll_Florada);
        private LinearLayout ovLL_Espacamento => FindViewById<LinearLayout>(Resource.Id.ll_Espacamento);
        private LinearLayout ovLL_EspacamentoLinha => FindViewById<LinearLayout>(Resource.Id.ll_EspacamentoLinha);
        private EditText ovTXT_Safra => FindViewById<EditText>(Resource.Id.txt_Safra);
        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.txt_Propriedade);
        private TextView ovTV_Area => FindViewById<TextView>(Resource.Id.tv_Area);
        private EditText ovTXT_Area => FindViewById<EditText>(Resource.Id.txt_Area);
        private EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.txt_Descricao);
        private EditText ovTXT_TipoPlantio => FindViewById<EditText>(Resource.Id.txt_TipoPlantio);
        private EditText ovTXT_Cultivar => FindViewById<EditText>(Resource.Id.txt_Cultivar);
        private EditText ovTXT_AreaPlantio => FindViewById<EditText>(Resource.Id.txt_AreaPlantio);
        private TextView ovTV_AreaPlantio => FindViewById<TextView>(Resource.Id.tv_AreaPlantio);
        private EditText ovTXT_ProdutividadePrevista => FindViewById<EditText>(Resource.Id.txt_ProdutividadePrevista);
        private TextView ovTV_ProdutividadePrevista => FindViewById<TextView>(Resource.Id.tv_ProdutividadePrevista);
        private EditText ovTXT_Producao => FindViewById<EditText>(Resource.Id.txt_Producao);
        private TextView ovTV_Producao => FindViewById<TextView>(Resource.Id.tv_Producao);
        private EditText ovTXT_PrevisaoPlantio => FindViewById<EditText>(Resource.Id.txt_PrevisaoPlantio);
        private EditText ovTXT_PrevisaoColheita => FindViewById<EditText>(Resource.Id.txt_PrevisaoColheita);
        private EditText ovTXT_Semeadura => FindViewById<EditText>(Resource.Id.txt_Semeadura);
        private TextView ovTV_Semeadura => FindViewById<TextView>(Resource.Id.tv_Semeadura);
        private EditText ovTXT_Espacamento => FindViewById<EditText>(Resource.Id.txt_Espacamento);
        private TextView ovTV_Espacamento => FindViewById<TextView>(Resource.Id.tv_Espacamento);
        private EditText ovTXT_EspacamentoLinha => FindViewById<EditText>(Resource.Id.txt_EspacamentoLinha);
        private TextView ovTV_EspacamentoLinha => FindViewById<TextView>(Resource.Id.tv_EspacamentoLinha);
        private EditText ovTXT_Florada => FindViewById<EditText>(Resource.Id.txt_Florada);
        private EditText ovTXT_VencimentoSemente => FindViewById<EditText>(Resource.Id.txt_VencimentoSemente);
        private EditText ovTXT_LoteSemente => FindViewById<EditText>(Resource.Id.txt_LoteSemente);
        private EditText ovTXT_SubloteSemente => FindViewById<EditText>(Resource.Id.txt_SubloteSemente);
        private EditText ovTXT_NotaSemente => FindViewById<EditText>(Resource.Id.txt_NotaSemente);
        private EditText ovTXT_QuantidadeSemente => FindViewById<EditText>(Resource.Id.txt_QuantidadeSemente);
        private CheckBox ovCB_AreaSemente => FindViewById<CheckBox>(Resource.Id.cb_Semente);
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.txt_Observacao);
        #endregion

		/// <summary>
		/// Sets up the screen. The order matters: the layout must exist before any ov accessor is
		/// used, and Inicializa must finish before FormElements is built from the filled table.
		/// </summary>
		protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops here when FechandoActivity reports the activity is closing, so no layout or
            // data loading happens.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_planocultivo);

            // Ids arrive as string extras. idParceiro is converted unconditionally, while the
            // attendance and plan ids are set only when their extra is non-empty, so a missing id
            // stays null.
            idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            if (!Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
                idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));

            if (!Intent.GetStringExtra("idPlanoPlantio").IsNullOrEmpty())
                idPlanoPlantio = Convert.ToInt64(Intent.GetStringExtra("idPlanoPlantio"));

            // Clears the static lease data only for a brand-new plan opened fresh (no plan id and
            // no saved Bundle). Otherwise values left by an earlier instance or by the lease
            // screen would leak into this plan.
            if (idPlanoPlantio == null && bundle == null)
            {
                parceiroArrendatario_nome = null;
                idParceiroArrendatario = null;
                quantidadeProducao = null;
                percentualProducao = null;
                valorArrendamento = null;
            }

            // Each optional section starts hidden and is shown only when its branch parameter
            // equals "1". A null parameter falls back to "0", so a missing setting keeps the
            // section hidden.
            ovTLL_DadosSemente.Visibility = ViewStates.Gone;
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPOS_DETALHESEMENTE_PLANOPLANTIO", CRM.DAO.Contexto.Instance.IDFilial, true) ?? "0").Equals("1"))
            {
                ovTLL_DadosSemente.Visibility = ViewStates.Visible;
            }

            ovLL_Florada.Visibility = ViewStates.Gone;
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_DATAFLORADA", CRM.DAO.Contexto.Instance.IDFilial, true) ?? "0").Equals("1"))
            {
                ovLL_Florada.Visibility = ViewStates.Visible;
            }

            ovLL_EspacamentoLinha.Visibility = ViewStates.Gone;
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_ESPACAMENTONALINHA", CRM.DAO.Contexto.Instance.IDFilial, true) ?? "0").Equals("1"))
            {
                ovLL_EspacamentoLinha.Visibility = ViewStates.Visible;
            }

            // Selector fields respond to Click, not to focus. Area and expected productivity
            // recompute production on any focus change, so production follows the typed values as
            // the user moves between the two fields.
            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTV_Area.Click += ovTV_Area_Click;
            ovTXT_Area.Click += ovTXT_Area_Click;
            ovTXT_TipoPlantio.Click += ovTXT_TipoPlantio_Click;
            ovTXT_Cultivar.Click += ovTXT_Cultivar_Click;
            ovTXT_AreaPlantio.FocusChange += AtualizaProducao_FocusChange;
            ovTXT_ProdutividadePrevista.FocusChange += AtualizaProducao_FocusChange;
            ovTXT_PrevisaoPlantio.Click += ovTXT_PrevisaoPlantio_Click;

            if ((DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", CRM.DAO.Contexto.Instance.IDFilial, false) ?? "0") == "1")
            {
                requerPropriedade = true;
            }

            // Initial unit labels come from the configuration entries for seeding, seeding area
            // and spacing, looked up by code. With null-conditional access, a missing unit leaves
            // an empty description inside the parentheses. AtualizaTitulosUnidadeMedida later
            // replaces these labels with the season's units.
            var sementeUnidade = new UnidadeDeMedidaBO().GetPorSigla(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.SEMEADURA)?.Valor);
            var sementeAreaUnidade = new UnidadeDeMedidaBO().GetPorSigla(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.SEMEADURAAREA)?.Valor);
            var espacamentoUnidade = new UnidadeDeMedidaBO().GetPorSigla(new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.ESPACAMENTO)?.Valor);
            
            ovTV_Semeadura.Text = $"{GetString(Resource.String.DataEntryWithUnit_Semeadura)} ({sementeUnidade?.Descricao}/{sementeAreaUnidade?.Descricao})";
            ovTV_Espacamento.Text = $"{GetString(Resource.String.DataEntryWithUnit_Espacamento)} ({espacamentoUnidade?.Descricao})";
            ovTV_EspacamentoLinha.Text = $"{GetString(Resource.String.DataEntry_EspacamentoNaLinha)} ({espacamentoUnidade?.Descricao})";

            // Underlines the field label so it looks like a link; its click opens the field lookup
            // screen.
            ovTV_Area.PaintFlags = PaintFlags.UnderlineText;

            // Awaited so a stored plan is loaded and its labels set before FormElements is
            // collected and validation is prepared below.
            await Inicializa();
                
            FormElements = el.ItensMenu(ovTBL_Parent, true, true);

            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            // Placeholders in every form label are replaced with the configured area unit and the
            // productivity unit code, e.g. a label containing MEDIDA_AREA gets the area unit from
            // MobileContext.
            var unidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            var unidadeMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

            foreach (var itemForm in FormElements)
            {
                // Troca a sigla da área na descrição dos campos, se necessário.
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_AREA", unidadeMedidaArea);
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", unidadeMedidaProdutividade);
            }
        }

        /// <summary>
        /// Date picker for the planting forecast. It opens at the date already typed or, when the
        /// text does not parse, at the context's current date and time. Both picking and clearing
        /// recompute the harvest forecast.
        /// </summary>
        void ovTXT_PrevisaoPlantio_Click(object sender, EventArgs e)
        {
            var ie = ((TextView) (EditText) sender).Text.ParseDateTime();
            var data = ie ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
            var datePickerDialog = new DatePickerDialog(this, (picker, arg) =>
            {
                data = arg.Date;
                (sender as EditText).Text = arg.Date.ToShortDateString();
                CalculaPlanoCultivo();
            }, data.Year, data.Month - 1, data.Day);
            // The dialog's second button is relabelled as a clear action and empties the planting
            // date instead of cancelling.
            datePickerDialog.SetButton2(GetString(Resource.String.LBL_Limpar), (s1, s2) =>
            {
                (sender as EditText).Text = "";
                CalculaPlanoCultivo();
            });
            datePickerDialog.Show();
        }

        /// <summary>
        /// Derives the harvest forecast from the chosen cultivar and the planting date text. When
        /// RegraPlanoCultivo returns no date, for example with no cultivar or an empty planting
        /// date, the harvest field is cleared rather than left stale.
        /// </summary>
        void CalculaPlanoCultivo()
        {
            var dataPrevistaColheita = RegraPlanoCultivo.CalculaDataPrevisaoColheita(cultivarSelecionado, ovTXT_PrevisaoPlantio.Text);
            if (dataPrevistaColheita.HasValue)
            {
                ovTXT_PrevisaoColheita.Text = dataPrevistaColheita.Value.ToShortDateString();
            }
            else
            {
                ovTXT_PrevisaoColheita.Text = null;
            }
        }

        /// <summary>
        /// Opens ConsultaTalhaoActivity with request code 1, so OnActivityResult knows to drop the
        /// cached field list. It opens when no property is required, or when a property with a
        /// non-zero idPropriedade is selected; otherwise a required-field message names the
        /// property.
        /// </summary>
        void ovTV_Area_Click(object sender, EventArgs e)
        {
            if (!requerPropriedade || (propriedadeSelecionado != null && propriedadeSelecionado.idPropriedade != 0))
            {
                var intent = new Intent(this, typeof(ConsultaTalhaoActivity));
                // Without a selected property, "-1" is sent for both the property and link ids.
                intent.PutExtra("idVinculoImobiliario", propriedadeSelecionado?.idVinculoImobiliario.ToString() ?? "-1")
                    .PutExtra("idParceiro", idParceiro.ToString())
                    .PutExtra("idPropriedade", propriedadeSelecionado?.idPropriedade.ToString() ?? "-1");
                StartActivityForResult(intent, 1);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty,
                    GetString(Resource.String.DefaultMessageRules_FieldRequired,
                        GetString(Resource.String.CRMMobile_Propriedade)), DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Keeps the menu reference and sets item visibility. Save appears only when retroactive
        /// editing is allowed; delete also requires an existing plan (idPlanoPlantio set), so a new
        /// plan never shows delete.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.menu = menu;

            MenuInflater.Inflate(Resource.Menu.MenuIncl_Padrao, menu);

            menu.FindItem(Resource.Id.action_save).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_delete).SetVisible(idPlanoPlantio.HasValue && permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.action_finish).SetVisible(true);
            menu.FindItem(Resource.Id.action_questionarioPosPlantio).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Identifica o item do menu que foi selecionado e executa as funções correspondentes.
        /// </summary>
        /// <param name="item">Item do menu selecionado.</param>
        /// <returns>True: processou item do menu. False: Não encontrou o item do menu selecionado.</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The screen closes only when Salvar returns true, so a failed validation or save
                // keeps the user's input on screen.
                case Resource.Id.action_save:
                    if (Salvar())
                    {
                        Finish();
                    }
                    break;

                // Before deleting, looks for a questionnaire for the same season that blocks the
                // deletion. The attendance's in-memory list is checked first, and the repository
                // only when nothing matched there.
                case Resource.Id.action_delete:

                    QuestionarioAplicado questionario = null;
                    QuestionarioAplicado questionarioAplicado = null;
                    if (RegraAtendimento.atendimento.listQuestionario != null && RegraAtendimento.atendimento.listQuestionario.Count > 0)
                    {
                        // Takes the first questionnaire with the plan's season that is either not
                        // pending or marked excluded. An excluded but still pending match is
                        // returned here yet does not block, because the check below needs pendente
                        // to be false.
                        questionario = RegraAtendimento.atendimento.listQuestionario.Where(
                            x => (!x.pendente || x.excluido) && x.idSafra == planoPlantio.idSafra
                        ).FirstOrDefault();

                        // This compares the questionnaire's field id with the plan id; the match
                        // is marked as deleted only once the deletion succeeds.
                        questionarioAplicado = RegraAtendimento.atendimento.listQuestionario
                            .Where(
                                o => o.idTalhao == planoPlantio.idPlanoPlantio
                            ).FirstOrDefault();
                    }

                    if (questionario == null)
                    {
                        // When the screen was opened without an attendance id, 0 is passed.
                        questionario = questionarioAplicadoDao.findQuestionarios(idParceiro, RegraAtendimento.atendimento.dataInicio, new string[] { planoPlantio.idSafra.ToString() }, idAtendimento.GetValueOrDefault()).Where(
                            x => !x.pendente  && x.idSafra == planoPlantio.idSafra
                        ).FirstOrDefault();
                    }

                    // A non-pending questionnaire for the season blocks deletion with the
                    // QUESTA_EMITIDO message. Example: a match with pendente = false stops here;
                    // one with pendente = true and excluido = true goes on to the confirmation.
                    if (questionario != null && !questionario.pendente)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.QUESTA_EMITIDO, DCMessagePosition.Bottom);
                        break;
                    }

                    // Deletion waits for the user's confirmation. On success, the attendance
                    // questionnaire found above is flagged excluido and the screen closes; a
                    // failed Excluir leaves both untouched.
                    abreConfirmacao(Resource.String.CRMMobile_Excluir, Resource.String.CRMMobile_Exclamacao_Excluir,
                        (s1, e1) => { if (Excluir()) { if (questionarioAplicado != null) { questionarioAplicado.excluido = true; } Finish(); } },
                        (s1, e1) => { },
                        false, false);

                    break;

                // The lease screen opens only after a season has been chosen, because the unit
                // codes it receives are set when the season is picked. It uses request code 0,
                // which OnActivityResult does not treat specially.
                case Resource.Id.action_finish:
                    if (ovTXT_Safra.Text != "")
                    {
                        var i = new Intent(this, typeof(ArrendamentoActivity));
                        i.PutExtra("siglaUnidMedArea", this.siglaUnidMedArea);
                        i.PutExtra("siglaUnidMedProdutividade", this.siglaUnidMedProdutividade);
                        StartActivityForResult(i, 0);
                    }
                    else
                    {
                        DCUtils.MostraMensagem("Arrendamento","Preencha o campo Safra.", DCMessagePosition.Bottom);
                    }
                    break;

                // Saves before opening point collection, so idPlanoPlantio is set afterwards, even
                // for a new plan, before .Value is read. The attendance's plan list is reloaded
                // for the partner so it includes this save.
                case Resource.Id.action_questionarioPosPlantio:
                    if (Salvar())
                    {
                        RegraAtendimento.atendimento.listPlanoPlantio =
                            planoPlantioRep.findPlanoPlantio(idParceiro, null, null);
                        var pontos = CroquiRepository.Instance.findCroquiPontoDoPlanoCultivo(idPlanoPlantio.Value);

                        Intent intent = new Intent(this, typeof(ColetaPontosActivity));
                        // The croqui id is passed only when points already exist for this plan;
                        // otherwise null is sent.
                        intent.PutExtra("idCroqui", (pontos != null && pontos.Count > 0) ? planoPlantio.idPlanoPlantio.ToString() : null);
                        intent.PutExtra("idPlanoPlantio", planoPlantio.idPlanoPlantio.ToString());
                        intent.PutExtra("descricao", ((object)planoPlantio.descricao).ToString());
                        intent.PutExtra("tableCroqui", "TALHAO");
                        intent.PutExtra("idParceiro", idParceiro.ToString());
                        intent.PutExtra("tableCroquiPonto", "TALHAOPONTO");
                        intent.PutExtra("croquiArea", true.ToString());
                        StartActivityForResult(intent, 0);
                    }
                    break;
            }

            // Every branch falls through to the base implementation, whose result is returned
            // whether or not the item was handled here.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Deletes the current plan through RegraPlanoCultivo and always shows the returned
        /// message. The returned success flag is passed on to the caller. Any exception is reported
        /// through DCUtils.EnviaInsights, its message is shown, and false is returned, so the
        /// caller neither marks the questionnaire nor closes the screen.
        /// </summary>
        private bool Excluir()
        {
            try
            {
                var resultado = RegraPlanoCultivo.Excluir(planoPlantio.idPlanoPlantio, false);                
                DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.Bottom);

                return resultado.Item1;

            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.Bottom);
                return false;
            }
        }

        /// <summary>
        /// Reloads the group's seasons for the attendance start date on every click, with no
        /// caching, then opens the selector.
        /// </summary>
        async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            listSelectorSafra = await DroidUtils.ExecuteTask<List<Safra>>(() =>
            {
                return safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(),
                    RegraAtendimento.atendimento.dataInicio, false, false);
            });

            abreSeletorPopup(Resource.String.LBL_Selecionar, listSelectorSafra, (View)sender,
                (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    safraSelecionado = ObjectTypeHelper.Cast<Safra>(item);
                    ((EditText)sender).Text = safraSelecionado.descricao;

                    // Planting types and cultivars are loaded per season, so their cached lists
                    // and texts are cleared to force a reload for the new season.
                    listSelectorTipoPlantio = null;
                    listSelectorCultivar = null;

                    ovTXT_TipoPlantio.Text = null;
                    ovTXT_Cultivar.Text = null;

                    // Unit labels follow the selected season's units, so they are refreshed on
                    // every season change.
                    AtualizaTitulosUnidadeMedida();
                },
                () => DBNull.Value);
        }

        /// <summary>
        /// Copies the season's productivity unit code and the configured area unit into the fields
        /// sent to the lease screen, then rewrites the area, productivity, production, seeding and
        /// spacing labels with those units. Validation is prepared again because the labels it uses
        /// have changed.
        /// </summary>
        void AtualizaTitulosUnidadeMedida()
        {
            siglaUnidMedProdutividade = safraSelecionado.siglaUnidMedProdutividade;
            siglaUnidMedArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();

            ovTV_AreaPlantio.Text = GetString(Resource.String.DataEntryWithUnit_Plantio).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovTV_ProdutividadePrevista.Text = GetString(Resource.String.DataEntryWithUnit_ProdutividadePrevista).Replace("MEDIDA_PRODUTIVIDADE", safraSelecionado.siglaUnidMedProdutividade).Replace("MEDIDA_AREA", MobileContext.Instance.getUnidadeMedidaAreaConfig());
            ovTV_Producao.Text = GetString(Resource.String.DataEntryWithUnit_Producao).Replace("MEDIDA_PRODUTIVIDADE", safraSelecionado.siglaUnidMedProdutividade);
            ovTV_Semeadura.Text = $"{GetString(Resource.String.DataEntryWithUnit_Semeadura)} ({safraSelecionado.siglaUnidMedSemeadura}/{safraSelecionado.siglaUnidMedSemeaduraArea})";
            ovTV_Espacamento.Text = $"{GetString(Resource.String.DataEntryWithUnit_Espacamento)} ({safraSelecionado.siglaUnidMedEspacamento})";
            ovTV_EspacamentoLinha.Text = $"{GetString(Resource.String.DataEntry_EspacamentoNaLinha)} ({safraSelecionado.siglaUnidMedEspacamento})";

            fv.PrepareValidation(FormElements, false);
        }

        /// <summary>
        /// Loads the partner's active, non-blocked properties once and reuses the list on later
        /// clicks while it is non-empty.
        /// </summary>
        async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if ((listSelectorPropriedade ?? new List<VinculoImobiliario>()).Count == 0)
            {
                listSelectorPropriedade = await DroidUtils.ExecuteTask<List<VinculoImobiliario>>(() =>
                {
                    return VinculoImobiliarioRepository.Instance.FindPropriedadesParceiroAssistenciaTecnica(idParceiro, onlyAtiva:true, excludeBlock:true);
                });
            }

            abreSeletorPopup(Resource.String.CRMMobile_Propriedade, listSelectorPropriedade, (View)sender,
                (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    propriedadeSelecionado = ObjectTypeHelper.Cast<VinculoImobiliario>(item);
                    ((EditText)sender).Text = propriedadeSelecionado.propriedade_descricao;

                    // Fields belong to a property, so a new property drops the cached field list
                    // and the chosen field's text.
                    listSelectorTalhao = null;
                    ovTXT_Area.Text = null;

                    // Clears the description only when no earlier field was recorded, or when it
                    // still equals the current field's name, i.e. it was auto-filled. A
                    // description typed by the user survives a property change.
                    if (talhaoSelecionadoAnterior == null ||
                        ((talhaoSelecionado != null) && ovTXT_Descricao.Text.TrimIfNotNull().Equals(talhaoSelecionado.descricao.TrimIfNotNull())))
                    {
                        ovTXT_Descricao.Text = null;
                        talhaoSelecionadoAnterior = null;
                    }
                },
                () => DBNull.Value);
        }

        /// <summary>
        /// Field picker. It needs a season (checked by the text being empty) and, when
        /// requerPropriedade is set, a property. Without a property the repository is asked with
        /// idPropriedade -1.
        /// </summary>
        async void ovTXT_Area_Click(object sender, EventArgs e)
        {
            if (ovTXT_Safra.Text == "")
            {
                DCUtils.MostraMensagem("Plano Cultivo",
                    "Preencha o Campo Safra!", DCMessagePosition.Bottom);
            }
            else if (requerPropriedade && propriedadeSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty,
                    GetString(Resource.String.DefaultMessageRules_FieldRequired,
                        GetString(Resource.String.CRMMobile_Propriedade)), DCMessagePosition.Bottom);
            }
            else
            {
                if ((listSelectorTalhao ?? new List<Talhao>()).Count == 0)
                {
                    listSelectorTalhao = await DroidUtils.ExecuteTask<List<Talhao>>(() =>
                    {
                        return propriedadeRep.findTalhaoDaPropriedade(propriedadeSelecionado != null ? propriedadeSelecionado.idPropriedade : -1, idParceiro);
                    });
                }

                abreSeletorPopup(Resource.String.CRMMobile_Talhao, listSelectorTalhao, (View)sender,
                    (s1, e1) =>
                    {
                        var item = e1.Parent.GetItemAtPosition(e1.Position);
                        // The outgoing field is kept in talhaoSelecionadoAnterior before being
                        // replaced, so the description check below can compare against it.
                        talhaoSelecionadoAnterior = talhaoSelecionado;
                        talhaoSelecionado = ObjectTypeHelper.Cast<Talhao>(item);
                        ((EditText)sender).Text = talhaoSelecionado.descricao;

                        // Overwrites the description with the new field's name only when there was
                        // no previous field, the description is empty, or it still matches the
                        // previous field's name. Example: with field A picked and the description
                        // still "A", choosing B sets "B"; if the user had typed "North plot", it
                        // stays.
                        if (talhaoSelecionadoAnterior == null || ovTXT_Descricao.Text.IsNullOrEmpty() ||
                            ovTXT_Descricao.Text.TrimIfNotNull().Equals(talhaoSelecionadoAnterior.descricao.TrimIfNotNull()))
                        {
                            ovTXT_Descricao.Text = talhaoSelecionado.descricao;
                        }

                        // Picking a field fills the planting area with the remaining free area and
                        // validates it.
                        AtualizaAreaRestante();
                    },
                    () => DBNull.Value);
            }
        }

        /// <summary>
        /// Planting types depend on the season, so a season must be chosen; otherwise a
        /// required-field message is shown. The list is loaded once per season and cached.
        /// </summary>
        async void ovTXT_TipoPlantio_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                if ((listSelectorTipoPlantio ?? new List<TipoPlantio>()).Count == 0)
                {
                    listSelectorTipoPlantio = await DroidUtils.ExecuteTask<List<TipoPlantio>>(() =>
                    {
                        return safraRep.findTipoDePlantioDaCultura(safraSelecionado.idSafra, null);
                    });
                }

                abreSeletorPopup(Resource.String.CRMMobile_Tipo_De_Plantio, listSelectorTipoPlantio, (View)sender,
                    (s1, e1) =>
                    {
                        var item = e1.Parent.GetItemAtPosition(e1.Position);
                        tipoPlantioSelecionado = ObjectTypeHelper.Cast<TipoPlantio>(item);
                        ((EditText)sender).Text = tipoPlantioSelecionado.descricao;

                        // A new planting type drops the cached cultivar list so the next cultivar
                        // click queries again.
                        listSelectorCultivar = null;
                    },
                    () => DBNull.Value,
                    null,
                    (s1, e1) =>
                    {
                        tipoPlantioSelecionado = null;
                        listSelectorCultivar = null;
                    });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty,
                    GetString(Resource.String.DefaultMessageRules_FieldRequired,
                        GetString(Resource.String.LBL_Selecionar)), DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Cultivar picker, also requiring a season. Picking a cultivar recomputes the harvest
        /// forecast, since that date depends on the cultivar.
        /// </summary>
        async void ovTXT_Cultivar_Click(object sender, EventArgs e)
        {

            if (safraSelecionado != null)
            {
                if ((listSelectorCultivar ?? new List<Cultivar>()).Count == 0)
                {
                    listSelectorCultivar = await DroidUtils.ExecuteTask<List<Cultivar>>(() =>
                    {
                        return safraRep.findCultivaresDaCultura(safraSelecionado.idSafra, null, null, null);
                    });
                }

                abreSeletorPopup(Resource.String.CRMMobile_Cultivar, listSelectorCultivar, (View)sender,
                    (s1, e1) =>
                    {
                        var item = e1.Parent.GetItemAtPosition(e1.Position);
                        cultivarSelecionado = ObjectTypeHelper.Cast<Cultivar>(item);
                        ((EditText)sender).Text = cultivarSelecionado.descricao;
                        CalculaPlanoCultivo();
                    },
                    () => DBNull.Value);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty,
                    GetString(Resource.String.DefaultMessageRules_FieldRequired,
                        GetString(Resource.String.LBL_Selecionar)), DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Fires on both focus gain and loss; recomputing production each time is harmless because
        /// it only derives text from the two fields.
        /// </summary>
        void AtualizaProducao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            AtualizaProducao();
        }

        /// <summary>
        /// Loads a stored plan when a plan id was passed and fills every field from it. For a new
        /// plan it only computes production. Exceptions are reported through DCUtils.EnviaInsights
        /// and shown as a message instead of crashing OnCreate.
        /// </summary>
        private async Task Inicializa()
        {
            try
            {
                if (idPlanoPlantio != null)
                {
                    var retornoFindPlanoPlantio = await RegraPlanoCultivo.FindPlanoPlantioAsync(idParceiro, idPlanoPlantio);
                    // The lookup's message is shown whether or not it succeeded. On failure the
                    // method returns before AtualizaProducao, so the form stays empty.
                    DCUtils.MostraMensagem(string.Empty, retornoFindPlanoPlantio.Item3, DCMessagePosition.Bottom);
                    if (!retornoFindPlanoPlantio.Item2)
                    {
                        return;
                    }

                    planoPlantio = retornoFindPlanoPlantio.Item1;
                    if (planoPlantio != null)
                    {
                        // An existing plan's season, property, field, planting area, type and
                        // cultivar cannot be changed here, so their inputs are disabled before
                        // being filled.
                        DesabilitaCampos();
                        InicializaSelecionados(planoPlantio);
                        ovTXT_Safra.Text = planoPlantio.safra_descricao;
                        ovTXT_Propriedade.Text = planoPlantio.propriedade_descricao;
                        // Shows the resolved field's name and falls back to the description stored
                        // on the plan when the field was not found among the property's fields.
                        ovTXT_Area.Text = talhaoSelecionado?.descricao;
                        if (ovTXT_Area.Text.IsNullOrEmpty())
                            ovTXT_Area.Text = planoPlantio.talhao_descricao;
                        if (planoPlantio.idTipoPlantio != null)
                        {
                            // With a stored type id, the name is read from the season's planting
                            // types; otherwise the stored description is used. The cultivar
                            // follows the same pattern below.
                            ovTXT_TipoPlantio.Text = safraRep
                                .findTipoDePlantioDaCultura(planoPlantio.idSafra, planoPlantio.idTipoPlantio.Value)
                                .Select(s => s.descricao).FirstOrDefault();
                        }
                        else
                        {
                            ovTXT_TipoPlantio.Text = planoPlantio.tipoPlantio_descricao;
                        }

                        if (planoPlantio.idCultivar != null)
                        {
                            ovTXT_Cultivar.Text = safraRep.findCultivar(planoPlantio.idCultivar.Value).descricao;
                        }
                        else
                        {
                            ovTXT_Cultivar.Text = planoPlantio.cultivar_descricao;
                        }

                        ovTXT_Observacao.Text = planoPlantio.observacao;
                        ovTXT_Descricao.Text = planoPlantio.talhao_descricao;
                        ovTXT_AreaPlantio.Text = planoPlantio.area.ToMetros();
                        ovTXT_ProdutividadePrevista.Text = planoPlantio.produtividadePrevista.ToKG();
                        ovCB_AreaSemente.Checked = planoPlantio.semente;
                        ovTXT_PrevisaoPlantio.Text = planoPlantio.dataPlantio.HasValue ? planoPlantio.dataPlantio.Value.ToShortDateString() : null;
                        ovTXT_PrevisaoColheita.Text = planoPlantio.dataColheita.HasValue ? planoPlantio.dataColheita.Value.ToShortDateString() : null;
                        ovTXT_Espacamento.Text = planoPlantio.espacamento.HasValue ? planoPlantio.espacamento.Value.ToMetros() : null;
                        ovTXT_EspacamentoLinha.Text = planoPlantio.espacamentoNaLinha.HasValue ? planoPlantio.espacamentoNaLinha.Value.ToMetros() : null;
                        ovTXT_Semeadura.Text = planoPlantio.semeadura.HasValue ? planoPlantio.semeadura.Value.ToMetros() : null;
                        ovTXT_SubloteSemente.Text = planoPlantio.subloteSemente;
                        ovTXT_LoteSemente.Text = planoPlantio.loteSemente;
                        ovTXT_NotaSemente.Text = planoPlantio.numeroNotaSemente;
                        ovTXT_QuantidadeSemente.Text = planoPlantio.quantidadeSemente.HasValue ? planoPlantio.quantidadeSemente.Value.ToMilhar() : null;
                        ovTXT_VencimentoSemente.Text = planoPlantio.dataVencimentoSemente.HasValue ? planoPlantio.dataVencimentoSemente.Value.ToShortDateString() : null;
                        ovTXT_Florada.Text = planoPlantio.dataFlorada.HasValue ? planoPlantio.dataFlorada.Value.ToShortDateString() : null;

                        // Copies the lease values into the static fields, so AlterouRegistro
                        // starts with no lease difference and AssociaValores writes back the same
                        // values unless the lease screen changes them.
                        parceiroArrendatario_nome = planoPlantio.parceiroArrendatario_nome;
                        idParceiroArrendatario = planoPlantio.idParceiroArrendatario;
                        quantidadeProducao = planoPlantio.quantidadeProducao;
                        percentualProducao = planoPlantio.percentualProducao;
                        valorArrendamento = planoPlantio.valorArrendamento;

                        // Unit codes are resolved from the unit ids stored on the plan, so labels
                        // show the units the plan was saved with rather than the current
                        // configuration.
                        siglaUnidMedArea = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoPlantio.idUnidadeDeMedidaArea, MobileContext.Instance.getUnidadeMedidaAreaConfig()).sigla;
                        siglaUnidMedProdutividade = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoPlantio.idUnidadeDeMedidaProdutividade, safraSelecionado.siglaUnidMedProdutividade).sigla;
                        var siglaUnidMedSemeadura = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoPlantio.idUnidadeDeMedidaSemeadura, safraSelecionado.siglaUnidMedSemeadura).sigla;
                        var siglaUnidMedSemeaduraArea = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoPlantio.idUnidadeDeMedidaSemeaduraArea, safraSelecionado.siglaUnidMedSemeaduraArea).sigla;
                        var siglaUnidMedEspacamento = UnidadeDeMedidaRepository.Instance.findUnidadeDeMedida(planoPlantio.idUnidadeDeMedidaEspacamento, safraSelecionado.siglaUnidMedEspacamento).sigla;

                        ovTV_AreaPlantio.Text = GetString(Resource.String.DataEntryWithUnit_Plantio).Replace("MEDIDA_AREA", siglaUnidMedArea);
                        ovTV_ProdutividadePrevista.Text = GetString(Resource.String.DataEntryWithUnit_ProdutividadePrevista).Replace("MEDIDA_PRODUTIVIDADE", siglaUnidMedProdutividade).Replace("MEDIDA_AREA", siglaUnidMedArea);
                        ovTV_Producao.Text = GetString(Resource.String.DataEntryWithUnit_Producao).Replace("MEDIDA_PRODUTIVIDADE", siglaUnidMedProdutividade);
                        ovTV_Semeadura.Text = $"{GetString(Resource.String.DataEntryWithUnit_Semeadura)} ({siglaUnidMedSemeadura}/{siglaUnidMedSemeaduraArea})";
                        ovTV_Espacamento.Text = $"{GetString(Resource.String.DataEntryWithUnit_Espacamento)} ({siglaUnidMedEspacamento})";
                        ovTV_EspacamentoLinha.Text = $"{GetString(Resource.String.DataEntry_EspacamentoNaLinha)} ({siglaUnidMedEspacamento})";

                        fv.PrepareValidation(FormElements, false);
                    }
                }

                AtualizaProducao();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Production is derived by RegraPlanoCultivo from the area and expected productivity texts
        /// and written back into the read-only production field.
        /// </summary>
        void AtualizaProducao()
        {
            ovTXT_Producao.Text = RegraPlanoCultivo.AtualizaProducao(
                ovTXT_AreaPlantio.Text,
                ovTXT_ProdutividadePrevista.Text);
        }

        /// <summary>
        /// Saves the form and returns true on success or when nothing changed. The checks run in
        /// order (form rules, dates, area), and the first failure stops the save with its own
        /// message.
        /// </summary>
        private bool Salvar()
        {
            if (!fv.Validate(FormElements))
            {
                return false;
            }

            if (!ValidaData())
            {
                return false;
            }

            if (!ValidaArea())
            {
                return false;
            }

            // A null idPlanoPlantio means no save has happened yet for this screen, so a new
            // PlanoPlantio replaces the static plan.
            if (idPlanoPlantio == null)
            {
                planoPlantio = new PlanoPlantio();
                // Area unit id: the AREA configuration value when set, else the AREA parameter,
                // else the context's area unit. Example: an empty configuration and a parameter
                // value of "7" give 7.
                var area = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
                long? idUnidadeMedidaArea;

                if (string.IsNullOrEmpty(area))
                {
                    var idUnidade = DCParametro.getParameterValue("AREA", null);
                    if (string.IsNullOrEmpty(idUnidade))
                    {
                        idUnidadeMedidaArea = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida;
                    }
                    else
                    {
                        idUnidadeMedidaArea = Convert.ToInt64(idUnidade);
                    }
                }
                else
                {
                    idUnidadeMedidaArea = Convert.ToInt64(area);
                }

                // Most fields come from AssociaValores. The unit ids come from the selected season
                // and the ids a new plan needs are set here, so a season and a field must be
                // selected before saving.
                AssociaValores();
                planoPlantio.idUnidadeDeMedidaProdutividade = safraSelecionado.idUnidMedProdutividade;
                planoPlantio.idUnidadeDeMedidaQtdProd = safraSelecionado.idUnidMedProdutividade;
                planoPlantio.idUnidadeDeMedidaSemeadura = safraSelecionado.idUnidMedSemeadura;
                planoPlantio.idUnidadeDeMedidaSemeaduraArea = safraSelecionado.idUnidMedSemeaduraArea;
                planoPlantio.idUnidadeDeMedidaEspacamento = safraSelecionado.idUnidMedEspacamento;
                planoPlantio.idUnidadeDeMedidaArea = idUnidadeMedidaArea;
                planoPlantio.idAtendimento = idAtendimento.GetValueOrDefault();
                planoPlantio.idSafra = safraSelecionado.idSafra;
                planoPlantio.idTalhao = talhaoSelecionado.idTalhao;
                planoPlantio.area = ovTXT_AreaPlantio.Text.ToDecimal().Value;
                planoPlantio.propriedade_descricao = propriedadeSelecionado?.propriedade_descricao ?? string.Empty;

                // The chosen property and season are pushed into MobileContext. The season object
                // is taken from listSelectorSafra by id, which yields null when that list does not
                // contain it.
                if (propriedadeSelecionado != null)
                {
                    arquitetura.cm.geral.MobileContext.Instance.setRowPropriedade(propriedadeSelecionado);
                }
                if (safraSelecionado.idSafra != 0)
                {
                    arquitetura.cm.geral.MobileContext.Instance.setRowSafra(listSelectorSafra.Where(s=> s.idSafra == safraSelecionado.idSafra).FirstOrDefault());
                }

                var salvouPlanoCultivo = RegraPlanoCultivo.SalvarOuAtualizar(planoPlantio);
                DCUtils.MostraMensagem(string.Empty, salvouPlanoCultivo.Item2, DCMessagePosition.Bottom);
                // Keeping the new id makes a later Salvar on this screen take the update branch,
                // and lets the post-planting flow read idPlanoPlantio.Value.
                if (salvouPlanoCultivo.Item1)
                {
                    idPlanoPlantio = planoPlantio.idPlanoPlantio;
                }

                return salvouPlanoCultivo.Item1;
            }
            else
            {
                // An existing plan is written only when some field differs from the loaded plan.
                // With no change, true is returned without calling RegraPlanoCultivo, so the
                // screen still closes.
                if (AlterouRegistro())
                {
                    AssociaValores();
                    planoPlantio.idPlanoPlantio = idPlanoPlantio.Value;
                    planoPlantio.propriedade_descricao = planoPlantio.propriedade_descricao;

                    if (propriedadeSelecionado != null)
                    {
                        arquitetura.cm.geral.MobileContext.Instance.setRowPropriedade(propriedadeSelecionado);
                    }
                    if (safraSelecionado.idSafra != 0)
                    {
                        arquitetura.cm.geral.MobileContext.Instance.setRowSafra(listSelectorSafra.Where(s => s.idSafra == safraSelecionado.idSafra).FirstOrDefault());
                    }

                    var salvouPlanoCultivo = RegraPlanoCultivo.SalvarOuAtualizar(planoPlantio);
                    DCUtils.MostraMensagem(string.Empty, salvouPlanoCultivo.Item2, DCMessagePosition.Bottom);
                    return salvouPlanoCultivo.Item1;
                }

                return true;
            }
        }

        /// <summary>
        /// Copies the form and the current selections onto planoPlantio. Text fields are trimmed,
        /// numeric and date texts are parsed, a missing property or property link becomes -1, and
        /// the static lease values are copied as they stand.
        /// </summary>
        void AssociaValores()
        {
            planoPlantio.safra_descricao = safraSelecionado.descricao;
            planoPlantio.idPropriedade = propriedadeSelecionado?.idPropriedade ?? -1;
            planoPlantio.talhao_descricao = talhaoSelecionado.descricao;
            // Expected productivity is read with .Value, so this field must already hold a number;
            // the form checks in Salvar run before this.
            planoPlantio.produtividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal().Value;
            planoPlantio.idTipoPlantio = tipoPlantioSelecionado?.idTipoPlantio;
            planoPlantio.tipoPlantio_descricao = tipoPlantioSelecionado?.descricao;
            planoPlantio.observacao = ovTXT_Observacao.Text.Trim();
            planoPlantio.dataPlantio = ovTXT_PrevisaoPlantio.Text.ParseDateTime();
            planoPlantio.dataColheita = ovTXT_PrevisaoColheita.Text.ParseDateTime();
            planoPlantio.idCultivar = cultivarSelecionado?.idCultivar;
            planoPlantio.cultivar_descricao = cultivarSelecionado?.descricao;
            planoPlantio.descricao = ovTXT_Descricao.Text.Trim();
            planoPlantio.semente = ovCB_AreaSemente.Checked;
            planoPlantio.semeadura = ovTXT_Semeadura.Text.ToDecimal();
            planoPlantio.espacamento = ovTXT_Espacamento.Text.ToDecimal();
            planoPlantio.espacamentoNaLinha = ovTXT_EspacamentoLinha.Text.ToDecimal();
            planoPlantio.loteSemente = ovTXT_LoteSemente.Text.Trim();
            planoPlantio.subloteSemente = ovTXT_SubloteSemente.Text.Trim();
            planoPlantio.numeroNotaSemente = ovTXT_NotaSemente.Text.Trim();
            planoPlantio.quantidadeSemente = ovTXT_QuantidadeSemente.Text.ToDecimal();
            planoPlantio.dataVencimentoSemente = ovTXT_VencimentoSemente.Text.ParseDateTime();
            planoPlantio.idParceiroArrendatario = idParceiroArrendatario;
            planoPlantio.quantidadeProducao = quantidadeProducao;
            planoPlantio.percentualProducao = percentualProducao;
            planoPlantio.valorArrendamento = valorArrendamento;
            planoPlantio.dataFlorada = ovTXT_Florada.Text.ParseDateTime();
            planoPlantio.idParceiro = idParceiro;
            planoPlantio.idVinculoImobiliario = propriedadeSelecionado?.idVinculoImobiliario ?? -1;
        }

        /// <summary>
        /// Rebuilds the selection objects from a stored plan so that saving and change detection
        /// work without the user reopening the selectors. The parameter shadows the static field of
        /// the same name.
        /// </summary>
        void InicializaSelecionados(PlanoPlantio planoPlantio)
        {
            tipoPlantioSelecionado = planoPlantio.idTipoPlantio != null ? new TipoPlantio()
            {
                idTipoPlantio = planoPlantio.idTipoPlantio.Value,
                descricao = planoPlantio.tipoPlantio_descricao,

            } : null;

            propriedadeSelecionado = null;

            // An idPropriedade of 0 means the plan has no property; likewise an idSafra of 0 means
            // no season. In both cases the selection stays null.
            if (planoPlantio.idPropriedade != 0)
            {
                propriedadeSelecionado = new VinculoImobiliario()
                {
                    idPropriedade = planoPlantio.idPropriedade,
                    idVinculoImobiliario = planoPlantio.idVinculoImobiliario.Value,
                    propriedade_descricao = planoPlantio.propriedade_descricao
                };
            }

            safraSelecionado = null;

            if (planoPlantio.idSafra != 0)
            {
                // The rebuilt season carries only the id, the description and the four unit ids,
                // not the unit codes.
                safraSelecionado = new Safra()
                {
                    idSafra = planoPlantio.idSafra,
                    descricao = planoPlantio.safra_descricao,
                    idUnidMedEspacamento = planoPlantio.idUnidadeDeMedidaEspacamento,
                    idUnidMedProdutividade = planoPlantio.idUnidadeDeMedidaProdutividade,
                    idUnidMedSemeadura = planoPlantio.idUnidadeDeMedidaSemeadura,
                    idUnidMedSemeaduraArea = planoPlantio.idUnidadeDeMedidaSemeaduraArea,
                };

            }

            cultivarSelecionado = planoPlantio.idCultivar.HasValue ? safraRep.findCultivar(planoPlantio.idCultivar.Value) : null;
            // The field is found by id among the property's fields, since the plan itself stores
            // only idTalhao. FirstOrDefault yields null when the id is not in that list.
            talhaoSelecionado = propriedadeRep.findTalhaoDaPropriedade(propriedadeSelecionado.idPropriedade, idParceiro)
                .Where(s => s.idTalhao == planoPlantio.idTalhao).FirstOrDefault();
        }

        /// <summary>
        /// Checks the harvest forecast against the planting forecast through RegraPlanoCultivo. On
        /// failure the harvest date is cleared and an error message is shown.
        /// </summary>
        bool ValidaData()
        {
            if (!RegraPlanoCultivo.ValidaData(ovTXT_PrevisaoColheita.Text, ovTXT_PrevisaoPlantio.Text))
            {
                ovTXT_PrevisaoColheita.Text = null;

                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.DefaultMessage_Planocultivo_ErroValidacaoData), DCMessagePosition.Bottom);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the planting area against what remains free in the field for this season and
        /// fills areaRestante through the out parameter. On failure the area is cleared and the
        /// remaining area is shown with two decimals and grouping, e.g. 1234.5 is shown as 1,234.50
        /// in an English number format. On success production is recomputed.
        /// </summary>
        bool ValidaArea()
        {
            if (!RegraPlanoCultivo.ValidaArea(idParceiro, idPlanoPlantio, ovTXT_AreaPlantio.Text, talhaoSelecionado, safraSelecionado, out areaRestante))
            {
                ovTXT_AreaPlantio.Text = "";
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.DefaultMessage_AreaRestanteTalhao_Formatado_3)
                    , areaRestante.ToString("#,#0.00", MobileContext.Instance.getNumberFormat())), DCMessagePosition.Bottom);
                return false;
            }

            ovTXT_Producao.Text = RegraPlanoCultivo.AtualizaProducao(ovTXT_AreaPlantio.Text, ovTXT_ProdutividadePrevista.Text);

            return true;
        }

        /// <summary>
        /// Compares the form with the loaded plan field by field and returns true at the first
        /// difference, or false when all match. Null text fields on the plan are compared as empty
        /// strings; planting type and cultivar are compared only when one is selected.
        /// </summary>
        bool AlterouRegistro()
        {
            if (planoPlantio == null)
                return false;

            if (!ovTXT_ProdutividadePrevista.Text.ToDecimal().Value.Equals(planoPlantio.produtividadePrevista))
                return true;

            if (!ovTXT_AreaPlantio.Text.ToDecimal().Value.Equals(planoPlantio.area))
                return true;

            if (tipoPlantioSelecionado != null)
                if (!tipoPlantioSelecionado.idTipoPlantio.Equals(planoPlantio.idTipoPlantio))
                    return true;

            if (!ovTXT_Observacao.Text.Equals(planoPlantio.observacao ?? string.Empty))
                return true;

            if (!ovTXT_PrevisaoPlantio.Text.ParseDateTime().Equals(planoPlantio.dataPlantio))
                return true;

            if (!ovTXT_PrevisaoColheita.Text.ParseDateTime().Equals(planoPlantio.dataColheita))
                return true;

            if (cultivarSelecionado != null)
                if (!cultivarSelecionado.idCultivar.Equals(planoPlantio.idCultivar))
                    return true;

            if (!ovTXT_Descricao.Text.Equals(planoPlantio.descricao ?? string.Empty))
                return true;

            if (!ovCB_AreaSemente.Checked.Equals(planoPlantio.semente))
                return true;

            // Numeric and date fields are compared as nullable values, so an empty box matches a
            // null on the plan and differs from any stored number.
            if (!ovTXT_Semeadura.Text.ToDecimal().Equals(planoPlantio.semeadura))
                return true;

            if (!ovTXT_Espacamento.Text.ToDecimal().Equals(planoPlantio.espacamento))
                return true;
            
            if (!ovTXT_EspacamentoLinha.Text.ToDecimal().Equals(planoPlantio.espacamentoNaLinha))
                return true;

            if (!ovTXT_NotaSemente.Text.Equals(planoPlantio.numeroNotaSemente ?? string.Empty))
                return true;

            if (!ovTXT_LoteSemente.Text.Equals(planoPlantio.loteSemente ?? string.Empty))
                return true;

            if (!ovTXT_SubloteSemente.Text.Equals(planoPlantio.subloteSemente ?? string.Empty))
                return true;

            if (!ovTXT_QuantidadeSemente.Text.ToDecimal().Equals(planoPlantio.quantidadeSemente))
                return true;

            if (!ovTXT_VencimentoSemente.Text.ParseDateTime().Equals(planoPlantio.dataVencimentoSemente))
                return true;

            if (!ovTXT_Florada.Text.ParseDateTime().Equals(planoPlantio.dataFlorada))
                return true;
            
            // The lease fields are checked against the plan because the lease screen can change
            // the static values without touching any view on this form.
            if (!idParceiroArrendatario.Equals(planoPlantio.idParceiroArrendatario))
                return true;
            
            if (!(parceiroArrendatario_nome ?? string.Empty).Equals(planoPlantio.parceiroArrendatario_nome ?? string.Empty))
                return true;
            
            if (!valorArrendamento.Equals(planoPlantio.valorArrendamento))
                return true;
            
            if (!percentualProducao.Equals(planoPlantio.percentualProducao))
                return true;
            
            if (!quantidadeProducao.Equals(planoPlantio.quantidadeProducao))
                return true;

            return false;
        }

        /// <summary>
        /// Disables the inputs that identify an existing plan; Inicializa calls this only for a
        /// loaded plan.
        /// </summary>
        private void DesabilitaCampos()
        {
            ovTXT_Safra.Enabled = false;
            ovTXT_Propriedade.Enabled = false;
            ovTXT_Area.Enabled = false;
            ovTXT_AreaPlantio.Enabled = false;
            ovTXT_TipoPlantio.Enabled = false;
            ovTXT_Cultivar.Enabled = false;
        }

        /// <summary>
        /// Presets the planting area with the free area left in the chosen field for the season. A
        /// plan id is passed only for a loaded plan whose novo flag is false; otherwise null is
        /// sent.
        /// </summary>
        private void AtualizaAreaRestante()
        {
            var idPlanoPlantioUtilizar = (planoPlantio != null && !planoPlantio.novo) ? idPlanoPlantio : null;
            var restante = RegraPlanoCultivo.AtualizaAreaRestante(idParceiro, idPlanoPlantioUtilizar, talhaoSelecionado, safraSelecionado);
            if (restante.HasValue)
            {
                // Negative remaining area is shown as zero, e.g. -3 becomes 0, before ValidaArea
                // runs on it.
                if (restante > 0)
                {
                    ovTXT_AreaPlantio.Text = restante.Value.ToMetros();
                }
                else
                {
                    ovTXT_AreaPlantio.Text = (0m).ToMetros();
                }

                ovTXT_Descricao.Text = talhaoSelecionado.descricao;
                ovTXT_AreaPlantio.Enabled = true;

                // Validating right away reports an exhausted field immediately and also fills
                // production.
                ValidaArea();
            }
            else
            {
                // With no remaining area returned, planting area is blanked and disabled until
                // another field gives a value.
                ovTXT_AreaPlantio.Enabled = false;
                ovTXT_AreaPlantio.Text = null;
            }
        }

        /// <summary>
        /// Returning from any child screen rebuilds FormElements from the table. Request code 1
        /// comes from the field lookup screen, where fields may have been added or changed, so the
        /// cached field list is dropped to force a reload on the next click.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            FormElements = el.ItensMenu(ovTBL_Parent, false, false);

            if (requestCode == 1)
                listSelectorTalhao = null;
        }
    }
}
