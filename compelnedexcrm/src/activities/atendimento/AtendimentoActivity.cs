using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.arquitetura.repository.insumoaplicado;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using com.pelnedex.crm.utils.componentes;
using DAO = CRM.DAO;
using Domain = CRM.Entidades;
using Global = CRM_Mobile.Global;
using Util = com.pelnedex.crm.utils;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using CRM.Entidades.container;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.activities.atendimento
{
    [Activity(Label = "AtendimentoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public partial class AtendimentoActivity : CRMActivity
    {
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        private TipoAtendimentoRepository tipoAtendimentoDAO = TipoAtendimentoRepository.Instance;
        private LocalRepository localDAO = LocalRepository.Instance;
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private AgendaRepository agendaDAO = AgendaRepository.Instance;
        private PedidoRepository pedidoDAO = PedidoRepository.Instance;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private Segmentacao2Repository Segmentacao2DAO = Segmentacao2Repository.Instance;
        private global::com.pelnedex.crm.domain.parceiro.Parceiro parceiroSelecionado { get; set; }
        private global::com.pelnedex.crm.domain.local.Local localSelecionado { get; set; }
        private global::com.pelnedex.crm.domain.tipoatendimento.TipoAtendimento tipoAtendimentoSelecionado { get; set; }
        private global::com.pelnedex.crm.domain.tipoatendimento.TipoAtendimento tipoAtendimentoSelecionadoPedidoVenda { get; set; }
        private global::com.pelnedex.crm.contracts.cidade.ICidadeRepository cidadeRepo = arquitetura.repository.cidade.CidadeRepository.Instance;
        private global::com.pelnedex.crm.domain.cidade.Cidade cidade;
        private arquitetura.repository.funil.FunilRepository funilDAO { get; set; } = arquitetura.repository.funil.FunilRepository.Instance;

        private Android.Views.IMenu menu;
        private long? idAtendimento;
        private global::com.pelnedex.crm.domain.viagem.Viagem viagem { get; set; }
        bool requerServicoAtendimento;
        string horaInicio;
        DateTime? dataInicio;
        DateTime? dataInicioAnterior;
        bool habilitarDataInicio = true;
        bool coletaPonto;
        bool exibirDataHoraAtendimentoDaViagem;
        bool restringirUmAtendimentoPorDia;
        long? idAgenda;
        bool ExibirCidade;
        public string EXIBIR_HORA = "0";
        private string OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA = "0";
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.atendimento_activity_txt_produtor)); } }

        private bool permiteEditarAtendimentoRetroativo { get { return RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento); } }

        long? idParceiro;
        long? idLocal;
        List<global::com.pelnedex.crm.domain.tipoatendimento.TipoAtendimento> listTipoAtendimento;
        long? idParceiroAgenda;
        long? IDLead;
        bool originouDeViagem;
        bool jaSalvouViagem;
        AlertDialog.Builder builder;
        long? idViagem;
        bool removerImagensDaGaleria;
        bool coletaPontoPropriedadeObrigatorio;
        bool coletaPontoLocalObrigatorio;
        bool solicitarEncerramentoAtendimento;

        /// <summary>
        /// This query runs when the field is initialized, before OnCreate, and reads the visit held
        /// in RegraAtendimento.atendimento at that moment, so that visit must already be set when
        /// this screen is created.
        /// </summary>
        bool atendimentoTemPedidoVenda = new arquitetura.repository.pedidovenda.PedidoVendaRepository().ExistePedidoVendaPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
        bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        public bool VemDaAgenda = false;
        public CRM.Entidades.container.POMarketing.POMarketingListaModalPlanejamento PlanejamentoAtividades = null;
        bool VeioDoPlanejamento;

        Tuple<bool, string> obrigatorio = new Tuple<bool, string>(true, null);
        internal OportunidadeFunilFiltros oportunidadeFunilFiltros;

        bool perguntarSobreLocaisAntesDeSalvar = true;
        bool SomenteVoltarAoMenuInicial;
        IEnumerable<ItemForm> elementosLabelHabilitados;
        IEnumerable<ItemForm> elementosInputHabilitados;

        public AtendimentoActivity() : base(Resource.Layout.activity_atendimento_novo, "Atendimento") { }
        
        /// <summary>
        /// ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES está habilitado, está definido para o tipo de atendimento,
        /// e tem atividade com produção
        /// </summary>     
        private void VerificaSeBloqueiaCampoLocal()
        {
            // With the setting off, the field's enabled state is left exactly as it was.
            if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
            {
                // Pre-plantings are always read from the database; unlike the lists below, there
                // is no on-screen list to use first.
                var prePlantios = new CRM.Regras.regras.PrePlantioBO(null, null)
                    .GetPrePlantiosPorAtendimento(RegraAtendimento.atendimento.idAtendimento);

                //Verifica se tem serviços incluídos na tela ou no banco
                List<global::com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento> ListaServicoParaValidar = new List<global::com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento>();
                // An empty on-screen list is treated like a missing one, so the stored services
                // are used; rows deleted on screen therefore still count when the list is emptied.
                if (RegraAtendimento.atendimento.listServicoAtendimento == null || !RegraAtendimento.atendimento.listServicoAtendimento.Any())
                {
                    var listaServicoNoBanco = arquitetura.repository.servicoatendimento.ServicoAtendimentoRepository.Instance.findServicoAtendimento(RegraAtendimento.atendimento.idAtendimento, true);
                    if (listaServicoNoBanco != null && listaServicoNoBanco.Any())
                    {
                        ListaServicoParaValidar.AddRange(listaServicoNoBanco);
                    }
                }
                else
                    ListaServicoParaValidar.AddRange(RegraAtendimento.atendimento.listServicoAtendimento);

                //Verifica se tem aplicações de insumo incluídas na tela ou no banco
                List<global::com.pelnedex.crm.domain.insumoaplicado.InsumoAplicado> ListaInsumoAplicado = new List<global::com.pelnedex.crm.domain.insumoaplicado.InsumoAplicado>();
                if (RegraAtendimento.atendimento.listInsumoAplicado == null || !RegraAtendimento.atendimento.listInsumoAplicado.Any())
                {
                    var listaInsumoAplicado = insumoAplicadoRepo.findInsumoAplicadoPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
                    if (listaInsumoAplicado != null && listaInsumoAplicado.Any())
                    {
                        ListaInsumoAplicado.AddRange(listaInsumoAplicado);
                    }
                }
                else
                    ListaInsumoAplicado.AddRange(RegraAtendimento.atendimento.listInsumoAplicado);

                //Verifica se tem plantios incluídos na tela ou no banco
                List<global::com.pelnedex.crm.domain.plantio.Plantio> ListaPlantio = new List<global::com.pelnedex.crm.domain.plantio.Plantio>();
                if (RegraAtendimento.atendimento.listPlantio == null || !RegraAtendimento.atendimento.listPlantio.Any())
                {
                    var listaPlantio = plantioRep.findPlantioPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
                    if (listaPlantio != null && listaPlantio.Any())
                    {
                        ListaPlantio.AddRange(listaPlantio);
                    }
                }
                else
                    ListaPlantio.AddRange(RegraAtendimento.atendimento.listPlantio);

                //Verifica se tem colheitas incluídas na tela ou no banco
                List<global::com.pelnedex.crm.domain.plantio.Plantio> ListaColheita = new List<global::com.pelnedex.crm.domain.plantio.Plantio>();
                if (RegraAtendimento.atendimento.listColheita == null || !RegraAtendimento.atendimento.listColheita.Any())
                {
                    var listaPlantio = plantioRep.findColheitaPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
                    if (listaPlantio != null && listaPlantio.Any())
                    {
                        ListaColheita.AddRange(listaPlantio);
                    }
                }
                else
                {
                    // Harvests are copied into Plantio objects carrying only the deleted flag,
                    // property, visit and id, so the same property test works for both plantings
                    // and harvests.
                    foreach (var colheita in RegraAtendimento.atendimento.listColheita)
                    {
                        ListaColheita.Add(new global::com.pelnedex.crm.domain.plantio.Plantio()
                        {
                            excluido = colheita.excluido,
                            idPropriedade = colheita.idPropriedade,
                            idAtendimento = colheita.idAtendimento,
                            idPlantio = colheita.idPlantioColheita
                        });
                    }
                }

                //Verifica se tem plano de insumos incluídos na tela ou no banco
                List<global::com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo> ListaVerificarPlanoDeInsumo = new List<global::com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo>();
                if (RegraAtendimento.atendimento.listPlanoDeInsumo == null || !RegraAtendimento.atendimento.listPlanoDeInsumo.Any())
                {
                    var listaPlanoDeInsumoNoBanco = planoDeInsumoRepo.findPlanoDeInsumoPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
                    if (listaPlanoDeInsumoNoBanco != null && listaPlanoDeInsumoNoBanco.Any())
                        ListaVerificarPlanoDeInsumo.AddRange(listaPlanoDeInsumoNoBanco);
                }
                else
                    ListaVerificarPlanoDeInsumo.AddRange(RegraAtendimento.atendimento.listPlanoDeInsumo);

                //Verifica se algum dos elementos têm propriedades preenchidas
                if (ListaServicoParaValidar != null && ListaServicoParaValidar.Where(x => x.excluido == false).Any(x => x.idPropriedade.HasValue)
                    || (prePlantios != null && prePlantios.Any(x => x.IDPropriedade != null))
                    || (ListaPlantio != null && ListaPlantio.Where(x => x.excluido == false).Any(x => x.idPropriedade.HasValue))
                    || (RegraAtendimento.atendimento.listVistoria != null && RegraAtendimento.atendimento.listVistoria.Where(x => x.excluido == false).Any(x => x.idPropriedade != null))
                    || (RegraAtendimento.atendimento.listRecomendacoes != null && RegraAtendimento.atendimento.listRecomendacoes.Where(x => x.excluido == false).Any(x => x.idVinculoImobiliario.HasValue))
                    || (ListaInsumoAplicado != null && ListaInsumoAplicado.Where(x => x.excluido == false).Any(x => x.idvinculoimobiliario.HasValue))
                    || (ListaColheita != null && ListaColheita.Where(x => x.excluido == false).Any(x => x.idPropriedade.HasValue))
                    || (ListaVerificarPlanoDeInsumo != null && ListaVerificarPlanoDeInsumo.Where(x => x.excluido == false).Any(x => x.idVinculoImobiliario.HasValue)))
                {
                    // The location field is locked because changing the location would leave
                    // linked records pointing at a property of another location.
                    ovTXT_Local.Enabled = false;
                }
                else
                {
                    ovTXT_Local.Enabled = true;
                }
            }
        }

        TableLayout ovTL_Parent { get { return (TableLayout)FindViewById(Resource.Id.ovTL_Parent); } }
        EditText ovTXT_Cidade { get { return (EditText)FindViewById(Resource.Id.ovTXT_Cidade); } }
        TextView ovLBL_Produtor { get { return (TextView)FindViewById(Resource.Id.ovLBL_Produtor); } }
        TextView ovLBL_Data { get { return (TextView)FindViewById(Resource.Id.ovLBL_Data); } }
        TextView ovLBL_TipoAtendimento { get { return (TextView)FindViewById(Resource.Id.ovLBL_TipoAtendimento); } }
        TextView ovLBL_Cidade { get { return (TextView)FindViewById(Resource.Id.ovLBL_Cidade); } }
        CustomFormEditText ovTXT_Local { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_Local); } }
        EditText ovTXT_Produtor { get { return (EditText)FindViewById(Resource.Id.ovTXT_Produtor); } }
        CustomFormEditText ovTXT_Endereco { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_Endereco); } }
        EditText ovTXT_Data { get { return (EditText)FindViewById(Resource.Id.ovTXT_Data); } }
        EditText ovTXT_DataTermino { get { return (EditText)FindViewById(Resource.Id.ovTXT_DataTermino); } }
        LinearLayout ovLinearLayout_Hora_Inicio { get { return (LinearLayout)FindViewById(Resource.Id.ovLinearLayout_Hora_Inicio); } }
        LinearLayout ovLinearLayout_Hora_Termino { get { return (LinearLayout)FindViewById(Resource.Id.ovLinearLayout_Hora_Termino); } }
        EditText ovTXT_Hora { get { return (EditText)FindViewById(Resource.Id.ovTXT_Hora); } }
        EditText ovTXT_HoraTermino { get { return (EditText)FindViewById(Resource.Id.ovTXT_HoraTermino); } }
        CustomFormEditText ovTXT_TipoAtendimento { get { return (CustomFormEditText)FindViewById(Resource.Id.ovTXT_TipoAtendimento); } }
        TableRow ovTR_Contato { get { return (TableRow)FindViewById(Resource.Id.ovTR_Contato); } }
        TableRow ovTR_Local { get { return (TableRow)FindViewById(Resource.Id.ovTR_Local); } }
        TableRow ovTR_Endereco { get { return (TableRow)FindViewById(Resource.Id.ovTR_Endereco); } }
        TextView ovTXT_Contato { get { return (TextView)FindViewById(Resource.Id.ovTXT_Contato); } }
        ImageView ovBL_Parceiro_Ic { get { return (ImageView)FindViewById(Resource.Id.ovBL_Parceiro_Ic); } }
        ImageButton ovIB_Selecionar { get { return (ImageButton)FindViewById(Resource.Id.ovIB_Selecionar); } }
        ImageButton ovIB_Limpar { get { return (ImageButton)FindViewById(Resource.Id.ovIB_Limpar); } }
        LinearLayout ovLL_StatusGPS { get { return (LinearLayout)FindViewById(Resource.Id.ovLL_StatusGPS); } }
        LinearLayout ovLL_QuestionarioPendente { get { return (LinearLayout)FindViewById(Resource.Id.ovLL_QuestionarioPendente); } }
        LinearLayout ovLL_ControleSanitarioPendente { get { return (LinearLayout)FindViewById(Resource.Id.ovLL_ControleSanitarioPendente); } }
        TextView ovTXT_StatusGPS { get { return (TextView)FindViewById(Resource.Id.ovTXT_StatusGPS); } }
        TableRow ovDIV_ComportamentoCompra { get { return (TableRow)FindViewById(Resource.Id.ovDIV_ComportamentoCompra); } }
        TextView ovTXT_ComportamentoCompra { get { return (TextView)FindViewById(Resource.Id.ovTXT_ComportamentoCompra); } }
        TextView ovIB_Cor { get { return (TextView)FindViewById(Resource.Id.ovIB_Cor); } }
        ImageView ovIV_StatusGPS_ic { get { return (ImageView)FindViewById(Resource.Id.ovIV_StatusGPS_ic); } }
        private global::com.pelnedex.crm.contracts.insumoaplicado.IInsumoAplicadoRepository insumoAplicadoRepo = arquitetura.repository.insumoaplicado.InsumoAplicadoRepository.Instance;
        private global::com.pelnedex.crm.contracts.planodeinsumo.IPlanoDeInsumoRepository planoDeInsumoRepo = arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository.Instance;

        List<global::com.pelnedex.crm.domain.parceiro.Parceiro> parceList = new List<global::com.pelnedex.crm.domain.parceiro.Parceiro>();
        List<global::com.pelnedex.crm.domain.local.Local> localList = new List<global::com.pelnedex.crm.domain.local.Local>();

        long idParceiroQuestionarioPosVenda = -1;

        // OnCreate stands twice in this class; the copy in AtendimentoActivity.Tela.cs is built, because
        // the screens that open this one send the extras it reads ("idAtendimento", "idViagem",
        // "POMARKETINGLISTAMODALPLANEJAMENTO" as text), while the copy below reads extras no caller
        // sends ("atendimentoID", "IDViagem", "PlanejamentoAtividades").
