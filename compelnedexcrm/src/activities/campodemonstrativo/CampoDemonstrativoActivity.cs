/*
 * Opens a record for a demonstration field in an Android form and lets it be edited. When the ID
 * passed in the Intent is -1, it starts a new record with the next code; otherwise it loads the
 * saved record asynchronously. Either record goes into the shared static
 * CampoDemonstrativoController.CampoDemonstrativo, and the rest of the screen setup reads it from
 * there. OnCreate then fills the screen and fields, sets up the components and extra fields,
 * prepares validation, attaches the event handlers, loads the menu and checks the required fields,
 * strictly in that order. Each view property looks up its view again on every read.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Drarator.Commom;
using com.pelnedex.crm.activities.propriedade;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    [Activity(Label = "CampoDemonstrativoActivity", ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden))]
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        private Thread ThreadRelatorio;

        /// <summary>
        /// Each of these properties calls FindViewById again on every read and keeps no reference.
        /// Before SetContentView runs in OnCreate they return null, so they must not be read
        /// earlier than that.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);
        private LinearLayout ovLL_Regiao => FindViewById<LinearLayout>(Resource.Id.ovLL_Regiao);
        private TextView ovLBL_DadosDoParceiro => FindViewById<TextView>(Resource.Id.ovLBL_DadosDoParceiro);

        private CustomFormEditText ovTXT_Codigo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Codigo);
        private CustomFormEditText ovTXT_Situacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Situacao);
        private CustomFormEditText ovTXT_DataHoraCadastro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataHoraCadastro);
        private CustomFormEditText ovTXT_UltimaAtualizacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UltimaAtualizacao);
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro);
        private CustomFormEditText ovTXT_Contato => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Contato);
        private ImageButton ovBTN_LimparContato => FindViewById<ImageButton>(Resource.Id.ovBTN_LimparContato);
        private ImageButton ovBTN_SelecionarContato => FindViewById<ImageButton>(Resource.Id.ovBTN_SelecionarContato);
        private CustomFormEditText ovTXT_CPFCNPJ => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CPFCNPJ);
        private CustomFormEditText ovTXT_Propriedade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade);
        private CustomFormEditText ovTXT_AreaTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaTotal);
        private CustomFormEditText ovTXT_Endereco => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Endereco);
        private CustomFormEditText ovTXT_Cidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cidade);
        private CustomFormEditText ovTXT_Regiao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Regiao);
        private CustomFormEditText ovTXT_Email => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Email);
        private CustomFormEditText ovTXT_Telefone => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Telefone);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
        private CustomFormEditText ovTXT_Cultivar => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cultivar);
        private CustomFormEditText ovTXT_Ciclo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Ciclo);
        private CustomFormEditText ovTXT_Espacamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Espacamento);
        private CustomFormEditText ovTXT_PotencialNivelTecnologico => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PotencialNivelTecnologico);
        private LinearLayout ovLL_PotencialNivelTecnologico => FindViewById<LinearLayout>(Resource.Id.ovLL_PotencialNivelTecnologico);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private TableRow ovTR_JustificativaCancelamento => FindViewById<TableRow>(Resource.Id.ovTR_JustificativaCancelamento);
        private CustomFormEditText ovTXT_JustificativaCancelamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_JustificativaCancelamento);
        private CustomFormEditText ovTXT_AreaCampoDemonstrativo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaCampoDemonstrativo);
        private TextView ovLBL_AreaCampoDemonstrativo => FindViewById<TextView>(Resource.Id.ovLBL_AreaCampoDemonstrativo);
        private CustomFormEditText ovTXT_Canal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Canal);
        private CustomFormEditText ovTXT_TipoPlantio => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoPlantio);
        private LinearLayout ovLL_Status => FindViewById<LinearLayout>(Resource.Id.ovLL_Status);
        private TableRow ovTR_JustificativaAreaCampoDemonstrativo => FindViewById<TableRow>(Resource.Id.ovTR_JustificativaAreaCampoDemonstrativo);
        private CustomFormEditText ovTXT_JustificativaAreaCampoDemonstrativo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_JustificativaAreaCampoDemonstrativo);
        private LinearLayout ovLL_CorrecaoDesejada => FindViewById<LinearLayout>(Resource.Id.ovLL_CorrecaoDesejada);
        private Button ovBT_CorrecaoDesejada => FindViewById<Button>(Resource.Id.ovBT_CorrecaoDesejada);

        //Campos novos

        private TableRow ovTR_DataPlantio => FindViewById<TableRow>(Resource.Id.ovTR_DataPlantio);
        private LinearLayout ovLL_DataPlantio => FindViewById<LinearLayout>(Resource.Id.ovLL_DataPlantio);

        private TableRow ovTR_DataColheita => FindViewById<TableRow>(Resource.Id.ovTR_DataColheita);
        private LinearLayout ovLL_DataColheita => FindViewById<LinearLayout>(Resource.Id.ovLL_DataColheita);

        private TableRow ovTR_DataInicioTratamento => FindViewById<TableRow>(Resource.Id.ovTR_DataInicioTratamento);
        private LinearLayout ovLL_DataInicioTratamento => FindViewById<LinearLayout>(Resource.Id.ovLL_DataInicioTratamento);

        private TableRow ovTR_ProdutividadeProdutos => FindViewById<TableRow>(Resource.Id.ovTR_ProdutividadeProdutos);
        private LinearLayout ovLL_ProdutividadeProdutos => FindViewById<LinearLayout>(Resource.Id.ovLL_ProdutividadeProdutos);

        private TableRow ovTR_ProdutividadeConcorrente => FindViewById<TableRow>(Resource.Id.ovTR_ProdutividadeConcorrente);
        private LinearLayout ovLL_ProdutividadeConcorrente => FindViewById<LinearLayout>(Resource.Id.ovLL_ProdutividadeConcorrente);

        private TableRow ovTR_UnidadeMedida => FindViewById<TableRow>(Resource.Id.ovTR_UnidadeMedida);
        private LinearLayout ovLL_UnidadeMedida => FindViewById<LinearLayout>(Resource.Id.ovLL_UnidadeMedida);

        private TableRow ovTR_ResultadoFinal => FindViewById<TableRow>(Resource.Id.ovTR_ResultadoFinal);
        private LinearLayout ovLL_ResultadoFinal => FindViewById<LinearLayout>(Resource.Id.ovLL_ResultadoFinal);

        private TableRow ovTR_ObservacaoResultado => FindViewById<TableRow>(Resource.Id.ovTR_ObservacaoResultado);
        private LinearLayout ovLL_ObservacaoResultado => FindViewById<LinearLayout>(Resource.Id.ovLL_ObservacaoResultado);

        private TextView ovLBL_DataPlantio => FindViewById<TextView>(Resource.Id.ovLBL_DataPlantio);
        private TextView ovLBL_DataColheita => FindViewById<TextView>(Resource.Id.ovLBL_DataColheita);
        private TextView ovLBL_DataInicioTratamento => FindViewById<TextView>(Resource.Id.ovLBL_DataInicioTratamento);
        private TextView ovLBL_ProdutividadeProdutos => FindViewById<TextView>(Resource.Id.ovLBL_ProdutividadeProdutos);
        private TextView ovLBL_ProdutividadeConcorrente => FindViewById<TextView>(Resource.Id.ovLBL_ProdutividadeConcorrente);
        private TextView ovLBL_UnidadeMedida => FindViewById<TextView>(Resource.Id.ovLBL_UnidadeMedida);
        private TextView ovLBL_ResultadoFinal => FindViewById<TextView>(Resource.Id.ovLBL_ResultadoFinal);
        private TextView ovLBL_ObservacaoResultado => FindViewById<TextView>(Resource.Id.ovLBL_ObservacaoResultado);
        private TextView ovLBL_CamposAdicionais => FindViewById<TextView>(Resource.Id.ovLBL_CamposAdicionais);

        private CustomFormEditText ovTXT_DataPlantio => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataPlantio);
        private CustomFormEditText ovTXT_DataColheita => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataColheita);
        private CustomFormEditText ovTXT_DataInicioTratamento => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicioTratamento);
        private CustomFormEditText ovTXT_ProdutividadeProdutos => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadeProdutos);
        private CustomFormEditText ovTXT_ProdutividadeConcorrente => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutividadeConcorrente);
        private CustomFormEditText ovTXT_UnidadeMedida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeMedida);
        private CustomFormEditText ovTXT_ResultadoFinal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ResultadoFinal);
        private CustomFormEditText ovTXT_ObservacaoResultado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ObservacaoResultado);

        /// <summary>
        /// This is worked out again on every read. It passes the localized producer string to
        /// MobileContext and returns whatever name that gives back.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txtProdutor));

        //Dados Dinamicos
        private Parceiro ParceiroSelecionado;
        /// <summary>
        /// These hold the items picked for the record. They start as null, which means nothing is
        /// picked yet.
        /// </summary>
        private Contato ContatoSelecionado;

        private Propriedade PropriedadeSelecionado;
        private Cidade CidadeSelecionada;
        private Regiao RegiaoSelecionada;
        private List<Regiao> ListaRegiao { get; set; }

        private int LIMITE_RESULTADOS = 100;
        /// <summary>
        /// -1 marks a record that has not been saved. It matches the default that OnCreate uses
        /// when the Intent has no ID extra, so a missing extra is treated the same as a new record.
        /// </summary>
        private long IDCampoDemonstrativo = -1;

        private Safra SafraSelecionada;
        private ParceiroCanal CanalSelecionado;

        private Tipodeplantio TipoDePlantioSelecionado;
        private Cultura CulturaSelecionada;
        private Potencialniveltecnologico PotencialniveltecnologicoSelecionado;
        private UnidadeDeMedida UnidadeMedidaSelecionada;
        /// <summary>
        /// This is a nullable enum, and null means no final result has been chosen. It starts as
        /// null on every new instance.
        /// </summary>
        private CampoDemonstrativoResultadoFinal? ResultadoFinalSelecionado = null;

        private string valorAtual { get; set; } = string.Empty;
        private bool SeletorAberto = false;

        public bool podeEditar = false;
        public bool ExisteCamposObrigatorioFechamento = false;
        public bool ExisteCamposObrigatorioFechamentoEditaveis = false;

        IMenu iMenu;

        /// <summary>
        /// Passes the screen-title string resource to the base activity, together with an empty
        /// string and two flags that are both false.
        /// </summary>
        public CampoDemonstrativoActivity() : base(Resource.String.txtCampoDemonstrativo, string.Empty, false, false)
        {
        }

        /// <summary>
        /// Because this method is async void, Android sees OnCreate as finished at its first await.
        /// The activity can then appear and move through its lifecycle while the record is still
        /// loading and before the handlers below are attached.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the base activity says it is closing, setup stops before the layout is inflated.
            // After that, none of the view properties can be used.
            if (FechandoActivity())
            {
                return;
            }

            // The layout has to be set here, before the first read of any ov property. Every one
            // of them calls FindViewById on this content.
            SetContentView(Resource.Layout.activityCampodeMonstrativo);

            // If the Intent has no extra, the result is -1. That goes down the same new-record
            // branch as an ID of -1 that was passed on purpose.
            IDCampoDemonstrativo = Intent.GetLongExtra("IDCampoDemonstrativo", -1);

            if (IDCampoDemonstrativo == -1)
            {
                // A new record gets ID -1 and a code from GetProxCodigoS, so the code field is
                // filled in even though nothing has been loaded.
                CampoDemonstrativoController.CampoDemonstrativo = new CampoDemonstrativo { IDCampoDemonstrativo = -1 };
                CampoDemonstrativoController.CampoDemonstrativo.Codigo = DralaTraController.Instance.GetProxCodigoS("CAMPODEMONSTRATIVO", "CODIGO");
            }
            else
            {
                // The progress dialog covers the asynchronous load. It opens only on this branch,
                // because a new record needs no load.
                var tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
                tpd.Show();
                try
                {
                    // If this load throws, the message is shown and the screen closes without
                    // running the code below, so no earlier or null plot is shown or edited.
                    CampoDemonstrativoController.CampoDemonstrativo = await new CRM.Regras.regras.CampoDemonstrativoBO().GetAsync(IDCampoDemonstrativo, true);
                }
                catch (Exception ex)
                {
                    DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
                    Finish();
                    return;
                }
                finally
                {
                    // Because this is in finally, the dialog closes both when the load succeeds
                    // and when the catch block shows the message and returns.
                    tpd.Dismiss();
                }
            }

            // If there is no area unit, the ?. operator gives null. The label below then leaves
            // out the bracketed unit.
            var unidadeMedida = MobileContext.Instance.getUnidadeDeMedidaArea()?.sigla;
            // If the unit symbol is "ha", the text is area text + " " + menu text + " " + " (ha)".
            // This puts two spaces before the bracket. If there is no unit, the text ends in one
            // trailing space.
            ovLBL_AreaCampoDemonstrativo.Text = TZ.TXT_AREA() + " " + TZ.MENU_CADASTROCAMPODEMONSTRATIVO() + " " + (string.IsNullOrEmpty(unidadeMedida) ? "" : " (" + unidadeMedida + ")");
            // This is true only when the configurator allows editing by situation and the record
            // is Cancelado, Agendado or Visitado. For example, with the setting on and the status
            // Agendado it is true; with the setting on and any other status it is false; with the
            // setting off it is always false.
            CampoDemonstrativoController.EditarCampoDemonstrativoPorSituacao = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.EditarCampoDemonstrativoPorSituacao && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Cancelado || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Agendado || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Visitado);

            // These steps run one after another. PreencheTela finishes before PreencheCampos
            // starts, and ControlaComponentes and InicializaCamposAdicionais run only after both
            // fills are done. All of them work on the record that was just stored in the
            // controller.
            await PreencheTela();
            await PreencheCampos();
            ControlaComponentes();
            InicializaCamposAdicionais();

            // The form elements are gathered from the root table only after the fills and
            // component setup are done. The list passed to PrepareValidation therefore matches the
            // screen as it is now.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true);

            // The handlers are attached only after the record has loaded and the fields are
            // filled. A tap on these fields while the awaits above are still running does nothing,
            // and the fills above do not trigger these handlers.
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovBTN_LimparContato.Click += OvBTN_LimparContato_Click;
            ovBTN_SelecionarContato.Click += OvBTN_SelecionarContato_Click;
            ovTXT_Propriedade.Click += OvTXT_Propriedade_Click;
            ovTXT_Cidade.Click += OvTXT_Cidade_Click;
            ovTXT_Regiao.Click += OvTXT_Regiao_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Canal.Click += OvTXT_Canal_Click;
            ovTXT_TipoPlantio.Click += ovTXT_TipoPlantio_Click;
            ovTXT_Cultivar.Click += ovTXT_Cultivar_Click;
            ovBT_CorrecaoDesejada.Click += ovBT_CorrecaoDesejada_Click;
            // The focus handlers on area, cultivar and safra react when focus leaves or enters
            // these fields. The cultivar and safra fields also have click handlers, so the same
            // field gets both kinds of events.
            ovTXT_AreaCampoDemonstrativo.FocusChange += OvTXT_AreaCampoDemonstrativo_FocusChange;
            ovTXT_Cultivar.FocusChange += OvTXT_Cultivar_FocusChange;
            ovTXT_Safra.FocusChange += OvTXT_Safra_FocusChange;
            ovTXT_PotencialNivelTecnologico.Click += OvTXT_PotencialNivelTecnologico_Click;
            // The date fields react to a click rather than to typing, just like the other selector
            // fields above.
            ovTXT_DataPlantio.Click += ovTXT_DataPlantio_Click;
            ovTXT_DataColheita.Click += ovTXT_DataColheita_Click;
            ovTXT_DataInicioTratamento.Click += ovTXT_DataInicioTratamento_Click;
            ovTXT_UnidadeMedida.Click += ovTXT_UnidadeMedida_Click;
            ovTXT_ResultadoFinal.Click += ovTXT_ResultadoFinal_Click;
            // Both productivity fields use the same key handler, so a change to it affects both
            // fields.
            ovTXT_ProdutividadeProdutos.KeyPress += CamposNumericosQuePermitemLimpar_KeyPressed;
            ovTXT_ProdutividadeConcorrente.KeyPress += CamposNumericosQuePermitemLimpar_KeyPressed;
            // The menu loads after the handlers are attached, when the record and the
            // edit-by-situation flag are already set.
            CarregaMenu();

            // Required fields are checked last, once all fields, components and extra fields have
            // their final values.
            ValidarCamposObrigatorios();
        }
    }
}
