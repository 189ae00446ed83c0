/*
 * Shows the service-execution requests for one day as a list, above a strip of round day chips for
 * the month being browsed. The filter lives in a shared ControladorTimerExecucaoDeServicos.Filtro.
 * OnCreate resets that filter and restores only the last service type saved in the user's
 * configuration. If no type is found, the filter dialog opens; otherwise ConsultaSolicitacoes runs
 * at once. The dialog edits its own ContainerSSFiltro and replaces the shared filter only on its
 * close button, after validating it and saving the type. A tap on a row opens that request, and a
 * long press offers a PDF report.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;

using CRM;
using CRM.DAO;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

using CRM.Entidades.enums;
using CRM.Entidades.EnumDescription;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

using System.Threading.Tasks;
using DCConfiguracao = com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    /// <summary>
    /// Orientation and ScreenSize are listed as handled changes, so rotating the device keeps this
    /// instance and its fields instead of recreating it and rerunning OnCreate.
    /// </summary>
    [Activity(Label = "ConsultaExecucaoDeServicosActivity",ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaExecucaoDeServicosActivity : CRMActivity
    {
        /// <summary>
        /// Each of these properties calls FindViewById on every access rather than caching the
        /// view, so they only return views after SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Solicitacoes => FindViewById<ListView>(Resource.Id.ovLV_Solicitacoes);
        private LinearLayout llBotoesSuperiores => FindViewById<LinearLayout>(Resource.Id.llBotoesSuperiores);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        private TextView ovTXT_Contexto => FindViewById<TextView>(Resource.Id.ovTXT_Contexto);
        private TextView ovTXT_ExecucaoMesAno => FindViewById<TextView>(Resource.Id.ovTXT_ExecucaoMesAno);
        private Button ovBTN_ProximoMes => FindViewById<Button>(Resource.Id.ovBTN_ProximoMes);
        private Button ovBTN_MesAnterior => FindViewById<Button>(Resource.Id.ovBTN_MesAnterior);
        private HorizontalScrollView ovHSV_HorizontalScroll =>  FindViewById<HorizontalScrollView>(Resource.Id.ovHSV_HorizontalScroll);
        /// <summary>
        /// Month shown in the day strip; the month buttons move it and AtualizaExecucaoMesAno
        /// redraws the strip from it.
        /// </summary>
        public DateTime DataFiltro;
        /// <summary>
        /// Day passed to the query as Filtro.DataFiltro; the month buttons leave it unchanged, so
        /// browsing months does not reload the list.
        /// </summary>
        public DateTime DataSelecionada;
        /// <summary>
        /// Receives each day chip built by AtualizaExecucaoMesAno except today's, which is removed
        /// again right after being added; chips are appended on every rebuild of the strip.
        /// </summary>
        public List<LinearLayout> listLinearLayouts = new List<LinearLayout>();
        /// <summary>
        /// Day number of today when DataFiltro's month contains today, otherwise null; OnCreate
        /// only scrolls the strip when it has a value.
        /// </summary>
        private int? diaAtual;
        public IMenu iMenu;
        /// <summary>
        /// Read by the filter dialog to decide whether the machine-down field is required, optional
        /// or hidden.
        /// </summary>
        public ConfiguradorSolicitacaoServico ConfiguradorSolicitacaoServico { get; set; }


        /// <summary>
        /// Passes the value of Drarator.Commom.TZ.MENU_EXECUCAODESERVICOS() to the CRMActivity
        /// constructor.
        /// </summary>
        public ConsultaExecucaoDeServicosActivity():base(Drarator.Commom.TZ.MENU_EXECUCAODESERVICOS())
        {
        }

        /// <summary>
        /// As an async void lifecycle method its failures cannot reach a caller, so every step,
        /// including the awaited loads, sits inside one try and any exception is reported and shown
        /// as a message. The strip must be built before the scroll step at the end, because that
        /// step reads the diaAtual value it sets.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // When FechandoActivity() returns true, the layout, handlers and queries below are
                // all skipped.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.activity_consulta_execucao_de_servicos);

                // Handlers are attached once here; the chip clicks are wired later, per chip, in
                // AtualizaExecucaoMesAno.
                ovBTN_ProximoMes.Click += OvBTN_ProximoMes_Click;
                ovBTN_MesAnterior.Click += OvBTN_MesAnterior_Click;
                ovLV_Solicitacoes.ItemClick += OvLV_Solicitacoes_ItemClick;
                ovLV_Solicitacoes.ItemLongClick += OvLV_Solicitacoes_LongItemClick;

                ovTXT_Contexto.Text = GetString(Resource.String.txt_resumo_ss_mes);
                // The shared filter starts empty on every creation, so choices from an earlier
                // visit are dropped; only the service type is restored from configuration below.
                ControladorTimerExecucaoDeServicos.Filtro = new ContainerSSFiltro();

                // The stored value is the service type id as text, as written by the dialog's
                // close button; a non-numeric value makes Convert.ToInt64 throw, which the catch
                // below reports.
                var configBs = await new ConfiguracoesBO().GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO, Contexto.Instance.IDUsuario);
                if (configBs != null) ControladorTimerExecucaoDeServicos.Filtro.TipoDeAtendimento = await new TipoDeAtendimentoBO().GetAsync(Convert.ToInt64(configBs.Valor));
                ConfiguradorSolicitacaoServico = new ConfiguradorSolicitacaoServicoBO().GetConfiguradorByGrupoEmpresarial();
                // An empty configurator stands in when none exists, so the machine-down checks in
                // the filter dialog never read from null; it shows machine down as not required.
                if (ConfiguradorSolicitacaoServico == null) { ConfiguradorSolicitacaoServico = new ConfiguradorSolicitacaoServico() { MaquinaParada = SSSolicitacao_Exibicao.Negado }; }

                // Both dates start at the current date from Contexto, so the strip shows the
                // current month and the first query asks for today.
                DataFiltro = Contexto.Instance.DataHoraAtual;
                DataSelecionada = DataFiltro;
                AtualizaExecucaoMesAno();

                // Without a service type no query runs here; the dialog's close button runs
                // ConsultaSolicitacoes once a type has been chosen.
                if (ControladorTimerExecucaoDeServicos.Filtro.TipoDeAtendimento == null)
                {
                    AbrirFiltros();
                }
                else await ConsultaSolicitacoes();

                // Scrolls so today sits about five chips from the left edge, using the 80 px chip
                // width. Example: today is day 12, so the offset is (12 - 5) * 80 = 560. For day 3
                // it would be -160, which HorizontalScrollView clamps to 0. The 300 ms delay lets
                // the strip lay out first, so the scroll has a width to move in.
                if (this.diaAtual != null)
                {
                    ovHSV_HorizontalScroll.PostDelayed(() =>
                    {
                        ovHSV_HorizontalScroll.ScrollTo((diaAtual.Value - 5) * 80, 0);

                    }, 300);
                }
            }
            catch (Exception ex)
            {
                // The exception is sent through EnviaInsights before its message is shown to the
                // user.
                ex.EnviaInsights();
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the request screen for the tapped row, passing its id and its situation as
        /// strings. The situation is the enum's integer value, so a value of 2 travels as "2".
        /// </summary>
        private void OvLV_Solicitacoes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var solicitacao  = ObjectTypeHelper.Cast<ContainerControleExecucaoDeServicos>(e.Parent.GetItemAtPosition(e.Position));
            var telaDestino = new Intent();

            telaDestino = new Intent(this, typeof(SolicitacaoDeServicosPrincipalActivity));
            telaDestino.PutExtra("idSolicitacao", solicitacao.IDSSSolicitacao.ToString());
            telaDestino.PutExtra("Situacao", ((int)solicitacao.SituacaoSolicitacao).ToString());
            DroidUtils.AbreActivity(telaDestino);
        }

        /// <summary>
        /// Builds a dialog with a single button that generates the PDF report for the long-pressed
        /// row.
        /// </summary>
        private void OvLV_Solicitacoes_LongItemClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var Solicitacao = ObjectTypeHelper.Cast<ContainerControleExecucaoDeServicos>(e.Parent.GetItemAtPosition(e.Position));

            View integrationView = null;
            using (var inflater = LayoutInflater)
            {
                using (integrationView = inflater.Inflate(Resource.Layout.option_relatorio_execucaoservicos, null))
                {
                    //Change the text for the menuButton
                    integrationView.FindViewById<Button>(Resource.Id.btnMenu_integracionSetnAccount).Text = Drarator.Commom.TZ.BTN_RELATORIO_GERAR().ToUpper();

                    var builder = new AlertDialog.Builder(this);
                    builder.SetCancelable(true);

                    var alertDialog = builder.Create();

                    // The row's id is captured by the lambda, so the report is built for the row
                    // that was pressed, even after the list changes.
                    alertDialog.SetButton($"{Drarator.Commom.TZ.BTN_RELATORIO_GERAR().ToUpper()}", async (a, args) =>
                    {
                        CriarRelatorio(Solicitacao.IDSSSolicitacao);
                        alertDialog.Dismiss();
                    });

                    alertDialog.Show();
                }
            }
        }

        /// <summary>
        /// Loads the full request with GetAsync(id, true), writes it to a PDF named Relatorio.pdf
        /// and starts the viewer intent from GetIntent(). The -1 default is only used when no id is
        /// given. On failure, two messages are shown: the exception text, then a note that no PDF
        /// viewer is available.
        /// </summary>
        private async void CriarRelatorio(long IDSSSolicitacao = -1)
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.loading);
            tpd.Show();

            RelatorioSolicitacaoDeServicosPDF r = null;
            try
            {
                SSSolicitacao SSSolicitacao = await new SSSolicitacaoBO().GetAsync(IDSSSolicitacao, true);

                r = new RelatorioSolicitacaoDeServicosPDF(this, $"Relatorio.pdf");

                r.BeginPDF();
                r.CreateReport(SSSolicitacao);
                StartActivity(r.GetIntent());
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, ex.Message);
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF");
                tpd.Dismiss();
            }
            finally
            {
                // EndPDF runs only if the report object was created, so a failure while loading
                // the request skips it; the progress dialog is dismissed on every path.
                r?.EndPDF();
                tpd.Dismiss();
            }
        }

        private void OvBTN_MesAnterior_Click(object sender, EventArgs e)
        {
            // AddMonths keeps the day where it can and otherwise clamps it, for example day 31
            // moving into a 30-day month becomes day 30. Only the strip is rebuilt; the list keeps
            // its current day.
            this.DataFiltro = DataFiltro.AddMonths(-1);
            AtualizaExecucaoMesAno();
        }

        private void OvBTN_ProximoMes_Click(object sender, EventArgs e)
        {
            this.DataFiltro = DataFiltro.AddMonths(1);
            AtualizaExecucaoMesAno();
        }

        /// <summary>
        /// Rebuilds the strip from scratch: it sets the month title, removes the old chips and adds
        /// one chip per day of DataFiltro's month. For example, a 30-day month yields 30 chips.
        /// Today's chip gets a solid grey fill, and the selected day, when it is not today, gets
        /// only a grey outline. All other chips keep a drawable with no colour set.
        /// </summary>
        private void AtualizaExecucaoMesAno()
        {
            // The month and year use the current culture's month name, upper-cased for the header.
            ovTXT_ExecucaoMesAno.Text = DataFiltro.ToString("MMMM - yyyy").ToUpper();
            llBotoesSuperiores.RemoveAllViews();

            bool diaAtualInicializado = false;

            for (int i = 1; i <= DataFiltro.DaysInMonth(); i++)
            {
                var dia = new DateTime(DataFiltro.Year, DataFiltro.Month, i);
                var linearLayout = CriarLinearLayout(i, dia);
                listLinearLayouts.Add(linearLayout);

                var circulo = CriarDrawableCiculo();

                // Today is checked first, so when today is also the selected day its chip gets the
                // fill and not the outline.
                if (dia.Date == Contexto.Instance.DataHoraAtual.Date) //Dia Atual
                {
                    this.diaAtual = i;
                    diaAtualInicializado = true;
                    circulo.SetColor(Color.Rgb(117, 117, 117));
                    listLinearLayouts.Remove(linearLayout);
                }
                else if (dia.Date == DataSelecionada.Date)//Dia selecionado
                {
                    circulo.SetStroke(2, Color.Rgb(117, 117, 117));
                }

                linearLayout.Background = circulo;
                // Each chip gets its own listener with the activity and a flag that is true when
                // diaAtual equals this day number.
                linearLayout.SetOnClickListener(new MenuHorizontalClickListener(this, diaAtual == i));

                llBotoesSuperiores.AddView(linearLayout);
            }

            // Clears diaAtual when today is not in the shown month, so the auto-scroll in OnCreate
            // does not run for another month.
            if (!diaAtualInicializado) this.diaAtual = null;
        }

        /// <summary>
        /// With a corner radius of 70 on an 80 by 80 chip, the rectangle is drawn as a rounded,
        /// nearly circular badge.
        /// </summary>
        public GradientDrawable CriarDrawableCiculo()
        {
            var circulo = new GradientDrawable();
            circulo.SetShape(ShapeType.Rectangle);
            circulo.SetCornerRadius(70);
            return circulo;
        }

        /// <summary>
        /// The chip's Tag holds its date as text. Its fixed 80 by 80 size is in raw pixels and
        /// matches the 80 step used for the strip's scroll offset. The short weekday name from the
        /// "ddd" format sits above the day number.
        /// </summary>
        private LinearLayout CriarLinearLayout(int i, DateTime data)
        {
            var linearLayout = new LinearLayout(this)
            {
                Tag = data.ToString(),
                Orientation = Android.Widget.Orientation.Vertical,
            };
            linearLayout.SetGravity(GravityFlags.Center);
            linearLayout.LayoutParameters = new ViewGroup.LayoutParams(80, 80);
            linearLayout.AddView(CriarTextView(data.ToString("ddd")));
            linearLayout.AddView(CriarTextView(i.ToString()));
            return linearLayout;
        }

        /// <summary>
        /// Makes a white, centred label that fills the chip's width, used for both the weekday and
        /// the day number.
        /// </summary>
        private TextView CriarTextView(string texto)
        {
            TextView textView = new TextView(this);
            textView.SetTextColor(Color.White);
            textView.LayoutParameters = (new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            textView.Gravity = GravityFlags.Center;
            textView.SetText(texto, TextView.BufferType.Normal);
            textView.TextAlignment = TextAlignment.Center;
            return textView;
        }

        /// <summary>
        /// Runs when the user comes back to this screen, for example after closing a request opened
        /// from the list, so the list reflects any changes made there.
        /// </summary>
        protected override async void OnRestart()
        {
            base.OnRestart();
            await ConsultaSolicitacoes();
        }

        /// <summary>
        /// Puts DataSelecionada into the shared filter and loads the matching rows into
        /// ControladorTimerExecucaoDeServicos.ListaSolicitacoes. It then binds them through a new
        /// adapter and adds the service type's description to the header. The empty view shows when
        /// there are no rows or when the load throws, and the progress dialog is dismissed on every
        /// path.
        /// </summary>
        public async Task ConsultaSolicitacoes()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.loading);
            tpd.Show();

            try
            {
                ControladorTimerExecucaoDeServicos.Filtro.DataFiltro = DataSelecionada;
                // Resetting the list first means that if the awaited load throws, the shared list
                // is left empty instead of still holding the previous results.
                ControladorTimerExecucaoDeServicos.ListaSolicitacoes = new List<ContainerControleExecucaoDeServicos>();
                ControladorTimerExecucaoDeServicos.ListaSolicitacoes = await new ContainerControleExecucaoDeServicosBO().GetInformacoesExecucaoServicosAsync(ControladorTimerExecucaoDeServicos.Filtro);

                var adapter = new ExecucaoDeServicosSolicitacaoAdapter(this, ControladorTimerExecucaoDeServicos.ListaSolicitacoes);
                ovLV_Solicitacoes.Adapter = adapter;

                // When no service type is set, the null-conditional adds nothing and the header
                // shows only the summary text.
                this.ovTXT_Contexto.Text = GetString(Resource.String.txt_resumo_ss_mes) + ControladorTimerExecucaoDeServicos.Filtro.TipoDeAtendimento?.Descricao;

                int solicitacoesAbertas = ovLV_Solicitacoes.Adapter.Count;
                if (solicitacoesAbertas > 0) ovEmpty.Visibility = ViewStates.Gone;
                else ovEmpty.Visibility = ViewStates.Visible;

            }
            catch (Exception ex)
            {
                ex.Message.MostraMensagem();
                ovEmpty.Visibility = ViewStates.Visible;
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        //#########################MENUS############################\\

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing means no options menu is shown.
            if (FechandoActivity())
            {
                return false;
            }

            iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.ss_Menu, menu);
            // The filter item is forced visible and always placed in the action bar.
            menu.FindItem(Resource.Id.menuConfiguracoes_triangle_arrow_filter).SetVisible(true).SetShowAsAction(ShowAsAction.Always);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The filter item opens the filter dialog; every item is still passed on to the base
            // class.
            if (item.ItemId == Resource.Id.menuConfiguracoes_triangle_arrow_filter)
            {
                AbrirFiltros();
            }
            return base.OnOptionsItemSelected(item);
        }

        //#########################FILTROS############################\\
        /// <summary>
        /// The filter dialog's form fields (of the given container) become the fields the
        /// validation checks.
        /// </summary>
        private void PreencheCampos(ViewGroup container)
        {
            FormElements = el.ItensMenu(container, false);
        }

        /// <summary>
        /// Builds and shows the filter dialog. Its fields are filled from AFiltrar, a
        /// ContainerSSFiltro built from the shared filter, and every picker writes only to
        /// AFiltrar. The shared filter is replaced only when the close button passes validation;
        /// dismissing any other way discards AFiltrar.
        /// </summary>
        private void AbrirFiltros()
        {
            View integrationView = null;
            using (var inflater = LayoutInflater)
            {
                using (integrationView = inflater.Inflate(Resource.Layout.dialog_ss_filtro, null))
                {
                    var ovTLContainer_SS = integrationView.FindViewById<TableLayout>(Resource.Id.ovTLContainer_SS);
                    EditText ovTXTTipoAtendimento = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_TipodeAtendimento_Dialog);
                    EditText ovTXTServico = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_Servico_Dialog);
                    EditText ovTXTParceiro = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_Parceiro_Dialog);
                    EditText ovTXTSolicitacao = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_Solicitacao_Dialog);
                    EditText ovTXTDocOrigem = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_DocOrigem_Dialog);
                    EditText ovTXTPrioridade = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_Prioridade_Dialog);
                    CustomFormEditText ovTXTMaqParada = integrationView.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_MaqParada_Dialog);
                    EditText ovTXT_SSSituacao = integrationView.FindViewById<EditText>(Resource.Id.ovTXT_SSSituacao_Dialog);
                    TextView ovTXT_LabelParceiroDialog = integrationView.FindViewById<TextView>(Resource.Id.ovTXT_LabelParceiro_Dialog);
                    LinearLayout ovLL_SituacaoMaquinaParada = integrationView.FindViewById<LinearLayout>(Resource.Id.ovLL_SituacaoMaquinaParada);
                    LinearLayout ovLL_LayoutMaquinaParada = integrationView.FindViewById<LinearLayout>(Resource.Id.ovLL_LayoutMaquinaParada);

                    var AFiltrar = new ContainerSSFiltro(ControladorTimerExecucaoDeServicos.Filtro);

                    // The partner label uses MobileContext's nomenclature for producers, with the
                    // txt_produtores string as its argument; the partner picker's title uses the
                    // same call.
                    ovTXT_LabelParceiroDialog.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_produtores));
                    // Unset filter values leave their fields empty through the null-conditional
                    // operators.
                    ovTXTTipoAtendimento.Text = AFiltrar.TipoDeAtendimento?.Descricao;
                    ovTXTServico.Text = AFiltrar.Servico?.Descricao;
                    ovTXTParceiro.Text = AFiltrar.Parceiro?.nome;
                    ovTXTSolicitacao.Text = AFiltrar.CodSolicitacao?.ToString();
                    ovTXTDocOrigem.Text = AFiltrar.DocOrigem;
                    ovTXTPrioridade.Text = AFiltrar.Prioridade?.GetEnumDescription();
                    ovTXTMaqParada.Text = AFiltrar.MaquinaParada?.GetEnumDescription();
                    ovTXT_SSSituacao.Text = AFiltrar.Situacao?.GetEnumDescription();

                    // Machine down is marked required when the configurator says Obrigatorio
                    // and not required when it says Negado; any other value hides the field and lets
                    // its row take the full width.
                    if (ConfiguradorSolicitacaoServico.MaquinaParada == SSSolicitacao_Exibicao.Obrigatorio)
                    {
                        ovTXTMaqParada.attr_isRequired = true;
                        ovLL_SituacaoMaquinaParada.Visibility = ViewStates.Visible;

                    }
                    else if (ConfiguradorSolicitacaoServico.MaquinaParada == SSSolicitacao_Exibicao.Negado)
                    {
                        ovTXTMaqParada.attr_isRequired = false;
                        ovLL_SituacaoMaquinaParada.Visibility = ViewStates.Visible;
                    }
                    else 
                    {
                        TableRow.LayoutParams param = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                        {
                            Weight = 1f
                        };
                        ovTXTMaqParada.attr_isRequired = false;
                        ovLL_LayoutMaquinaParada.LayoutParameters = param;
                        ovLL_SituacaoMaquinaParada.Visibility = ViewStates.Gone;
                    }

                    // The service type picker uses the limited popup. Its list is loaded through
                    // DroidUtils.EditText with the tapped field as sender. Picking a row stores
                    // the TipoDeAtendimento in AFiltrar and shows its description, and the clear
                    // action resets both.
                    ovTXTTipoAtendimento.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopupLimitado(
                            title: Drarator.Commom.TZ.TXT_TIPODEATENDIMENTO(),
                            objects: await DroidUtils.EditText(new Func<Task<List<TipoDeAtendimento>>>(async () => await new TipoDeAtendimentoBO().GetByListTipoAtendimentoSSSolicitacaoAsync()), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.TipoDeAtendimento = ObjectTypeHelper.Cast<TipoDeAtendimento>(e1.Parent.GetItemAtPosition(e1.Position));
                                ((EditText)sender).Text = AFiltrar.TipoDeAtendimento.Descricao;
                            },
                            eventoLimpar: async (ev, ar) =>
                            {
                                AFiltrar.TipoDeAtendimento = null;
                                ovTXTTipoAtendimento.Text = "";
                            });
                    };

                    // The service picker follows the same pattern through abreSeletorPopup, with a
                    // function argument that returns DBNull.Value.
                    ovTXTServico.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopup(
                            title: Drarator.Commom.TZ.TXT_SERVICO(),
                            objects: await DroidUtils.EditText(new Func<Task<List<Servico>>>(async () => await new ServicoBO().GetByListServicoSSSolicitacaoAsync()), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.Servico = ObjectTypeHelper.Cast<Servico>(e1.Parent.GetItemAtPosition(e1.Position));
                                ((EditText)sender).Text = AFiltrar.Servico.Descricao;
                            },
                            function: () => {return DBNull.Value;},
                            eventoLimpar: async (ev, ar) =>
                            {
                                AFiltrar.Servico = null;
                                ovTXTServico.Text = "";
                            });
                    };

                    // The partner picker fills the field with the chosen partner's name, not a
                    // description.
                    ovTXTParceiro.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopupLimitado(
                            title: MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_produtores)),
                            objects: await DroidUtils.EditText(new Func<Task<List<Parceiro>>>(async () => await new ParceiroBO().GetByListParceiroSSolicitacaoAsync()), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.Parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                                ((EditText)sender).Text = AFiltrar.Parceiro.nome;
                            },
                            eventoLimpar: async (ev, ar) =>
                            {
                                AFiltrar.Parceiro = null;
                                ovTXTParceiro.Text = "";
                            });
                    };

                    // The enum pickers list the values of their enum type; the picked row's ID is
                    // cast back to that enum and its description is shown in the field.
                    ovTXTPrioridade.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopup(
                            title: Drarator.Commom.TZ.TXT_PRIORIDADE(),
                            objects: await DroidUtils.EditText(new Func<List<EnumValues>>(() => { return typeof(SSSolicitacao_Prioridade).ToList<SSSolicitacao_Prioridade>(); }), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.Prioridade = (SSSolicitacao_Prioridade)(ObjectTypeHelper.Cast<EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID);
                                ((EditText)sender).Text = AFiltrar.Prioridade.Value.GetEnumDescription();
                            },
                            function: () => { return DBNull.Value; },
                            eventoLimpar: (ev, ar) =>
                            {
                                AFiltrar.Prioridade = null;
                            });
                    };


                    // The machine-down choice chosen here is what the close button checks when the
                    // configurator marks the field as required.
                    ovTXTMaqParada.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopup(
                            title: Drarator.Commom.TZ.TXT_MAQUINAPARADA(),
                            objects: await DroidUtils.EditText(new Func<List<EnumValues>>(() => { return typeof(SSSolicitacao_Sim_Nao).ToList<SSSolicitacao_Sim_Nao>(); }), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.MaquinaParada = (SSSolicitacao_Sim_Nao)(ObjectTypeHelper.Cast<EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID);
                                ((EditText)sender).Text = AFiltrar.MaquinaParada.Value.GetEnumDescription();
                            },
                            function: () => { return DBNull.Value; },
                            eventoLimpar: (ev, ar) =>
                            {
                                AFiltrar.MaquinaParada = null;
                            });
                    };

                    // The situation picker takes its title from the txt_title_situacao string
                    // resource and stores its choice in AFiltrar.Situacao.
                    ovTXT_SSSituacao.Click += async (sender, e) =>
                    {
                        this.abreSeletorPopup(
                            title: GetString(Resource.String.txt_title_situacao),
                            objects: await DroidUtils.EditText(new Func<List<EnumValues>>(() => { return typeof(SSSolicitacao_Situacao).ToList<SSSolicitacao_Situacao>(); }), sender),
                            view: (TextView)sender,
                            evento: (s1, e1) =>
                            {
                                AFiltrar.Situacao = (SSSolicitacao_Situacao)(ObjectTypeHelper.Cast<EnumValues>(e1.Parent.GetItemAtPosition(e1.Position)).ID);
                                ((EditText)sender).Text = AFiltrar.Situacao.Value.GetEnumDescription();
                            },
                            function: () => { return DBNull.Value; },
                            eventoLimpar: (ev, ar) =>
                            {
                                AFiltrar.Situacao = null;
                            });
                    };

                    var myDialog = new AlertDialog.Builder(this);
                    myDialog.SetView(integrationView);
                    myDialog.SetTitle(GetString(Resource.String.ss_filter_titulo));
                    myDialog.SetCancelable(false);

                    var alertDialog = myDialog.Create();
                    // This button only closes the dialog and drops AFiltrar. When the shared
                    // filter still has no service type, as on a first open from OnCreate,
                    // OnBackPressed also leaves the screen, since no query has run.
                    alertDialog.SetButton(GetString(Resource.String.btn_limpar), (sender, args) =>
                    {
                        if (ControladorTimerExecucaoDeServicos.Filtro.TipoDeAtendimento == null)
                        {
                            OnBackPressed();
                        }
                        alertDialog.Dismiss();
                    }); //LIMPAR

                    // Copies the two free-text fields into AFiltrar, checks the required values,
                    // saves the chosen service type, installs AFiltrar as the shared filter and
                    // reloads the list.
                    alertDialog.SetButton2(GetString(Resource.String.btn_titulo_fechar), async (sender, args) =>
                    {
                        //SAVE CODE SOLICITACAO
                        var codigoSolicitacao = ovTXTSolicitacao.Text;
                        // An empty request code clears that criterion by setting CodSolicitacao to
                        // null; otherwise the text is converted with ToLong.
                        if (!codigoSolicitacao.IsNullOrEmpty())
                        {
                            AFiltrar.CodSolicitacao = codigoSolicitacao.ToLong();
                        }
                        else
                        {
                            AFiltrar.CodSolicitacao = null;
                        }

                        //SAVE DOCUMENTO ORIGEM
                        var docOrigem = ovTXTDocOrigem.Text;
                        if (!docOrigem.IsNullOrEmpty())
                        {
                            AFiltrar.DocOrigem = docOrigem;
                        }
                        else
                        {
                            // An empty document-origin field is stored as an empty string, not
                            // null.
                            AFiltrar.DocOrigem = "";
                        }

                        //VALIDATION FIELD MAQUINA PARADA
                        if (ovTXTMaqParada.attr_isRequired)
                        {
                            // When machine down is required but unset, the dialog is closed and
                            // reopened. The reopened dialog is built from the shared filter, so
                            // the selections made in this pass are lost.
                            var TXT_MachineOut = AFiltrar.MaquinaParada;

                            if (TXT_MachineOut == null)
                            {
                                Drarator.Commom.TZ.MSG_PREENCHACAMPOMAQUINAPARADA().MostraMensagem();
                                alertDialog.Dismiss();
                                AbrirFiltros();
                                return;
                            }
                        }

                        // A service type is always required; without one, the same
                        // close-and-reopen path is taken.
                        if (AFiltrar.TipoDeAtendimento == null)
                        {
                            this.GetString(Resource.String.txt_erro_tipoatendimento).MostraMensagem();
                            alertDialog.Dismiss();
                            AbrirFiltros();
                            return;
                        }

                        // The chosen type id is stored as text under the same per-user key
                        // OnCreate reads at startup. A new record is created with IDConfiguracao
                        // -1 when none exists yet.
                        var configBO = new ConfiguracoesBO();
                        var config = await configBO.GetConfiguracaoAsync(DCConfiguracao.ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO, Contexto.Instance.IDUsuario);

                        if (config != null) config.Valor = AFiltrar.TipoDeAtendimento.IDTipoDeAtendimento.ToString();
                        else config = new Configuracao() { IDConfiguracao = -1, IDUsuario = Contexto.Instance.IDUsuario, Chave = DCConfiguracao.ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO, Valor = AFiltrar.TipoDeAtendimento.IDTipoDeAtendimento.ToString() };
                        await configBO.SalvarAsync(config);

                        // The shared filter changes only here, after validation and the
                        // configuration save have completed.
                        ControladorTimerExecucaoDeServicos.Filtro = AFiltrar;

                        // The list is reloaded with the new filter before the dialog is dismissed.
                        await ConsultaSolicitacoes();
                        alertDialog.Dismiss();
                    }); //FECHAR

                    // The form fields of the table container are collected and passed to
                    // fv.PrepareValidation before the dialog is shown.
                    PreencheCampos(ovTLContainer_SS);
                    fv.PrepareValidation(FormElements);
                    alertDialog.Show();
                }
            }

        }
    }
}
