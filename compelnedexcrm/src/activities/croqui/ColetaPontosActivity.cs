/*
 * Collects GPS points for a sketch (croqui) and keeps them in `list`. OnCreate reads ids, table
 * names and flags from the intent extras, then PreencheTela loads any existing points by a branch
 * chosen on `tableCroqui`. A tap or a System.Timers timer calls insertPonto, which reads
 * CRM_GPS.location, creates the sketch id on the first point and either writes each point at once
 * or keeps it in memory. Points kept in memory (TALHAO, PROPRIEDADE, TALHAOFISICO, CROQUIAREA) are
 * written only when SalvarCroqui runs from the save item, the map preview or the back dialog. The
 * flags `novoCroqui` and `EmMemoria` tie these paths together and decide whether anything is still
 * waiting to be written.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.adapters.croqui;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.services.location;
using System.Threading;
using Android.Locations;
using Android.Content.PM;
using CRM.Entidades.enums;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.domain.parceiro;
using System.Timers;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.croqui;
using com.pelnedex.crm.contracts.parceiro;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.planoplantio;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.croqui;

namespace com.pelnedex.crm.activities.croqui
{
    /// <summary>
    /// Because keyboard and orientation changes are declared here, Android does not restart the
    /// activity for them, so the running timer, `list` and the unsaved points survive a rotation.
    /// </summary>
    [Activity(Label = "ColetaPontosActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class ColetaPontosActivity : CRMActivity
    {
        /// <summary>
        /// Each view property calls FindViewById on every read and keeps no reference, so it only
        /// works after SetContentView has set the `ponto` layout.
        /// </summary>
        private CustomFormEditText ovTXT_Descricao { get { return FindViewById<CustomFormEditText>(Resource.Id.Croqui_ovTXT_Descricao); } }
        private TextView ovTXT_Tempo { get { return FindViewById<TextView>(Resource.Id.Croqui_ovTXT_Tempo); } }
        private EditText ovTXT_Produtor { get { return FindViewById<EditText>(Resource.Id.Croqui_ovTXT_Produtor); } }
        private Button ovBtn_StatusGPS  { get { return FindViewById<Button>(Resource.Id.Croqui_ovBtn_StatusGPS); } }
        private CheckBox Croqui_ovCB_Automatica { get { return FindViewById<CheckBox>(Resource.Id.Croqui_ovCB_Automatica); } }        
        private Button ovBTN_ColetaPonto { get { return FindViewById<Button>(Resource.Id.Croqui_ovBTN_ColetaPonto); } }
        private ListView ovLV_Pontos { get { return FindViewById<ListView>(Resource.Id.Croqui_ovLV_Pontos); } }
        private LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.Croqui_empty_message); } }
        private TableRow ovStatusGPS { get { return FindViewById<TableRow>(Resource.Id.ovStatusGPS_container); } }
        private ImageView ovIV_StatusGPS_ic { get { return FindViewById<ImageView>(Resource.Id.ovIV_StatusGPS_ic); } }
        private TextView ovTXT_StatusGPS { get { return FindViewById<TextView>(Resource.Id.ovTXT_StatusGPS); } }
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.Croqui_tableLayout_Parent); } }
        private TextView ovLBL_Produtor { get { return FindViewById<TextView>(Resource.Id.Croqui_ovLBL_Produtor); } }
        /// <summary>
        /// The word for the partner comes from MobileContext, with the `produtor` string as the
        /// default. It is used both as the field label and as the title of the partner selector.
        /// </summary>
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor)); } }

        /// <summary>
        /// Set in OnCreateOptionsMenu. insertPonto, SalvarCroqui and the delete flow change item
        /// visibility through it, so it must exist before the first point is collected.
        /// </summary>
        private IMenu menu;
        /// <summary>
        /// Set only when a partner is picked while `idCroqui` already has a value. Together with a
        /// non-null `parceiro` and `!novoCroqui`, it makes SalvarCroqui update the sketch's partner
        /// and makes the back button ask whether to save.
        /// </summary>
        private bool alterouParceiro;
        private GeoUTMConverter geoUmConverter = new GeoUTMConverter();
        private ICroquiRepository croquiDao = CroquiRepository.Instance;
        private AlertDialog.Builder builder;

        /// <summary>
        /// Table names come from the intent. `tableCroqui` chooses the branch taken in loading,
        /// insertPonto, SalvarCroqui and deletion: "TALHAO", "TALHAOFISICO", "PROPRIEDADE",
        /// "CROQUIAREA" or any other table.
        /// </summary>
        private string tableCroquiPonto;
        private string tableCroqui;
        /// <summary>
        /// Null means a new sketch. insertPonto fills it on the first point, SalvarCroqui replaces
        /// it with the first point's idCroqui, and OnCreate sets it to -1 for a new PROPRIEDADE
        /// sketch.
        /// </summary>
        private long? idCroqui;
        private long? idParceiro;
        private long? idVinculoImobiliario;
        private long? idPropriedade;
        private long? idPlanoPlantio;
        /// <summary>
        /// Read as a boolean extra that defaults to true, but passed to the map activity as text.
        /// </summary>
        private bool croquiArea = true;
        private string produto_descricao;
        private string produto_sigla;
        private Parceiro parceiro;

        /// <summary>
        /// A new timer is made each time automatic collection starts, so this stays null until
        /// then. TimerStart and TimerStop both accept null.
        /// </summary>
        private System.Timers.Timer timer = null;
        /// <summary>
        /// Holds every point of the sketch, including those marked `excluido`. The adapters filter
        /// those out, but counts and `ordem` are computed over the whole list.
        /// </summary>
        private List<CroquiPonto> list = new List<CroquiPonto>();
        /// <summary>
        /// insertPonto compares this with `==`, which on Location compares references. The same
        /// Location object read twice therefore adds no point and still counts as success.
        /// </summary>
        private Location posicalAnterior = null;
        /// <summary>
        /// Keeps the GPS-inactive dialog in IniciaGps from showing more than once for each
        /// OnCreate.
        /// </summary>
        bool exibiuAlerta = false;
        /// <summary>
        /// The last point built by insertPonto. SalvarCroqui reads its idCroqui while it writes the
        /// stored points.
        /// </summary>
        private CroquiPonto croquiPonto = null;
        bool novoCroqui = false;
        /// <summary>
        /// Cleared by PreencheTela when a TALHAOFISICO or property sketch already has points. Once
        /// false, the collect button only shows a message and IniciaGps skips its GPS check.
        /// </summary>
        bool podeColetarMaisPontos = true;
        /// <summary>
        /// Set by insertPonto to whether `tableCroqui` is one of the in-memory tables. True means
        /// points exist that SalvarCroqui has not yet written. SalvarCroqui clears it.
        /// </summary>
        bool EmMemoria = false;
        /// <summary>
        /// Comes from the "sincronizado" extra. The online report is refused while it is false.
        /// </summary>
        bool Sincronizado = false;
        private string pathImagem = null;
        private Thread ThreadRelatorio;

        /// <summary>
        /// Comma-separated point ids from the "pontos" extra. They filter the TALHAOFISICO points
        /// on load and are passed on to the map activity.
        /// </summary>
        private string PontosTalhaoFisico = string.Empty;

        public ColetaPontosActivity() : base(2131558887, "Croqui", false, false)
        {
        }

        /// <summary>
        /// OnCreate is async void, so everything after `await PreencheTela()` runs once loading
        /// finishes. Until then the form elements are not built and `idCroqui` has not received its
        /// PROPRIEDADE default.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When the base class reports the activity is closing, no layout is set and no
            // handlers or extras are read.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.ponto);

            exibiuAlerta = false;

            // Handlers are attached after SetContentView, because the view properties look their
            // views up in the current layout.
            ovBTN_ColetaPonto.Click += ovBTN_ColetaPonto_Click;
            ovTXT_Produtor.Click += ovTXT_Produtor_Click;
            ovTXT_Tempo.FocusChange += ovTXT_Temp_FocusChange;
            Croqui_ovCB_Automatica.CheckedChange += Croqui_ovCB_Automatica_CheckedChange;

            // Numeric extras arrive as strings. A missing or empty value leaves the field null,
            // and non-numeric text makes Convert.ToInt64 throw a FormatException.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idCroqui")))
            {
                idCroqui = Convert.ToInt64(Intent.GetStringExtra("idCroqui"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPropriedade")))
            {
                idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroqui")))
            {
                tableCroqui = Intent.GetStringExtra("tableCroqui");
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
            {
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroquiPonto")))
            {
                tableCroquiPonto = Intent.GetStringExtra("tableCroquiPonto");
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPlanoPlantio")))
            {
                idPlanoPlantio = Convert.ToInt64(Intent.GetStringExtra("idPlanoPlantio"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("pontos")))
            {
                PontosTalhaoFisico = Intent.GetStringExtra("pontos");
            }

            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws on any
            // other text.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("sincronizado")))
            {
                Sincronizado = Convert.ToBoolean(Intent.GetStringExtra("sincronizado"));
            }

            croquiArea = Intent.GetBooleanExtra("croquiArea", true);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("descricao")))
            {
                ovTXT_Descricao.Text = Intent.GetStringExtra("descricao");
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("parceiro_nome")))
            {
                ovTXT_Produtor.Text = Intent.GetStringExtra("parceiro_nome");
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idVinculoImobiliario")))
            {
                idVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("idVinculoImobiliario"));
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("produto_descricao")))
            {
                produto_descricao = Intent.GetStringExtra("produto_descricao");
            }

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("produto_sigla")))
            {
                produto_sigla = Intent.GetStringExtra("produto_sigla");
            }

            // An existing sketch opens with automatic mode, the interval and the collect button
            // all disabled. Points are then only shown, not collected from this button.
            if (idCroqui.HasValue)
            {
                Croqui_ovCB_Automatica.Enabled = false;
                ovTXT_Tempo.Enabled = false;
                ovBTN_ColetaPonto.Enabled = false;
                ovBTN_ColetaPonto.Background = Resources.GetDrawable(Resource.Drawable.botao_grid);
                novoCroqui = false;
            }
            else
            {
                novoCroqui = true;
            }

            await PreencheTela();

            // FormElements is built only after PreencheTela, which may first clear the required
            // flag on the description field.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);
            // A new PROPRIEDADE sketch gets -1 so that later `idCroqui.HasValue` checks pass. For
            // example, insertPonto then skips creating an id, and SalvarCroqui takes its in-memory
            // branch.
            idCroqui = (!idCroqui.HasValue && (tableCroqui == "PROPRIEDADE")) ? -1 : idCroqui;
        }

        /// <summary>
        /// Ticking the box enables the interval field and sets the button text from a raw resource
        /// id. Unticking disables the field and restores the start text. If a timer exists when the
        /// box is unticked, it is stopped and the field is enabled again, so after unticking during
        /// collection the interval stays editable.
        /// </summary>
        private void Croqui_ovCB_Automatica_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                ovTXT_Tempo.Enabled = true;
                ovBTN_ColetaPonto.Text = GetString(2131559343);
            }
            else
            {
                ovTXT_Tempo.Enabled = false;
                ovBTN_ColetaPonto.Text = GetString(Resource.String.BTN_ColetaPonto_Iniciar);
            }
            if (timer != null && !((CheckBox)sender).Checked)
            {
                TimerStop(timer);
                ovBTN_ColetaPonto.Text = GetString(Resource.String.BTN_ColetaPonto_Iniciar);
                ovTXT_Tempo.Enabled = true;
            }
        }

        #region Coletar Ponto
        /// <summary>
        /// Dispara o Timer e Seta a Barra de Processamento como Visivel
        /// </summary>
        /// <param name="timer"></param>
        private void TimerStart(System.Timers.Timer timer)
        {
            // The progress indicator is shown even when no timer is passed.
            if (timer != null)
            {
                timer.Start();
            }
            SetProgressBarIndeterminateVisibility(true);
        }

        /// <summary>
        /// Para o Timer e Seta a Barra de Processamento como Invisivel
        /// </summary>
        /// <param name="timer"></param>
        private void TimerStop(System.Timers.Timer timer)
        {
            if (timer != null)
            {
                timer.Stop();
            }
            SetProgressBarIndeterminateVisibility(false);
        }

        /// <summary>
        /// Evento de quando o Timer atinge o número de segundos informados para gravar Pontos
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread. Collection continues only while the button
            // shows the stop text. Once the text has changed, the timer that fired stops itself,
            // so AtualizaTextoCampos changing the text is what ends automatic mode. insertPonto
            // sends its view updates through RunOnUiThread because it can run here.
            if (ovBTN_ColetaPonto.Text == GetString(Resource.String.BTN_ColetaPonto_Parar))
            {
                insertPonto();
            }
            else
            {
                TimerStop((System.Timers.Timer)sender);
            }
        }
        #endregion

        /// <summary>
        /// Coloca um botão Visualizar para o Mapa.
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            // Kept so that point collection and saving can later show or hide the save and delete
            // items.
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.croqui, menu);

            menu.FindItem(Resource.Id.PontoColeta_menu_imagem).SetVisible(false);
            // Save is offered for an existing sketch with no partner id, or whenever a property id
            // was given.
            menu.FindItem(Resource.Id.PontoColeta_menu_salvar).SetVisible(((idCroqui.HasValue && !idParceiro.HasValue) || idPropriedade.HasValue));
            menu.FindItem(Resource.Id.PontoColeta_menu_visualizar).SetVisible(true);
            menu.FindItem(Resource.Id.PontoColeta_menu_atualizar).SetVisible(false);
            // Delete is shown for existing sketches. insertPonto reveals it after it creates the
            // first id.
            menu.FindItem(Resource.Id.PontoColeta_menu_excluir).SetVisible(idCroqui.HasValue);
            menu.FindItem(Resource.Id.menu_TermoPrivacidade).SetVisible(true);
            // The online PDF report is offered only for CROQUIAREA sketches.
            menu.FindItem(Resource.Id.menu_RelatorioOnline).SetVisible(tableCroqui == "CROQUIAREA");

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Opens the map only when there are points. TALHAOFISICO needs `idPropriedade` and every
        /// other table needs `idCroqui`, because `.Value` is read for the "idCroqui" extra.
        /// </summary>
        private void Visualizar()
        {
            if (list.Count > 0)
            {
                Intent it = new Intent(this, typeof(VisualizarCroquiMapsActivity));
                it.PutExtra("idCroqui", tableCroqui == "TALHAOFISICO" ? idPropriedade.Value.ToString() : idCroqui.Value.ToString());
                it.PutExtra("tableCroqui", tableCroqui);
                it.PutExtra("tableCroquiPonto", tableCroquiPonto);
                it.PutExtra("croquiArea", croquiArea.ToString());
                it.PutExtra("produto_descricao", produto_descricao);
                it.PutExtra("produto_sigla", produto_sigla);
                it.PutExtra("pontos", PontosTalhaoFisico);
                if (idPropriedade.HasValue)
                {
                    it.PutExtra("idPropriedade", idPropriedade.Value.ToString());
                }
                StartActivity(it);
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.nao_existe_ponto_para_ser_visualizado, DCMessagePosition.defaultFooter);
            }
        }

        /// <summary>
        /// Every branch falls through to the base handler, which receives every item whatever the
        /// switch does.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent it = null;
            Dictionary<string, string> PostParams;

            switch (item.ItemId)
            {                
                case Resource.Id.PontoColeta_menu_visualizar:
                    // A new sketch, or points collected since it was written, are written without
                    // closing the screen first, so the map activity can load its points.
                    if (novoCroqui || EmMemoria)
                    {
                        SalvarCroqui(false);
                    }
                    Visualizar();
                    break;
                case Resource.Id.PontoColeta_menu_excluir:
                    // Confirm first, then stop any running collection before deleting. TALHAO
                    // deletes through RegraCroqui and keeps the screen open if that fails.
                    // TALHAOFISICO and PROPRIEDADE delete only the points in `list`, by
                    // idCroquiPonto and by idCroquiPontoUnico. Every other table deletes the
                    // croqui row and refreshes the linked property's date. All paths except a
                    // failed TALHAO then return Ok and finish.
                    this.abreConfirmacao(ref builder, Resource.String.TITULO_excluir, Resource.String.excluir_o_croqui_e_todos_seus_pontos, (s1, e1) =>
                    {
                        TimerStop(timer);
                        switch (tableCroqui)
                        {
                            case "TALHAO":
                                var retorno = RegraCroqui.Excluir(idCroqui.Value, tableCroqui, tableCroquiPonto);
                                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.defaultFooter);
                                if (!retorno.Item1)
                                {
                                    return;
                                }
                                break;

                            case "TALHAOFISICO":
                                croquiDao.deleteCroquiPontoFlorestal(list.Select(s => s.idCroquiPonto).ToList());
                                break;

                            case "PROPRIEDADE":
                                croquiDao.deleteCroquiPontoPropriedade(list.Select(s => s.idCroquiPontoUnico).ToList());
                                break;

                            default:
                                // For these tables the activity finishes whether or not
                                // deleteCroqui returns true. The success message appears only when
                                // it does.
                                if (croquiDao.deleteCroqui(tableCroqui, tableCroquiPonto, idCroqui.Value))
                                {
                                    if (idVinculoImobiliario.HasValue && !croquiDao.atualizarDataCroqui(idVinculoImobiliario.Value))
                                    {
                                        DCUtils.MostraMensagem(string.Empty, Resource.String.sucesso_croqui_nao_atualizado, DCMessagePosition.defaultFooter);
                                    }
                                    DCUtils.MostraMensagem(string.Empty, Resource.String.CROQUI_deletedSuccessfuly, DCMessagePosition.defaultFooter);
                                }
                                break;
                        }
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) =>
                    {
                        return;
                    }, false);
                    break;

                case Resource.Id.menu_TermoPrivacidade:
                    it = new Intent(this, typeof(TermoDePrivacidadeActivity));
                    StartActivity(it);
                    break;

                // With nothing pending, saving just closes the screen.
                case Resource.Id.PontoColeta_menu_salvar:
                    if (novoCroqui || EmMemoria)
                    {
                        SalvarCroqui();
                    }
                    else
                    {
                        Finish();
                    }
                    break;

                case Resource.Id.menu_RelatorioOnline:
                    // The report needs a saved, synchronised sketch. Otherwise only a hint is
                    // shown.
                    if (novoCroqui || !Sincronizado)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.info_sincronize_croqui, DCMessagePosition.defaultFooter);
                        break;
                    }

                    PostParams = new Dictionary<string, string>();
                    // The request body is one "json" parameter holding the sketch and partner ids,
                    // serialized with Newtonsoft.Json.
                    string PostCroqui = Newtonsoft.Json.JsonConvert.SerializeObject(new ContainerRelatorioOnlineCroqui() { IDCroqui = this.idCroqui , IDParceiro = idParceiro});

                    PostParams.Add("json", PostCroqui);
                    // The report service runs on a separate thread so the menu handler returns at
                    // once. The output is named after the sketch id, for example "Croqui_42".
                    ThreadRelatorio = new Thread(new ThreadStart(() =>
                        RelatorioOnlineService.ServiceRelatorio($"Croqui_{idCroqui.ToString()}", PostParams, this, TipoRelatorioOnlineService.PDF)
                    ));
                    ThreadRelatorio.Start();
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Exported to Java under this name so a menu or layout attribute can bind to it. The body
        /// does nothing.
        /// </summary>
        [Java.Interop.Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }

        private void ImportarArquivos(Object sender, EventArgs e)
        {
            DroidUtils.SelecionarArquivo();
        }

        /// <summary>
        /// Salva um croqui e sua descrição
        /// </summary>
        /// <param name="FecharTela">Fecha tela?</param>
        private void SalvarCroqui(bool FecharTela = true)
        {
            // altera o parceiro
            if (parceiro != null && alterouParceiro && idCroqui.HasValue && !novoCroqui)
            {
                // Only the partner changes on this path. An id of -1 stands for no partner, and in
                // that case the partner field and the save item stay available.
                croquiDao.updateCroqui(tableCroqui, parceiro.idParceiro, idCroqui.Value);

                if (parceiro.idParceiro != -1) // -1 se o usuario escolher Sem Parceiro
                {
                    RunOnUiThread(() =>
                    {
                        ovTXT_Produtor.Enabled = false;
                        menu.FindItem(Resource.Id.PontoColeta_menu_salvar).SetVisible(false);
                    }
                    );
                }
            }
            else if (idCroqui.HasValue && (novoCroqui || EmMemoria))
            {
                // TALHAO and TALHAOFISICO have no croqui row of their own. Only their points are
                // saved. A sketch already written (by the map preview) only adds the points
                // collected since, those still without an id.
                if (novoCroqui && tableCroqui != "TALHAO" && tableCroqui != "TALHAOFISICO")
                {
                    // TALHAO and TALHAOFISICO have no croqui row to insert. Other tables insert
                    // the row with the id insertPonto already drew, and the chosen partner takes
                    // precedence over the partner from the intent.
                    croquiDao.insertCroqui(tableCroqui, ovTXT_Descricao.Text, parceiro != null ? parceiro.idParceiro : idParceiro, Contexto.Instance.IDUsuario, idCroqui);
                }

                foreach(CroquiPonto c in list)
                {
                    if (tableCroqui == "TALHAO")
                    {
                        // TALHAO points are keyed to the planting plan, so both ids on each point
                        // become the plan id.
                        c.idCroqui = idPlanoPlantio.Value;
                        c.idPlanoPlantio = idPlanoPlantio.Value;
                    }

                    // Every point in the list is saved again, including those already stored. The
                    // rule decides between insert and update.
                    RegraCroqui.SalvarOuAtualizarCroquiPonto(c, tableCroqui == "TALHAO");
                    c.idCroquiPontoUnico = croquiPonto.idCroqui;
                }

                // Takes the id from the first point. For property sketches that is
                // `idPropriedade`, because insertPonto stores it as the point's idCroqui. With an
                // empty list the id becomes null.
                idCroqui = list.FirstOrDefault()?.idCroqui;
            }

            // Runs on every path, including a partner-only change. It returns a success flag and a
            // message.
            var retorno = RegraCroqui.SalvarDescricaoPontos(list, ovTXT_Descricao.Text, idPropriedade);
            // Clearing both flags here means that after a map preview, a later save or preview
            // does not write the same points again.
            novoCroqui = false;
            EmMemoria = false;
            // For the map preview, the write is silent and the screen stays open. Only a normal
            // save shows the result and closes on success.
            if (!FecharTela)
            {
                return;
            }
            DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.defaultFooter);
            if (retorno.Item1)
            {
                Finish();
            }
        }

        /// <summary>
        /// Evento para selecionar um Parceiro como padrão do croqui
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ovTXT_Produtor_Click(object sender, EventArgs e)
        {
            IParceiroRepository repParceiro = ParceiroRepository.Instance;
            // Loads up to 100 of the user's partners while the field shows it is busy. The search
            // callback repeats the same query with the typed name.
            var parceiros = await DroidUtils.EditTextTask(async () => await repParceiro.FindParceirosDoUsuarioSuperiorAsync(null, "", true, null, 100), (EditText)sender);
            abreSeletorPopupLimitadoAsync(nomenclaturaParceiro, parceiros, (View)sender, (s1, e1) =>
            {
                // The picked partner replaces any earlier choice. Only for an existing sketch does
                // it count as a change that SalvarCroqui must write. For a new sketch, the partner
                // is used when the croqui row is inserted.
                Java.Lang.Object obj = e1.Parent.GetItemAtPosition(e1.Position);
                parceiro = ObjectTypeHelper.Cast<Parceiro>(obj);
                ovTXT_Produtor.Text = parceiro.nome;
                if (idCroqui.HasValue)
                {
                    alterouParceiro = true;
                }

            }, async (nome) => await repParceiro.FindParceirosDoUsuarioSuperiorAsync(null, nome, true, null, 100),
            null,
            (s1, e1) =>
            {
                // Clearing the selection resets `parceiro` only. The text already in the field is
                // left as it was.
                parceiro = null;
            });
        }

        /// <summary>
        /// Evento para ao perder o foco do Textview do tempo verificar se é menor que o minimo permitido
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ovTXT_Temp_FocusChange(object sender, EventArgs e)
        {
            // The interval is corrected as soon as its field loses focus, so an empty or too-small
            // value shows the minimum straight away.
            if (!ovTXT_Tempo.HasFocus)
            {
                ValidarTempoMinimo();
            }

        }

        private async Task PreencheTela()
        {
            try
            {
                // When a partner id was given but no name, the name is fetched. The field is
                // locked either way, because the partner is fixed by the caller.
                ovLBL_Produtor.Text = nomenclaturaParceiro;
                IParceiroRepository parceiroRepository = ParceiroRepository.Instance;
                if (idParceiro.HasValue)
                {
                    if (string.IsNullOrEmpty(ovTXT_Produtor.Text))
                    {
                        ovTXT_Produtor.Text = (await parceiroRepository.FindParceirosDoUsuarioSuperiorAsync(idParceiro, "", true)).Select(s => s.nome).FirstOrDefault();
                    }
                    ovTXT_Produtor.Enabled = false;
                }

                // Existing sketches are loaded by table. TALHAO reads from the current
                // attendance's planting plans, TALHAOFISICO and other tables read from the
                // repository, and property sketches go through RegraCroqui.
                if (idCroqui.HasValue)
                {
                    if (tableCroqui == "TALHAO")
                    {
                        // When the plan is missing from the current attendance, or has no sketch
                        // yet, a sketch is built in memory and its points are read by
                        // planting-plan id.
                        PlanoPlantio p = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == idPlanoPlantio).FirstOrDefault();
                        if (p == null)
                        {
                            //Porque tem o plano de cultivo anterior, mesmo sem ter acesso ao plantio anterior na atual safra
                            p = new PlanoPlantio();
                            p.croqui = new Croqui()
                            {
                                idCroqui = idCroqui.Value,
                                idParceiro = idParceiro,
                                descricao = ovTXT_Descricao.Text,
                                parceiro_nome = ovTXT_Produtor.Text,
                                tableCroqui = tableCroqui,
                                tableCroquiPonto = tableCroquiPonto
                            };
                            p.croqui.listCroquiPonto = croquiDao.findCroquiPontoDoPlanoCultivo(idPlanoPlantio.Value);
                        }
                        else if (p.croqui == null)
                        {
                            //Cria novo
                            p.croqui = new Croqui()
                            {
                                idCroqui = idCroqui.Value,
                                idParceiro = idParceiro,
                                descricao = ovTXT_Descricao.Text,
                                parceiro_nome = ovTXT_Produtor.Text,
                                tableCroqui = tableCroqui,
                                tableCroquiPonto = tableCroquiPonto
                            };
                            p.croqui.listCroquiPonto = croquiDao.findCroquiPontoDoPlanoCultivo(idPlanoPlantio.Value);
                        }

                        // Keeps only points for this table pair, newest order first. For example,
                        // ordem values 1, 2 and 3 are listed as 3, 2, 1.
                        list = p.croqui.listCroquiPonto.Where(s => s.tableCroqui == tableCroqui && s.tableCroquiPonto == tableCroquiPonto).OrderByDescending(s => s.ordem).ToList();

                        ovTXT_Descricao.Enabled = false;
                    }
                    else if (tableCroqui == "TALHAOFISICO")
                    {
                        // Loaded off the UI thread. With ids "12,15" in `pontos`, only points
                        // whose idCroquiPonto prints as "12" or "15" are kept.
                        await DroidUtils.ExecuteTask(() =>
                        {
                            list = croquiDao.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.Value.ToString());

                            if (!(string.IsNullOrEmpty(PontosTalhaoFisico)))
                            {
                                string[] Pontos = PontosTalhaoFisico.Split(',');
                                list = list.Where(o => Pontos.Contains(o.idCroquiPonto.ToString())).ToList();
                            }
                        });

                        ovTXT_Descricao.Enabled = false;
                        // Once a TALHAOFISICO sketch has points, no more can be collected. The
                        // description becomes optional and shows the first point's description, or
                        // blank.
                        podeColetarMaisPontos = (list.Count == 0);
                        ovTXT_Descricao.attr_isRequired = false;
                        if (list.Count > 0)
                        {
                            if (list.Select(s => s.descricao).FirstOrDefault() == null)
                            {
                                ovTXT_Descricao.Text = string.Empty;
                            }
                            else
                            {
                                ovTXT_Descricao.Text = list.Select(s => s.descricao).FirstOrDefault();
                            }
                        }
                    }
                    else if (!idPropriedade.HasValue)
                    {
                        // When no points are found under the table pair, the sub-area points for
                        // the same id are tried instead.
                        list = await DroidUtils.ExecuteTask(() => croquiDao.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.Value.ToString()));
                        if (list?.Count == 0)
                        {
                            list = CroquiRepository.Instance.findCroquiSubAreaPonto(idCroqui.ToString());
                        }
                        ovTXT_Descricao.Enabled = false;
                    }
                    else
                    {
                        list = RegraCroqui.ListPontosPorPropriedadeECroqui(idPropriedade.Value, idCroqui.Value);
                        // Property sketches follow the same rules: collection is locked once
                        // points exist, and the first point's description is shown.
                        podeColetarMaisPontos = (list.Count == 0);
                        ovTXT_Descricao.attr_isRequired = false;
                        if (list.Count > 0)
                        {
                            if (list.Select(s => s.descricao).FirstOrDefault() == null)
                            {
                                ovTXT_Descricao.Text = string.Empty;
                            }
                            else
                            {
                                ovTXT_Descricao.Text = list.Select(s => s.descricao).FirstOrDefault();
                            }
                        }
                    }

                    // Points marked `excluido` are hidden. Only the TALHAO branch sorts the list
                    // itself; other branches keep the order they loaded in.
                    ovLV_Pontos.Adapter = new CroquiPontoAdapter(this, list.Where(s => !s.excluido).ToList());
                }
                else if (idPropriedade.HasValue)
                {
                    // A new property sketch starts with a blank description that is not required.
                    ovTXT_Descricao.attr_isRequired = false;
                    ovTXT_Descricao.Text = string.Empty;
                }

                // The empty-state message depends on `list.Count`, which also counts points marked
                // `excluido`.
                if (list.Count > 0)
                {
                    ovEmptyMessage.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovEmptyMessage.Visibility = ViewStates.Visible;
                }

                // Checks the GPS now, so an inactive receiver is reported as soon as the screen
                // opens.
                IniciaGps();

                if (tableCroqui == "TALHAO" || tableCroqui == "TALHAOFISICO")
                {
                    // For field sketches, the description is locked when the current attendance
                    // may not be edited retroactively.
                    if (!RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento))
                    {
                        ovTXT_Descricao.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is reported and shown. The screen stays with whatever was filled
                // before the failure.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.defaultFooter);
            }

        }

        ///Coletar ponto
        private void ovBTN_ColetaPonto_Click(object sender, EventArgs e)
        {
            // A locked sketch only shows a message and never toggles the button.
            if (!podeColetarMaisPontos)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.str_nao_e_possivel_coletar_mais_pontos, DCMessagePosition.defaultFooter);
                return;
            }
            // The stop text means automatic collection is running, so the click stops it and
            // restores the start texts.
            if (ovBTN_ColetaPonto.Text == GetString(Resource.String.BTN_ColetaPonto_Parar))
            {
                TimerStop(timer);
                AtualizaTextoCampos();
            }
            else if (fv.Validate(FormElements))
            {
                // The interval is corrected before it is parsed. For example, "1" becomes "3", and
                // the timer interval becomes 3000 ms.
                ValidarTempoMinimo();
                if (Croqui_ovCB_Automatica.Checked)
                {
                    // The button switches to the stop text before the timer starts, because
                    // timer_Elapsed keeps collecting only while that text is shown. The first
                    // point is taken immediately rather than after one interval.
                    AtualizaTextoCampos();
                    insertPonto();
                    timer = new System.Timers.Timer();
                    timer.Interval = TimeSpan.FromSeconds(Convert.ToDouble(ovTXT_Tempo.Text)).TotalMilliseconds;
                    timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    TimerStart(timer);
                }
                else
                {
                    // In manual mode one point is taken per tap. A false result, such as no fix or
                    // a zero altitude, is reported as an inconsistent position.
                    if (!insertPonto())
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.STR_posicao_incosistente, DCMessagePosition.defaultFooter);
                    }
                }

            }
        }

        private bool insertPonto()
        {
            // Returns false when no point could be added and true when one was added or the
            // location has not changed. A missing fix also triggers the GPS-inactive alert.
            var l = CRM_GPS.location;
            if (l == null)
            {
                IniciaGps();
                return false;
            }
            else if (posicalAnterior != null && l == posicalAnterior)
            {
                return true;
            }

            // A fix with an altitude of exactly 0 is rejected, so a point is never stored with a
            // zero altitude read from the fix.
            if (l.Altitude == 0)
            {
                return false;
            }
            // In-memory tables keep new points only in `list` until SalvarCroqui. Every other
            // table writes each point as it is taken.
            var local = (tableCroqui == "TALHAO" || tableCroqui == "PROPRIEDADE" || tableCroqui == "TALHAOFISICO" || tableCroqui == "CROQUIAREA");
            EmMemoria = local;
            // The first point of a sketch with no id creates the id. TALHAO reuses the
            // planting-plan id, the other in-memory tables draw one from DralaTra, and the rest
            // insert the croqui row now.
            if (!idCroqui.HasValue && !idPropriedade.HasValue)
            {
                try
                {
                    if (local)
                    {
                        idCroqui = tableCroqui == "TALHAO" ? idPlanoPlantio : DralaTra.getInstance().getNextID(tableCroqui);
                    }
                    else
                    {
                        // Once this insert writes the croqui row, the sketch no longer counts as
                        // new, so SalvarCroqui will not insert it again.
                        idCroqui = croquiDao.insertCroqui(tableCroqui, ovTXT_Descricao.Text, parceiro != null ? parceiro.idParceiro : idParceiro, Contexto.Instance.IDUsuario);
                        novoCroqui = false;
                    }

                }
                catch (Exception e1)
                {
                    DCUtils.EnviaInsights(e1);
                    DCUtils.MostraMensagem(string.Empty, $"ex.Message: {e1.Message}", DCMessagePosition.defaultFooter);
                }

                // After the first point, the description and partner are locked, and save is shown
                // only when an id was obtained.
                RunOnUiThread(() =>
                {
                    menu.FindItem(Resource.Id.PontoColeta_menu_salvar).SetVisible(idCroqui.HasValue);
                    ovTXT_Descricao.Enabled = false;
                    ovTXT_Produtor.Enabled = false;
                });

                if (!idCroqui.HasValue)
                {
                    return false;
                }

                RunOnUiThread(() =>
                {
                    menu.FindItem(Resource.Id.PontoColeta_menu_excluir).SetVisible(true);
                });
            }
            else if (!string.IsNullOrEmpty(ovTXT_Descricao.Text.Trim()) && Croqui_ovCB_Automatica.Checked)
            {
                RunOnUiThread(() =>
                {
                    ovTXT_Produtor.Enabled = false;
                });
            }

            // The next order number is the highest in `list` plus one, or 1 when the list is
            // empty. For example, ordems 1, 2 and 5 give 6.
            decimal ordem = list.Count > 0 ? list.Max(s => s.ordem) + 1 : 1;

            if (!local)
            {
                // For tables written to the database, the order comes from the repository by
                // sketch id, not from `list`.
                ordem = croquiDao.findOrdem(tableCroquiPonto, "ID" + tableCroqui, idCroqui.Value);
            }

            croquiPonto = new CroquiPonto();
            // A property sketch stores each point under `idPropriedade` rather than `idCroqui`.
            croquiPonto.idCroqui = idPropriedade.HasValue ? idPropriedade.Value : idCroqui.Value;
            croquiPonto.tableCroqui = tableCroqui;
            croquiPonto.tableCroquiPonto = tableCroquiPonto;
            croquiPonto.latitude = l.Latitude.ToString();
            croquiPonto.longitude = l.Longitude.ToString();
            // `double.NaN.Equals(double.NaN)` is true, unlike `==`, so an unknown altitude is
            // stored as "0".
            croquiPonto.altitude = (l.Altitude.Equals(double.NaN) ? 0 : l.Altitude).ToString();
            croquiPonto.ordem = ordem;
            // Only the point with order 1 is marked as the start of the outline.
            croquiPonto.pontoInicio = ordem.Equals(1);
            croquiPonto.descricao = ovTXT_Descricao.Text.Trim();
            croquiPonto.idPlanoPlantio = idPlanoPlantio;
            if (tableCroqui != "CROQUIAREA" && !local)
            {
                // Tables that are not kept in memory save the point at once. A failed save is
                // reported and the point is not added to `list`.
                var retorno = RegraCroqui.SalvarOuAtualizarCroquiPonto(croquiPonto, tableCroqui == "TALHAO");
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.defaultFooter);
                if (!retorno.Item1)
                {
                    return false;
                }
            }

            croquiPonto.idCroquiPontoUnico = croquiPonto.idCroqui;

            if (tableCroqui != "TALHAO")
            {
                // Refreshes the linked property's sketch date for every table except TALHAO. A
                // failure is only reported, and the point is still kept.
                if (idVinculoImobiliario.HasValue && !croquiDao.atualizarDataCroqui(idVinculoImobiliario.Value, false))
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.sucesso_croqui_nao_atualizado, DCMessagePosition.defaultFooter);
                }
                if (tableCroqui == "PROPRIEDADE")
                {
                    RunOnUiThread(() =>
                    {
                        menu.FindItem(Resource.Id.PontoColeta_menu_excluir).SetVisible(true);
                    });
                }
            }

            list.Add(croquiPonto);

            RunOnUiThread(() =>
            {
                ovEmptyMessage.Visibility = ViewStates.Gone;

                // The list view is rebuilt on the UI thread, newest first and without points
                // marked `excluido`, because this method can run on a timer thread.
                ovLV_Pontos.Adapter = new CroquiPontoAdapter(this, list.Where(s => !s.excluido).OrderByDescending(s => s.ordem).ToList());
            }
            );


            // Stored only after a successful add, so the next call can recognise an unchanged fix.
            posicalAnterior = l;
            return true;
        }

        /// <summary>
        /// Altera os textos de dos botões iniciar e input de tempo, enquanto coleta os pontos.
        /// </summary>
        private void AtualizaTextoCampos()
        {

            // On stop, the partner field is re-enabled only while no partner has been chosen.
            if (ovBTN_ColetaPonto.Text == GetString(Resource.String.BTN_ColetaPonto_Parar))
            {
                ovBTN_ColetaPonto.Text = GetString(Resource.String.BTN_ColetaPonto_Iniciar);
                ovTXT_Tempo.Enabled = true;

                ovTXT_Produtor.Enabled = parceiro == null;
            }
            else
            {
                ovBTN_ColetaPonto.Text = GetString(Resource.String.BTN_ColetaPonto_Parar);
                ovTXT_Tempo.Enabled = false;
            }
        }

        /// <summary>
        /// Valida tempo minimo
        /// </summary>
        private void ValidarTempoMinimo()
        {
            // The minimum is 3 seconds, and an empty field is set to that minimum. int.Parse
            // throws on text that is not a whole number.
            int TEMPO_MINIMO_COLETA = 3;
            if (string.IsNullOrEmpty(ovTXT_Tempo.Text) || int.Parse(ovTXT_Tempo.Text) < TEMPO_MINIMO_COLETA)
            {
                ovTXT_Tempo.Text = TEMPO_MINIMO_COLETA.ToString();
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                // Result 0 reloads the screen from storage, and result 1 only forces a garbage
                // collection. Other codes are passed to the base class unchanged.
                switch (requestCode)
                {
                    case 0:
                        await PreencheTela();
                        break;
                    case 1:
                        GC.Collect();
                        break;
                }

            }
            catch (Exception ex1)
            {
                DCUtils.EnviaInsights(ex1);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.ERRO) + System.Environment.NewLine + ex1.Message, DCMessagePosition.defaultFooter);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // The dialog appears for a new sketch that has a description and points, or for an
            // existing sketch whose partner was changed.
            if ((novoCroqui && !ovTXT_Descricao.Text.IsNullOrEmpty() && list.Count > 0) || (parceiro != null && alterouParceiro && idCroqui.HasValue && !novoCroqui))
            {
                this.abreConfirmacao(Resource.String.TITULO_excluir
                    , "Gostaria de Salvar este Croqui?"
                    , (s, a) => //positivo
                    {
                        // SalvarCroqui closes the screen only when the description save reports
                        // success.
                        SalvarCroqui();
                    }
                    , (s, a) => //negativo
                    {

                        // Answering no deletes the points of a TALHAO or TALHAOFISICO sketch that
                        // already has an id. If that fails, the screen stays open.
                        if (tableCroqui == "TALHAO" || tableCroqui == "TALHAOFISICO")
                        {
                            if (idCroqui.HasValue)
                            {
                                var retorno = RegraCroqui.Excluir(idCroqui.Value, tableCroqui, tableCroquiPonto);
                                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.defaultFooter);
                                if (!retorno.Item1)
                                {
                                    return;
                                }
                            }
                        }
                        SetResult(Result.Ok);
                        base.OnBackPressed();

                    }
                    );
                // Returning here keeps the screen open until the dialog is answered.
                return;
            }
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        protected override void OnStop()
        {
            // Leaving the screen stops the timer, so collection does not continue in the
            // background.
            TimerStop(timer);
            base.OnStop();
        }

        /// exibe mensagem, caso CRM_GPS seja inativo
        private void IniciaGps()
        {
            // Runs on the UI thread because insertPonto can call it from the timer thread.
            RunOnUiThread(() =>
            {
                if (podeColetarMaisPontos && !CRM_GPS.GPS_ativo)
                {
                    // A running automatic collection is stopped through the click handler. Because
                    // `podeColetarMaisPontos` is true here, that handler takes its stop branch.
                    if (ovBTN_ColetaPonto.Text == GetString(Resource.String.BTN_ColetaPonto_Parar))
                    {
                        ovBTN_ColetaPonto_Click(null, null);
                    }
                    if (!exibiuAlerta)
                    {
                        exibiuAlerta = true;
                        // The alert is shown once per screen and does not block further attempts
                        // to collect.
                        this.abreConfirmacao(Resource.String.STR_posicao_incosistente, Resource.String.str_GPS_inativo, null, null, false, false);
                    }
                }
            }
            );
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (FechandoActivity())
            {
                return;
            }
            // Registers this activity with CRM_GPS on every resume, unless the activity is
            // closing.
            CRM_GPS.SetControles(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Only asks the base class whether the activity is closing; the result is not used
            // here.
            FechandoActivity();
        }
    }
}
