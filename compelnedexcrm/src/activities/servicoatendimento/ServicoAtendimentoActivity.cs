/*
 * Lets the user tick one or more services for the current attendance held in
 * RegraAtendimento.atendimento, or for a workflow step, pick a crop season, property and location
 * for them, and save each ticked service. OnCreate reads the intent extras and calls init to load
 * the service list and the display flags. It then preselects a location and the agenda's services,
 * prepares form validation, and works out read-only mode and the workflow record. A search box
 * rebuilds the list view's adapter, and OnItemClick keeps each service's check flag and the
 * season-required rule in step. SalvarAsync may first open the questionnaire screen;
 * OnActivityResult then runs it again without that check, and it saves and links every ticked
 * service, builds pending-visit messages, requests e-mails and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using CRM.Regras.regras;
using Drarator.Commom;
using com.pelnedex.crm.activities.questionario;
using com.pelnedex.crm.adapters.servicoatendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoquestionario;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
// Resolve ambiguous type references in namespace or parent namespace
using Atendimento = com.pelnedex.crm.domain.atendimento.Atendimento;
using Local = com.pelnedex.crm.domain.local.Local;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;

namespace com.pelnedex.crm.activities.servicoatendimento
{
    /// <summary>
    /// Because ScreenSize and Orientation are handled as configuration changes, turning the device
    /// does not recreate the activity, so the loaded lists and the chosen season, property and
    /// location stay in memory.
    /// </summary>
    [Activity(Label = "ServicoAtendimentoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class ServicoAtendimentoActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        private VinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;
        private SafraRepository safraRep = SafraRepository.Instance;

        private ServicoAtendimentoRepository servicoAtendimentoRep = ServicoAtendimentoRepository.Instance;
        private QuestionarioAplicadoRepository questionarioAplicadoRep = QuestionarioAplicadoRepository.Instance;

        /// <summary>
        /// Read once, for the current branch, when the instance is built. init compares it with "1"
        /// to decide whether the property field is required and whether a single property is
        /// preselected.
        /// </summary>
        private string ASSISTTEC_REQUER_PROPRIEDADE = DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial);

        /// <summary>
        /// listServicoAtendimento holds every offered service with its check flag.
        /// listServicoAtendimentoMarcado holds the filtered subset during a search, or the ticked
        /// services after a click; its items are the same objects as in the full list.
        /// </summary>
        private List<ServicoAtendimento> listServicoAtendimento, listServicoAtendimentoMarcado;
        /// <summary>
        /// Rebuilt by PopulaListPropriedade on every property click and by VerificaQTDEPropriedade,
        /// so it always reflects the current configuration and the attendance location.
        /// </summary>
        private List<VinculoImobiliario> propriedadeList;
        private List<Safra> safraList;
        /// <summary>
        /// The current selections; null means nothing is chosen. SalvarAsync copies their IDs and
        /// descriptions onto every ticked service.
        /// </summary>
        private VinculoImobiliario propriedade;
        private Local Local;
        private Safra Safra;

        /// <summary>
        /// Starts true when RegraAtendimento forbids editing the current attendance retroactively.
        /// OnCreate may overwrite it from the workflow status. It hides the save menu item and is
        /// passed to fv.PrepareValidation.
        /// </summary>
        bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// These flags are static, so the values read in init are shared by every instance until
        /// the next init. VerificaSafraObrigatoria and SalvarAsync read EXIBIR_SAFRA_SERVICO, and
        /// PreencheSeletorLocal and PopulaServicosAgenda read EXIBIR_LOCAL_SERVICO.
        /// </summary>
        private static bool EXIBIR_SAFRA_SERVICO { get; set; }
        private static bool EXIBIR_PROPRIEDADE_SERVICO { get; set; }
        private static bool EXIBIR_LOCAL_SERVICO { get; set; }

        /// <summary>
        /// Read again from configuration each time PopulaListPropriedade runs.
        /// </summary>
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        /// <summary>
        /// Null when no service was given. OnCreate reads it from the string extra "IDServico", or
        /// in workflow mode from the long extra "idServico", where -1 becomes null.
        /// </summary>
        long? IDServico;
        /// <summary>
        /// -1 when the extra is absent. SalvarAsync copies it onto every saved service and into the
        /// workflow link record.
        /// </summary>
        long IDFluxoDeAtividadeEtapa;

        /// <summary>
        /// Set by init from the intent. ControlaServicoPorFluxoDeAtividade replaces it with the
        /// workflow record's partner.
        /// </summary>
        long IDParceiro;

        FluxoDeAtividadeAcompanhamentoHistoricoOperacao Operacao;
        /// <summary>
        /// This is static and outlives the activity, so every instance shares it. OnCreate and
        /// ControlaServicoPorFluxoDeAtividade overwrite it, and SalvarAsync reloads it in workflow
        /// mode.
        /// </summary>
        public static FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamento();
        /// <summary>
        /// -1 means no workflow. Every workflow branch in OnCreate, SalvarAsync and
        /// ControlaServicoPorFluxoDeAtividade tests against this value.
        /// </summary>
        long IDFluxoDeAtividadeAcompanhamento = -1;
        /// <summary>
        /// In workflow mode this comes from a string extra and is -1 when absent. SalvarAsync
        /// creates an attendance when it is 0 or -1 and then stores the new ID here.
        /// </summary>
        long? idAtendimento;

        /// <summary>
        /// The layout id goes to the base constructor, and OnCreate also calls SetContentView with
        /// the same layout.
        /// </summary>
        public ServicoAtendimentoActivity() : base(Resource.Layout.servicoatendimentoLayout)
        {
        }

        #region Elementos visuais do Layout  
        /// <summary>
        /// Each of these properties calls FindViewById on every access and caches nothing, so they
        /// only return views after SetContentView has run in OnCreate.
        /// </summary>
        private TextView ovTXT_Produtor
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_Produtor);
            }
        }

        private CustomFormEditText ovTXT_Safra
        {
            get
            {
                return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
            }
        }

        private CustomFormEditText ovTXT_BuscaServico
        {
            get
            {
                return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_BuscaServico);
            }
        }

        private CustomFormEditText ovTXT_Propriedade
        {
            get
            {
                return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
            }
        }

        private CustomFormEditText ovTXT_Local
        {
            get
            {
                return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Local);
            }
        }

        /// <summary>
        /// Despite its name, this list view shows services. preencheListServicos and the search
        /// handler give it a ServicoAtendimentoAdapter, and its item clicks go to OnItemClick.
        /// </summary>
        private ListView ovLV_Propriedade
        {
            get
            {
                return FindViewById<ListView>(Resource.Id.ovLV_Propriedade);
            }
        }

        private TableRow linearLayout_Propriedade
        {
            get
            {
                return FindViewById<TableRow>(Resource.Id.linearLayout_Propriedade);
            }
        }

        private TableRow linearLayout_Local
        {
            get
            {
                return FindViewById<TableRow>(Resource.Id.linearLayout_Local);
            }
        }

        /// <summary>
        /// The table from which el.ItensMenu collects the form elements that fv prepares and
        /// validates.
        /// </summary>
        private TableLayout ovTL_Parent
        {
            get
            {
                return FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
            }
        }

        private TextView ovLBL_Produtor
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovLBL_Produtor);
            }
        }

        private TextView ovLB_Safra
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovLB_Safra);
            }
        }

        private TableRow linearLayout_Safra
        {
            get
            {
                return FindViewById<TableRow>(Resource.Id.linearLayout_Safra);
            }
        }
        #endregion

        #region override
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity returns true, everything below is skipped, including setting
            // the layout.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.servicoatendimentoLayout);

            #region Obtem IDServico
            // The extra is a string, so a non-numeric value makes Convert.ToInt64 throw.
            if (!Intent.GetStringExtra("IDServico").IsNullOrEmpty())
                IDServico = Convert.ToInt64(Intent.GetStringExtra("IDServico"));
            #endregion

            #region Eventos
            // The handlers are attached once per creation. The list view uses this activity as its
            // item-click listener, so clicks arrive at OnItemClick.
            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_BuscaServico.TextChanged += OvTXT_BuscaServico_TextChanged;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;

            ovLV_Propriedade.OnItemClickListener = this;
            #endregion

            // The order matters: init loads listServicoAtendimento and sets EXIBIR_LOCAL_SERVICO,
            // and both PreencheSeletorLocal and PopulaServicosAgenda depend on them.
            // PopulaServicosAgenda can also tick services that preencheListServicos has just
            // loaded.
            init();
            PreencheSeletorLocal();
            PopulaServicosAgenda();

            // Form elements are collected after init has set the required flags.
            // VerificaSafraObrigatoria sets the season field's flag before PrepareValidation runs.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            VerificaSafraObrigatoria();
            fv.PrepareValidation(FormElements, SomenteLeitura, true);

            #region Preenche Fluxo de Atividade

            // A default of -1 marks the absence of a workflow. In workflow mode IDServico is read
            // again from the long extra "idServico", overriding any value taken from the string
            // extra "IDServico".
            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);
            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                IDServico = Intent.GetLongExtra("idServico", -1);
                if (IDServico == -1)
                    IDServico = null;
                // idAtendimento arrives as a string extra: "57" gives 57, and a missing extra
                // gives -1.
                idAtendimento = Convert.ToInt32(Intent.GetStringExtra("idAtendimento") ?? "-1");
            }
            // The workflow lookup runs only for an existing service on an editable screen. With no
            // workflow id, the link table is searched by IDSERVICO; for example, service 12 linked
            // to workflow 30 loads workflow 30, and no link gives null.
            if (IDServico != null && !SomenteLeitura)
            {
                if (IDFluxoDeAtividadeAcompanhamento == -1)
                {
                    var fatvinculo = new FluxoDeAtividadeAcompanhamentoAtividadeBO().GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO", (long)IDServico);
                    if (fatvinculo != null)
                        FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamentoBO().Get((long)fatvinculo.IDFluxoDeAtividadeAcompanhamento, false);
                    else
                        FluxoDeAtividadeAcompanhamento = null;
                }
                else
                    FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamentoBO().Get(IDFluxoDeAtividadeAcompanhamento, false);
                // FluxoDeAtividadeAcompanhamento is static, so it is set above for this screen and
                // is null when no link was found.
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = (FluxoDeAtividadeAcompanhamento.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.FECHADO);
            }
            #endregion

            // This runs last because it reads IDServico and IDFluxoDeAtividadeAcompanhamento,
            // which are set above. It is async void, so OnCreate returns before its lookups finish
            // and the fields are filled later.
            ControlaServicoPorFluxoDeAtividade();
        }

        /// <summary>
        /// Filters by a case-insensitive substring of servico_descricao; for example, "sol" matches
        /// "Análise de solo". Each text change builds a new adapter and sets multiple-choice mode
        /// again.
        /// </summary>
        private void OvTXT_BuscaServico_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ovTXT_BuscaServico.Text))
            {
                // The filtered items are the same objects as in the full list, so their check
                // flags are shared with it.
                listServicoAtendimentoMarcado = listServicoAtendimento.Where(s => s.servico_descricao.ToUpper().Contains(ovTXT_BuscaServico.Text.ToUpper())).ToList();
                ovLV_Propriedade.Adapter = new ServicoAtendimentoAdapter(this, listServicoAtendimentoMarcado);
                ovLV_Propriedade.ChoiceMode = ChoiceMode.Multiple;
            }
            else
            {
                ovLV_Propriedade.Adapter = new ServicoAtendimentoAdapter(this, listServicoAtendimento);
                ovLV_Propriedade.ChoiceMode = ChoiceMode.Multiple;

                // When the box is cleared, ticks from the last filtered or ticked subset are
                // copied back onto the full list by matching idServico.
                foreach (var item in listServicoAtendimentoMarcado.Where(s => s.check))
                {
                    listServicoAtendimento.ForEach(s =>
                    {
                        if (s.idServico == item.idServico)
                            s.check = true;
                    });
                }
            }
        }

        private void init()
        {
            // idParceiro may arrive as a long or as a string extra. The long is tried first, with
            // -1 meaning absent. Otherwise the string is converted, and Convert.ToInt64 gives 0
            // for a null string.
            IDParceiro = Intent.GetLongExtra("idParceiro", -1);
            if (IDParceiro == -1)
                IDParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            // The extra name is used when present. Otherwise the partner is loaded by IDParceiro.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("parceiro_nome")))
            {
                ovTXT_Produtor.Text = Intent.GetStringExtra("parceiro_nome");
            }
            else
            {
                Parceiro parceiro = ParceiroRepository.Instance.GetPorID(IDParceiro);
                ovTXT_Produtor.Text = parceiro.nome;
            }

            // The label text comes from MobileContext.Instance.getNomenclaturaProdutor, with the
            // produtor string resource as the argument.
            ovLBL_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor));

            // The season is preselected only when the idSafra extra exists; long.Parse throws on
            // non-numeric text.
            var idSafraIntent = Intent.GetStringExtra("idSafra");

            if (idSafraIntent != null)
            {
                Safra = safraRep.GetPorID(long.Parse(idSafraIntent));
                ovTXT_Safra.Text = Safra.descricao;
            }

            // An empty filter loads every service for the attendance. This must come before the
            // checks that read listServicoAtendimento.
            preencheListServicos("");

            // Each display parameter is read in its own try block. A failure shows the error and
            // treats that flag as off, so one bad parameter does not stop the others.
            try
            {
                EXIBIR_PROPRIEDADE_SERVICO = "1".Equals(DataUtils.GetParameterValue("EXIBIR_PROPRIEDADE_SERVICO", Contexto.Instance.IDFilial));
            }
            catch (Exception ex)
            {
                EXIBIR_PROPRIEDADE_SERVICO = false;
                DCUtils.MostraMensagem(Resource.String.titulo_erro, ex.Message, DCMessagePosition.Bottom);
            }

            try
            {
                EXIBIR_LOCAL_SERVICO = "1".Equals(DataUtils.GetParameterValue("EXIBIR_LOCAL_SERVICO", Contexto.Instance.IDFilial));
            }
            catch (Exception ex)
            {
                EXIBIR_LOCAL_SERVICO = false;
                DCUtils.MostraMensagem(Resource.String.titulo_erro, ex.Message, DCMessagePosition.Bottom);
            }

            try
            {
                // The property is required only when it is shown and ASSISTTEC_REQUER_PROPRIEDADE
                // is "1". In that case a partner with exactly one property gets it filled in,
                // while two or more leave the field empty.
                ovTXT_Propriedade.attr_isRequired = EXIBIR_PROPRIEDADE_SERVICO && "1".Equals(ASSISTTEC_REQUER_PROPRIEDADE);
                if ("1".Equals(ASSISTTEC_REQUER_PROPRIEDADE) && EXIBIR_PROPRIEDADE_SERVICO)
                {
                    var vinculoImobiliario = VerificaQTDEPropriedade();
                    if (vinculoImobiliario != null && ovTXT_Propriedade != null)
                    {
                        ovTXT_Propriedade.Text = vinculoImobiliario.propriedade_descricao;
                        propriedade = vinculoImobiliario;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.titulo_erro, ex.Message, DCMessagePosition.Bottom);
            }

            // For an attendance with an IDLead, the property and location rows are hidden and
            // location is not required, whatever the parameters say.
            if (RegraAtendimento.atendimento.IDLead == null)
            {
                linearLayout_Propriedade.Visibility = EXIBIR_PROPRIEDADE_SERVICO ? ViewStates.Visible : ViewStates.Gone;
                linearLayout_Local.Visibility = EXIBIR_LOCAL_SERVICO ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_Local.attr_isRequired = EXIBIR_LOCAL_SERVICO;
            }
            else
            {
                linearLayout_Propriedade.Visibility = ViewStates.Gone;
                linearLayout_Local.Visibility = ViewStates.Gone;
                ovTXT_Local.attr_isRequired = false;
            }

            try
            {
                EXIBIR_SAFRA_SERVICO = "1".Equals(DataUtils.GetParameterValue("EXIBIR_SAFRA_SERVICO", Contexto.Instance.IDFilial));
            }
            catch (Exception ex)
            {
                EXIBIR_SAFRA_SERVICO = false;
                DCUtils.MostraMensagem(Resource.String.titulo_erro, ex.Message, DCMessagePosition.Bottom);
            }

            // The season row's visibility depends only on the parameter; whether the season is
            // required is decided later, from the ticked services.
            linearLayout_Safra.Visibility = EXIBIR_SAFRA_SERVICO ? ViewStates.Visible : ViewStates.Gone;

            try
            {
                // When the context already has a selected property that is in this partner's list,
                // the field gets that property's description and propriedade is set to it.
                if (MobileContext.Instance.getRowPropriedade() != null && propriedadeList != null)
                {
                    // This runs after the single-property preselection above, so the context's
                    // property wins when both apply.
                    if (propriedadeList.Any(x => x.idVinculoImobiliario == ((VinculoImobiliario)MobileContext.Instance.getRowPropriedade()).idVinculoImobiliario))
                    {
                        propriedade = propriedadeList.First(s => s.idVinculoImobiliario == ((VinculoImobiliario)MobileContext.Instance.getRowPropriedade()).idVinculoImobiliario);
                        ovTXT_Propriedade.Text = propriedade.propriedade_descricao;
                    }
                }
            }
            catch (Exception erro)
            {
                // Errors are sent through DCUtils.EnviaInsights and also shown to the user.
                DCUtils.EnviaInsights(erro);
                DCUtils.MostraMensagem(Resource.String.titulo_erro, erro.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// The ??= operator loads safraList only on the first click and reuses it on later clicks.
        /// It holds the business group's seasons for the attendance start date.
        /// </summary>
        private async void ovTXT_Safra_Click(object sender, System.EventArgs e)
        {
            safraList ??= await DroidUtils.EditTextTask(
                async () => await safraRep.findSafrasDoGrupoAsync(
                    MobileContext.Instance.getIdGrupoEmpresarial(),
                    RegraAtendimento.atendimento.dataInicio,
                    true), (Android.Widget.EditText)sender);

            // Picking a row sets Safra and shows its description. The last callback sets Safra to
            // null, so SalvarAsync saves no season ID.
            abreSeletorPopup<DBNull>(Resource.String.safra, safraList, (View)sender, (s1, e1) =>
            {
                Safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                if (Safra != null)
                    ovTXT_Safra.Text = Safra.descricao;
            }, () => DBNull.Value, null, (s1, e1) => { Safra = null; });
        }

        /// <summary>
        /// The list is rebuilt on every click, so a change in configuration or in the attendance
        /// location is picked up.
        /// </summary>
        private void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            PopulaListPropriedade();
            abreSeletorPopup<DBNull>(Resource.String.propriedade, propriedadeList, (View)sender, (s1, e1) =>
            {
                propriedade = ObjectTypeHelper.Cast<VinculoImobiliario>(e1.Parent.GetItemAtPosition(e1.Position));
                if (propriedade != null)
                    ovTXT_Propriedade.Text = propriedade.propriedade_descricao;
            }, () => DBNull.Value);
        }

        private void PopulaListPropriedade()
        {
            // When this configuration is on and the attendance has a location, that location
            // filters the properties; otherwise -1 is passed.
            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = new ConfiguracoesBO().GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");
            long? idLocal = -1;
            if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES && RegraAtendimento.atendimento.idLocal != null)
                idLocal = RegraAtendimento.atendimento.idLocal;
            // The partner comes from IDParceiro, which init reads from either extra.
            propriedadeList = VinculoImobiliarioRepository.Instance.FindPropriedadesParceiroServico(IDParceiro, true, idLocal);
        }

        /// <summary>
        /// Locations are loaded on every click for this partner and user. The chosen Local's
        /// idLocal and descLocal go onto each saved service.
        /// </summary>
        private void ovTXT_Local_Click(object sender, System.EventArgs e)
        {
            List<Local> list = ParceiroRepository.Instance.findLocaisDoParceiroNovaPropriedade_CadastroServico(IDParceiro, Contexto.Instance.IDUsuario);
            abreSeletorPopup<DBNull>(Resource.String.local, list, (View)sender, (s1, e1) => {
                Local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Local.Text = Local.descLocal;
            }, () => DBNull.Value);
        }

        /// <summary>
        /// Returning false while the activity is closing shows no menu. The save item is hidden in
        /// read-only mode.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu_save, menu);
            menu.FindItem(Resource.Id.menu_save).SetVisible(!SomenteLeitura);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The progress dialog stays up until SalvarAsync calls back. SalvarAsync returns at its
        /// first await, so ok holds the callback's value only if the callback ran before that
        /// point; otherwise false is returned while saving continues.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_save)
            {
                var tpd = new TransparentProgressDialog(this, Android.Resource.Style.ThemeDeviceDefault);
                tpd.Show();
                bool ok = false;
                SalvarAsync(true, (salvou) => {
                    ok = salvou;
                    tpd.Dismiss();
                });
                return ok;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Loads services for the attendance's partner, not for IDParceiro. The second argument is
        /// true when the attendance has a lead. A null result becomes an empty list so later LINQ
        /// calls do not fail.
        /// </summary>
        private void preencheListServicos(string filtro)
        {
            listServicoAtendimento = servicoAtendimentoRep.findServicosDoGrupoAtendimento(RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.IDLead != null, filtro);
            listServicoAtendimento = listServicoAtendimento == null ? new List<ServicoAtendimento>() : listServicoAtendimento;
            // All ticks are cleared first, then only the given service is ticked; for example,
            // IDServico 12 ticks service 12 alone.
            listServicoAtendimento.ForEach(s => s.check = false);
            if (IDServico != null)
                listServicoAtendimento.ForEach(s => { if (s.idServico == IDServico) s.check = true; });

            ovLV_Propriedade.Adapter = new ServicoAtendimentoAdapter(this, listServicoAtendimento);
            ovLV_Propriedade.ChoiceMode = ChoiceMode.Multiple;
        }

        /// <summary>
        /// Toggles the row's checkbox, then mirrors that state onto the item and marks it with
        /// update = true.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            CheckBox ckService = view.FindViewById<CheckBox>(Resource.Id.checkService);

            if (ckService.Checked)
                ckService.Checked = false;
            else
                ckService.Checked = true;

            var item = ObjectTypeHelper.Cast<ServicoAtendimento>(parent.GetItemAtPosition(position));
            item.update = true;
            if (ckService.Checked)
            {
                item.check = true;
            }
            else
            {
                // Unticking clears the item's property, location and season, so a service ticked
                // again has none until SalvarAsync sets them.
                item.check = false;
                item.idVinculoImobiliario = null;
                item.propriedade_descricao = null;
                item.idLocal = null;
                item.local_descricao = null;
                item.idSafra = null;
                item.safra_descricao = null;
            }
            // The season's required flag is recomputed after each click. Validation is prepared
            // again with read-only false, whatever SomenteLeitura is.
            VerificaSafraObrigatoria();
            fv.PrepareValidation(FormElements, false, true);
            listServicoAtendimentoMarcado = listServicoAtendimento.Where(s => s.check).ToList();

        }

        /// <summary>
        /// The season is required only when season display is on and at least one ticked service
        /// has requerSafra. For example, two ticked services where one requires it makes the field
        /// required; with nothing ticked it is not.
        /// </summary>
        private void VerificaSafraObrigatoria()
        {
            if (EXIBIR_SAFRA_SERVICO)
            {
                if (listServicoAtendimento.Where(s => s.check && s.requerSafra).Count() > 0)
                {
                    ovTXT_Safra.attr_isRequired = true;
                    return;
                }
            }
            ovTXT_Safra.attr_isRequired = false;
        }

        private async void SalvarAsync(bool verificarQuestionario, Action<bool> callBack)
        {
            int emailsEnviados = 0;

            // A validation failure, no ticked service, or a missing required season each call back
            // false and stop before anything is written.
            if (!fv.Validate(FormElements))
            {
                callBack(false);
                return;
            }
            if (listServicoAtendimento.Where(s => s.check).Count() == 0)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.selecione_servico_validacao, DCMessagePosition.Bottom);
                callBack(false);
                return;
            }
            // Checks the season rule again against the field text: a ticked requerSafra service
            // with an empty season field sets the error and moves focus to the field.
            if (EXIBIR_SAFRA_SERVICO && listServicoAtendimento.Where(s => s.requerSafra && s.check && DCExtension.IsNullOrEmpty(ovTXT_Safra.Text)).Count() > 0)
            {
                ovTXT_Safra.Error = GetString(Resource.String.campo_obrigatorio);
                ovTXT_Safra.RequestFocus();

                callBack(false);
                return;

            }

            // IDs come from the selected objects and are null when nothing is chosen.
            long? idSafra = null;
            if (Safra != null)
                idSafra = Safra.idSafra;
            long? idLocal = null;
            if (Local != null)
                idLocal = Local.idLocal;

            List<QuestionarioAplicado> aux = null;
            if (verificarQuestionario)
            {
                var idsServicos = listServicoAtendimento.Where(s => s.check).Select(s => s.idServico).ToList();

                // The questionnaire list is loaded once and cached on the attendance. When the
                // attendance has planting plans, their season IDs are passed as strings.
                if (RegraAtendimento.atendimento.listQuestionario == null)
                {
                    string[] ids = null;

                    if (RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.listPlanoPlantio != null)
                        ids = RegraAtendimento.atendimento.listPlanoPlantio.Select(x => x.idSafra.ToString()).ToArray();

                    RegraAtendimento.atendimento.listQuestionario = questionarioAplicadoRep.findQuestionarios(RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.dataInicio, ids).ToList();
                }

                // A questionnaire counts when it is pending and linked to at least one ticked
                // service; for example, with services 12 and 15 ticked, a pending questionnaire
                // linked to 15 counts.
                aux = RegraAtendimento.atendimento.listQuestionario.Where(s => (s.pendente) && s.listServicoQuestionario != null && s.listServicoQuestionario.Exists(s2 => idsServicos.Contains(s2.idServico))).ToList();

                // The questionnaire screen opens with request code 1 and the save stops with
                // false. OnActivityResult then calls SalvarAsync again with verificarQuestionario
                // false, so this check is skipped the second time.
                if (aux.Count > 0)
                {
                    var questionarioActivity = new Intent(this, typeof(ConsultaQuestionarioActivity));
                    questionarioActivity.PutExtra("idParceiro", RegraAtendimento.atendimento.idParceiro.ToString());
                    questionarioActivity.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                    questionarioActivity.PutExtra("idsServicos", string.Join(",", idsServicos));
                    StartActivityForResult(questionarioActivity, 1);

                    DCUtils.MostraMensagem(string.Empty, Resource.String.questionario_fixo_validacao_nao_respondido, DCMessagePosition.Bottom);
                    callBack(false);
                    return;
                }
            }

            string MensagemVisitasPendentes = string.Empty;

            // Read once before the loop. It controls both the pending-visit calculation and the
            // final dialog.
            bool configServ = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO, "1", null);

            // aux is null when the questionnaire check was skipped and empty when nothing is
            // pending; both lead to the save below.
            if (aux == null || aux.Count == 0)
            {
                //Criar Fluxo de Atividade
                if (IDFluxoDeAtividadeAcompanhamento != -1 && (idAtendimento == 0 || idAtendimento == -1))
                {
                    // In workflow mode with no attendance yet, the workflow record is reloaded,
                    // passed with the location to SalvarAtendimentoViaFluxo and
                    // VinculaAtendimentoAAgendaPendente, and the returned IDAtendimento is kept
                    // for every service.
                    FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamentoBO().Get(IDFluxoDeAtividadeAcompanhamento, true);
                    //Fluxo de Atividade
                    var atendimento = await SalvarAtendimentoViaFluxo(FluxoDeAtividadeAcompanhamento, idLocal);
                    await VinculaAtendimentoAAgendaPendente(atendimento);
                    idAtendimento = atendimento.IDAtendimento;
                }

                foreach (var item in listServicoAtendimento.Where(s => s.check))
                {
                    // Every ticked service gets the same attendance, season, property, location
                    // and partner. In workflow mode the attendance and partner come from this
                    // screen's fields; otherwise they come from RegraAtendimento.atendimento. A
                    // missing selection gives an empty description.
                    item.idAtendimento = IDFluxoDeAtividadeAcompanhamento != -1 ? idAtendimento : RegraAtendimento.atendimento.idAtendimento;
                    item.idSafra = idSafra;
                    item.idVinculoImobiliario = propriedade?.idVinculoImobiliario;
                    item.idPropriedade = propriedade?.idPropriedade;
                    item.propriedade_descricao = propriedade?.propriedade_descricao ?? "";
                    item.idLocal = idLocal;
                    item.local_descricao = Local?.descLocal ?? "";
                    item.safra_descricao = Safra?.descricao ?? "";
                    item.idParceiro = IDFluxoDeAtividadeAcompanhamento != -1 ? IDParceiro : RegraAtendimento.atendimento.idParceiro;
                    item.idFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
                    item.idFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;

                    bool ComImagens;

                    #region Verifica Imagens Obrigatórias

                    // The mandatory-image check only shows a message; the save goes on.
                    if (!RegraAtendimento.ValidaImagens())
                    {
                        DCUtils.MostraMensagem(String.Empty, "Existe(m) imagen(s) obrigatória(s) não informada(s).", DCMessagePosition.Bottom);
                    }

                    #endregion

                    Tuple<bool, string> ret = null;

                    // ComImagens is true for a service not yet stored, that is, one whose ID is
                    // -1, 0 or null.
                    ComImagens = item.idServicoAtendimento == -1 || item.idServicoAtendimento == 0 || item.idServicoAtendimento == null;
                    item.idUsuario = Contexto.Instance.IDUsuario;
                    if (RegraAtendimento.atendimento != null)
                    {
                        // The first purchasing group for the attendance's partner and location is
                        // stored on the attendance, or null when there is none. It is recomputed
                        // for each service.
                        var Grupos = new GrupoDeCompraParceiroBO().GetGruposDeCompraPorParceiroELocal(RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.idLocal);
                        if (Grupos.Count > 0)
                            RegraAtendimento.atendimento.IDGrupoDeCompra = Grupos[0].IDGrupoDeCompra;
                        else
                            RegraAtendimento.atendimento.IDGrupoDeCompra = null;
                    }
                    if (IDFluxoDeAtividadeAcompanhamento != -1)
                    {
                        // A failed save in workflow mode stops the loop with false. On success, a
                        // link record keyed by the service's idServicoAtendimento ties it to the
                        // workflow and step; a failed link only shows a message.
                        ret = RegraServicoAtendimento.SalvarOuAtualizar(item, false, ComImagens);
                        if (!ret.Item1)
                        {
                            DCUtils.MostraMensagem(String.Empty, "Erro ao salvar Serviço via fluxo", DCMessagePosition.Bottom);
                            callBack(false);
                            return;
                        }

                        //IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa e (Atividade e módulo)
                        FluxoDeAtividadeAcompanhamentoAtividadeBO faaatividadeBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                        FluxoDeAtividadeAcompanhamentoAtividade faaatividade = new FluxoDeAtividadeAcompanhamentoAtividade();
                        faaatividade.IDChave = (long)item.idServicoAtendimento;
                        faaatividade.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
                        faaatividade.IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa;
                        faaatividade.Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.SERVICO;
                        faaatividade.Modulo = FluxoDeAtividadeEtapaAtividadeModulo.ATENDIMENTO;
                        if (!faaatividadeBO.GravaVinculoComFluxoDeAtividade(faaatividade))
                        {
                            DCUtils.MostraMensagem(String.Empty, "Erro ao vinculos o Fluxo de Atividade.", DCMessagePosition.Bottom);
                        }
                    }
                    else
                        ret = RegraServicoAtendimento.SalvarOuAtualizar(item, true, false);

                    // The save message is shown in both modes. A failure stops the loop, and
                    // services saved earlier in the loop stay saved.
                    DCUtils.MostraMensagem(String.Empty, ret.Item2, DCMessagePosition.Bottom);
                    if (!ret.Item1)
                    {
                        callBack(false);
                        return;
                    }

                    if (configServ)
                    {
                        // The pending count is reduced by the attendance's non-deleted services of
                        // the same type. For example, 3 remaining with 2 such services leaves 1,
                        // giving the standard message. A result below zero picks the other
                        // message, which shows quantidadeAtendimento and today's date. One line is
                        // appended for each service.
                        RegraAtendimento.atendimento.VisitasObrigatorias = servicoAtendimentoRep.findServicoVistasPendentes(Contexto.Instance.IDUsuario, RegraAtendimento.atendimento.idParceiro, item.idServico);
                        if (RegraAtendimento.atendimento.VisitasObrigatorias?.vigente == true)
                        {
                            RegraAtendimento.atendimento.VisitasObrigatorias.visitasFaltantes = RegraAtendimento.atendimento.VisitasObrigatorias.visitasFaltantes - RegraAtendimento.atendimento.listServicoAtendimento.Where(s => !s.excluido && s.idServico == item.idServico).Count();
                            if (RegraAtendimento.atendimento.VisitasObrigatorias != null)
                            {
                                if (RegraAtendimento.atendimento.VisitasObrigatorias.numeroVisitas > 0)
                                {
                                    if (RegraAtendimento.atendimento.VisitasObrigatorias.visitasFaltantes < 0)
                                        MensagemVisitasPendentes += "\n" + string.Format(GetString(Resource.String.msg_visita_pendente3), RegraAtendimento.atendimento.VisitasObrigatorias.descricao, RegraAtendimento.atendimento.VisitasObrigatorias.numeroVisitas, RegraAtendimento.atendimento.VisitasObrigatorias.quantidadeAtendimento, Contexto.Instance.DataHoraAtual.ToString("dd/MM/yyyy"));
                                    else
                                        MensagemVisitasPendentes += "\n" + string.Format(GetString(Resource.String.msg_visita_pendente), RegraAtendimento.atendimento.VisitasObrigatorias.descricao, RegraAtendimento.atendimento.VisitasObrigatorias.numeroVisitas, RegraAtendimento.atendimento.VisitasObrigatorias.visitasFaltantes, RegraAtendimento.atendimento.VisitasObrigatorias.dataFimVigencia == null ? "" : ((DateTime)RegraAtendimento.atendimento.VisitasObrigatorias.dataFimVigencia).ToString("dd/MM/yyyy"));
                                }
                            }
                        }
                    }

                    // E-mails are requested for each service until one call returns a nonzero
                    // count. A missing season is sent as -1 and a missing property as 0.
                    if (emailsEnviados == 0)
                    {
                        ContainerEntidadeAtividadesEmail v = new ContainerEntidadeAtividadesEmail
                        {
                            IDAtividade = (long)item.idServicoAtendimento,
                            IDAtendimento = (long)item.idAtendimento,
                            IDSafra = item.idSafra == null ? -1 : (long)item.idSafra,
                            IDTalhaoFisico = null,
                            IDVinculoImobiliario = (item.idVinculoImobiliario == null) ? 0 : (long)item.idVinculoImobiliario
                        };
                        emailsEnviados = new ServiceGerarEmailBO().EnviaEmailsAtividades(v, "Servico", TZ.TXT_SERVICO());
                    }
                }

                // On the UI thread this shows any pending-visit dialog, sets Result.Ok, clears the
                // selections and finishes the screen. The callBack(true) below does not wait for
                // this block.
                RunOnUiThread(async () =>
                {
                    if (configServ && MensagemVisitasPendentes != string.Empty)
                    {
                        await Show_Dialog.Alert(GetString(Resource.String.msg_visita_pendente_titulo), MensagemVisitasPendentes, false);
                    }

                    SetResult(Result.Ok);

                    ovTXT_Safra.Text = null;
                    ovTXT_Propriedade.Text = null;
                    Safra = null;
                    propriedade = null;

                    Finish();
                });
            }
            callBack(true);
        }

        /// <summary>
        /// Request code 1 comes from the questionnaire screen. The save is run again whatever
        /// resultCode is, this time without the questionnaire check.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                var tpd = new TransparentProgressDialog(this, Android.Resource.Style.ThemeDeviceDefault);
                tpd.Show();
                SalvarAsync(false, (salvou) =>
                {
                    tpd.Dismiss();
                });
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
        #endregion

        /// <summary>
        /// When locations are shown, a partner with exactly one location gets it preselected; two
        /// or more leave the field empty.
        /// </summary>
        private void PreencheSeletorLocal()
        {
            if (RegraAtendimento.atendimento == null) return;
            if (EXIBIR_LOCAL_SERVICO)
            {
                var listLocal = ParceiroRepository.Instance.findLocaisDoParceiroNovaPropriedade_CadastroServico(IDParceiro, Contexto.Instance.IDUsuario);
                long? idlocal = null;
                if (listLocal != null)
                {
                    if (listLocal.Count == 1)
                        idlocal = listLocal.Select(c => c.idLocal).FirstOrDefault();
                }
                if (idlocal != null)
                {
                    Local = listLocal.Where(c => c.idLocal == idlocal).FirstOrDefault();
                    ovTXT_Local.Text = Local.descLocal;
                }
            }
        }


        /// <summary>
        /// When the attendance comes from an agenda, _servicosAgenda is true, and none of the
        /// attendance's non-deleted services is among the agenda's services, the agenda's services
        /// are ticked. For example, agenda services 5 and 7 with a non-deleted service 7 already
        /// present tick nothing.
        /// </summary>
        private void PopulaServicosAgenda()
        {
            if (RegraAtendimento.atendimento == null) return;
            if (RegraAtendimento.atendimento.idAgenda != null)
            {
                var agenda = AgendaRepository.Instance.GetPorID((int)RegraAtendimento.atendimento.idAgenda);
                if (InserirServicoAtendimentoActivity._servicosAgenda && agenda.ListaAgendaServico != null && agenda.ListaAgendaServico.Count() > 0 && RegraAtendimento.atendimento.listServicoAtendimento != null)
                {
                    if (RegraAtendimento.atendimento.listServicoAtendimento.Where(c => c.excluido == false).Select(c => (int)c.idServico).ToList().Where(c => agenda.ListaAgendaServico.Select(a => a.IDServico).Contains(c)).Count() == 0)
                    {
                        #region Verifica se Existe Local na Agenda se não pega um por padrão

                        if (EXIBIR_LOCAL_SERVICO)
                        {
                            var listLocal = ParceiroRepository.Instance.findLocaisDoParceiroNovaPropriedade_CadastroServico(IDParceiro, Contexto.Instance.IDUsuario);
                            long? idlocal = null;

                            // The agenda's own location comes first; otherwise the partner's only
                            // location is used.
                            if (agenda.idLocal != null)
                                idlocal = agenda.idLocal;
                            else if (listLocal != null)
                            {
                                if (listLocal.Count == 1)
                                    idlocal = listLocal.Select(c => c.idLocal).FirstOrDefault();
                            }
                            if (idlocal != null)
                            {
                                Local = listLocal.Where(c => c.idLocal == idlocal).FirstOrDefault();
                                ovTXT_Local.Text = Local.descLocal;
                            }
                        }

                        #endregion

                        foreach (var item in agenda.ListaAgendaServico)
                        {
                            var serv = listServicoAtendimento.Where(c => c.idServico == item.IDServico).ToList();
                            serv.ForEach(c =>
                            {
                                c.check = true;
                                // Services with requerOportunidade take the agenda's opportunity;
                                // the others keep their current value.
                                c.IDOportunidade_Servico = c.requerOportunidade ? agenda.idOportunidade : c.IDOportunidade_Servico;
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds propriedadeList and returns its only entry, or null when there are zero or
        /// several.
        /// </summary>
        public VinculoImobiliario VerificaQTDEPropriedade()
        {
            PopulaListPropriedade();
            if (propriedadeList.Count == 1)
            {
                return propriedadeList.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// In workflow mode with no service, the workflow record is reloaded and its partner,
        /// season and first matching property are shown, with both fields disabled. Without a
        /// workflow, both fields are enabled.
        /// </summary>
        async void ControlaServicoPorFluxoDeAtividade()
        {
            var tpd = new TransparentProgressDialog(this, Android.Resource.Style.ThemeDeviceDefault);
            tpd.Show();

            try
            {
                if (IDFluxoDeAtividadeAcompanhamento != -1 && ((IDServico == null) || (IDServico == -1)))
                {
                    FluxoDeAtividadeAcompanhamento = await new FluxoDeAtividadeAcompanhamentoBO().GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);
                    var listPropriedade = await VinculoImobiliarioRepository.Instance.FindPropriedadesParceiroAssistenciaTecnicaAsync(FluxoDeAtividadeAcompanhamento.IDParceiro, true, false, -1, FluxoDeAtividadeAcompanhamento.PropriedadeEntidade?.IDPropriedade);
                    var safra = await SeletorRepository.SafraByIDAsync(FluxoDeAtividadeAcompanhamento.SafraEntidade?.IDSafra);
                    Safra = safra != null ? safra.FirstOrDefault() : null;
                    propriedade = listPropriedade?.FirstOrDefault();
                    IDParceiro = FluxoDeAtividadeAcompanhamento.IDParceiro;
                    ovTXT_Safra.Text = Safra?.descricao;
                    ovTXT_Propriedade.Text = propriedade?.propriedade_descricao;
                    ovTXT_Safra.Enabled = false;
                    ovTXT_Propriedade.Enabled = false;

                    // The finally block still dismisses the dialog after this early return. Only
                    // RegraNegocioException is caught and shown.
                    return;
                }

                if (IDFluxoDeAtividadeAcompanhamento == -1 && ((IDServico == null) || (IDServico != -1)))
                {
                    ovTXT_Safra.Enabled = true;
                    ovTXT_Propriedade.Enabled = true;
                }
            }
            catch (RegraNegocioException ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
    }
}
