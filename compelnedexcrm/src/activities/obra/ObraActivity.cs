/*
 * Edits one construction-work record, which the activity keeps in the shared static
 * RegraObra.obra. OnCreate reads an optional "idObra" extra and, for an existing record, loads it
 * and fills the form through PreencheTela; it then sets up validation and the partner and
 * work-type selectors. AssociaValoresCampos copies the form fields into RegraObra.obra, and Salvar
 * validates that object, checks the one-area rule and persists it, reporting the result through a
 * callback. Every menu action that opens a sub-screen saves first, and the back key asks before
 * leaving unsaved changes. IniciaGps fills latitude and longitude from CRM_GPS.coordenadas, or
 * starts a 5-second timer that polls it again until coordinates exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.tipodeobra;
using Android.Content;
using System.Timers;
using com.pelnedex.crm.services.location;
using CRM.DAO;

namespace com.pelnedex.crm.activities.obra
{
    /// <summary>
    /// Because of these configuration changes, rotation, keyboard and screen-size changes don't
    /// recreate the activity, so the selected partner, the GPS timer and the form contents survive
    /// them.
    /// </summary>
    [Activity(Label = "ObraActivity",
              ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden |
                                     global::Android.Content.PM.ConfigChanges.Orientation |
                                     global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ObraActivity : CRMActivity
    {
        #region "Variáveis locais"

        /// <summary>
        /// Set either by the partner popup or by InicializaSeletores for a loaded record;
        /// AssociaValoresCampos reads its idParceiro once form validation has passed.
        /// </summary>
        private Parceiro parceiro;
        /// <summary>
        /// Filled in the same way as parceiro: by the work-type popup or by InicializaSeletores.
        /// </summary>
        private TipoDeObra tipoDeObra;
        /// <summary>
        /// Kept so ControlesDaTela can enable or disable the OK item; it is null until
        /// OnCreateOptionsMenu runs, which is why ControlesDaTela uses the null-conditional.
        /// </summary>
        private IMenu iMenu;
        
        // Listas de seleção
        private List<Parceiro> listSeletorParceiro;
        /// <summary>
        /// Both selector lists hold the result of the last fetch made by the click handlers and are
        /// what the popups display.
        /// </summary>
        private List<TipoDeObra> listSeletorTipoDeObra;

        /// <summary>
        /// Makes the "GPS active" notice appear once per coordinate request; AtualizarCoordenadas
        /// clears it so a new request can show it again.
        /// </summary>
        private bool abriuAvisoGps;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
        /// TimerGps_Elapsed moves the work to the UI thread. The timer is created lazily once and
        /// then reused.
        /// </summary>
        private Timer timerGps;
        /// <summary>
        /// True while the timer is running, so repeated IniciaGps calls don't start it again; it is
        /// cleared when coordinates arrive.
        /// </summary>
        private bool timerGpsInit;

        #endregion

        #region "Controles de Tela"

        /// <summary>
        /// These controls are expression-bodied properties, so every access runs FindViewById
        /// against the current content view; they only resolve after SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.obra_TL_Criacao);

        private ProgressBar ovPB_Latitude => FindViewById<ProgressBar>(Resource.Id.obra_PBL_Latitude);
        private ProgressBar ovPB_Longitude => FindViewById<ProgressBar>(Resource.Id.obra_PBL_Longitude);
        
        private ImageView ovIV_StatusGPS_ic => FindViewById<ImageView>(Resource.Id.obra_IV_StatusGPS_ic);
        private TableRow ovTR_StatusGPS => FindViewById<TableRow>(Resource.Id.obra_TR_StatusGPS);
        private TextView ovTXT_StatusGPS => FindViewById<TextView>(Resource.Id.obra_TXT_StatusGPS);

        private TextView ovTV_Parceiro => FindViewById<TextView>(Resource.Id.obra_TV_Parceiro);
        private TextView ovTV_ValorContrato => FindViewById<TextView>(Resource.Id.obra_TV_ValorContrato);

        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_Descricao);
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_Parceiro);
        private CustomFormEditText ovTXT_DataInicio => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_DataInicio);
        private CustomFormEditText ovTXT_DataFim => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_DataFim);
        private CustomFormEditText ovTXT_TipoDeObra => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_TipoDeObra);
        private CustomFormEditText ovTXT_ValorContrato => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_ValorContrato);
        private CustomFormEditText ovTXT_Latitude => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_Latitude);
        private CustomFormEditText ovTXT_Longitude => FindViewById<CustomFormEditText>(Resource.Id.obra_TXT_Longitude);

        #endregion

        #region "Props"

        /// <summary>
        /// Recomputed on each access from the localized "Parceiro" string; both the field label and
        /// the selector popup title use it.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Parceiro));

        #endregion

        #region "Construtor"

        /// <summary>
        /// The base class receives activity_obra, but OnCreate replaces the content with
        /// activity_obra_criacao.
        /// </summary>
        public ObraActivity() : base(Resource.Layout.activity_obra, string.Empty, false, false)
        {
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Método acionado ao criar a Activity.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops here if the base class is already closing the activity, so no view lookups run
            // on a finishing screen.
            if (FechandoActivity())
                return;

            // After this layout is set, the "idObra" extra decides the mode: a present value loads
            // that record, and an absent one starts a new record marked with idObra -1, which
            // PreencheTela tests.
            SetContentView(Resource.Layout.activity_obra_criacao);
            
            // Mapeando a obra que foi passada para a activity (caso já exista).
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idObra")))
                RegraObra.obra = new Obra { idObra = Convert.ToInt64(Intent.GetStringExtra("idObra")) };
            else
                RegraObra.obra = new Obra { idObra = -1 };

            // Preencher os campos caso a obra já exista.
            await PreencheTela();

            // Controlar componentes.
            ControlaComponentes();

            // Define elementos de validação:
            FormElements = el.ItensMenu(ovTL_Parent);
            // FormElements is gathered from the table layout once; AssociaValoresCampos later
            // validates this same list.
            fv.PrepareValidation(FormElements);

            // OnCreate awaits PreencheTela first, so the selector handlers are attached only after
            // loading finishes.
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovTXT_TipoDeObra.Click += OvTXT_TipoDeObra_Click;
        }

        /// <summary>
        /// Menu gerado na Activity.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false shows no menu while the activity is closing.
            if (FechandoActivity())
                return false;

            // OK, Excluir and the three sub-screen items are made visible the same way whether the
            // record is new or loaded.
            this.iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_editubrigatorio, menu);
            menu.FindItem(Resource.Id.menu_OK).SetVisible(true);

            menu.FindItem(Resource.Id.menu_Excluir).SetVisible(true);                       // Excluir
            menu.FindItem(Resource.Id.menu_PontosObra).SetVisible(true);                    // Pontos na Obra (Croqui)
            menu.FindItem(Resource.Id.menu_MaquinasParticipantesObra).SetVisible(true);     // Máquinas participantes
            menu.FindItem(Resource.Id.menu_PECUAnexo).SetVisible(true);                     // Anexos
            menu.FindItem(Resource.Id.menu_AtualizarCoordenadas).SetVisible(true);          // Atualizar coordenadas - GPS

            // Returns the base result.
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Método acinado ao selecionar os itens do menu.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // A single variable is shared by the sub-screen lambdas; each assigns it just before
            // starting its activity.
            Intent intent = null;
            switch (item.ItemId)
            {
                // Deletar
                case Resource.Id.menu_Excluir:
                    // Deletes only after the user confirms, and closes the screen only if
                    // ExcluirObra reports success.
                    abreConfirmacao(Resource.String.txtMsgConfirm, Resource.String.txtMsgDeletarObra, (s1, e1) => {
                        if (RegraObra.ExcluirObra(RegraObra.obra.idObra))
                            Finish();
                    });
                    break;

                // Chama a tela de Atualizar coordenadas
                case Resource.Id.menu_AtualizarCoordenadas:
                    // Asks for confirmation, then starts the GPS read.
                    AtualizarCoordenadas();
                    break;

                // Chamar a tela de Pontos da Obra (antigo Croqui)
                case Resource.Id.menu_PontosObra:
                    // The croqui, machine and attachment screens open only after Salvar reports
                    // success; on failure the user stays on the form.
                    Salvar(true, salvou => {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaObraCroquiActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;

                // Máquinas participantes na Obra.
                case Resource.Id.menu_MaquinasParticipantesObra:
                    Salvar(true, salvou => {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaObraMaquinaActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;

                // Chama a tela de Anexo (antigo PECU)
                case Resource.Id.menu_PECUAnexo:
                    Salvar(true, salvou => {
                        if (!salvou)
                            return;

                        intent = new Intent(this, typeof(ConsultaObraAnexoActivity));
                        StartActivityForResult(intent, 0);
                    });
                    break;

                // Salvar
                case Resource.Id.menu_OK:
                    // OK saves and closes only on success.
                    Salvar(true, salvou =>
                    {
                        if (salvou)
                            Finish();
                    });
                    break;
            }
            // Salvar is async void, so this returns before any save has finished; the callbacks
            // act later.
            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// With deveSalvar false only the form is checked and the callback gets true. A validation
        /// failure gives false, and a save gives RegraObra.SalvarObra's result. When the one-area
        /// rule is broken, only the message appears and the callback is never called.
        /// </summary>
        private async void Salvar(bool deveSalvar = true, Action<bool> callback = null)
        {
            if (AssociaValoresCampos()) {
                if (deveSalvar) {
                    // Regra que não pode ter mais que uma área, por isso esse trecho, se ficar legal depois tirar disso, aqui
                    // Pra não ficar dependente da DLL nova.
                    var listaPontos = (await ObraCroquiPontoRepository.Instance.GetObraCroquiPontos(RegraObra.obra.idObra, null))
                    .Where(x => x.tipo == "AREA")
                    .Select(x => x);

                    // For example, two points of type "AREA" give a count of 2, so the message
                    // appears and nothing is saved.
                    if (listaPontos.Count() > 1) {
                        DCUtils.MostraMensagem("É permitido cadastrar somente uma área por obra. Verifique!");
                        return;
                    }

                    // Locks the OK item and shows the progress indicator while SalvarObra runs, so
                    // a second tap can't start an overlapping save; both are restored afterwards.
                    ControlesDaTela(false);
                    var ret = await RegraObra.SalvarObra(RegraObra.obra);
                    ControlesDaTela(true);
                    callback?.Invoke(ret);
                }
                else
                    callback?.Invoke(true);
            }
            else
                callback?.Invoke(false);
        }

        /// <summary>
        /// Método para setar a permissão de liberar os campos do tipo `enabled` na tela
        /// </summary>
        /// <param name="liberarControles">informar preenchido como falso caso a regra relacionada ao save ainda não tenha terminado, umas das consequências é o efeito de 'stack' dos valores dos campos qndo tentar salvar novamente antes da primeira requisição terminar</param>
        private void ControlesDaTela(bool liberarControles)
        {
            // The indeterminate progress indicator is shown exactly while the controls are locked.
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.menu_OK).SetEnabled(liberarControles);
        }

        /// <summary>
        /// Método para associar os valores dos campos na tela na obra no dllcore
        /// </summary>
        private bool AssociaValoresCampos()
        {
            // Dá o foco no layout para ter a preparação do foco, caso seja validado na tela com foco do campo obrigatório =>
            // a validação fica somente para obrigatoriedade de preenchimento.
            ovTL_Parent.RequestFocus();
            // On a failed form validation the controls are unlocked again, because OnBackPressed
            // may have locked them before calling this.
            if (!fv.Validate(FormElements)) {
                ControlesDaTela(true);
                return false;
            }

            // From here every field is copied into the shared RegraObra.obra, so the object
            // changes even when ValidarObra rejects it below.
            RegraObra.obra.descricao = ovTXT_Descricao.Text?.Trim();
            RegraObra.obra.idParceiro = parceiro.idParceiro;
            RegraObra.obra.idTipoDeObra = tipoDeObra.idTipoDeObra;
            // The start date is unwrapped with .Value, so it must parse to a date; the end date
            // stays nullable and may be empty.
            RegraObra.obra.dataInicio = ovTXT_DataInicio.Text.ParseDateTime().Value;
            RegraObra.obra.dataTermino = ovTXT_DataFim.Text.ParseDateTime();
            // Parsed using the monetary configuration; an empty or unparseable value becomes 0
            // through GetValueOrDefault.
            RegraObra.obra.valorContrato = ovTXT_ValorContrato.Text.ToDecimal(RegraObra.configMonetario).GetValueOrDefault();
            RegraObra.obra.latitude = ovTXT_Latitude.Text;
            RegraObra.obra.longitude = ovTXT_Longitude.Text;

            // Business rules of RegraObra run after the required-field check; either failure
            // returns false.
            if (!RegraObra.ValidarObra(RegraObra.obra))
                return false;

            return true;
        }

        /// <summary>
        /// Tela de seleção do parceiro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            // Pesquisar todos os parceiros:
            listSeletorParceiro = await DroidUtils.EditTextTask(async () =>
            {
                // Loads up to 200 partners; EditTextTask runs the query tied to the tapped edit
                // text.
                return await ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(null, null, true, null, 200);
            }, (sender as EditText));

            // A chosen item comes back as a Java object and is cast to Parceiro; the last lambda
            // re-queries by the typed name with the same 200 limit.
            abreSeletorPopupLimitadoAsync(nomenclaturaParceiro, listSeletorParceiro, sender as View, (s1, e1) => {
                Java.Lang.Object val = e1.Parent.GetItemAtPosition(e1.Position);
                parceiro = ObjectTypeHelper.Cast<Parceiro>(val);
                (sender as EditText).Text = parceiro.nome;
            }, async nome => {
                return await ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(null, nome, true, null, 200);
            });
        }

        /// <summary>
        /// Tela de seleção do tipo de obra
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OvTXT_TipoDeObra_Click(object sender, EventArgs e)
        {
            // Pesquisar todos os tipos de obra:
            listSeletorTipoDeObra = await DroidUtils.EditTextTask(async () =>
            {
                // Unlike the partner lookup, this loads every work type with no search callback.
                return await TipoDeObraRepository.Instance.GetTipoDeObra();
            }, (sender as EditText));
            
            // The popup title is the localized work-type string; a selection stores the item and
            // shows its descricao.
            abreSeletorPopupLimitadoAsync(this.GetString(Resource.String.TipoDeObra), listSeletorTipoDeObra, sender as View, (s1, e1) =>
            {
                Java.Lang.Object val = e1.Parent.GetItemAtPosition(e1.Position);
                tipoDeObra = ObjectTypeHelper.Cast<TipoDeObra>(val);
                (sender as EditText).Text = tipoDeObra.descricao;
            });
        }

        /// <summary>
        /// For a new record only the start date is filled, with today's date from
        /// Contexto.Instance.DataHoraAtual.
        /// </summary>
        private async System.Threading.Tasks.Task PreencheTela()
        {
            if (RegraObra.obra.idObra != -1)
            {
                // The placeholder holding only the id is replaced by the stored record.
                RegraObra.obra = await ObraRepository.Instance.GetObra(RegraObra.obra.idObra);
                // When no record is found, RegraObra.obra stays null and the form stays empty;
                // OnBackPressed then leaves directly.
                if (RegraObra.obra == null)
                {
                    DCUtils.MostraMensagem(this.GetString(Resource.String.txt_obra_nao_encontrada));
                    return;
                }

                ovTXT_Descricao.Text = RegraObra.obra.descricao;
                ovTXT_Parceiro.Text = RegraObra.obra.parceiro;
                // The partner of an existing record can't be changed.
                ovTXT_Parceiro.Enabled = false;
                ovTXT_TipoDeObra.Text = RegraObra.obra.tipoDeObra;
                ovTXT_DataInicio.Text = RegraObra.obra.dataInicio.ToShortDateString();
                ovTXT_DataFim.Text = RegraObra.obra.dataTermino?.ToShortDateString();
                // Formatted as currency with configMonetario; a missing value leaves the field
                // empty.
                ovTXT_ValorContrato.Text = RegraObra.obra.valorContrato.HasValue ? string.Format(RegraObra.configMonetario, "{0:C}", RegraObra.obra.valorContrato.Value) : string.Empty;
                ovTXT_Latitude.Text = RegraObra.obra.latitude;
                ovTXT_Longitude.Text = RegraObra.obra.longitude;

                // Fills parceiro and tipoDeObra so a save works without reopening the selectors.
                InicializaSeletores(RegraObra.obra);
            }
            else
                ovTXT_DataInicio.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
        }

        /// <summary>
        /// Runs after PreencheTela and only sets labels.
        /// </summary>
        private void ControlaComponentes()
        {
            ovTV_Parceiro.Text = nomenclaturaParceiro;
            // The contract-value label gets the currency symbol appended in parentheses.
            ovTV_ValorContrato.Text = Application.Context.Resources.GetString(Resource.String.obra_valorContrato_label) + " (" + RegraObra.simboloMonetario + ")";
        }

        /// <summary>
        /// Builds stub objects holding only the ids and display text the form needs.
        /// </summary>
        private void InicializaSeletores(Obra obra)
        {
            parceiro = new Parceiro()
            {
                idParceiro = obra.idParceiro,
                nome = obra.parceiro
            };

            tipoDeObra = new TipoDeObra()
            {
                idTipoDeObra = obra.idTipoDeObra,
                descricao = obra.descricao
            };
        }

        private void AtualizarCoordenadas()
        {
            // The dialog has no handler for cancel, so cancelling changes nothing.
            abreConfirmacao(
                Resource.String.txtMsgConfirm, GetString(Resource.String.txt_obraAtualizarCoordenadas_label),
                (s, a) => 
                {
                    // Já que ele confirmou atualizar as coordenadas, o aviso de que não consegui peagar as coordenadas
                    // 'deve ser avisado' novamente caso o local de leitura das coordenadas tenham mudado
                    abriuAvisoGps = false;
                    // Reads the coordinates now, or starts polling.
                    IniciaGps();
                },
                null
            );
        }

        /// <summary>
        /// Decides whether leaving needs a confirmation.
        /// </summary>
        public override async void OnBackPressed()
        {
            // Sair direto, em caso de não ter objeto ainda.
            if (RegraObra.obra == null)
            {
                base.OnBackPressed();
                return;
            }

            // Em caso de erro no validar, pergunta ao usuário se ele deseja sair sem salvar os dados.
            if (RegraObra.ObraJaFoiSalvo())
            {
                // For a record that is already saved, ValidarObra runs on the current object
                // first; a failure keeps the user here with the controls unlocked.
                ControlesDaTela(false);
                if (!RegraObra.ValidarObra(RegraObra.obra))
                {
                    ControlesDaTela(true);
                    return;
                }
            }

            // A failed AssociaValoresCampos counts as a change, so the user is asked. Otherwise
            // the fields have now been copied into RegraObra.obra, and AlterouRegistro decides
            // whether that object differs from what is stored.
            var alterouRegistro = !AssociaValoresCampos();
            if (!alterouRegistro)
                alterouRegistro = await RegraObra.AlterouRegistro(RegraObra.obra);
            
            if (alterouRegistro)
            {
                // "Yes" saves and leaves only if the save succeeds; "no" leaves without saving.
                abreConfirmacao(
                    Resource.String.txtMsgConfirm, Resource.String.txtMsgSalvarAntesDeSair,
                    (s, a) =>
                    {
                        Salvar(true, salvou => {
                            if (salvou)
                                base.OnBackPressed();
                        });
                    },
                    (s, a) => base.OnBackPressed()
                );
            }
            else
                base.OnBackPressed();
        }

        /// <summary>
        /// Also called by the timer. With coordinates it fills the fields and stops polling;
        /// without them it shows the waiting state and makes sure the timer runs.
        /// </summary>
        private void IniciaGps()
        {
            if (CRM_GPS.coordenadas != null)
            {
                RunOnUiThread(() =>
                {
                    ovPB_Latitude.Visibility = ViewStates.Gone;
                    ovPB_Longitude.Visibility = ViewStates.Gone;
                    SetProgressBarIndeterminateVisibility(false);

                    // The comma is replaced with a dot so cultures that write decimals with a
                    // comma still yield dot-separated values, e.g. "-23,55" becomes "-23.55".
                    string latitude = CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".");
                    string longitude = CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".");

                    ovTR_StatusGPS.Visibility = ViewStates.Visible;
                    ovTXT_StatusGPS.Text = GetString(Resource.String.txt_gps_localizado) + ":\n" + latitude + "/" + longitude;
                    ovIV_StatusGPS_ic.SetImageResource(Resource.Drawable.ic_gps_fixed_BRANCO_96dp);
                    ovTXT_Latitude.Text = latitude;
                    ovTXT_Longitude.Text = longitude;

                    // Stops polling once coordinates are shown; clearing timerGpsInit lets a later
                    // request start the same timer again.
                    if (timerGps != null) 
                    {
                        timerGps.Stop();
                        timerGpsInit = false;
                    }

                });
            }
            else if (!CRM_GPS.GPS_ativo || CRM_GPS.coordenadas == null)
            {
                // Shows the waiting message in the status row.
                ovTXT_StatusGPS.Text = GetString(Resource.String.txt_gps_localizando) + "\n" + GetString(Resource.String.gps_wait_fix_location);
                ovTR_StatusGPS.Visibility = ViewStates.Visible;

                // The notice is shown once per request; its button does nothing beyond closing it.
                if(!abriuAvisoGps)
                {
                    abreConfirmacao(Resource.String.txt_gps_ativo, Resource.String.txt_gps_msg_informe_pontos, (s, a) => 
                    {
                    });
                    abriuAvisoGps = true;
                }

                if (!timerGpsInit)
                {
                    if (timerGps == null)
                    {
                        // The timer is created and its handler attached only once, so repeated
                        // requests never add the handler twice.
                        timerGps = new Timer();
                        // 5000 ms, so coordinates are checked again every five seconds.
                        timerGps.Interval = 5000;
                        timerGps.Elapsed += TimerGps_Elapsed;
                    }
                    timerGps.Start();
                    timerGpsInit = true;
                }

                // Shows the progress bars beside both coordinate fields while waiting.
                RunOnUiThread(() =>
                {
                    SetProgressBarIndeterminateVisibility(true);
                    ovPB_Latitude.Visibility = ViewStates.Visible;
                    ovPB_Longitude.Visibility = ViewStates.Visible;
                });
            }
        }

        /// <summary>
        /// Elapsed runs off the UI thread, so IniciaGps is passed to the UI thread; each tick
        /// retries until coordinates exist.
        /// </summary>
        private void TimerGps_Elapsed(object sender, ElapsedEventArgs e)
        {
            RunOnUiThread(() => IniciaGps());
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Registers this activity with CRM_GPS each time it returns to the foreground.
            CRM_GPS.SetControles(this);
        }

        /// <summary>
        /// The Export attribute exposes this method to Java by name so the layout can refer to it;
        /// it has to exist even though its body is empty.
        /// </summary>
        [Java.Interop.Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
            // Método não remover com vazio, senão nao funciona no arquivo .AXML
        } 

        #endregion
    }
}