#if ATENDIMENTO_ONCREATE_REPETIDO
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var cidadeExibe = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.EXIBIR_DIGITACAO_CIDADE_ATENDIMENTO);
            // A missing setting or "0" both count as true here, and true hides and disables the
            // city field; only another value shows it.
            ExibirCidade = cidadeExibe == null || cidadeExibe == "0";
            ovTXT_Cidade.Enabled = !ExibirCidade;
            ovLBL_Cidade.Enabled = !ExibirCidade;
            // Label and field share one visibility so the city row is either fully shown or fully
            // gone.
            ovLBL_Cidade.Visibility = ovTXT_Cidade.Visibility = ExibirCidade ? ViewStates.Gone : ViewStates.Visible;
            // An absent "atendimentoID" extra gives -1, which later code treats as a new visit
            // rather than an edit.
            idAtendimento = Intent.GetLongExtra("atendimentoID", -1);
            long idViagem = Intent.GetLongExtra("IDViagem", -1);
            // Negative trip ids, including the -1 default, are stored as null so later checks only
            // need HasValue.
            this.idViagem = idViagem < 0 ? (long?)null : idViagem;
            string produtor = arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.label_produtor)) + "*";
            this.ovLBL_Produtor.Text = produtor;
            this.ovLBL_Data.Text = GetString(Resource.String.atendimento_activity_txt_data);

            plantioRep = new PlantioColheitaRepository();

            exibirDataHoraAtendimentoDaViagem = Global.Configuracoes.getConfiguracoesPermissoes().EXIBIR_DATA_E_HORA_DO_ATENDIMENTO_DA_VIAGEM == "1";
            // These reads call Equals on the returned value, so each setting must exist; a null
            // here throws, unlike the null-checked reads of GERAR_PEDIDO_VENDA and the city
            // setting.
            restringirUmAtendimentoPorDia = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.RESTRINGIR_1_ATENDIMENTO_POR_DIA).Equals("1");
            coletaPontoLocalObrigatorio = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.COLETAR_COORDENADAS_ATENDIMENTO_LOCAL_OBRIGATORIA).Equals("1");
            coletaPontoPropriedadeObrigatorio = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.COLETAR_COORDENADAS_ATENDIMENTO_PROPRIEDADE_OBRIGATORIA).Equals("1");

            idAgenda = Intent.GetLongExtra("idAgenda", -1);
            IDLead = Intent.GetLongExtra("IDLead", -1);

            // idAgenda is -1 when the intent has no "idAgenda" extra, so the agenda lookup runs
            // only for a real id of zero or more.
            if (idAgenda >= 0)
            {
                idParceiroAgenda = agendaDAO.findAgendaParceiroByAgenda(idAgenda);
                var parceiroAgenda = parceiroDAO.FindParceiroByIdSync(idParceiroAgenda.ToString());
                // The ternary yields parceiroAgenda in both cases, so a null lookup leaves
                // parceiroSelecionado null.
                parceiroSelecionado = parceiroAgenda != null ? parceiroAgenda : null;
            }
            // GetLongExtra returns -1 when the extra is absent, so this test holds in that case
            // too and the shared DCLead.IDLead is overwritten with -1; the else branch runs only
            // for ids below -1.
            if (IDLead >= -1)
                CRM.Regras.DC.DCLead.IDLead = IDLead;
            else
                IDLead = CRM.Regras.DC.DCLead.IDLead;
            // A lead id other than -1 replaces any partner already taken from the agenda above, so
            // a lead wins over the agenda's partner.
            if (IDLead != -1)
            {
                var Lead = parceiroDAO.FindParceiroByIdSync(IDLead.ToString());
                parceiroSelecionado = Lead;
            }

            listTipoAtendimento = new List<com.pelnedex.crm.domain.tipoatendimento.TipoAtendimento> { };

            viagem = null;
            originouDeViagem = false;

            //Obtém os parceiros vindos da funcionalidade de planejamento, passados por uma intent
            if (Intent.HasExtra("PlanejamentoAtividades"))
            {
                // Planning data arrives as serialized JSON in the intent and is turned back into
                // the planning model here.
                PlanejamentoAtividades = Intent.GetSerializableExtra("PlanejamentoAtividades").JsonDeserialize<CRM.Entidades.container.POMarketing.POMarketingListaModalPlanejamento>();
                VennceModal.VisibilidadeNegociarVendaModal.ShowableNegociarVenda = false;
                // Only an agenda id above zero marks the screen as opened from the agenda; a null
                // or zero id leaves VemDaAgenda false.
                VemDaAgenda = PlanejamentoAtividades != null && PlanejamentoAtividades.agenda != null && PlanejamentoAtividades.agenda.idAgenda != null && PlanejamentoAtividades.agenda.idAgenda > 0;
            }

            // The fallback to today applies only when the resource string is empty; a non-empty
            // value that is not in dd/MM/yyyy format makes ParseExact throw here and ends
            // OnCreate.
            var dataString = GetString(Resource.String.pesquisa_buscaBoletoDatas_dataPostergaVencimento); var data = !string.IsNullOrEmpty(dataString) ? DateTime.ParseExact(dataString, "dd/MM/yyyy", CultureInfo.InstalledUICulture).Date : DateTime.Now.Date;
            var hoje = DateTime.Now.Date;
            var atendimentoRetroativo = data < hoje;

            // When the parsed date is before today and an existing visit id was passed, the
            // single-instance check below is skipped, so this screen may open while another
            // CRMActivity is current.
            if (!(atendimentoRetroativo && idAtendimento >= 0))
            {
                // Any other CRMActivity still registered as current makes this instance close with
                // result -1 before the rest of the setup runs.
                if (CRMActivity.activity != null && !CRMActivity.activity.Equals(this))
                {
                    FinishActivityComReturn(-1);
                    return;
                }
            }

            var GERAR_PEDIDO_VENDA = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.GERAR_PEDIDO_VENDA);
            var habilita_planejamento_pedido_venda = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.HABILITA_PLANEJAMENTO_PEDIDO_VENDA).Equals("1");
            if (GERAR_PEDIDO_VENDA?.Equals("1") == true)
            {
                // Since && binds before ||, this holds when planning of sales orders is on, or
                // when it is off and no planning data came in; only planning data with that
                // setting off keeps the default title and up button.
                if (PlanejamentoAtividades == null && !habilita_planejamento_pedido_venda || habilita_planejamento_pedido_venda)
                {
                    SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                    SupportActionBar.Title = GetString(Resource.String.pedidovenda_title);
                }
            }

            // Caso seja a criação de um novo atendimento (não a edição de um)
            if (idAtendimento == null || idAtendimento == -1)
            {
                var tipoAtendimentoObrigatorio = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.ATENDIMENTO_TIPOATENDIMENTO_OBRIGATORIO_CRIACAO);

                if (tipoAtendimentoObrigatorio?.Equals("1") == true)
                {
                    // Both flags are cleared so the field can neither take focus nor be edited by
                    // hand.
                    ovTXT_TipoAtendimento.Focusable = false;
                    ovTXT_TipoAtendimento.Enabled = false;
                }
            }
        }
#endif

        public string GetConfiguracaoResumoFinanceiro()
        {
            if (configuracaoDAO.GetValorConfiguracao(arquitetura.cm.geral.DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO) == null)
                return "0";
            return configuracaoDAO.GetValorConfiguracao(arquitetura.cm.geral.DCConfiguracao.DETALHESPRODUTOR_RESUMOFINANCEIRO);
        }

        public void ExibeAcao(ItemSeletorAcao acao, Action eventoFecharSeletor = null)
        {
            // The actions list is created on first use so a single action can be added to it.
            if (acoes == null) { acoes = new List<ItemSeletorAcao>(); }
            // A given action is appended to the list; with null, the default items are inserted
            // instead, and either way the selector opens on the customer field.
            if (acao != null) { acoes.Add(acao); }
            else { insereItemNoSeletorAcao(acoes); }

            abreSeletorAcao(GetString(Resource.String.cliente_label), this.ovTXT_Produtor, acoes, eventoFecharSeletor);
        }
    }
}
