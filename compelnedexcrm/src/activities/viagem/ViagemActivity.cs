/*
 * Drives the trip form screen: it loads an existing trip or starts a new one, locks the form when
 * a synced trip may no longer change, and reacts to the vehicle, trip-type, request and date
 * controls. OnCreate reads the intent extras and stores the loaded trip in the static
 * RegraViagem.viagem. It then sets the visibility of the request and GPS views and calls initPage.
 * The event handlers are attached only after that. The handlers share state through the instance
 * fields veiculo, tipoViagem and viagemRequisicao and through the static RegraViagem members. The
 * two request buttons both end in SalvarViagem, each with a different flag.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.viagem;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Xamarin.Essentials;
using static Android.Widget.CompoundButton;

namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "ViagemActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public partial class ViagemActivity : CRMActivity
    {
        /// <summary>
        /// Vehicle picked in the vehicle popup; null until a pick is made. Its idVeiculo filters
        /// the request lookup and decides which km fields are enabled.
        /// </summary>
        private domain.veiculo.Veiculo veiculo;
        private domain.usuario.Usuario profissional;

        /// <summary>
        /// Each repository is read from its Instance singleton when the activity is constructed, so
        /// every screen works with the same objects.
        /// </summary>
        private ViagemRepository viagemDAO = ViagemRepository.Instance;
        private UsuarioRepository usuarioDAO = UsuarioRepository.Instance;
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;

        private bool flagVerificaServAtend = true;
        private List<domain.tipoviagem.TipoViagem> listTipoViagem;
        private List<domain.veiculo.Veiculo> listVeiculo;
        /// <summary>
        /// Static, so the list is shared by all instances of this activity; OnCreate replaces it
        /// with a new empty list each time the screen is created.
        /// </summary>
        public static List<domain.tipopavimentacao.TipoPavimentacao> listTipoPavimentacao;
        private domain.tipoviagem.TipoViagem tipoViagem;
        private domain.viagem.Viagem viagemRequisicao;
        private AlertDialog.Builder builder;
        private bool flagAtend;
        private bool coletaPonto;
        private decimal custo;
        public static decimal XT_KmTotal;

        private bool permitirPreencherHoraChegada;
        private bool permitirPreencherKmSaida;

        private long? idTipoViagemAtual;
        private bool _ocultarPavimentacao = false;
        private DateTime? dataCadastroViagem;

        private long? idViagem;
        /// <summary>
        /// Stops a second arrival-date picker from opening while one is showing. It is reset when a
        /// date is set, when the cancel button is pressed, or on the dialog's CancelEvent.
        /// </summary>
        private bool isOpen = false;
        private bool alterouRegistros = false;

        private bool atendimentoObrigatorio;

        private bool ObrigaInformarDespesa;
        /// <summary>
        /// Set to true only when the arrival date is cleared through the picker's cancel button.
        /// </summary>
        private bool limpouDataChegada = false;

        Android.Views.IMenu menu;
        Android.Views.IMenuItem menuPavimentacao;
        Android.Views.IMenuItem menuAtendimento;
        Android.Views.IMenuItem menuAdiantamento;

        /// <summary>
        /// Formatter for the user's preferred currency, without forcing Brazilian formatting,
        /// unlike the formatter built for request labels in TXT_Requisicao_Click.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(forceBrasil: false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PREFERENCIA), TipoMonetario.Decimal);

        /// <summary>
        /// Passes the form layout and the "Viagem" title to the base activity.
        /// </summary>
        public ViagemActivity(

            ) : base(CRM.Mobile.Resource.Layout.formulario_viagem, "Viagem")
        {

        }

        /// <summary>
        /// These properties call FindViewById on every access and cache nothing, so they resolve
        /// against whichever content view is current and return null when that view lacks the id.
        /// </summary>
        private LinearLayout LIN_Requisicao => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.LIN_Requisicao);
        private CheckBox CHK_Requisicao => FindViewById<CheckBox>(CRM.Mobile.Resource.Id.CHK_Requisicao);
        private LinearLayout LIN_RequisicaoEnviarAprovacao => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.LIN_RequisicaoEnviarAprovacao);
        private LinearLayout LIN_RequisicaoCancelar => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.LIN_RequisicaoCancelar);
        private Button BTN_RequisicaoParaAprovacao => FindViewById<Button>(CRM.Mobile.Resource.Id.BTN_RequisicaoParaAprovacao);
        private Button BTN_RequisicaoCancelar => FindViewById<Button>(CRM.Mobile.Resource.Id.BTN_RequisicaoCancelar);
        private LinearLayout LIN_Ocupantes => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.LIN_Ocupantes);
        private CustomFormEditText TXT_Ocupantes => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.TXT_Ocupantes);
        private LinearLayout LIN_RequisicaoAssociada => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.LIN_RequisicaoAssociada);
        private CustomFormEditText TXT_Requisicao => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.TXT_Requisicao);
        private TableLayout ovParent => FindViewById<TableLayout>(CRM.Mobile.Resource.Id.ovParent);
        private CustomFormEditText ovCMB_Veiculo => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovCMB_Veiculo);
        private CustomFormEditText ovTXT_DataSaida => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_DataSaida);
        private CustomFormEditText ovTXT_HoraSaida => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_HoraSaida);
        private CustomFormEditText ovTXT_DataChegada => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_DataChegada);
        private CustomFormEditText ovTXT_HoraChegada => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_HoraChegada);
        private CustomFormEditText ovTXT_KmSaida => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_KmSaida);
        private CustomFormEditText ovTXT_KmChegada => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_KmChegada);
        private CustomFormEditText ovTXT_KmTotal => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_KmTotal);
        private CustomFormEditText ovTXT_Custo => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_Custo);
        private TextView ovTV_TipoViagem => FindViewById<TextView>(CRM.Mobile.Resource.Id.ovTV_TipoViagem);
        private CustomFormEditText ovCMB_TipoViagem => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovCMB_TipoViagem);
        private CustomFormEditText ovTXT_Origem => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_Origem);
        private CustomFormEditText ovTXT_Destino => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_Destino);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_Observacao);
        private TableRow ovRow_Data => FindViewById<TableRow>(CRM.Mobile.Resource.Id.ovRow_Data);
        private TableRow ovRow_Hora => FindViewById<TableRow>(CRM.Mobile.Resource.Id.ovRow_Hora);
        private LinearLayout ovLL_DataSaida => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.ovLL_DataSaida);
        private LinearLayout ovLL_HoraSaida => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.ovLL_HoraSaida);
        private LinearLayout ovLL_DataChegada => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.ovLL_DataChegada);
        private LinearLayout ovLL_HoraChegada => FindViewById<LinearLayout>(CRM.Mobile.Resource.Id.ovLL_HoraChegada);
        private TableRow ovRow_Km => FindViewById<TableRow>(CRM.Mobile.Resource.Id.ovRow_Km);
        private TableRow ovLL_StatusGPS => FindViewById<TableRow>(CRM.Mobile.Resource.Id.ovLL_StatusGPS);
        private ImageView ovIV_StatusGPS_ic => FindViewById<ImageView>(CRM.Mobile.Resource.Id.ovIV_StatusGPS_ic);
        private TextView ovTXT_StatusGPS => FindViewById<TextView>(CRM.Mobile.Resource.Id.ovTXT_StatusGPS);
        private CustomFormEditText ovTXT_DataStatusGPS => FindViewById<CustomFormEditText>(CRM.Mobile.Resource.Id.ovTXT_DataStatusGPS);
        private TextView ovLBL_Custo => FindViewById<TextView>(CRM.Mobile.Resource.Id.ovLBL_Custo);


        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            // When FechandoActivity returns true, the method stops here, so no trip is loaded and
            // no handlers are attached.
            if (FechandoActivity()) return;

            SetContentView(CRM.Mobile.Resource.Layout.grid);

            // FormElements is a static list built from ovParent. The locking loops below disable
            // each element's Input, and PrepareValidation receives the same list.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovParent, false, false, false);

            listTipoPavimentacao = new List<domain.tipopavimentacao.TipoPavimentacao>();

            ObrigaInformarDespesa = arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(arquitetura.cm.geral.DCConfiguracao.DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA, "1", null, "0");

            // Ocupantes is static, so it is reset before loading; otherwise occupants from a trip
            // opened earlier would remain in the list.
            RegraViagem.Ocupantes = new List<CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IMultiSeletor>();
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idViagem")))
            {

                // Convert.ToInt64 throws on a non-numeric extra. When it succeeds idViagem always
                // holds a value, so the HasValue check below always passes.
                idViagem = Convert.ToInt64(Intent.GetStringExtra("idViagem"));

                // Convert.ToBoolean returns false for a missing (null) extra and throws for text
                // other than "True" or "False". The two validou flags below follow the same rule.
                DesabilitarCampos = Convert.ToBoolean(Intent.GetStringExtra("DesabilitarCampos"));
                novo = false;

                if (idViagem.HasValue)
                {
                    // findViagem can return null. In that case the validou flags are skipped, but
                    // the occupants for the id are still loaded and shown.
                    RegraViagem.viagem = viagemDAO.findViagem(idViagem.Value);
                    if (RegraViagem.viagem != null)
                    {
                        RegraViagem.viagem.validouDespesa = Convert.ToBoolean(Intent.GetStringExtra("validouDespesa"));
                        RegraViagem.viagem.validouAnexo = Convert.ToBoolean(Intent.GetStringExtra("validouAnexo"));
                    }

                    RegraViagem.Ocupantes.AddRange(ViagemRepository.Instance.FindOcupantes(idViagem.Value));
                    SetOcupantesText();
                }

            }
            else
            {
                // A null trip is how every later check in this activity recognises a new record.
                novo = true;
                RegraViagem.viagem = null;
            }

            // The associated-request field appears only for an existing trip that is not itself a
            // request and whose trip type requires pre-approval. The checkbox is hidden in that
            // case. In every other case the field and its row are hidden.
            if (RegraViagem.viagem != null && !RegraViagem.viagem.requisicao)
            {
                // tipoViagem is resolved here from the loaded trip, before initPage runs.
                tipoViagem = viagemDAO.findTipoViagem().FirstOrDefault(w => w.idTipoViagem == RegraViagem.viagem.idTipoViagem);
                if (tipoViagem != null && tipoViagem.requerPreAprovacao)
                {
                    LIN_RequisicaoAssociada.Visibility = ViewStates.Visible;
                    TXT_Requisicao.Visibility = ViewStates.Visible;
                    CHK_Requisicao.Visibility = ViewStates.Gone;
                }
                else
                {
                    LIN_RequisicaoAssociada.Visibility = ViewStates.Gone;
                    TXT_Requisicao.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                LIN_RequisicaoAssociada.Visibility = ViewStates.Gone;
                TXT_Requisicao.Visibility = ViewStates.Gone;
            }

            bool viagemImpedidaAlteracao = false;
            if (RegraViagem.viagem != null)
            {
                // The lock applies only to synced trips. Any one of these makes the trip
                // read-only: it is awaiting approval, changes are not permitted, or its request
                // was cancelled or already used.
                if (RegraViagem.viagem?.sincronizada ?? false)
                {
                    if (RegraViagem.viagem_aguardando_aprovacao || permitirAlteracaoViagem == false || (RegraViagem.viagem?.requisicaoCancelada ?? false) || (RegraViagem.viagem?.requisicaoUtilizada ?? false))
                    {
                        RegraViagem.viagem.permitirAlteracao = false;
                        DCUtils.MostraMensagem(string.Empty, CRM.Mobile.Resource.String.msg_viagem_impedida_alteracao);
                        ovLL_StatusGPS.Visibility = ViewStates.Gone;

                        // Disables the Input of every form element; the same loop as in
                        // DesabilitarCamposViagemAguardandoAprovacao.
                        foreach (var item in FormElements)
                        {
                            item.Input.Enabled = false;
                        }
                        viagemImpedidaAlteracao = true;
                    }
                }
            }

            if (!viagemImpedidaAlteracao)
            {
                if (RegraViagem.viagem != null)
                {
                    RegraViagem.viagem.permitirAlteracao = true;
                }

                // The GPS status row is shown only when point collection is on and there is no
                // arrival latitude yet; a new trip counts as having none.
                if (coletaPonto)
                {
                    // Because && binds tighter than ||, this reads as "no trip, or a trip with a
                    // null latitudeChegada".
                    if (RegraViagem.viagem == null || RegraViagem.viagem != null && RegraViagem.viagem.latitudeChegada == null)
                    {
                        ovLL_StatusGPS.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ovLL_StatusGPS.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    ovLL_StatusGPS.Visibility = ViewStates.Gone;
                }
            }

            // Runs after RegraViagem.viagem and tipoViagem are set, and before initPage.
            VerificaObrigatoriedadeDestino();

            initPage();

            // Handlers are attached only after initPage, so any change initPage makes to these
            // controls, such as the checkbox state, does not trigger them.
            ovCMB_TipoViagem.Click += ovCMB_TipoViagem_Click;
            ovCMB_Veiculo.Click += ovCMB_Veiculo_Click;
            ovTXT_DataSaida.FocusChange += ovTXT_DataSaida_FocusChange;
            ovTXT_DataSaida.Click += ovTXT_DataSaida_Click;
            ovTXT_DataChegada.Click += ovTXT_DataChegada_Click;
            ovTXT_KmSaida.FocusChange += ovTXT_KmSaida_FocusChange;
            ovTXT_KmChegada.FocusChange += ovTXT_KmChegada_FocusChange;

            TXT_Requisicao.Click += TXT_Requisicao_Click;
            TXT_Ocupantes.Click += TXT_Ocupantes_Click;
            CHK_Requisicao.CheckedChange += CHK_Requisicao_CheckedChange;
            BTN_RequisicaoParaAprovacao.Click += BTN_RequisicaoParaAprovacao_Click;
            BTN_RequisicaoCancelar.Click += BTN_RequisicaoCancelar_Click;

        }

        /// <summary>
        /// Disables the Input of every element in FormElements; nothing re-enables them in this
        /// method.
        /// </summary>
        private void DesabilitarCamposViagemAguardandoAprovacao()
        {
            foreach (var item in FormElements)
            {
                item.Input.Enabled = false;
            }
        }

        private void TXT_Requisicao_Click(object sender, EventArgs e)
        {
            // Keeps only approved requests of the current user that are neither used nor cancelled
            // and that match the chosen vehicle and trip type. When no vehicle or type is chosen,
            // the ?. operators compare against null instead of throwing.
            List<domain.viagem.Viagem> viagemRequisitadas = viagemDAO.findViagens(null, true).Where(w => w.requisicao && w.idUsuarioViagem == CRM.DAO.Contexto.Instance.IDUsuario && w.idVeiculo == veiculo?.idVeiculo && w.idTipoViagem == tipoViagem?.idTipoViagem && !w.requisicaoUtilizada && !w.requisicaoCancelada && (w.aprovada == true)).ToList();

            viagemRequisitadas.ForEach(o => {
                // Only requests with a value get a display label, in the form "dd/MM/yyyy -
                // formatted value - origin -> destination". Requests without a value keep their
                // existing Descricao_Apresentacao. dataSaida.Value throws if a request has no
                // departure date.
                if (o.valor.HasValue)
                {
                    System.Globalization.NumberFormatInfo fmt = DCConfiguracoesMonetarias.GetNumberFormatter(forceBrasil: true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PREFERENCIA), TipoMonetario.Decimal);
                    o.Descricao_Apresentacao = Convert.ToDateTime(o.dataSaida.Value).ToString("dd/MM/yyyy") + " - " + o.valor.Value.ToString("C", fmt) + " - " + o.origem + " -> " + o.destino;
                }
            });
            // Picking a request copies its origin and destination into the form and locks both
            // fields, so they cannot drift from the approved request.
            abreSeletorPopup(CRM.Mobile.Resource.String.msg_requisicao, viagemRequisitadas, (View)sender, delegate(object? s1, AdapterView.ItemClickEventArgs e1)
            {
                Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                viagemRequisicao = ObjectTypeHelper.Cast<domain.viagem.Viagem>(item);
                TXT_Requisicao.Text = viagemRequisicao.ToString();
                ovTXT_Origem.Text = viagemRequisicao.origem;
                ovTXT_Origem.Enabled = false;
                ovTXT_Destino.Text = viagemRequisicao.destino;
                ovTXT_Destino.Enabled = false;
            }, () => DBNull.Value);
        }

        private void TXT_Ocupantes_Click(object sender, EventArgs e)
        {
            // The request checkbox stays usable only for a new trip. Request code 50 marks the
            // result that comes back from the occupant selector.
            CHK_Requisicao.Enabled = RegraViagem.viagem == null;
            DroidUtils.AbreActivity(new Intent(this, typeof(SeletorOcupanteActivity)), 50);
        }

        private void CHK_Requisicao_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Runs on every change. After a check the checkbox becomes disabled, so the user
            // cannot uncheck it from the screen.
            ControlaComponentesRequisicao(false);
            CHK_Requisicao.Enabled = !e.IsChecked;
            if (!e.IsChecked) return;


            SetTitle(CRM.Mobile.Resource.String.msg_requisicao);
            if (RegraViagem.viagem == null)
            {
                LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Visible;
            }

            // In request mode only the departure date and time stay editable. Arrival and km
            // fields are disabled, and km saida stops being required; Commit applies that
            // attribute change.
            ovTXT_DataSaida.Enabled = true;
            ovTXT_HoraSaida.Enabled = true;
            ovTXT_DataChegada.Enabled = false;
            ovTXT_HoraChegada.Enabled = false;
            ovTXT_KmChegada.Enabled = false;
            ovTXT_KmSaida.Enabled = false;
            ovTXT_KmSaida.attr_isRequired = false;
            ovTXT_KmSaida.Commit();
            ovTXT_Custo.Enabled = false;

            // The km row is hidden when the VIAGEM_EXIBIR_INFORMACOES_KM setting reads false.
            if (!arquitetura.repository.configuracao.ConfiguracaoRepository.Instance.GetConfiguracaoBool(arquitetura.cm.geral.DCConfiguracao.VIAGEM_EXIBIR_INFORMACOES_KM, "1", null, "1"))
            {
                ovRow_Km.Visibility = ViewStates.Gone;
            }

            LIN_Ocupantes.Visibility = TXT_Ocupantes.Visibility = ViewStates.Visible;

            // For a new request, the trip-type choices are limited to types that require
            // pre-approval, and any type picked earlier is cleared.
            if (RegraViagem.viagem == null)
            {
                listTipoViagem = viagemDAO.findTipoViagem().Where(w => w.requerPreAprovacao).ToList();
                tipoViagem = null;
                ovCMB_TipoViagem.Text = "";
            }
            ovCMB_TipoViagem.attr_isRequired = true;
            // Always true at this point, because of the early return above. menu is null until the
            // options menu is created, and ?. then skips the calls.
            if (e.IsChecked)
            {
                menu?.FindItem(CRM.Mobile.Resource.Id.acao_pavimentacao).SetVisible(false);
                menu?.FindItem(CRM.Mobile.Resource.Id.acao_atendimento).SetVisible(false);
                menu?.FindItem(CRM.Mobile.Resource.Id.acao_adiantamento).SetVisible(false);
            }

            // Validation is prepared again because the required flags of several fields changed
            // above.
            fv.PrepareValidation(FormElements, false, true);
        }

        private void BTN_RequisicaoParaAprovacao_Click(object sender, EventArgs e)
        {
            // Saves through the shared path with requisicaoFechada set, which sends the request
            // for approval.
            SalvarViagem(requisicaoFechada: true);
        }

        private void BTN_RequisicaoCancelar_Click(object sender, EventArgs e)
        {
            bool cancelar = true;
            // The same save path handles cancelling a request, selected by requisicaoCancelada.
            SalvarViagem(requisicaoCancelada: cancelar);
        }

        private void ovTXT_DataChegada_Click(object sender, EventArgs e)
        {
            // Ignores taps while a picker is already open.
            if (isOpen) return;

            isOpen = true;

            // The picker starts at the field's current date, or the current time from Contexto if
            // the text does not parse. The month is passed minus one because DatePickerDialog
            // months start at zero; July (7) is passed as 6.
            var data = DCExtension.ParseDateTime((sender as EditText).Text) ?? CRM.DAO.Contexto.Instance.DataHoraAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this,
            delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {

                (sender as TextView).Text = arg.Date.ToShortDateString();
                isOpen = false;

                // When allowed, choosing an arrival date also fills the arrival time with the
                // current time as HH:mm.
                if (permitirPreencherHoraChegada)
                {
                    ovTXT_HoraChegada.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                }

            }, data.Year, data.Month - 1, data.Day);

            // The cancel button clears the arrival date and sets limpouDataChegada. A dismissal
            // through CancelEvent only resets isOpen and keeps the text.
            dataPicker.SetButton2(Start.currentActivity.GetString(CRM.Mobile.Resource.String.cancel), delegate (object s1, DialogClickEventArgs s2)
            {
                (sender as TextView).Text = "";
                isOpen = false;
                limpouDataChegada = true;
            });
            dataPicker.Show();
            dataPicker.CancelEvent += dataPicker_CancelEvent;
        }

        private void dataPicker_CancelEvent(object sender, EventArgs e)
        {
            isOpen = false;
        }

        /// <summary>
        /// async void: the vehicle list is loaded off the UI thread. It uses the loaded trip's
        /// departure date, or null for a new trip, plus the localized "all" label.
        /// </summary>
        private async void ovCMB_Veiculo_Click(object sender, EventArgs e)
        {
            DateTime? dataSaida = null;

            if (RegraViagem.viagem != null)
            {
                dataSaida = RegraViagem.viagem.dataSaida;
            }

            listVeiculo = await DroidUtils.ExecuteTask(() =>
            {
                return viagemDAO.findVeiculos(dataSaida, GetString(CRM.Mobile.Resource.String.opcao_todos));
            });
            this.abreSeletorPopup(CRM.Mobile.Resource.String.label_veiculo, listVeiculo, (View)sender, OnItemVeiculoClick, ()=> DBNull.Value);
            return;
            // Handles the popup selection; it runs after the await above has completed.
            void OnItemVeiculoClick(object? sender, AdapterView.ItemClickEventArgs e)
            {

                veiculo = ObjectTypeHelper.Cast<domain.veiculo.Veiculo>(e.Parent.GetItemAtPosition(e.Position));
                ovCMB_Veiculo.Text = veiculo.descricao;
                // Km checks, km saida refresh and the last trip's destination are applied only
                // outside request mode.
                if (!CHK_Requisicao.Checked)
                {
                    ValidaKmDataViagem();
                    AtualizaKmSaidaVeiculo();
                    GetDestinoUltimaViagem();
                }

                // A new vehicle resets the trip type, because the allowed types and requests
                // depend on the vehicle. The required flag set here is overwritten by both
                // branches below.
                ovCMB_TipoViagem.Enabled = true;
                ovCMB_TipoViagem.attr_isRequired = false;
                ovCMB_TipoViagem.Text = string.Empty;
                tipoViagem = null;

                // With an idVeiculo of 0 the km fields are disabled and the trip type becomes
                // required. Any other id enables the km fields.
                if (veiculo.idVeiculo != 0)
                {
                    ovTXT_KmSaida.Enabled = true;
                    ovTXT_KmChegada.Enabled = true;
                    ovCMB_TipoViagem.attr_isRequired = false;
                }
                else
                {
                    ovTXT_KmSaida.Enabled = false;
                    ovTXT_KmChegada.Enabled = false;
                    ovCMB_TipoViagem.attr_isRequired = true;
                }
                // Any associated request is dropped, since requests are filtered by vehicle.
                LIN_RequisicaoAssociada.Visibility = ViewStates.Gone;
                TXT_Requisicao.Visibility = ViewStates.Gone;
                viagemRequisicao = null;


                fv.PrepareValidation(FormElements, false, true);
                // In request mode the km fields are disabled again, overriding what the idVeiculo
                // branch enabled.
                if (!CHK_Requisicao.Checked) {
                    validaKm(false);

                    AtualizaPavimentacao(true);
                }
                else {
                    ovTXT_KmSaida.Enabled = false;
                    ovTXT_KmChegada.Enabled = false;
                }
            }
        }
    }
}
