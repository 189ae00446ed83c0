/*
 * Drives the header screen of a sales order in an Android fragment. OnCreate reads the host
 * activity's Intent: if it carries an order id, the shared PVPedidoController gets an order
 * holding only that id plus the view and substitution flags; otherwise it gets a new order seeded
 * from the current branch and optional opportunity, plan and service extras. OnCreateView inflates
 * the layout once, attaches click handlers to the header fields, and asks the activity to fill the
 * screens before form validation is prepared. Business objects are lazily created static instances
 * shared by every fragment instance, while each widget accessor searches the inflated view on
 * every read.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM.DAO;
using Newtonsoft.Json;
using Android.Content;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Android.Text;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.filial;
using Filial = CRM.Entidades.entidades.Filial;
using Local = CRM.Entidades.entidades.Local;
using Parceiro = CRM.Entidades.entidades.Parceiro;
using com.pelnedex.crm;
using Android.Views.InputMethods;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {

        /// <summary>
        /// Backing fields for the lazy business-object properties below. Being static, they are
        /// created on first use by any instance of this fragment and then reused by every later
        /// instance for the life of the process.
        /// </summary>
        static CRM.Regras.regras.PVPedidoBO _PVPedidoBO;
        static CRM.Regras.regras.PVPedidoItemBO _PVPedidoItemBO;
        static CRM.Regras.regras.FilialBO _FilialBO;
        static CRM.Regras.regras.ParceiroBO _ParceiroBO;
        static CRM.Regras.regras.LocalBO _LocalBO;
        static CRM.Regras.regras.BuscaParceiroBO _BuscaParceiroBO;
        static CRM.Regras.regras.BuscaLocalBO _BuscaLocalBO;
        static CRM.Regras.regras.GrupoDeCompraBO _GrupoDeCompraBO;
        static CRM.Regras.regras.AreaDeNegocioBO _AreaDeNegocioBO;

        /// <summary>
        /// Root of the inflated layout. It is null until OnCreateView first runs, and every widget
        /// accessor dereferences it, so reading any of them earlier throws a
        /// NullReferenceException.
        /// </summary>
        private View view;
        /// <summary>
        /// Backing field for the ConfiguradorGeralDePedido property, whose setter turns a null into
        /// a fresh default instance.
        /// </summary>
        ConfiguradorGeralDePedido _ConfiguradorGeralDePedido;
        TipoDeAtendimento tipoAtendimento;
        Filial filialMovimento;
        Parceiro parceiro;
        Parceiro parceiroLocalEntrega;
        Local localFaturamento;
        Local localEntrega;
        PVTipoDeNegociacao pvTipoDeNegociacao;
        PVPedidoReferenciado pvPedidoReferenciado;
        PVMoeda pvMoeda;
        TabelaDeCambio tabelaDeCambio;
        TabelaDeCambioItem tabelaDeCambioItem;
        PVFreteTipo pvFreteTipo;
        PVFreteModalidade pvFreteModalidade;
        /// <summary>
        /// These fields are nullable, unlike the plain enum fields around them, so null can
        /// represent "not set".
        /// </summary>
        PVPedidoModalidade? pvPedidoModalidade;
        PVFreteTipo? pvFreteEntregaGrao;
        Cultura cultura;
        Safra safra;
        PVCondicaoPagamento pvCondicaoPagamento;
        PVPedidoSituacao pvPedidoSituacao;
        /// <summary>
        /// Static and public, so the value is shared by all instances and outlives any single
        /// fragment, including one recreated by the system.
        /// </summary>
        public static PVConfiguradorTipoNegociacao pvConfiguradorTipoNegociacao;
        private PVCampanhaTroca pvCampanhaTroca;
        Filial filialEntrega;
        Filial filialCentroDistribuicao;
        GrupoDeCompra grupoDeCompra;
        EstoqueCiclo EstoqueCiclo;
        Areadenegocio areadenegocio;
        PVPedidoComOuSemArmazenagemEnum? pvPedidoComOuSemArmazenagem;
        /// <summary>
        /// Both flags start false on every new fragment instance.
        /// </summary>
        bool requerObservacaoPedido = false;
        bool requerInformacoesComplementares = false;

        List<Areadenegocio> listaAreaDeNegocio;
        List<Filial> listFilialEntrega;
        List<TipoDeAtendimento> listTipoAtendimento;
        List<Filial> listFilialMovimento;

        /// <summary>
        /// Casts the base newActivity reference on each read. If the fragment is hosted by any
        /// other activity type, the explicit cast throws InvalidCastException.
        /// </summary>
        PVPedidoPrincipalActivity activity
        {
            get
            {
                return (PVPedidoPrincipalActivity)newActivity;
            }
        }
        /// <summary>
        /// Returns the static menu stored on the activity class, not one held by this instance, so
        /// it reflects whatever menu was last assigned there.
        /// </summary>
        public IMenu iMenu
        {
            get
            {
                return PVPedidoPrincipalActivity.iMenu;
            }
        }

        /// <summary>
        /// Lazy accessor: the first read creates the instance and stores it in the static field;
        /// every later read, from any fragment instance, returns that same object.
        /// </summary>
        static PVPedidoBO PVPedidoBO
        {
            get
            {
                if (_PVPedidoBO == null)
                    _PVPedidoBO = new PVPedidoBO();
                return _PVPedidoBO;
            }
        }

        /// <summary>
        /// Same lazy pattern as PVPedidoBO: created on first read, then reused.
        /// </summary>
        static PVPedidoItemBO PVPedidoItemBO
        {
            get
            {
                if (_PVPedidoItemBO == null)
                    _PVPedidoItemBO = new PVPedidoItemBO();
                return _PVPedidoItemBO;
            }
        }

        /// <summary>
        /// Fully qualified, because the name Filial is aliased to the entity type above and a
        /// filial domain namespace is also imported.
        /// </summary>
        static CRM.Regras.regras.FilialBO FilialBO
        {
            get
            {
                if (_FilialBO == null)
                    _FilialBO = new CRM.Regras.regras.FilialBO();
                return _FilialBO;
            }
        }

        static ParceiroBO ParceiroBO
        {
            get
            {
                if (_ParceiroBO == null)
                    _ParceiroBO = new ParceiroBO();
                return _ParceiroBO;
            }
        }

        static LocalBO LocalBO
        {
            get
            {
                if (_LocalBO == null)
                    _LocalBO = new LocalBO();
                return _LocalBO;
            }
        }

        static BuscaParceiroBO BuscaParceiroBO
        {
            get
            {
                if (_BuscaParceiroBO == null)
                    _BuscaParceiroBO = new BuscaParceiroBO();
                return _BuscaParceiroBO;
            }
        }

        static BuscaLocalBO BuscaLocalBO
        {
            get
            {
                if (_BuscaLocalBO == null)
                    _BuscaLocalBO = new BuscaLocalBO();
                return _BuscaLocalBO;
            }
        }

        static GrupoDeCompraBO GrupoDeCompraBO
        {
            get
            {
                if (_GrupoDeCompraBO == null)
                    _GrupoDeCompraBO = new GrupoDeCompraBO();
                return _GrupoDeCompraBO;
            }
        }

        static AreaDeNegocioBO AreaDeNegocioBO
        {
            get
            {
                if (_AreaDeNegocioBO == null)
                    _AreaDeNegocioBO = new AreaDeNegocioBO();
                return _AreaDeNegocioBO;
            }
        }

        /// <summary>
        /// Widget accessors do not cache their results. Each read calls FindViewById on the
        /// inflated view, which returns null if the id is absent from the layout. The generic cast
        /// must match the widget type declared in the layout.
        /// </summary>
        TableLayout ovTL_Parent
        {
            get
            {
                return view.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
            }
        }

        EditText ovTXT_Codigo
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_Codigo);
            }
        }


        EditText ovTXT_Situacao
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_Situacao);
            }
        }

        EditText ovTXT_DataMovimento
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_DataMovimento);
            }
        }

        EditText ovTXT_DataValidade
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_DataValidade);

            }
        }

        /// <summary>
        /// Typed as CustomFormEditText, so the layout must declare this id with that custom widget,
        /// or the cast in FindViewById fails.
        /// </summary>
        CustomFormEditText ovTXT_TipoDeAtendimento
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoDeAtendimento);
            }
        }

        EditText ovTXT_FilialMovimento
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_FilialMovimento);
            }
        }

        EditText ovTXT_Parceiro
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_Parceiro);
            }
        }

        EditText ovTXT_LocalFaturamento
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_LocalFaturamento);
            }
        }

        CustomFormEditText ovTXT_LocalEntrega
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_LocalEntrega);

            }
        }

        EditText ovTXT_TipoNegociacao
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_TipoNegociacao);
            }
        }

        TableRow ovTR_PedidoReferenciado
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_PedidoReferenciado);
            }
        }

        CustomFormEditText ovTXT_PedidoReferenciado
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PedidoReferenciado);
            }
        }

        EditText ovTXT_CategoriaNegociacao
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_CategoriaNegociacao);
            }
        }

        EditText ovTXT_Moeda
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_Moeda);
            }
        }

        EditText ovTXT_TabelaDeCambio
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_TabelaDeCambio);
            }
        }

        /// <summary>
        /// Typed as LinearLayout although other ovTR_ accessors return TableRow. The generic lookup
        /// only succeeds if the layout uses a LinearLayout for this id.
        /// </summary>
        LinearLayout ovTR_TabelaDeCambio
        {
            get
            {
                return view.FindViewById<LinearLayout>(Resource.Id.ovTR_TabelaDeCambio);
            }
        }

        LinearLayout ovLL_ValorCotacao
        {
            get
            {
                return view.FindViewById<LinearLayout>(Resource.Id.ovLL_ValorCotacao);
            }
        }

        LinearLayout ovLL_DataCotacao
        {
            get
            {
                return view.FindViewById<LinearLayout>(Resource.Id.ovLL_DataCotacao);
            }
        }

        CustomFormEditText ovTXT_CampanhaTroca
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CampanhaTroca);
            }
        }

        CustomFormEditText ovTXT_ValorCotacao
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorCotacao);
            }
        }
        CustomFormEditText ovTXT_DataCotacao
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataCotacao);
            }
        }

        EditText ovTXT_CalculaICMSNosItens
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_CalculaICMSNosItens);
            }
        }

        LinearLayout ovLL_CalculaICMSNosItens
        {
            get
            {
                return view.FindViewById<LinearLayout>(Resource.Id.ovLL_CalculaICMSNosItens);
            }
        }

        CustomFormEditText ovTXT_FreteTipo
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FreteTipo);
            }
        }

        EditText ovTXT_FreteModalidade
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_FreteModalidade);
            }
        }

        EditText ovTXT_DataInicioEntrega
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_DataInicioEntrega);
            }
        }

        EditText ovTXT_DataFinalEntrega
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_DataFinalEntrega);
            }
        }

        CustomFormEditText ovTXT_Cultura
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cultura);
            }
        }

        CustomFormEditText ovTXT_Safra
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
            }
        }

        CustomFormEditText ovTXT_CondicaoPagamento
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CondicaoPagamento);
            }
        }

        /// <summary>
        /// Label view for the payment-condition field, looked up like the inputs.
        /// </summary>
        TextView ovLBL_CondicaoPagamento
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovLBL_CondicaoPagamento);
            }
        }

        CustomFormEditText ovTXT_Observacao
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
            }
        }

        CustomFormEditText ovTXT_FilialEntrega
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FilialEntrega);
            }
        }

        TableRow ovTR_SafraCultura
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_SafraCultura);
            }
        }

        CustomFormEditText ovTXT_DataBaseVencimento
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataBaseVencimento);
            }
        }

        CustomFormEditText ovTXT_AreaDeNegocio
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaDeNegocio);
            }
        }

        /// <summary>
        /// Unlike the other accessors, this id carries a PVPedido_ prefix, and the property name
        /// matches it exactly.
        /// </summary>
        TableRow PVPedido_ovTR_AreaDeNegocio
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.PVPedido_ovTR_AreaDeNegocio);
            }
        }

        TableRow ovTR_DataBaseVencimento
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_DataBaseVencimento);
            }
        }

        TableRow ovTR_CondicaoPagamento
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_CondicaoPagamento);
            }
        }

        TableRow ovTR_DataBaseVencimentoDaCondicao
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_DataBaseVencimentoDaCondicao);
            }
        }

        TableRow ovTR_CampanhaTroca
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_CampanhaTroca);
            }
        }

        TableRow ovTR_Cotacao
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_Cotacao);
            }
        }

        TableRow ovTR_DtCotacao
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_DtCotacao);
            }
        }

        /// <summary>
        /// Plain EditText, unlike ovTXT_DataBaseVencimento, which is a CustomFormEditText.
        /// </summary>
        EditText ovTXT_DataBaseVencimentoCondicao
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.ovTXT_DataBaseVencimentoCondicao);
            }
        }

        /// <summary>
        /// Starts in its layout state. OnCreateView enables it only inside the PreencheTelas
        /// callback.
        /// </summary>
        Button ovBT_InformacoesAprovacao
        {
            get
            {
                return view.FindViewById<Button>(Resource.Id.ovBT_InformacoesAprovacao);
            }
        }

        Button ovBT_InformacoesCotacao
        {
            get
            {
                return view.FindViewById<Button>(Resource.Id.ovBT_InformacoesCotacao);
            }
        }

        CustomFormEditText ovTXT_FreteGraoArmazem
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FreteGraoArmazem);
            }
        }

        CustomFormEditText ovTXT_Modalidade
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Modalidade);
            }
        }

        CustomFormEditText ovTXT_Posicao
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Posicao);
            }
        }

        TableRow ovTR_FreteGraoArmazem
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_FreteGraoArmazem);
            }
        }

        TableRow ovTR_Modalidade
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_Modalidade);
            }
        }

        TableRow ovTR_Posicao
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_Posicao);
            }
        }

        TableRow ovTR_FilialEntrega
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_FilialEntrega);
            }
        }

        TextView ovTV_FilialDeEntrega
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovTV_FilialDeEntrega);
            }
        }

        TextView ovTV_Parceiro
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovTV_Parceiro);
            }
        }

        TextView ovLBL_Cotacao
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovLBL_Cotacao);
            }
        }

        TableRow ovTR_FilialCentroDistribuicao
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_FilialCentroDistribuicao);
            }
        }

        TextView ovTV_ObservacaoDoPedido
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovTV_ObservacaoDoPedido);
            }
        }
        TextView ovTV_InformacoesComplementares_NotaFiscal
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovTV_InformacoesComplementares_NotaFiscal);
            }
        }

        CustomFormEditText ovTXT_FilialCentroDistribuicao
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FilialCentroDistribuicao);
            }
        }

        TableRow ovTR_ClienteEntrega
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_ClienteEntrega);
            }
        }

        CustomFormEditText ovTXT_ClienteLocalEntrega
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ClienteLocalEntrega);
            }
        }

        TextView ovLBL_ClienteDoLocalDeEntrega
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.ovLBL_ClienteDoLocalDeEntrega);
            }
        }

        CustomFormEditText ovTXT_GrupoDeCompra
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_GrupoDeCompra);
            }
        }

        TableRow ovTR_GrupoDeCompra
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_GrupoDeCompra);
            }
        }

        CustomFormEditText ovTXT_Repique
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Repique);
            }
        }

        TableRow ovTR_Repique
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_Repique);
            }
        }

        CustomFormEditText ovTXT_FilialFaturamento
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FilialFaturamento);
            }
        }

        TableRow ovTR_FilialFaturamento
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_FilialFaturamento);
            }
        }

        CustomFormEditText ovTXT_Armazenagem
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Armazenagem);
            }
        }

        TableRow ovTR_Armazenagem
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_Armazenagem);
            }
        }

        /// <summary>
        /// Builds the partner label through MobileContext, starting from the default "Parceiro"
        /// string resource, unless the header set its own label (the producers' nomenclature).
        /// </summary>
        string _nomenclaturaParceiro;
        /// <summary>
        /// The getter does not store the computed default. Each read calls GetString and
        /// MobileContext again until a non-null value is assigned, and assigning null brings back
        /// the default. GetString needs the fragment attached to an activity.
        /// </summary>
        string nomenclaturaParceiro
        {
            get
            {
                return _nomenclaturaParceiro ?? MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.txt_Parceiro));
            }
            set
            {
                _nomenclaturaParceiro = value;
            }
        }

        /// <summary>
        /// The override returns void, so it is declared async void. The await lets OnCreate return
        /// to the framework before PreencheConfiguracaoLimiteDeCredito finishes, so later lifecycle
        /// calls can run while it is pending. Exceptions raised after the await still land in this
        /// method's catch block.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {

                base.OnCreate(savedInstanceState);
                HasOptionsMenu = true;

                // GetLongExtra returns the supplied default of -1 when the extra is absent, so -1
                // is the sign that no existing order was requested.
                if (activity.Intent.GetLongExtra("idPVPedido", -1) != -1)
                {
                    // A missing boolean extra falls back to false, so an order opened by id
                    // without the flag is editable.
                    PVPedidoController.ModoVisualizacao = activity.Intent.GetBooleanExtra("ModoVisualizacao", false);
                    // The order object carries only its id at this point. With idPVPedido = 57,
                    // IDPVPedido becomes 57, and the check after the await later sets
                    // JaAcessouFechamento to true.
                    PVPedidoController.pvPedido = new PVPedido { IDPVPedido = activity.Intent.GetLongExtra("idPVPedido", -1) };
                    PVPedidoController.ModoSubstituicao = activity.Intent.GetBooleanExtra("ModoPedidoDeSubstituicao", false);
                }
                else
                {
                    // New order path. View mode is forced off, and each optional extra is turned
                    // into a typed value only when present. IDPlanoDeInsumo "123" becomes 123L,
                    // while a non-numeric or empty string makes Convert.ToInt64 throw
                    // FormatException, which the catch below reports. IsServicoAtendimento is true
                    // whenever the IDServicoAtendimento extra exists.
                    PVPedidoController.ModoVisualizacao = false;
                    PVPedidoController.pvPedido = new PVPedido
                    {
                        IDFilial = Contexto.Instance.IDFilial,
                        OportunidadeEntidade = activity.Intent.GetStringExtra("Oportunidade") != null ? JsonConvert.DeserializeObject<Oportunidade>(activity.Intent.GetStringExtra("Oportunidade")) : null,
                        IDPlanoDeInsumo = activity.Intent.GetStringExtra("IDPlanoDeInsumo") != null ? (long?)Convert.ToInt64(activity.Intent.GetStringExtra("IDPlanoDeInsumo")) : null,
                        IDServicoAtendimento = activity.Intent.GetStringExtra("IDServicoAtendimento") != null ? (long?)Convert.ToInt64(activity.Intent.GetStringExtra("IDServicoAtendimento")) : null,
                        IsServicoAtendimento = activity.Intent.GetStringExtra("IDServicoAtendimento") != null
                    };
                }

                // Goes through the property setter, so a null configurator from the activity is
                // replaced by a default instance rather than stored.
                ConfiguradorGeralDePedido = activity.ConfiguradorGeralDePedido;

                // Must complete before the flag below is set. Any exception it raises skips that
                // line.
                await PreencheConfiguracaoLimiteDeCredito();

                // JaAcessouFechamento is false only when the order id is -1 and true for any other
                // id. On the Intent path the id can never be -1, because that branch requires a
                // different value.
                PVPedidoController.JaAcessouFechamento = PVPedidoController.pvPedido.IDPVPedido == -1 ? false : true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than rethrown, so the fragment keeps
                // whatever controller state was set before the failure.
                DCUtils.MostraMensagem("Erro: " + ex.Message);
            }

        }
        /// <summary>
        /// Inflates and wires the view only once per fragment instance. When the framework asks for
        /// the view again, the same object is returned with its existing handlers, so no handler is
        /// subscribed twice.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {

                if (view == null)
                {
                    // attachToRoot is false because the fragment framework adds the returned view
                    // to the container itself.
                    view = inflater.Inflate(Resource.Layout.FragmentPVPedido, container, false);

                    // Handler wiring must follow inflation, since each accessor searches the
                    // freshly assigned view.
                    ovTXT_TipoDeAtendimento.Click += OvTXT_TipoDeAtendimento_Click;
                    ovTXT_FilialMovimento.Click += OvTXT_FilialMovimento_Click;
                    ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
                    ovTXT_ClienteLocalEntrega.Click += OvTXT_ClienteEntrega_Click;
                    ovTXT_LocalFaturamento.Click += OvTXT_LocalFaturamento_Click;
                    ovTXT_LocalEntrega.Click += OvTXT_LocalEntrega_Click;
                    ovTXT_TipoNegociacao.Click += OvTXT_TipoNegociacao_Click;
                    // The negotiation-type field reacts to text changes as well as clicks, so
                    // changes to its text, however they are made, reach this handler.
                    ovTXT_TipoNegociacao.AfterTextChanged += OvTXT_TipoNegociacao_AfterTextChanged;
                    ovTXT_PedidoReferenciado.Click += OvTXT_PedidoReferenciado_Click;
                    ovTXT_Moeda.Click += OvTXT_Moeda_Click;
                    ovTXT_TabelaDeCambio.Click += ovTXT_TabelaDeCambio_Click;
                    ovTXT_CampanhaTroca.Click += OvTXT_CampanhaTroca_Click;
                    ovTXT_FreteTipo.Click += OvTXT_FreteTipo_Click;
                    ovTXT_FreteModalidade.Click += OvTXT_FreteModalidade_Click;
                    ovTXT_Cultura.Click += OvTXT_Cultura_Click;
                    ovTXT_Safra.Click += OvTXT_Safra_Click;
                    ovTXT_CondicaoPagamento.Click += OvTXT_CondicaoPagamento_Click;
                    ovTXT_DataBaseVencimento.Click += OvTXT_DataBaseVencimento_Click;
                    ovTXT_DataBaseVencimentoCondicao.Click += OvTXT_DataBaseVencimentoCondicao_Click;
                    ovTXT_DataValidade.Click += OvTXT_DataValidade_Click;
                    ovTXT_DataInicioEntrega.Click += OvTXT_DataInicioEntrega_Click;
                    ovTXT_DataFinalEntrega.Click += OvTXT_DataFinalEntrega_Click;
                    ovBT_InformacoesAprovacao.Click += OvBT_InformacoesAprovacao_Click;
                    ovBT_InformacoesCotacao.Click += OvBT_InformacoesCotacao_Click;
                    ovTXT_FreteGraoArmazem.Click += OvTXT_FreteGraoArmazem_Click;
                    ovTXT_Modalidade.Click += OvTXT_Modalidade_Click;
                    ovTXT_Posicao.Click += OvTXT_Posicao_Click;
                    ovTXT_FilialEntrega.Click += OvTXT_FilialEntrega_Click;
                    ovTXT_FilialCentroDistribuicao.Click += OvTXT_FilialCentroDistribuicao_Click;
                    ovTXT_GrupoDeCompra.Click += OvTXT_GrupoDeCompra_Click;
                    ovTXT_Repique.Click += OvTXT_Repique_Click;
                    ovTXT_Armazenagem.Click += OvTXT_Armazenagem_Click;
                    ovTXT_FilialFaturamento.Click += OvTXT_FilialFaturamento_Click;
                    ovTXT_AreaDeNegocio.Click += OvTXT_AreaDeNegocio_Click;

                    // Work inside the callback runs only when PreencheTelas invokes it. The form
                    // elements are taken from ovTL_Parent with the view-mode flag, and the
                    // approval button is enabled only after that step.
                    activity.PreencheTelas((callBack) =>
                    {
                        formElements = el.ItensMenu(ovTL_Parent, PVPedidoController.ModoVisualizacao, incluirCheckBox: false);
                        fv.PrepareValidation(formElements, PVPedidoController.ModoVisualizacao);

                        ovBT_InformacoesAprovacao.Enabled = true;
                    });
                }

                return view;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("Erro: " + ex.Message);
                // Returning null leaves the fragment without any UI after a failure, and the error
                // message is the only feedback.
                return null;
            }
        }

        /// <summary>
        /// Setter guarantees a non-null configurator after any assignment, while the getter returns
        /// the stored value directly and stays null until the first assignment.
        /// </summary>
        ConfiguradorGeralDePedido ConfiguradorGeralDePedido { get => _ConfiguradorGeralDePedido;
            set 
            { 
                if(value == null)
                    _ConfiguradorGeralDePedido = new ConfiguradorGeralDePedido();
                else
                    _ConfiguradorGeralDePedido = value;

            }
        }

        /// <summary>
        /// Runs on every resume, including the first, before the base call. The view is already
        /// inflated by then, because OnCreateView precedes OnResume in the fragment lifecycle.
        /// </summary>
        public override void OnResume()
        {
            ControlaComponentesAposInclusaoDeItem();
            base.OnResume();
        }

        /// <summary>
        /// Same uncached lookup pattern as the accessors above, so it also requires view to be set.
        /// </summary>
        CustomFormEditText ovTXT_NotaFiscal
        {
            get
            {
                return view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NotaFiscal);
            }
        }

        /// <summary>
        /// Row containing the invoice field, found by id on each read like the other rows.
        /// </summary>
        TableRow ovTR_NotaFiscal
        {
            get
            {
                return view.FindViewById<TableRow>(Resource.Id.ovTR_NotaFiscal);
            }
        }
    }
}
