/*
 * Drives an Android screen that creates or shows a recommendation tied to an attendance, keyed by
 * season, property, cultivation plan or physical plot, and variety. OnCreate reads the intent
 * extras, decides between insertion and editing and whether the screen is read-only, wires the
 * selector click handlers, and then fills the selectors either from a saved record (PreencheDados)
 * or from an activity workflow (ControlaRecomendacoesPorFluxoDeAtividade). The selectors form a
 * chain of season, property, then plan or plot, then variety, and picking or resetting an upper
 * one clears the lower ones and rebuilds FormElements. The chosen values live in the *Selecionado
 * fields and in the shared RegraRecomendacao.recomendacao and RegraAtendimento.atendimento
 * objects, which the menu actions read. Save checks workflow and perennial-crop rules and sends
 * the emails, advance opens the product screen, delete removes the grouped records, and print
 * builds a PDF on a separate thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.recomendacao;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.classeproduto;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.cultura;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.contracts.classeproduto;
using com.pelnedex.crm.contracts.ocorrenciaidentificada;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.contracts.recomendacao;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using CRM.Regras.exception;
using CRM.Regras.regras;
using Drarator.Commom;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using Recomendacao = com.pelnedex.crm.domain.recomendacao.Recomendacao;

namespace com.pelnedex.crm.activities.recomendacao
{
    [Activity(Label = "RecomendacaoActivity", ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize))]
    public partial class RecomendacaoActivity : CRMActivity
    {
        /// <summary>
        /// A perennial crop's recommendation needs an inspection on the same season, property and
        /// plot.
        /// </summary>
        private bool VerificaExistenciaVistoriaCultPerene()
        {
            // Every key comes from the shared RegraRecomendacao.recomendacao, so that record must
            // already be set; the save path calls this only after AssociaValoresRecomendacao.
            // idSafra.Value throws InvalidOperationException when the record has no season.
            return new VistoriaBO().ChecarVistoria(RegraRecomendacao.recomendacao.idSafra.Value, RegraRecomendacao.recomendacao.idVinculoImobiliario, RegraRecomendacao.recomendacao.idTalhaoFisico);
        }

        #region Parâmetros tela e variaveis globais da tela

        /// <summary>
        /// The repositories are taken from their Instance properties, so these fields only hold
        /// references and create nothing per screen.
        /// </summary>
        ISafraRepository safraRep = SafraRepository.Instance;
        VinculoImobiliarioRepository vinculoImobiliarioRep = VinculoImobiliarioRepository.Instance;

        IPlanoPlantioRepository planoPlantioRep = PlanoPlantioRepository.Instance;
        IRecomendacaoRepository recomendacaoRep = RecomendacaoRepository.Instance;
        IClasseProdutoRepository classeProdutoRep = ClasseProdutoRepository.Instance;
        IOcorrenciaIdentificadaRepository ocorrenciaIdentificadaRep = OcorrenciaIdentificadaRepository.Instance;
        AtendimentoRepository _atendimentoDAO = AtendimentoRepository.Instance;

        /// <summary>
        /// These two business objects are created once per activity and reused by the selector
        /// handlers and by the workflow loading code.
        /// </summary>
        TalhaoFisicoBO TalhaoFisicoBO = new TalhaoFisicoBO();
        VariedadeBO VariedadeBO = new VariedadeBO();

        /// <summary>
        /// The selected-* fields below hold the current choice of each selector. The click
        /// handlers, AssociaValoresRecomendacao and the advance path read them, and a change to an
        /// upper selector sets the lower ones back to null.
        /// </summary>
        Safra safraSelecionado;
        VinculoImobiliario propriedadeSelecionado;
        /// <summary>
        /// Evaluated when the field is initialised, before OnCreate runs, so it uses whatever
        /// attendance RegraAtendimento holds at that point. OnCreate may overwrite it from the
        /// workflow state.
        /// </summary>
        bool SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        PlanoPlantio planoCultivoSelecionado;
        Talhaofisico talhaoFisicoSelecionado;
        Variedade variedadeSelecionada;
        /// <summary>
        /// insercao is set once in OnCreate from the incoming recommendation id, and the save path
        /// uses it to decide whether the emails are sent.
        /// </summary>
        bool insercao = true;
        /// <summary>
        /// -1 means the screen was not opened from an activity workflow; the checks throughout the
        /// class compare against -1 and not against null.
        /// </summary>
        long IDFluxoDeAtividadeAcompanhamento = -1;
        long IDFluxoDeAtividadeEtapa = -1;
        CulturaRepository culturaRep = CulturaRepository.Instance;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        string vsUnidadeDeMedidaArea;
        /// <summary>
        /// Filled again on every tap of the season field, so the list always matches the current
        /// attendance start date.
        /// </summary>
        private List<Safra> listSelectorSafra = new List<Safra>();

        /// <summary>
        /// These view properties run FindViewById on every access, so each one only works after
        /// SetContentView in OnCreate.
        /// </summary>
        TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.ovTBL_Parent);
        TableRow ovTR_Propriedade => FindViewById<TableRow>(Resource.Id.ovTR_Propriedade);
        TableRow ovTR_Safra => FindViewById<TableRow>(Resource.Id.ovTR_Safra);
        TableRow ovTR_PlanoCultivo => FindViewById<TableRow>(Resource.Id.ovTR_PlanoCultivo);
        CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        CustomFormEditText ovTXT_PlanoCultivo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PlanoCultivo);
        CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
        CustomFormEditText ovTXT_AreaTalhao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaTalhao);
        CustomFormEditText ovTXT_Variedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Variedade);

        List<Variedade> listVariedadeSelecionada;

        long? IDOcorrenciaIdentificada;
        long? IDRecomendacao;
        long IDAtendimento; //id do atendimento
        long IDParceiro;
        long? IDPlantio;
        FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento;
        Thread ThreadRelatorio;

        /// <summary>
        /// Integer flag: 1 means the season's crop is perennial and 0 means it is not. It chooses
        /// between inspection-based and planting-based lookups for plots and varieties, and turns
        /// on the inspection check when saving.
        /// </summary>
        int culturaPerene = 0;

        /// <summary>
        /// When true, the property selector limits properties to the attendance's location (see
        /// ovTXT_Propriedade_Click).
        /// </summary>
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        /// <summary>
        /// Evaluated on each access; it supplies the partner term used in the workflow confirmation
        /// message.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_conheca_produtor));
        #endregion

        /// <summary>
        /// Passes the title string resource to the base activity; the other arguments are handed on
        /// unchanged.
        /// </summary>
        public RecomendacaoActivity() : base(Resource.String.menu_tarefa_recomendacao, "", false, false)
        {
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // FechandoActivity is checked before the layout is set, so a closing activity returns
            // without views or handlers.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.activity_recomendacao);

            //Recupera IdAtendimento para poder Consultar as configurações:
            IDAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));
            // Convert.ToInt64 turns a null string into 0, so a missing idAtendimento or idParceiro
            // extra gives 0 and not an exception.
            IDParceiro = System.Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            if (!Intent.GetStringExtra("idOcorrenciaIdentificada").IsNullOrEmpty())
                IDOcorrenciaIdentificada = System.Convert.ToInt64(Intent.GetStringExtra("idOcorrenciaIdentificada"));
            // GetLongExtra falls back to -1, so IDRecomendacao always has a value right after this
            // line.
            IDRecomendacao = Intent.GetLongExtra("idRecomendacao", -1);
            // Both -1 and 0 count as insertion. Only -1 is turned into null next, so an extra of 0
            // marks insertion while IDRecomendacao keeps the value 0 and HasValue stays true.
            insercao = IDRecomendacao == -1 || IDRecomendacao == 0 || !IDRecomendacao.HasValue;
            if (IDRecomendacao == -1)
                IDRecomendacao = null;

            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);

            // Same convention as the recommendation id: an absent IDPlantio extra becomes -1 and
            // then null.
            IDPlantio = Intent.GetLongExtra("IDPlantio", -1);
            if (IDPlantio == -1)
                IDPlantio = null;

            // Only for an existing recommendation on an editable screen: the workflow tracking
            // record that holds this recommendation is loaded. Because OnCreate is async void,
            // everything after this await runs once the lookup has finished.
            if (IDRecomendacao != null && IDRecomendacao != -1 && !SomenteLeitura)
            {
                this.FluxoDeAtividadeAcompanhamento = await RecuperaFluxoDeAtividadeAcompanhamentoAsync(IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade
                {
                    Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao,
                    IDChave = (long)IDRecomendacao
                });

                // A finished workflow makes the screen read-only. Any other state sets
                // SomenteLeitura to false, even if the attendance check had made it true.
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Finalizado;
            }


            // The flag is read once here. Changing the configuration while the screen is open has
            // no effect until it is recreated.
            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES);

            // Each selector field opens its own popup handler. Those handlers enforce the chain
            // order by refusing to open until the season, or the season and property, are chosen.
            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_PlanoCultivo.Click += ovTXT_PlanoCultivo_Click;
            ovTXT_AreaTalhao.Click += ovTXT_AreaTalhao_Click;
            ovTXT_Variedade.Click += ovTXT_Variedade_Click;


            // The area unit is kept in a field; the productivity unit symbol is only needed for
            // the label replacement below.
            vsUnidadeDeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            var vsMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

            // A per-branch parameter; a null value is treated as "0". Only the exact string "1"
            // makes the property field required, and the flag is set before PreparaValidacao
            // rebuilds FormElements.
            var requerPropriedade = DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial, false) ?? "0";
            if (requerPropriedade == "1")
                ovTXT_Propriedade.attr_isRequired = true;

            // FormElements must be built before the loop below walks over its labels.
            PreparaValidacao();

            //Ajuste para mostrar a unidade de medida de produtividade e da área do talhão no formulário:
            foreach (ItemForm item in FormElements)
            {
                // The placeholder tokens MEDIDA_AREA and MEDIDA_PRODUTIVIDADE in each label are
                // replaced with the configured unit strings.
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", vsUnidadeDeMedidaArea);
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", vsMedidaProdutividade);
            }

            // PreencheDados does nothing for a new recommendation, because it only acts when
            // IDRecomendacao has a value.
            PreencheDados();

            // Runs after PreencheDados, so in workflow mode its locking of the fields comes after
            // ControlaComponentes. It is not awaited.
            if (IDFluxoDeAtividadeAcompanhamento != -1)
                ControlaRecomendacoesPorFluxoDeAtividade();
        }

        /// <summary>
        /// Fire-and-forget: callers do not await it, so code that runs right after the call can
        /// still see the previous RegraAtendimento.atendimento. idAtendimento.Value throws if the
        /// loaded recommendation has no attendance.
        /// </summary>
        private async void BuscaAtendimento()
        {
            RegraAtendimento.atendimento = await AtendimentoRepository.Instance.GetPorIDAsync(RegraRecomendacao.recomendacao.idAtendimento.Value);
        }

        /// <summary>
        /// Handles two workflow cases. For a new recommendation it pre-fills season, property, plot
        /// and variety from the workflow and the planting, then locks them. For an existing
        /// recommendation it only locks the fields and reloads the workflow to get the partner.
        /// </summary>
        private async void ControlaRecomendacoesPorFluxoDeAtividade()
        {
            var progresso = new TransparentProgressDialog(this, Resource.Drawable.icone_loading);
            progresso.Show();
            try
            {
                // A new recommendation inside a workflow: either IDRecomendacao is null or it is
                // still -1.
                if (IDFluxoDeAtividadeAcompanhamento != -1 && (!IDRecomendacao.HasValue || IDRecomendacao == -1))
                {
                    this.FluxoDeAtividadeAcompanhamento = await new FluxoDeAtividadeAcompanhamentoBO().GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);

                    //Busco todas as propriedade de um parceiro
                    List<VinculoImobiliario> listaVinculoImobiliario = await vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnicaAsync(this.FluxoDeAtividadeAcompanhamento.IDParceiro, true, false, -1, this.FluxoDeAtividadeAcompanhamento.PropriedadeEntidade?.IDPropriedade);
                    List<Safra> listSafra = await SeletorRepository.SafraByIDAsync(this.FluxoDeAtividadeAcompanhamento.SafraEntidade?.IDSafra, false);
                    // An absent IDPlantio is passed as -1, so the lookup can return null and the
                    // planting-based values below stay empty.
                    Plantiocolheita plantioColheita = await new PlantioColheitaBO().GetAsync(this.IDPlantio ?? -1);

                    // Only the first result of each query is used; null lists give null
                    // selections.
                    safraSelecionado = listSafra?.FirstOrDefault();
                    propriedadeSelecionado = listaVinculoImobiliario?.FirstOrDefault();
                    // The planting's plot comes first. If the planting has no plot, or there is no
                    // planting, the workflow's own plot is loaded next, with -1 when it has none.
                    talhaoFisicoSelecionado = plantioColheita?.IDTalhaoFisico != null ? TalhaoFisicoBO.Get(plantioColheita.IDTalhaoFisico ?? -1, true) : null;

                    if (talhaoFisicoSelecionado == null)
                        talhaoFisicoSelecionado = await TalhaoFisicoBO.GetAsync(this.FluxoDeAtividadeAcompanhamento.IDTalhaoFisico ?? -1, true);

                    // This planting variety is provisional: the single-candidate rule below
                    // replaces it in every case.
                    variedadeSelecionada = plantioColheita?.idvariedade != null ? await VariedadeBO.GetComDescricaoAsync(plantioColheita.idvariedade ?? -1, true) : null;

                    // The nullable Perene value is read with ?? false before the conditional, so a
                    // missing season, crop or flag gives 0.
                    culturaPerene = this.FluxoDeAtividadeAcompanhamento.SafraEntidade?.CulturaEntidade?.Perene ?? false ? 1 : 0;

                    // A perennial crop takes its varieties from inspections and an annual crop
                    // from plantings. -1 is passed when no plot was found. Without a season,
                    // listVariedadeSelecionada keeps its earlier value.
                    if (safraSelecionado != null)
                    {
                        if (culturaPerene == 1)
                        {
                            listVariedadeSelecionada = await VariedadeBO.GetVariedadesPorVistoriaAsync(talhaoFisicoSelecionado?.idtalhaofisico ?? -1, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);

                        }
                        else
                        {
                            listVariedadeSelecionada = await VariedadeBO.GetVariedadesPorPlantioAsync(talhaoFisicoSelecionado?.idtalhaofisico ?? -1, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                        }
                    }

                    variedadeSelecionada = (listVariedadeSelecionada?.Count() == 1) ? listVariedadeSelecionada[0] : null;

                    ovTXT_Safra.Text = safraSelecionado?.descricao;
                    ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;
                    ovTXT_AreaTalhao.Text = talhaoFisicoSelecionado != null ? talhaoFisicoSelecionado.Nome : string.Empty;
                    ovTXT_Variedade.Text = variedadeSelecionada != null ? variedadeSelecionada.Descricao : string.Empty;

                    // With a planting the variety is fixed by it; without one the user may still
                    // pick a variety.
                    if (plantioColheita != null)
                        ovTXT_Variedade.Enabled = false;
                    else
                        ovTXT_Variedade.Enabled = true;

                    // In workflow mode the season, property, plot and plan come from the workflow
                    // and cannot be changed.
                    ovTXT_Safra.Enabled = false;
                    ovTXT_Propriedade.Enabled = false;
                    ovTXT_AreaTalhao.Enabled = false;
                    ovTXT_PlanoCultivo.Enabled = false;

                    // The workflow's partner replaces the idParceiro extra, so later property
                    // queries and the advance path use it.
                    IDParceiro = this.FluxoDeAtividadeAcompanhamento.IDParceiro;
                }
                else if (IDFluxoDeAtividadeAcompanhamento != -1 && IDRecomendacao.HasValue && IDRecomendacao != -1)
                {
                    // An existing recommendation inside a workflow: every selector is locked and
                    // the workflow is loaded only so that IDParceiro matches it.
                    ovTXT_Safra.Enabled = false;
                    ovTXT_Propriedade.Enabled = false;
                    ovTXT_AreaTalhao.Enabled = false;
                    ovTXT_Variedade.Enabled = false;
                    ovTXT_PlanoCultivo.Enabled = false;

                    this.FluxoDeAtividadeAcompanhamento = await new FluxoDeAtividadeAcompanhamentoBO().GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);
                    IDParceiro = this.FluxoDeAtividadeAcompanhamento.IDParceiro;
                }
            }
            catch (RegraNegocioException e)
            {
                // Only RegraNegocioException is caught and shown. Any other exception leaves this
                // async void method, and the finally block below still closes the dialog.
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.CENTER);
            }
            finally
            {
                // Runs on success and on failure, so the loading dialog never stays open.
                progresso.Dismiss();
            }
        }

        public void PreencheDados()
        {
            // FindRecomendacao returns a tuple: Item1 is the record, Item2 tells whether it
            // succeeded and Item3 is a message. The message is shown in both cases.
            if (IDRecomendacao.HasValue)
            {
                var retorno = RegraRecomendacao.FindRecomendacao(IDRecomendacao.Value);

                DCUtils.MostraMensagem(string.Empty, retorno.Item3, DCMessagePosition.CENTER);
                // On failure the shared record is left as it was and the selectors stay empty.
                if (!retorno.Item2)
                    return;

                RegraRecomendacao.recomendacao = retorno.Item1;

                // In workflow mode the attendance is reloaded from the record's idAtendimento so
                // that the menu actions work on that attendance.
                if (IDFluxoDeAtividadeAcompanhamento != -1 && IDRecomendacao.HasValue)
                    BuscaAtendimento();

                // The selectors are filled first and only then locked, because ControlaComponentes
                // locks every field when IDRecomendacao has a value.
                InicializaSeletores();
                ControlaComponentes();
            }
        }

        /// <summary>
        /// Rebuilds each selection from the id and description pairs stored on the shared record,
        /// not from full repository entities. Only the fields used later are set: ids, descriptions
        /// and, for the season, the crop id.
        /// </summary>
        private void InicializaSeletores()
        {
            ovTXT_Safra.Text = RegraRecomendacao.recomendacao.safra_descricao;

            // Only the id and description come from the record. idCultura is therefore null, so
            // the crop is resolved below through CulturaBO by safra and kept on the safra for the
            // save and advance.
            safraSelecionado = new Safra() { idSafra = RegraRecomendacao.recomendacao.idSafra.Value, descricao = RegraRecomendacao.recomendacao.safra_descricao };

            if (safraSelecionado != null)
            {
                long idCultura = safraSelecionado.idCultura != null ? (long)safraSelecionado.idCultura : new CulturaBO().GetCulturaByIdSafra(safraSelecionado.idSafra).IDCultura;
                safraSelecionado.idCultura = idCultura;
                // CulturaPerene is an integer column: 1 gives a perennial flag of 1 and any other
                // value gives 0.
                culturaPerene = culturaRep.findCultura(idCultura).CulturaPerene == 1 ? 1 : 0;
            }
            else
            {
                culturaPerene = 0;
            }

            // The property and its property link are restored together. idVinculoImobiliario is
            // cast without a null check, so it must be present whenever idPropriedade is.
            if (RegraRecomendacao.recomendacao.idPropriedade != null)
            {
                ovTXT_Propriedade.Text = RegraRecomendacao.recomendacao.propriedade_descricao;

                propriedadeSelecionado = new VinculoImobiliario()
                {
                    idPropriedade = (long)RegraRecomendacao.recomendacao.idPropriedade,
                    idVinculoImobiliario = (long)RegraRecomendacao.recomendacao.idVinculoImobiliario,
                    propriedade_descricao = RegraRecomendacao.recomendacao.propriedade_descricao
                };
            }

            // idTalhao on the record holds the cultivation plan id (PlanoPlantio), not the
            // physical plot, which is kept in idTalhaoFisico.
            if (RegraRecomendacao.recomendacao.idTalhao != null)
            {
                ovTXT_PlanoCultivo.Text = RegraRecomendacao.recomendacao.talhao_descricao;

                planoCultivoSelecionado = new PlanoPlantio()
                {
                    idPlanoPlantio = (long)RegraRecomendacao.recomendacao.idTalhao,
                    descricao = RegraRecomendacao.recomendacao.talhao_descricao
                };
            }

            if (RegraRecomendacao.recomendacao.idTalhaoFisico != null)
            {
                ovTXT_AreaTalhao.Text = RegraRecomendacao.recomendacao.talhaoFisico_descricao;

                talhaoFisicoSelecionado = new Talhaofisico()
                {
                    idtalhaofisico = (long)RegraRecomendacao.recomendacao.idTalhaoFisico,
                    Nome = RegraRecomendacao.recomendacao.talhaoFisico_descricao
                };
            }

            if (RegraRecomendacao.recomendacao.idVariedade != null)
            {
                ovTXT_Variedade.Text = RegraRecomendacao.recomendacao.variedade_descricao;

                variedadeSelecionada = new Variedade()
                {
                    IDVariedade = (long)RegraRecomendacao.recomendacao.idVariedade,
                    Descricao = RegraRecomendacao.recomendacao.variedade_descricao
                };
            }
        }

        /// <summary>
        /// Locks all five selectors for an existing recommendation and unlocks them for a new one.
        /// It runs after loading a record and again after returning from the product screen.
        /// </summary>
        private void ControlaComponentes()
        {
            if (IDRecomendacao.HasValue)
            {
                ovTXT_Safra.Enabled = false;
                ovTXT_Propriedade.Enabled = false;
                ovTXT_PlanoCultivo.Enabled = false;
                ovTXT_AreaTalhao.Enabled = false;
                ovTXT_Variedade.Enabled = false;
            }
            else
            {
                ovTXT_Safra.Enabled = true;
                ovTXT_Propriedade.Enabled = true;
                ovTXT_PlanoCultivo.Enabled = true;
                ovTXT_AreaTalhao.Enabled = true;
                ovTXT_Variedade.Enabled = true;
            }
        }

        /// <summary>
        /// Kept so that OnActivityResult can show the delete item after products were saved.
        /// </summary>
        IMenu menu;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.acaotecnica_menu, menu);

            // Save is hidden on a read-only screen. Delete appears only for an existing, editable
            // recommendation, while advance and print are always visible.
            menu.FindItem(Resource.Id.menu_salvar).SetVisible(!SomenteLeitura);
            menu.FindItem(Resource.Id.menu_excluir).SetVisible(IDRecomendacao.HasValue && !SomenteLeitura);
            menu.FindItem(Resource.Id.menu_avancar).SetVisible(true);
            menu.FindItem(Resource.Id.menu_imprimir_solmera).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_salvar:

                    // Salvar only returns the result of the Validate call on FormElements; nothing
                    // is stored before the checks below.
                    if (Salvar())
                    {
                        // Both flags are locals, so they start at 0 and false on every tap of
                        // save.
                        int insercaoRecomendacao = 0;
                        bool verificaEmailSOLMERA = false;

                        // Builds the shared record from the selections only if none exists yet; an
                        // existing record is kept as it is.
                        AssociaValoresRecomendacao();

                        // Without an attendance id the cast in the next call would throw, so the
                        // current attendance fills the gap when one is loaded.
                        if (RegraRecomendacao.recomendacao.idAtendimento == null && RegraAtendimento.atendimento != null)
                        {
                            RegraRecomendacao.recomendacao.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
                        }

                        // Finds the stored recommendation rows for this attendance and key
                        // combination: season, property link, plan, plot and variety. The plan id
                        // goes in the idTalhao slot and the fifth argument is passed as null.
                        var recomendacoes = recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado((long)RegraRecomendacao.recomendacao.idAtendimento,
                                                                                                                        RegraRecomendacao.recomendacao?.idSafra,
                                                                                                                        RegraRecomendacao.recomendacao?.idVinculoImobiliario,
                                                                                                                        RegraRecomendacao.recomendacao?.idTalhao,
                                                                                                                        null,
                                                                                                                        RegraRecomendacao.recomendacao?.idTalhaoFisico,
                                                                                                                        RegraRecomendacao.recomendacao?.idVariedade);
                        // Every grouped row must be allowed by its workflow. The literal "OK"
                        // means allowed, and any other string is shown as the reason and cancels
                        // the save without closing the screen.
                        foreach (Recomendacao registroRecomendacao in recomendacoes)
                        {
                            var fluxoAcompanhamentoAtividadeBo = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                            var fluxoAtualAcompanhamentoAtividade = new FluxoDeAtividadeAcompanhamentoAtividade
                            {
                                IDSafra = (long)registroRecomendacao.idSafra,
                                IDVinculoImobiliario = (long)registroRecomendacao.idVinculoImobiliario,
                                IDTalhaoFisico = registroRecomendacao.idTalhaoFisico,
                                Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao,
                                Modulo = FluxoDeAtividadeEtapaAtividadeModulo.Vistoria,
                                IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento
                            };

                            var verificaSePodeCriarAtividade = fluxoAcompanhamentoAtividadeBo.VerificaSePodeSalvarAtividadeComBaseNoFluxo(fluxoAtualAcompanhamentoAtividade);

                            if (verificaSePodeCriarAtividade != "OK")
                            {
                                DCUtils.MostraMensagem(string.Empty, verificaSePodeCriarAtividade, DCMessagePosition.CENTER);
                                return false;
                            }
                        }
                        //faz a verificação para saber se existe uma recomendação lançada para a id do atendimento selecionado, caso não 
                        //exista deve ser emitida uma msg dizendo que não é possível gerar a solmera e emitir o email.
                        if(recomendacoes == null || recomendacoes.Count == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.TXT_RECOMENDACAO_CAMPOOBRIGATORIO, DCMessagePosition.CENTER);
                            return false;
                        }
                            
                        // Uses safraSelecionado.idCultura, which InicializaSeletores also sets
                        // when the safra was rebuilt from a saved record.
                        culturaPerene = culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
                        // A perennial crop also needs an inspection for the same season, property
                        // link and plot before the save can finish.
                        if (culturaPerene == 1) //Validação para Cultura Perene
                        {
                            if (!VerificaExistenciaVistoriaCultPerene())
                            {
                                DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_VISTORIA_NECESSARIA_CULTURAPERENE(), DCMessagePosition.CENTER);
                                return false;
                            }
                        }

                        #region Envia email

                        // Emails are sent only when the screen was opened for insertion. Editing
                        // an existing recommendation skips both the activity email and the SOLMERA
                        // email.
                        if (RegraRecomendacao.recomendacao.idRecomendacao != null && insercao)
                        {
                            if (insercaoRecomendacao == 0)
                            {
                                ContainerEntidadeAtividadesEmail atividade = new ContainerEntidadeAtividadesEmail
                                {
                                    IDAtividade = (long)(RegraRecomendacao.recomendacao.idRecomendacao),
                                    IDAtendimento = (long)(RegraRecomendacao.recomendacao.idAtendimento),
                                    IDSafra = (long)(RegraRecomendacao.recomendacao.idSafra),
                                    IDTalhaoFisico = RegraRecomendacao.recomendacao.idTalhaoFisico,
                                    IDVinculoImobiliario = RegraRecomendacao.recomendacao.idVinculoImobiliario ?? 0
                                };

                                // Sends the activity email for this recommendation. The returned
                                // count is only kept in the local variable.
                                insercaoRecomendacao = new ServiceGerarEmailBO().EnviaEmailsAtividades(atividade, "Recomendacao", Drarator.Commom.TZ.TXT_RECOMENDACAO());
                            }
                        }

                        #endregion

                        #region Gera SOLMERA

                        if (RegraRecomendacao.recomendacao.idRecomendacao != null && insercao && !verificaEmailSOLMERA)
                        {
                            // The attendance is loaded again by id to get the partner name for the
                            // SOLMERA email; its ParceiroEntidade is used without a null check.
                            Atendimento atendimento = new AtendimentoBO().Get((long)RegraRecomendacao.recomendacao.idAtendimento, true);
                            new ServiceGerarEmailBO().CriaEEnviaEmailSOLMERA(
                                Contexto.Instance.IDUsuario,
                                Drarator.Commom.TZ.TXT_RECOMENDACAO(),
                                atendimento.ParceiroEntidade.nome,
                                (long)RegraRecomendacao.recomendacao.idRecomendacao,
                                null,
                                RegraRecomendacao.recomendacao.idSafra);
                            verificaEmailSOLMERA = true;
                        }

                        #endregion

                        // The screen closes only when every check above passed. Each failure
                        // returned earlier and kept the screen open.
                        Finish();
                    }
                    break;
                case Resource.Id.menu_excluir:
                    // Deletion runs only after the user confirms. The screen closes only if
                    // Excluir reports success, and the cancel callback does nothing.
                    this.abreConfirmacao(
                        Resource.String.msg_confirmacao,
                        Resource.String.msg_confirmacao_excluir,
                        (s1, e1) =>
                        {
                            if (Excluir())
                            {
                                Finish();
                            }
                        },
                        (s1, e1) => { });
                    break;

                case Resource.Id.menu_avancar:
                    // Advance checks the form, builds the shared record if needed, and fills a
                    // missing attendance id and a zero partner id before opening the product
                    // screen.
                    if (Salvar())
                    {
                        AssociaValoresRecomendacao();

                        decimal? areaByChave = null;
                        if (RegraRecomendacao.recomendacao.idAtendimento == null && RegraAtendimento.atendimento != null)
                        {
                            RegraRecomendacao.recomendacao.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
                        }
                        // A partner id of 0 on the record means it was never set, so the screen's
                        // IDParceiro is copied in when it is non-zero.
                        if (RegraRecomendacao.recomendacao.idParceiro == 0 && IDParceiro != 0)
                        {
                            RegraRecomendacao.recomendacao.idParceiro = IDParceiro;
                        }

                        // Without a cultivation plan the area comes from the planting key
                        // (partner, season, property, plot, variety), and the record's keys are
                        // overwritten with the current selections. The plan id is cleared so the
                        // product screen uses the plot instead.
                        if (planoCultivoSelecionado == null)
                        {
                            areaByChave = new ContainerChavePlantioBO().GetAreaByChavePlantio(new ContainerChavePlantio { IdParceiro = IDFluxoDeAtividadeAcompanhamento != -1 ? RegraRecomendacao.recomendacao.idParceiro : RegraAtendimento.atendimento.idParceiro, IdSafra = safraSelecionado.idSafra, IdPropriedade = propriedadeSelecionado.idPropriedade, IdTalhaoFisico = talhaoFisicoSelecionado?.idtalhaofisico, IdVariedade = variedadeSelecionada?.IDVariedade });
                            RegraRecomendacao.recomendacao.idPropriedade = propriedadeSelecionado.idPropriedade;
                            RegraRecomendacao.recomendacao.idVinculoImobiliario = propriedadeSelecionado.idVinculoImobiliario;
                            RegraRecomendacao.recomendacao.idTalhao = null;
                            RegraRecomendacao.recomendacao.idSafra = safraSelecionado.idSafra;
                            RegraRecomendacao.recomendacao.idTalhaoFisico = talhaoFisicoSelecionado?.idtalhaofisico;
                            RegraRecomendacao.recomendacao.idVariedade = variedadeSelecionada?.IDVariedade;
                        }

                        //Monta dados para escalar item
                        Intent ConsultaRecomendacaoProduto = new Intent(this, typeof(ConsultaRecomendacaoProdutoActivity));
                        // The extras use mixed types: idPlanoPlantio is a long with -1 when there
                        // is no plan, while the area, workflow ids, IDPlantio and CulturaPerene
                        // are strings. The receiving activity must read each one with the matching
                        // getter.
                        ConsultaRecomendacaoProduto.PutExtra("idPlanoPlantio", planoCultivoSelecionado?.idPlanoPlantio ?? -1);
                        if (areaByChave != null)
                            ConsultaRecomendacaoProduto.PutExtra("areaByChave", areaByChave.ToString());
                        ConsultaRecomendacaoProduto.PutExtra("IDFluxoDeAtividadeAcompanhamento", IDFluxoDeAtividadeAcompanhamento.ToString());
                        ConsultaRecomendacaoProduto.PutExtra("IDFluxoDeAtividadeEtapa", IDFluxoDeAtividadeEtapa.ToString());
                        ConsultaRecomendacaoProduto.PutExtra("IDPlantio", IDPlantio != null ? IDPlantio.ToString() : "-1");
                        // Computed again from the selected season's crop, so the value sent
                        // reflects the current season selection.
                        culturaPerene = culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0;
                        ConsultaRecomendacaoProduto.PutExtra("CulturaPerene", culturaPerene.ToString());

                        // The result of request code 0 is handled in OnActivityResult, which
                        // refreshes the recommendation id and the field locks.
                        StartActivityForResult(ConsultaRecomendacaoProduto, 0);
                    }
                    break;
                case Resource.Id.menu_imprimir_solmera:
                    GerarSOLMERA();
                    break;

            }
            // The base handler is called for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Creates the shared record only when there is none and both the season and the property
        /// are chosen. If a record already exists, selections changed later are not copied here;
        /// the advance path copies them itself when no plan is chosen.
        /// </summary>
        private void AssociaValoresRecomendacao()
        {
            if (RegraRecomendacao.recomendacao == null && safraSelecionado != null && propriedadeSelecionado != null)
            {
                Recomendacao recomendacaoNovo = new Recomendacao();

                //Padrões:
                recomendacaoNovo.idRecomendacao = this.IDRecomendacao ?? this.Intent.GetLongExtra("idRecomendacao", -1);

                //Seletores Atualizados:
                recomendacaoNovo.idSafra = safraSelecionado.idSafra;
                recomendacaoNovo.safra_descricao = safraSelecionado.descricao;
                recomendacaoNovo.idVinculoImobiliario = propriedadeSelecionado.idVinculoImobiliario;
                recomendacaoNovo.idPropriedade = propriedadeSelecionado.idPropriedade;
                recomendacaoNovo.propriedade_descricao = propriedadeSelecionado.propriedade_descricao;
                recomendacaoNovo.idTalhaoFisico = talhaoFisicoSelecionado?.idtalhaofisico;
                recomendacaoNovo.talhaoFisico_descricao = talhaoFisicoSelecionado?.Nome;
                recomendacaoNovo.idVariedade = variedadeSelecionada?.IDVariedade;
                recomendacaoNovo.variedade_descricao = variedadeSelecionada?.Descricao;
                recomendacaoNovo.idTalhao = planoCultivoSelecionado?.idPlanoPlantio;
                recomendacaoNovo.talhao_descricao = planoCultivoSelecionado?.descricao;
                recomendacaoNovo.IDFluxoDeAtividadeAcompanhamento = this.IDFluxoDeAtividadeAcompanhamento;
                // Takes the attendance id from the intent extra. When that extra was missing the
                // id is 0, and the save and advance paths only replace a null id, not 0.
                recomendacaoNovo.idAtendimento = (IDAtendimento);

                RegraRecomendacao.recomendacao = recomendacaoNovo;
            }
        }

        /// <summary>
        /// Returns false when the Validate call on FormElements fails, and true otherwise.
        /// </summary>
        public bool Salvar()
        {
            if (!fv.Validate(FormElements))
                return false;
            return true;
        }

        bool Excluir()
        {
            try
            {
                // Every recommendation grouped with the current record gets a "deleted" workflow
                // history entry before the group itself is removed.
                var recomendacaoList = RegraRecomendacao.GetListRecomendacoes(RegraRecomendacao.recomendacao);
                var historicoFluxoDeAtividade = new FluxoDeAtividadeAcompanhamentoHistoricoBO();
                foreach (var recomendacaoEncontrada in recomendacaoList)
                {
                    //adiciona dados historico fluxo atividade
                    historicoFluxoDeAtividade.SalvarHistoricoFluxo(recomendacaoEncontrada.idRecomendacao.Value, FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Excluido);
                }
                // The returned message is shown whatever the outcome. A failure then throws, so
                // the catch block shows the message a second time and sends the exception to
                // insights.
                var retorno = RegraRecomendacao.ExcluirAgrupamento(RegraRecomendacao.recomendacao);
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.CENTER);
                if (!retorno.Item1)
                    throw new Exception(retorno.Item2);

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, ex.Message, DCMessagePosition.CENTER);
                return false;
            }
        }
        /// <summary>
        /// Reassigns FormElements and prepares it with the current SomenteLeitura value. Handlers
        /// call it again after changing attr_isRequired, so the new required flags take effect.
        /// </summary>
        private void PreparaValidacao()
        {
            FormElements = el.ItensMenu(ovTBL_Parent, false, false);
            fv.PrepareValidation(FormElements, SomenteLeitura);
        }

        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // Loads the company group's seasons for the attendance start date on a background task
            // before the popup opens. RegraAtendimento.atendimento must be loaded at this point.
            listSelectorSafra = await DroidUtils.ExecuteTask(() => safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), RegraAtendimento.atendimento.dataInicio, false, false));

            abreSeletorPopup(Resource.String.menu_tarefa_safra, listSelectorSafra, (View)sender,
                async (s1, e1) =>
                {
                    // Picking a season updates the perennial flag from that season's crop, then
                    // clears the plan, plot and variety. It also re-runs PreparaValidacao, because
                    // the variety stops being required.
                    safraSelecionado = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));

                    ((EditText)sender).Text = safraSelecionado.descricao;

                    culturaPerene = await DroidUtils.ExecuteTask(() => culturaRep.findCultura(safraSelecionado.idCultura).CulturaPerene == 1 ? 1 : 0);

                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;

                    if (safraSelecionado != null && propriedadeSelecionado != null && IDRecomendacao == null && IDFluxoDeAtividadeAcompanhamento == -1)
                        GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.idtalhaofisico);

                    //Ativa campo propriedade
                    ovTXT_Propriedade.Enabled = true;

                    talhaoFisicoSelecionado = null;
                    listSelectorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    ovTXT_Variedade.attr_isRequired = false;

                    ovTXT_PlanoCultivo.Enabled = true;

                    ControlaCamposPLanoCultivoChange();
                    PreparaValidacao();
                },
                () => { return DBNull.Value; },
                null,
                (s1, e1) =>
                {
                    // This final callback resets the plot and variety but leaves the season and
                    // property selections as they are.
                    talhaoFisicoSelecionado = null;
                    listSelectorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    ovTXT_Variedade.attr_isRequired = false;

                    ovTXT_PlanoCultivo.Enabled = true;

                    PreparaValidacao();
                });
        }

        List<VinculoImobiliario> listSelectorPropriedade;
        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                // -1 means no location filter. A location id is used only when the configuration
                // flag is on and the attendance has a location.
                long? idLocal = -1;

                if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
                {
                    if (RegraAtendimento.atendimento.idLocal != null)
                        idLocal = RegraAtendimento.atendimento.idLocal;
                }

                // Queries the partner's properties on a background task; the partner is the intent
                // value or the one taken from the workflow.
                listSelectorPropriedade = await DroidUtils.ExecuteTask<List<VinculoImobiliario>>(() => vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnica(IDParceiro, true, true, idLocal, -1));

                abreSeletorPopup(Resource.String.menu_tarefa_proparke, listSelectorPropriedade, (View)sender,
                (s1, e1) =>
                {
                    propriedadeSelecionado = ObjectTypeHelper.Cast<VinculoImobiliario>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = propriedadeSelecionado.propriedade_descricao;

                    //Caso selecione uma propriedade diferente da salva, irei atualizar o fluxo de tudo (Combinação Valida)
                    listSelectorPlanoCultivo = null;
                    // A new stand-alone recommendation is checked against existing workflows each
                    // time its season, property and plot combination changes.
                    if (safraSelecionado != null && propriedadeSelecionado != null && IDRecomendacao == null && IDFluxoDeAtividadeAcompanhamento == -1)
                        GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.idtalhaofisico);

                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;

                    talhaoFisicoSelecionado = null;
                    listSelectorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    ovTXT_Variedade.attr_isRequired = false;

                    ControlaCamposPLanoCultivoChange();
                    PreparaValidacao();
                    ovTXT_PlanoCultivo.Enabled = true;
                },
                () => { return DBNull.Value; },
                null,
                (s1, e1) =>
                {
                    // This final callback resets the property and everything below it, and unlocks
                    // the plot, plan and variety fields.
                    propriedadeSelecionado = null;

                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;

                    talhaoFisicoSelecionado = null;
                    listSelectorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    ovTXT_Variedade.attr_isRequired = false;

                    ovTXT_Variedade.Enabled = true;
                    ovTXT_PlanoCultivo.Enabled = true;
                    ovTXT_AreaTalhao.Enabled = true;

                    PreparaValidacao();
                });
            }
            else
            {
                // In this branch the season is null, so the message always asks for the season
                // first.
                DCUtils.MostraMensagem(
                    string.Empty,
                    GetString(Resource.String.validador_preencher_caminho_primeiro, this.GetString(safraSelecionado == null ? Resource.String.menu_tarefa_safra : Resource.String.menu_tarefa_proparke)),
                    DCMessagePosition.CENTER);
            }
        }

        List<PlanoPlantio> listSelectorPlanoCultivo;
        private void ovTXT_PlanoCultivo_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // The plan list is loaded only when it is null or empty. Upstream selection
                // changes set it to null, which forces a reload for the new season and property.
                if ((listSelectorPlanoCultivo ?? new List<PlanoPlantio>()).Count == 0)
                {
                    //inicializar lista
                    listSelectorPlanoCultivo = planoPlantioRep.findPlanosDePlantio(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                    if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                    {
                        // Plans held in memory on the attendance (not marked excluded and matching
                        // the season and property link) are merged with the stored ones. Union
                        // does not drop them, being separate objects, so grouping by
                        // idPlanoPlantio keeps the first of each id. Example: memory [B', C] and
                        // stored [A, B] give B', C, A.
                        listSelectorPlanoCultivo = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => !s.excluido && s.idSafra == safraSelecionado.idSafra && s.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario).Union(listSelectorPlanoCultivo).GroupBy(s => s.idPlanoPlantio).Select(s => s.FirstOrDefault()).ToList();
                    }
                }

                abreSeletorPopup(Resource.String.txt_plano_cultivo, listSelectorPlanoCultivo ?? new List<PlanoPlantio>(), (View)sender,
                (s1, e1) =>
                {
                    // Picking a plan shows its talhao_descricao and then lets
                    // ControlaCamposPLanoCultivoChange lock the plot and derive the variety.
                    planoCultivoSelecionado = ObjectTypeHelper.Cast<PlanoPlantio>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = planoCultivoSelecionado.talhao_descricao;
                    ControlaCamposPLanoCultivoChange();
                },
                () => { return DBNull.Value; },
                null,
                (s1, e1) =>
                {
                    // This final callback resets the plan and variety and unlocks the plot and
                    // variety. It does not call PreparaValidacao.
                    planoCultivoSelecionado = null;

                    ovTXT_AreaTalhao.Enabled = true;
                    ovTXT_Variedade.Enabled = true;
                    ovTXT_Variedade.Text = "";
                    variedadeSelecionada = null;
                });
            }
            else
            {
                DCUtils.MostraMensagem(
                    string.Empty,
                    GetString(Resource.String.validador_preencher_caminho_primeiro, this.GetString(safraSelecionado == null ? Resource.String.menu_tarefa_safra : Resource.String.menu_tarefa_proparke)),
                    DCMessagePosition.CENTER);
            }
        }

        /// <summary>
        /// With a plan, the plot and variety are locked and the variety is looked up from the
        /// plan's id. Without one, both fields are emptied and unlocked. This empties only the
        /// text, not the talhaoFisicoSelecionado or variedadeSelecionada fields.
        /// </summary>
        private void ControlaCamposPLanoCultivoChange()
        {
            if (planoCultivoSelecionado != null)
            {
                ovTXT_AreaTalhao.Enabled = false;
                ovTXT_Variedade.Enabled = false;

                variedadeSelecionada = VariedadeBO.GetPorTalhao(planoCultivoSelecionado.idPlanoPlantio);

                ovTXT_Variedade.Text = variedadeSelecionada?.Descricao;
            }
            else
            {
                ovTXT_AreaTalhao.Text = string.Empty;
                ovTXT_Variedade.Text = string.Empty;

                ovTXT_AreaTalhao.Enabled = true;
                ovTXT_Variedade.Enabled = true;
            }
        }

        List<Talhaofisico> listSelectorAreaTalhao;
        private void ovTXT_AreaTalhao_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // The plot list is rebuilt on every tap. Perennial crops list plots by the
                // attendance partner, property link, season and property; other crops list the
                // plots of the planting key.
                if (culturaPerene == 1)
                {
                    listSelectorAreaTalhao = TalhaoFisicoBO.GetListTalhoesPerene(RegraAtendimento.atendimento.idParceiro, propriedadeSelecionado.idVinculoImobiliario, safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                }
                else
                {
                    listSelectorAreaTalhao = new ContainerChavePlantioBO().GetListTalhaoFisicoByChavePlantio(new ContainerChavePlantio { IdParceiro = RegraAtendimento.atendimento.idParceiro, IdSafra = safraSelecionado.idSafra, IdPropriedade = propriedadeSelecionado.idPropriedade }, true);
                }
                abreSeletorPopup(Resource.String.txt_talhao, listSelectorAreaTalhao ?? new List<Talhaofisico>(), (View)sender,
                (s1, e1) =>
                {
                    // A chosen plot locks the plan selector, makes the variety required and clears
                    // any earlier variety. PreparaValidacao runs again so the required flag is
                    // applied.
                    talhaoFisicoSelecionado = ObjectTypeHelper.Cast<Talhaofisico>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = talhaoFisicoSelecionado.Nome;

                    if (safraSelecionado != null && propriedadeSelecionado != null && IDRecomendacao == null && IDFluxoDeAtividadeAcompanhamento == -1)
                        GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.idtalhaofisico);

                    ovTXT_PlanoCultivo.Enabled = false;
                    ovTXT_Variedade.attr_isRequired = true;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    PreparaValidacao();
                },
                () => { return DBNull.Value; },
                null,
                (s1, e1) =>
                {
                    // This final callback undoes the plot choice: the plan field is unlocked again
                    // and the variety is no longer required.
                    ovTXT_PlanoCultivo.Enabled = true;

                    talhaoFisicoSelecionado = null;
                    ovTXT_Variedade.attr_isRequired = false;

                    variedadeSelecionada = null;
                    listSelectorVariedade = null;
                    ovTXT_Variedade.Text = null;

                    PreparaValidacao();
                });
            }
            else
            {
                DCUtils.MostraMensagem(
                    string.Empty,
                    GetString(Resource.String.validador_preencher_caminho_primeiro, this.GetString(safraSelecionado == null ? Resource.String.menu_tarefa_safra : Resource.String.menu_tarefa_proparke)),
                    DCMessagePosition.CENTER);
            }
        }

        List<Variedade> listSelectorVariedade;
        private async void ovTXT_Variedade_Click(object sender, EventArgs e)
        {

            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // Perennial varieties come from inspections and are awaited; other varieties come
                // from plantings and are loaded synchronously. -1 stands for "no plot selected".
                if (culturaPerene == 1)
                {
                    listSelectorVariedade = await VariedadeBO.GetVariedadesPorVistoriaAsync(talhaoFisicoSelecionado?.idtalhaofisico ?? -1, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                }
                else
                {
                    listSelectorVariedade = VariedadeBO.GetVariedadesPorPlantio(talhaoFisicoSelecionado?.idtalhaofisico ?? -1, safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);
                }

                abreSeletorPopup(Resource.String.txt_variedade, listSelectorVariedade ?? new List<Variedade>(), (View)sender,
                (s1, e1) =>
                {
                    variedadeSelecionada = ObjectTypeHelper.Cast<Variedade>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = variedadeSelecionada.Descricao;
                },
                () => { return DBNull.Value; },
                null,
                (s1, e1) =>
                {
                    variedadeSelecionada = null;
                });
            }
            else if (safraSelecionado == null)
            {
                DCUtils.MostraMensagem(
                    string.Empty,
                    this.GetString(Resource.String.validador_preencher_caminho_primeiro, this.GetString(safraSelecionado == null ? Resource.String.menu_tarefa_safra : Resource.String.menu_tarefa_proparke)),
                    DCMessagePosition.CENTER);
            }
            else if (propriedadeSelecionado == null)
            {
                // Here the season is set, so the message asks for the property.
                DCUtils.MostraMensagem(
                   string.Empty,
                   this.GetString(Resource.String.validador_preencher_caminho_primeiro, this.GetString(safraSelecionado == null ? Resource.String.menu_tarefa_safra : Resource.String.menu_tarefa_proparke)),
                   DCMessagePosition.CENTER);
            }
        }
        /// <summary>
        /// Looks for an existing workflow tracking record for the season, property link (0 when
        /// null) and plot, and stores it in FluxoDeAtividadeAcompanhamento. A workflow without
        /// RECOMENDACAO activities is dropped. Otherwise the user is asked to continue inside that
        /// workflow instead of creating a stand-alone recommendation.
        /// </summary>
        private void GetVerificaVinculoComFluxo(long IDSafra, long? IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            try
            {
                var identificacaoAtividade = "RECOMENDACAO";
                var fluxoDeAtividade = new FluxoDeAtividadeAcompanhamentoBO();
                FluxoDeAtividadeAcompanhamento = fluxoDeAtividade.VerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario ?? 0, IDTalhaoFisico);

                if (FluxoDeAtividadeAcompanhamento != null)
                {
                    var fluxoDeAtividadeEtapaAtividadeBO = new FluxoDeAtividadeEtapaAtividadeBO();
                    // Counts the workflow's activities that are registered under the RECOMENDACAO
                    // identifier; zero means the workflow does not cover recommendations.
                    var qtdEtapas = fluxoDeAtividadeEtapaAtividadeBO.GetListaAtividadesPorFluxoDeAtividade(FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade, identificacaoAtividade).Count();
                    if (qtdEtapas <= 0)
                    {
                        FluxoDeAtividadeAcompanhamento = null;
                    }
                    else
                    {
                        abreConfirmacao(
                            Resource.String.msg_confirmacao,
                            Drarator.Commom.TZ.MSG_COMBINCAOJAEXISTE_FLUXO(nomenclaturaParceiro),
                            (s1, e1) =>
                            {
                                // Confirming opens that workflow's step screen with the ad hoc
                                // flag set, which makes OnBackPressed go to the main menu later.
                                Intent form = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity));
                                form.PutExtra("IDFluxoDeAtividadeAcompanhamento", FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento);
                                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = true;

                                // A newly created attendance is deleted before the workflow screen
                                // opens.
                                if (RegraAtendimento.atendimento.novo)
                                {
                                    _atendimentoDAO.Excluir(RegraAtendimento.atendimento.idAtendimento);
                                }
                                DroidUtils.AbreActivity(form, 0);
                            },
                            (s1, e1) =>
                            {
                                // Declining clears the ad hoc flag and closes this screen, so no
                                // stand-alone recommendation is created for that combination.
                                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                                Finish();
                            });
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Business errors are shown as a message and the screen stays open; any other
                // exception is thrown again.
                if (ex is RegraNegocioException)
                {
                    DCUtils.MostraMensagem(ex.Message, DCMessagePosition.CENTER);
                }
                else
                {
                    throw ex;
                }
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A read-only screen keeps its state. resultCode is not checked, so the refresh below
            // runs even when the product screen was cancelled.
            if (SomenteLeitura)
                return;

            // RegraRecomendacao.recomendacao must already exist, which the advance path ensures. A
            // null attendance id is queried as 0.
            var recomendacoes = recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(RegraRecomendacao.recomendacao.idAtendimento.GetValueOrDefault(),
                                                                                                            RegraRecomendacao.recomendacao.idSafra,
                                                                                                            RegraRecomendacao.recomendacao.idVinculoImobiliario,
                                                                                                            RegraRecomendacao.recomendacao.idTalhao,
                                                                                                            null,
                                                                                                            RegraRecomendacao.recomendacao?.idTalhaoFisico,
                                                                                                            RegraRecomendacao.recomendacao?.idVariedade);
            // Without stored rows the id returns to default (null), which unlocks the selectors
            // through ControlaComponentes. Otherwise the first row's id is adopted, the selectors
            // lock and delete becomes visible.
            if (recomendacoes == null || recomendacoes.Count == 0)
                IDRecomendacao = default;
            else
            {
                // menu is the field saved in OnCreateOptionsMenu.
                menu.FindItem(Resource.Id.menu_excluir).SetVisible(true);
                IDRecomendacao = recomendacoes.Select(s => s.idRecomendacao).FirstOrDefault();
            }

            ControlaComponentes();
            PreparaValidacao();
        }

        public override void OnBackPressed()
        {
            // When this screen was reached as an ad hoc entry for a workflow, back opens the main
            // menu, clears the flag and skips the normal back handling.
            if (FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo)
            {
                Intent form = new Intent(Android.App.Application.Context, typeof(MenuPrincipalActivity));
                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                DroidUtils.AbreActivity(form, 0);
                return;
            }

            if (RegraRecomendacao.recomendacao != null)
            {
                // idAtendimento is cast without a check, so the record must have an attendance id
                // whenever it exists.
                var recomendacoes = recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado((long)RegraRecomendacao.recomendacao.idAtendimento,
                                                                                                             RegraRecomendacao.recomendacao?.idSafra,
                                                                                                             RegraRecomendacao.recomendacao?.idVinculoImobiliario,
                                                                                                             RegraRecomendacao.recomendacao?.idTalhao,
                                                                                                             null,
                                                                                                             RegraRecomendacao.recomendacao?.idTalhaoFisico,
                                                                                                             RegraRecomendacao.recomendacao?.idVariedade);
                foreach (var registroRecomendacao in recomendacoes)
                {
                    var fluxoAcompanhamentoAtividadeBo = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
                    // Unlike the save check, this check does not pass the workflow tracking id.
                    var fluxoAtualAcompanhamentoAtividade = new FluxoDeAtividadeAcompanhamentoAtividade
                    {
                        IDSafra = (long)registroRecomendacao.idSafra,
                        IDVinculoImobiliario = (long)registroRecomendacao.idVinculoImobiliario,
                        IDTalhaoFisico = registroRecomendacao.idTalhaoFisico,
                        Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao,
                        Modulo = FluxoDeAtividadeEtapaAtividadeModulo.Vistoria
                    };
                    // At the first row its workflow does not allow, the whole group is deleted
                    // through Excluir and the loop stops; the result of Excluir is not used.
                    var verificaSePodeCriarAtividade = fluxoAcompanhamentoAtividadeBo.VerificaSePodeSalvarAtividadeComBaseNoFluxo(fluxoAtualAcompanhamentoAtividade);
                    if (verificaSePodeCriarAtividade != "OK")
                    {
                        Excluir();
                        break;
                    }
                }
            }
            base.OnBackPressed();
        }

        private void GerarSOLMERA()
        {
            // The attendance id from the intent is used first; when it is 0 the loaded
            // attendance's id is used, and 0 again if there is none.
            IDAtendimento = IDAtendimento != 0 ? IDAtendimento : RegraAtendimento.atendimento?.idAtendimento ?? 0;
            List<ContainerSOLMERARecomendacao> DadosRecomendacaoSOLMERA = new RecomendacaoBO().GetRecomendacoesPorIDAtendimento(IDAtendimento);

            // Only a null list stops here. An empty list goes on and produces a PDF with no pages
            // of content.
            if (DadosRecomendacaoSOLMERA == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_NAO_TEM_RECOMENDACOES_LANCADAS), DCMessagePosition.CENTER);
                return;
            }

            // Each entry gets its products by its own attendance id, and this runs before the busy
            // check below.
            foreach (ContainerSOLMERARecomendacao rec in DadosRecomendacaoSOLMERA)
            {
                rec.ListaProdutosRecomendacao = new RecomendacaoBO().GetProdutosRecomendacaoPorIDAtendimento(rec.IDAtendimento);
            }

            // While a report thread is still running, a loading message is shown and no second
            // report is started.
            if (ThreadRelatorio != null && ThreadRelatorio.IsAlive)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_carregando), DCMessagePosition.CENTER);
                return;
            }

            // When the attendance has no partner name, a fixed literal is used as the file name
            // prefix.
            string nomeParceiro = RegraAtendimento.atendimento.parceiro_nome ?? "plantio.parceiro_nome";
            // CriaRelatorio contains no await, so the whole report, including opening the viewer,
            // runs on this new thread and IsAlive stays true until it ends.
            ThreadRelatorio = new Thread(async () => { await CriaRelatorio(nomeParceiro, DadosRecomendacaoSOLMERA); });
            ThreadRelatorio.Start();
        }

        private async Task CriaRelatorio(string Produtor, List<ContainerSOLMERARecomendacao> lista)
        {
            // Each run of characters outside ASCII letters and digits becomes one underscore. For
            // example, "Maria José & Filhos" becomes "Maria_Jos_Filhos", because "é" counts as
            // such a character.
            string infoProdutor = System.Text.RegularExpressions.Regex.Replace(Produtor, "[^0-9a-zA-Z]+", "_");
            // The timestamp in the name uses the pattern dd-MM-yyyy_HH-mm-ss, so reports made in
            // the same second get the same file name.
            string nomeArquivo = string.Format("{0}_{1}.pdf", infoProdutor, Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss"));
            string ArquivoPDF = string.Empty;
            var pdf = new reportPDF(nomeArquivo, 25, 25, 30, 30);

            //CABEÇALHO DO ARQUIVO PDF
            pdf.IniciaPDF(Drarator.Commom.TZ.TXT_SOLMERA_RECOMENDACAO(), "");

            //Trecho para dizer se irá existir diferença para cada tipo de recomendação:
            var bo = new ConfiguradorDeRecomendacaoBO();
            // The configurator decides the layout: only the EXPEDICAO type adds the tank block and
            // shows an amount per tank instead of the total.
            var configuradorDeRecomendacao = bo.GetByIDGrupoEmpresarial();

            // Controls page breaks: every printed item after the first starts on a new page.
            // Skipped items do not set it, so the first printed item never leaves a blank page.
            bool existeItemAnterior = false;
            float posY;

            #region Pagina
            //CABEÇALHO DO RELATORIO:
            foreach (var item in lista)
            {
                //Valida se possui mais de uma recomendação pelo id do atendimento.
                if ((item.IDAtendimento == -1))
                    continue;

                if (item.ListaProdutosRecomendacao == null)
                    continue;

                //Primeiro verifica se é o primeiro item do foreach para nao ficar em branco a primeira pagina:
                if (existeItemAnterior)
                    pdf.NovaPagina();

                //EMISSAO
                pdf.AdicionaTextoDestaque(GetString(Resource.String.txt_emissao_relatorio).ToUpper(), 9);
                // The starting Y position is saved so the contact column can be printed at the
                // same height as the partner line.
                posY = pdf.PosicaoY;

                var ladoDireto = MobileContext.Instance.getNomenclaturaProdutor("Parceiro");
                // The label is padded with dots up to 19 characters; for example "Parceiro" (8
                // characters) gets 11 dots. A term longer than 19 characters gives a negative
                // count, which Enumerable.Repeat rejects with ArgumentOutOfRangeException.
                pdf.AdicionaLabelTexto(ladoDireto.ToUpper() + String.Concat(Enumerable.Repeat(".", 19 - ladoDireto.Length)) + ":", item.Parceiro, 105, 0, 9, true, 33);
                var posYAux1 = pdf.PosicaoY;

                var TxtEsquerda = GetString(Resource.String.txt_contato);
                pdf.AdicionaLabelTextoXY(TxtEsquerda.ToUpper() + "......: ", item.Contato, 75f, 320f, posY, 0, 9, true, 22);

                // The partner text may wrap further than the contact text. If the left column
                // ended lower, for example 120 against 100, the pointer moves 20 so the next row
                // starts below both.
                if (posYAux1 > pdf.PosicaoY)
                    pdf.AvancaPonteiro(posYAux1 - pdf.PosicaoY);

                posY = pdf.PosicaoY;
                pdf.AdicionaLabelTexto(GetString(Resource.String.text_usuario).ToUpper() + ".......: ", item.Usuario, 105, 0, 9, false);
                // DataInicio.Value throws if the entry has no start date.
                pdf.AdicionaLabelTextoXY(GetString(Resource.String.text_data).ToUpper() + "..: ", item.DataInicio.Value.ToShortDateString(), 75f, 320f, posY, 0, 9);

                posY = pdf.PosicaoY;
                pdf.AdicionaLabelTexto(GetString(Resource.String.label_tipo_atendimento).ToUpper() + ": ", item.TipoDeAtendimento, 105, 0, 9, false);
                pdf.AvancaPonteiro(15);

                //LOCAL DE ATENDIMENTO
                pdf.AdicionaTextoDestaque(GetString(Resource.String.menu_tarefa_proparke).ToUpper(), 9);
                pdf.AdicionaLabelTexto(GetString(Resource.String.menu_tarefa_proparke).ToUpper() + "...: ", item.Propriedade, 78);
                pdf.AdicionaLabelTexto(GetString(Resource.String.label_endereco).ToUpper() + "......: ", item.Endereco, 78);
                pdf.AdicionaLabelTexto(GetString(Resource.String.tiet_bairro).ToUpper() + "........: ", item.Bairro, 78);
                pdf.AdicionaLabelTexto(GetString(Resource.String.label_cidade_uf).ToUpper() + "/UF..: ", item.Cidade, 78);
                pdf.AvancaPonteiro(15);

                pdf.AdicionaTextoDestaque(Drarator.Commom.TZ.TXT_DADOSDAATIVIDADE().ToUpper(), 9);
                // Each label in this block gets a width of 75 + 73 = 148.
                int tamanho = 73;
                pdf.AdicionaLabelTexto(GetString(Resource.String.label_recomendacao).ToUpper() + "..................:", Drarator.Commom.TZ.TXT_RECOMENDACAO(), 75f + tamanho);

                // The plot is printed as "name - area", or left blank when the entry has no plot.
                pdf.AdicionaLabelTexto(Drarator.Commom.TZ.TXT_TALHAO().ToUpper() + ".....................:", string.IsNullOrEmpty(item.Talhao) ? "" : item.Talhao + " - " + item.AreaTalhao, 75f + tamanho);

                pdf.AdicionaLabelTexto(Drarator.Commom.TZ.TXT_VARIEDADE().ToUpper() + "..................:", item.Variedade, 75f + tamanho);
                pdf.AdicionaLabelTexto(Drarator.Commom.TZ.TXT_SAFRA().ToUpper() + "......................:", item.Safra, 75f + tamanho);
                pdf.AvancaPonteiro(15);

                // Three column X positions. The middle tank column is placed at 285 / 2 + 10,
                // which is 152 in integer division.
                var xCapacidadeTanque = 0;
                var xVazaoTanque = 285;
                var xQuantidadeTanqueArea = 435;

                //Irá exibir as linhas para o arquivo PDF caso seja um parceiro de expedição, caso contrário não irá exibir!
                if (configuradorDeRecomendacao != null && configuradorDeRecomendacao.TipoRecomendacao == TipoDeRecomendacaoEnum.EXPEDICAO)
                {
                    var recomendacaoExpedicao = new RecomendacaoBO().GetCamposDeTanqueDaRecomendacaoPorIDAtendimento(item.IDAtendimento);
                    pdf.AdicionaTextoDestaque(Drarator.Commom.TZ.TXT_DADOS_TANQUE().ToUpper(), 9);

                    posY = pdf.PosicaoY;
                    pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_CAPACIDADE_TANQUE().ToUpper(), xCapacidadeTanque, posY, true, 0, 9);
                    pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_VAZAO_GERAL().ToUpper(), xVazaoTanque / 2 + 10, posY, true, 0, 9);
                    pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_AREA_POR_TANQUE().ToUpper(), xVazaoTanque, posY, true, 0, 9);
                    pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_NECESSARIO_AREA().ToUpper(), xQuantidadeTanqueArea, posY, true, 0, 9);

                    posY = pdf.PosicaoY;
                    pdf.AdicionaTextoXY(recomendacaoExpedicao.CapacidadeTanque.ToNumero(2) + " " + Drarator.Commom.TZ.TXT_LITROS(), xCapacidadeTanque, posY, true, 0, 9);
                    pdf.AdicionaTextoXY(recomendacaoExpedicao.VazaoTanque.ToNumero(2) + " " + Drarator.Commom.TZ.TXT_LITROS() + "/" + recomendacaoExpedicao.SiglaArea, xVazaoTanque / 2 + 10, posY, true, 0, 9);
                    // Tanks = capacity / flow, with a null flow read as 1. For example, 2000 L at
                    // 100 L per area unit gives 20.00.
                    pdf.AdicionaTextoXY((recomendacaoExpedicao.CapacidadeTanque.GetValueOrDefault() / recomendacaoExpedicao.VazaoTanque.GetValueOrDefault(decimal.One)).ToNumero(2) + " " + Drarator.Commom.TZ.TXT_TANQUES(), xVazaoTanque, posY, true, 0, 9);
                    // Area divided by that quotient; for example an area of 50 with the 20 above
                    // gives 2.50.
                    pdf.AdicionaTextoXY(((recomendacaoExpedicao.Area / (recomendacaoExpedicao.CapacidadeTanque.GetValueOrDefault() / recomendacaoExpedicao.VazaoTanque.GetValueOrDefault(decimal.One))).ToString("n2")) + "  " + Drarator.Commom.TZ.TXT_TANQUES(), xQuantidadeTanqueArea, posY, true, 0, 9);
                    pdf.AvancaPonteiro(15);
                }

                // Each product prints a header row, its values, then the description and
                // application boxes. The header is repeated for every product.
                if (item.ListaProdutosRecomendacao.Count > 0)
                {
                    int valorMargem = 15; // valor para da margem (x)
                    foreach (ContainerSOLMERAProdutosRecomendacao prod in item.ListaProdutosRecomendacao)
                    {
                        posY = pdf.PosicaoY;
                        pdf.AdicionaTextoXY(Drarator.Commom.TZ.MENU_PRODUTO().ToUpper(), xCapacidadeTanque, posY, true, 0, 9);
                        pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_DOSE().ToUpper(), xVazaoTanque, posY, true, 0, 9);
                        pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_TOTAL().ToUpper(), xQuantidadeTanqueArea, posY, true, 0, 9);

                        posY = pdf.PosicaoY;
                        pdf.AdicionaTextoXY(prod.Produto, xCapacidadeTanque, posY, false, 0, 9);
                        pdf.AdicionaTextoXY(prod.Dose, xVazaoTanque, posY, false, 0, 9);
                        if (configuradorDeRecomendacao != null && configuradorDeRecomendacao.TipoRecomendacao == TipoDeRecomendacaoEnum.EXPEDICAO)
                        {
                            // The expedition amount per tank is capacity × dose / flow, rounded to
                            // 3 decimals. For example, 2000 × 0.5 / 100 = 10.000 per tank.
                            pdf.AdicionaTextoXY(
                            (prod.CapacidadeTanque.GetValueOrDefault() * prod.DoseDecimal / prod.VazaoTanque.GetValueOrDefault(decimal.One)).ToNumero(3) + " " + prod.SiglaProduto + "/" + Drarator.Commom.TZ.TXT_TANQUE()
                            , xQuantidadeTanqueArea, posY, false, 0, 9);
                        }
                        else
                        {
                            pdf.AdicionaTextoXY(prod.Total, xQuantidadeTanqueArea, posY, false, 0, 9);
                        }

                        posY = pdf.PosicaoY;
                        pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_DESCRICAO().ToUpper() + "/" + Drarator.Commom.TZ.TXT_OBSERVACAO().ToUpper(), valorMargem, posY, true, 0, 9);
                        pdf.AdicionaTextoXY(Drarator.Commom.TZ.TXT_MODO_APLICACAO().ToUpper(), xVazaoTanque, posY, true, 0, 9);

                        posY = pdf.PosicaoY;
                        // Box heights are measured at half the usable page width in 10-point
                        // Consolas, then reduced by 15.
                        var alturaObservacao = (TextMeter.MeasureTextSize(prod.Observacao, pdf.LarguraUtildaPagina / 2, 10, "Consolas").Height - 15);
                        pdf.AdicionaCaixaDeTextoXY(prod.Observacao, valorMargem, posY, pdf.LarguraUtildaPagina / 2, alturaObservacao);

                        var alturaModoAplicacao = (TextMeter.MeasureTextSize(prod.ModoAplicacao, pdf.LarguraUtildaPagina / 2, 10, "Consolas").Height - 15);
                        pdf.AdicionaCaixaDeTextoXY(prod.ModoAplicacao, xVazaoTanque, posY, pdf.LarguraUtildaPagina / 2, alturaModoAplicacao);

                        pdf.AvancaPonteiro(15);
                    }
                }
                existeItemAnterior = true;

                //Evento para avançar ponteiro em páginas novas:
                pdf.eventoAoMudarPagina = () =>
                {
                    posY = pdf.PosicaoYAnterior;
                };
            }
            #endregion

            //Encerra o PDF e manda abrir:
            ArquivoPDF = pdf.TerminaPDF();

            try
            {
                // Any exception while starting the viewer, such as no app being able to handle the
                // intent, shows the compatible-app message instead.
                this.StartActivity(GetIntentPDF(ArquivoPDF));
            }
            catch (System.Exception)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.TXT_NECESSARIOAPLICATIVOCOMPATIVEL), DCMessagePosition.CENTER);
            }
        }
    }
}
