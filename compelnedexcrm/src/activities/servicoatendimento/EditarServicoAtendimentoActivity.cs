/*
 * Edits one service record that belongs to the current attendance held in
 * RegraAtendimento.atendimento. OnCreate reads ids and a workflow flag from the launching Intent
 * and loads the service through RegraServicoAtendimento. It then reads configuration and branch
 * parameters that show, hide or require fields, and PreencheCampos copies the record onto the
 * screen. Popup selectors keep the chosen opportunity, season, site, property and class in fields,
 * and Salvar copies those back into the service before calling
 * RegraServicoAtendimento.SalvarOuAtualizar. The time field opens a number picker whose wheels
 * report to OnValueChange, which rebuilds the shared tempo string, and the options menu saves,
 * deletes or moves to the image screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using CommunityToolkit.Mvvm.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using Android.Text;
using Android.Views.InputMethods;
using Drarator.Commom;
using Agenda = com.pelnedex.crm.domain.agenda.Agenda;
using Local = com.pelnedex.crm.domain.local.Local;
using Oportunidade = com.pelnedex.crm.domain.oportunidade.Oportunidade;
using Safra = com.pelnedex.crm.domain.safra.Safra;

namespace com.pelnedex.crm.activities.servicoatendimento
{
    [Activity(Label = "EditarServicoAtendimentoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public partial class EditarServicoAtendimentoActivity : CRMActivity, global::Android.Widget.NumberPicker.IOnValueChangeListener
    {
        /// <summary>
        /// Static, so the value is shared by every instance of this screen. It is only recomputed
        /// in OnCreate when no lead id is passed, and PreencheSeletorLocal reads it afterwards.
        /// </summary>
        private static bool EXIBIR_LOCAL_SERVICO { get; set; }
        private ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;
        private ServicoAtendimento servicoAtendimento = new ServicoAtendimento();
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        /// <summary>
        /// Working "HH:MM" value for the time field. The picker opener and OnValueChange rebuild
        /// it, and PreencheCampos seeds it from the stored service time.
        /// </summary>
        string tempo = "00:00";
        private OportunidadeRepository oportunidadeDAO = OportunidadeRepository.Instance;
        /// <summary>
        /// Starts empty so the opportunity selector knows whether it still has to query.
        /// PreencheCampos may fill it earlier when the service already has an opportunity.
        /// </summary>
        List<Oportunidade> oportunidadeList = new List<Oportunidade>();
        List<VinculoImobiliario> propriedadeList;
        /// <summary>
        /// These hold the last object picked in each selector, or the object loaded by
        /// PreencheCampos. Salvar and AlterouRegistro read them instead of the text boxes.
        /// </summary>
        VinculoImobiliario propriedade;
        ClassesDeServicos classe;
        Safra Safra;
        Local Local;
        /// <summary>
        /// Parsed from string Intent extras in OnCreate and left null when an extra is missing or
        /// empty. A lead id hides the property and site rows.
        /// </summary>
        private long? idParceiro;
        private long? IDLead;
        private long? idAtendimento;
        /// <summary>
        /// Set from the Intent when editing, and replaced after a successful save with the id the
        /// rules layer assigned. It is sent back to the caller on save and on back.
        /// </summary>
        private long idServicoAtendimento;
        /// <summary>
        /// Start with configuration values. OnCreate replaces them with the service's own limits
        /// when those are positive, and a value of 0 or less turns that limit off.
        /// </summary>
        private int SERVICO_OBS_QTDE_CARACTERES_MINIMA;
        private int SERVICO_OBS_QTDE_CARACTERES_MAXIMA;
        private bool ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES;
        private bool SERVICO_MOSTRA_ABA_PRODUTOS;
        private AlertDialog.Builder builder;
        private Oportunidade oportunidade;
        private Agenda agenda;
        public bool EmFluxo;
        public bool PossuiPVPedido;
        private List<Safra> safraList;
        private IMenu Menu;
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so none of them may be used
        /// before SetContentView in OnCreate.
        /// </summary>
        private TableLayout ovTBL_Parent { get { return (FindViewById<TableLayout>(Resource.Id.ovTBL_Parent)); } }
        private EditText ovTXT_Descricao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Descricao); } }
        private CustomFormEditText ovTXT_Safra { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra); } }
        private CustomFormEditText ovTXT_Propriedade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Propriedade); } }
        private TextView ovLBL_Classe { get { return FindViewById<TextView>(Resource.Id.ovLBL_Classe); } }
        private CustomFormEditText ovTXT_Classe { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Classe); } }
        private CustomFormEditText ovTXT_Tempo { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Tempo); } }
        private EditText ovTXT_Observacao { get { return FindViewById<EditText>(Resource.Id.ovTXT_Observacao); } }
        private EditText ovLBL_Observacao { get { return FindViewById<EditText>(Resource.Id.ovLBL_Observacao); } }
        private CustomFormEditText ovTXT_Local { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Local); } }
        private TableRow ovTR_Propriedade { get { return FindViewById<TableRow>(Resource.Id.ovTR_Propriedade); } }
        private LinearLayout ovLL_Safra { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_Safra); } }
        private TableRow ovTR_Local { get { return FindViewById<TableRow>(Resource.Id.ovTR_Local); } }
        private CustomFormEditText ovTXT_Quilometragem { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quilometragem); } }
        private TableRow ovTR_Quilometragem { get { return FindViewById<TableRow>(Resource.Id.ovTR_Quilometragem); } }
        private CustomFormEditText ovTXT_Oportunidade { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Oportunidade); } }
        private TableRow ovLL_Oportunidade { get { return FindViewById<TableRow>(Resource.Id.ovLL_Oportunidade); } }
        private TableLayout ovTL_OrdemServicoVeterinaria { get { return FindViewById<TableLayout>(Resource.Id.ovTL_OrdemServicoVeterinaria); } }
        private CustomFormEditText ovTXT_QuantidadeExecutados { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_QuantidadeExecutados); } }
        private Button ovBT_Menos { get { return FindViewById<Button>(Resource.Id.ovBT_Menos); } }
        private Button ovBT_Mais { get { return FindViewById<Button>(Resource.Id.ovBT_Mais); } }
        private CheckBox ovCB_ParaCobranca { get { return FindViewById<CheckBox>(Resource.Id.ovCB_ParaCobranca); } }
        /// <summary>
        /// Evaluated when the object is constructed, before OnCreate runs. It reads the attendance
        /// that is in RegraAtendimento at that moment and controls whether save and delete are
        /// shown.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        public EditarServicoAtendimentoActivity() : base(Resource.String.acao, "")
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            // FechandoActivity lets the base class stop setup before any layout or Intent data is
            // touched.
            base.OnCreate(bundle);
            if (FechandoActivity()) { return; }
            SetContentView(Resource.Layout.aba2_InserirServico_Activity);
            // Convert.ToInt32 turns a null value into 0, which disables that limit in every later
            // check.
            SERVICO_OBS_QTDE_CARACTERES_MINIMA = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_QTDE_CARACTERES_MINIMA));
            SERVICO_OBS_QTDE_CARACTERES_MAXIMA = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_QTDE_CARACTERES_MAXIMA));
            ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = this.configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES);
            SERVICO_MOSTRA_ABA_PRODUTOS = this.configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO);
            // The ids arrive as string extras; an absent or empty extra leaves the nullable field
            // null rather than throwing.
            if (!this.Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
                idParceiro = Convert.ToInt64(this.Intent.GetStringExtra("idParceiro"));
            if (!this.Intent.GetStringExtra("idLead").IsNullOrEmpty())
                IDLead = Convert.ToInt64(this.Intent.GetStringExtra("idLead"));
            if (!this.Intent.GetStringExtra("idAtendimento").IsNullOrEmpty())
                idAtendimento = Convert.ToInt64(this.Intent.GetStringExtra("idAtendimento"));
            EmFluxo = this.Intent.GetBooleanExtra("EmFluxo", false);
            // An edit is detected either by a string extra or by a long extra. Outside a workflow
            // the string form is used, and in a workflow the long form read on the next lines
            // replaces it.
            if (!this.Intent.GetStringExtra("idServicoAtendimento").IsNullOrEmpty() || this.Intent.GetLongExtra("idServicoAtendimento", -1) != -1)
            {
                idServicoAtendimento = Convert.ToInt64(this.Intent.GetStringExtra("idServicoAtendimento"));
                if (EmFluxo) { idServicoAtendimento = this.Intent.GetLongExtra("idServicoAtendimento", -1); }
                Tuple<ServicoAtendimento, bool, string> results;
                if (EmFluxo)
                    results = RegraServicoAtendimento.FindServicoAtendimento(idServicoAtendimento, false);
                else
                    results = RegraServicoAtendimento.FindServicoAtendimento(idServicoAtendimento, true);

                // The rules layer's message is shown whether or not the lookup succeeded.
                DCUtils.MostraMensagem(string.Empty, results.Item3, DCMessagePosition.BOTTOM);

                // When the lookup fails, OnCreate stops here. The layout is already set, but no
                // listeners are attached and no fields are filled.
                if (!results.Item2)
                    return;

                servicoAtendimento = results.Item1;
                // A per-service limit overrides the configured one only when positive. For
                // example, a configured minimum of 10 and a service minimum of 30 gives 30, while
                // a service minimum of 0 keeps 10.
                if (servicoAtendimento.minimoCaracteresObservacao > 0)
                {
                    SERVICO_OBS_QTDE_CARACTERES_MINIMA = servicoAtendimento.minimoCaracteresObservacao.Value;
                }
                if (servicoAtendimento.maximoCaracteresObservacao > 0)
                {
                    SERVICO_OBS_QTDE_CARACTERES_MAXIMA = servicoAtendimento.maximoCaracteresObservacao.Value;
                }
                // Only an edit can be locked by a linked order. This flag later disables every
                // input and hides save and delete in the menu.
                PossuiPVPedido = this.Intent.GetStringExtra("VinculoPVPedido").IsNullOrEmpty() ? false : true;
            }
            if (SERVICO_OBS_QTDE_CARACTERES_MAXIMA > 0)
            {
                // The length filter stops typing beyond the maximum, so Salvar's maximum check
                // only catches text set by other means.
                ovTXT_Observacao.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(SERVICO_OBS_QTDE_CARACTERES_MAXIMA) });
            }
            ovLBL_Observacao.Text = String.Empty;
            if (SERVICO_OBS_QTDE_CARACTERES_MINIMA > 0 || SERVICO_OBS_QTDE_CARACTERES_MAXIMA > 0)
            {
                // The counter label is filled only when at least one limit is active; otherwise it
                // stays empty.
                ovLBL_Observacao.Text = GetTextObservacao(ovTXT_Observacao.Text.Length);
            }

            // Each parameter read sits in its own try block, so one failure shows an error and the
            // remaining fields are still configured.
            try
            {
                //requer propriedade
                if (IDLead.HasValue)
                {
                    ovTXT_Propriedade.attr_isRequired = false;
                }
                else
                {
                    string valor = DataUtils.GetParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", Contexto.Instance.IDFilial);
                    // Only the exact parameter value "1" makes the property required; any other
                    // value, including null, leaves it optional.
                    ovTXT_Propriedade.attr_isRequired = "1".Equals(valor);
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.ErroCrm, ex.Message, DCMessagePosition.BOTTOM);
            }

            try
            {
                if (IDLead.HasValue)
                {
                    ovTR_Propriedade.Visibility = ViewStates.Gone;
                }
                else
                {
                    string valor = DataUtils.GetParameterValue("EXIBIR_PROPRIEDADE_SERVICO", Contexto.Instance.IDFilial);
                    ovTR_Propriedade.Visibility = "1".Equals(valor) ? ViewStates.Visible : ViewStates.Gone;
                }

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.ErroCrm, ex.Message, DCMessagePosition.BOTTOM);
            }

            try
            {
                string valor = DataUtils.GetParameterValue("EXIBIR_SAFRA_SERVICO", Contexto.Instance.IDFilial);
                ovLL_Safra.Visibility = "1".Equals(valor) ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.ErroCrm, ex.Message, DCMessagePosition.BOTTOM);
            }

            try
            {
                //Local
                if (IDLead.HasValue)
                {
                    ovTR_Local.Visibility = ViewStates.Gone;
                }
                else
                {
                    // The same parameter both shows the site row and makes the site required, so a
                    // visible site is always a required site.
                    EXIBIR_LOCAL_SERVICO = "1".Equals(DataUtils.GetParameterValue("EXIBIR_LOCAL_SERVICO", Contexto.Instance.IDFilial));
                    ovTR_Local.Visibility = EXIBIR_LOCAL_SERVICO ? ViewStates.Visible : ViewStates.Gone;
                    ovTXT_Local.attr_isRequired = EXIBIR_LOCAL_SERVICO;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.ErroCrm, ex.Message, DCMessagePosition.BOTTOM);
            }
            try
            {
                ConfiguradorClasseDeServicoBO configuradorClasseDeServicoBO = new ConfiguradorClasseDeServicoBO();
                var configurador = configuradorClasseDeServicoBO.GetByIDGrupoEmpresarial();
                // Exibir shows an optional class and Obrigatorio shows a required one. Any other
                // value uses Invisible, which hides the field but keeps its space in the layout,
                // unlike Gone.
                switch (configurador.ExibirClasseDeServicoNoServicoAtendimento)
                {
                    case (int)ConfiguradorClasseDeServicoTipoVisivel.Exibir:
                        ovLBL_Classe.Visibility = ViewStates.Visible;
                        ovTXT_Classe.Visibility = ViewStates.Visible;
                        ovTXT_Classe.attr_isRequired = false;
                        break;
                    case (int)ConfiguradorClasseDeServicoTipoVisivel.Obrigatorio:
                        ovLBL_Classe.Visibility = ViewStates.Visible;
                        ovTXT_Classe.Visibility = ViewStates.Visible;
                        ovTXT_Classe.attr_isRequired = true;
                        break;
                    default:
                        ovLBL_Classe.Visibility = ViewStates.Invisible;
                        ovTXT_Classe.Visibility = ViewStates.Invisible;
                        ovTXT_Classe.attr_isRequired = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(Resource.String.ErroCrm, ex.Message, DCMessagePosition.BOTTOM);
            }
            ovTXT_Tempo.Click += ovTXT_Tempo_Click;
            ovTXT_Oportunidade.Click += ovTXT_Oportunidade_Click;
            // The season selector is wired only when RegraAtendimento.AgendaAcaoCorretiva is true
            // at creation; otherwise tapping the field opens nothing.
            if (RegraAtendimento.AgendaAcaoCorretiva)
            {
                ovTXT_Safra.Click += OvTXT_Safra_Click;
            }
            ovTXT_Propriedade.Click += ovTXT_Propriedade_Click;
            ovTXT_Classe.Click += OvTXT_Classe_Click;
            ovTXT_Observacao.TextChanged += OvTXT_Observacao_TextChanged;

            //OrderServico
            if (SERVICO_MOSTRA_ABA_PRODUTOS)
            {
                ovBT_Mais.Click += OvBT_Mais_Click;
                ovBT_Menos.Click += OvBT_Menos_Click;
            }
            

            // Runs after the visibility and requirement settings above, because
            // PreencheSeletorLocal reads EXIBIR_LOCAL_SERVICO.
            PreencheCampos();
            if (PossuiPVPedido)
            {
                ControlaComponentes(true);
            }
        }

        /// <summary>
        /// Passing true disables every input and both quantity buttons, and passing false enables
        /// them. It does not touch visibility or the menu.
        /// </summary>
        private void ControlaComponentes(bool BloquearTodosCampos)
        {
            ovTXT_Descricao.Enabled = !BloquearTodosCampos;
            ovTXT_Safra.Enabled = !BloquearTodosCampos;
            ovTXT_Propriedade.Enabled = !BloquearTodosCampos;
            ovTXT_Classe.Enabled = !BloquearTodosCampos;
            ovTXT_Tempo.Enabled = !BloquearTodosCampos;
            ovTXT_Observacao.Enabled = !BloquearTodosCampos;
            ovTXT_Local.Enabled = !BloquearTodosCampos;
            ovTXT_Quilometragem.Enabled = !BloquearTodosCampos;
            ovTXT_Oportunidade.Enabled = !BloquearTodosCampos;
            ovTXT_QuantidadeExecutados.Enabled = !BloquearTodosCampos;
            ovBT_Menos.Enabled = !BloquearTodosCampos;
            ovBT_Mais.Enabled = !BloquearTodosCampos;
            ovCB_ParaCobranca.Enabled = !BloquearTodosCampos;
        }
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            // A blank or non-numeric quantity is treated as 1 before stepping, so minus on an
            // empty field shows 1 and plus shows 2.
            this.ovTXT_QuantidadeExecutados.Text = MenosQuantidade(ovTXT_QuantidadeExecutados.Text.ToInt() ?? 1).ToString();
        }
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            this.ovTXT_QuantidadeExecutados.Text = MaisQuantidade(ovTXT_QuantidadeExecutados.Text.ToInt() ?? 1).ToString();
        }

        private void OvTXT_Observacao_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SERVICO_OBS_QTDE_CARACTERES_MINIMA > 0 || SERVICO_OBS_QTDE_CARACTERES_MAXIMA > 0)
            {
                // e.Text carries the field's full text after the change, so the label shows the
                // current length rather than the size of the edit.
                ovLBL_Observacao.Text = GetTextObservacao(((object)e.Text).ToString().Length);
            }
        }

        private void ovTXT_Oportunidade_Click(object sender, EventArgs e)
        {
            // The list is queried only while empty, so repeated taps and a list already loaded by
            // PreencheCampos reuse the same data.
            if (oportunidadeList.Count == 0)
                oportunidadeList = oportunidadeDAO.GetOportunidadesServico(RegraAtendimento.atendimento.idParceiro);

            this.abreSeletorPopup<DBNull>(
                Resource.String.Oportunidade,
                oportunidadeList,
                (View)sender,
                (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    // The tapped row is read back from the adapter and cast to Oportunidade; a
                    // failed cast leaves the field text empty.
                    Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);
                    this.oportunidade = ObjectTypeHelper.Cast<Oportunidade>(item);
                    ovTXT_Oportunidade.Text = this.oportunidade != null ? oportunidade.DescricaoComSituacao : string.Empty;
                },
                () => DBNull.Value,
                null,
                (object s2, DialogClickEventArgs e2) =>
                {
                    // The dialog button clears only the chosen opportunity object, which Salvar
                    // then stores as no opportunity.
                    this.oportunidade = null;
                }
            );
        }
        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            // The ?? operator loads the seasons only on the first tap, using the attendance's
            // start date, and every later tap reuses the cached list.
            safraList = safraList ?? await DroidUtils.EditTextTask<Safra>(() =>
            {
                long IdGrupoEmpresarial = MobileContext.Instance.getIdGrupoEmpresarial();
                return SafraRepository.Instance.findSafrasDoGrupoAsync(IdGrupoEmpresarial,
                    RegraAtendimento.atendimento.dataInicio);
            }, (EditText)sender);

            this.abreSeletorPopup<DBNull>(
                Resource.String.Safra,
                safraList,
                (View)sender,
                (s1, e1) =>
                {
                    Safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                    // A null cast result leaves both the previous text and a null season, so
                    // Salvar would clear the season.
                    if (Safra != null) { ovTXT_Safra.Text = Safra.descricao; }
                },
                () => DBNull.Value,
                null,
                (s1, e1) => { Safra = null; }
            );
        }

        private void ovTXT_Local_Click(object sender, EventArgs e)
        {
            // Locals are queried on each tap, and a missing partner id is passed as -1.
            List<Local> localList = ParceiroRepository.Instance.findLocaisDoParceiroNovaPropriedade_CadastroServico(idParceiro ?? -1, Contexto.Instance.IDUsuario);
            this.abreSeletorPopup<DBNull>(
                Resource.String.Local,
                localList,
                (View)sender,
                (s1, e1) =>
                {
                    Local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Local.Text = Local.descLocal;
                },
                () => DBNull.Value
            );
        }
        private void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            // -1 is the no-filter value. The property list is narrowed to the attendance's site
            // only when that configuration is on and the attendance has a site.
            long? idLocalFiltrar = -1;
            if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
            {
                if (RegraAtendimento.atendimento.idLocal.HasValue)
                {
                    idLocalFiltrar = RegraAtendimento.atendimento.idLocal;
                }
            }
            PopulaListPropriedade(idLocalFiltrar);
            this.abreSeletorPopup<DBNull>(
                Resource.String.Imovel,
                propriedadeList,
                (View)sender,
                (s1, e1) =>
                {
                    propriedade = ObjectTypeHelper.Cast<VinculoImobiliario>(e1.Parent.GetItemAtPosition(e1.Position));
                    if (propriedade != null) { ovTXT_Propriedade.Text = propriedade.propriedade_descricao; }
                },
                () => DBNull.Value
            );
        }
        private void OvTXT_Classe_Click(object sender, EventArgs e)
        {
            // Active classes are queried on each tap, so a class deactivated elsewhere disappears
            // from the list.
            List<ClassesDeServicos> classesDeServicos = new ClassesDeServicosBO().GetListAtivos();
            this.abreSeletorPopup<DBNull>(
                Resource.String.DCCLASSEDESERVICO,
                classesDeServicos,
                (View)sender,
                (s1, e1) =>
                {
                    classe = ObjectTypeHelper.Cast<ClassesDeServicos>(e1.Parent.GetItemAtPosition(e1.Position));
                    if (classe != null) { ovTXT_Classe.Text = classe.Descricao; }
                },
                () => DBNull.Value
            );
        }

        private void PopulaListPropriedade(long? idLocal)
        {
            IVinculoImobiliarioRepository vinculoDao = VinculoImobiliarioRepository.Instance;
            // The partner id is read again from the string extra rather than from idParceiro;
            // Convert.ToInt64 of a missing extra yields 0.
            propriedadeList = vinculoDao.FindPropriedadesParceiroServico(Convert.ToInt64(this.Intent.GetStringExtra("idParceiro")), true, idLocal, true);
        }

        /// <summary>
        /// True while the time picker is considered open. A tap in that state only resets the flag
        /// and opens nothing, and the picker's two buttons also reset it.
        /// </summary>
        public bool aberto = false;
        private void ovTXT_Tempo_Click(object sender, EventArgs e)
        {
            if (aberto)
            {
                aberto = false;
                return;
            }
            aberto = true;
            int hora = 0;
            int minuto = 0;
            // An empty field opens the picker at 00:00; otherwise the text must be "H:M" digits,
            // since both halves go through Convert.ToInt32.
            if (!(sender as EditText).Text.IsNullOrEmpty())
            {
                string tempo = (sender as EditText).Text.Trim();
                hora = Convert.ToInt32(tempo.Split(':')[0]);
                minuto = Convert.ToInt32(tempo.Split(':')[1]);
            }
            // Normalizes to two digits per part, e.g. "7:5" becomes "07:05", so OnValueChange can
            // split on the colon.
            this.tempo = string.Format("{0}:{1}", hora.ToString("00"), minuto.ToString("00"));
            // Hour wheel 0–23 and minute wheel 0–59, starting at the parsed values. Passing this
            // registers OnValueChange for wheel changes, and the second button empties the field.
            NumberPickerDialog dialog = new NumberPickerDialog(
                this,
                GetString(Resource.String.TituloPicker),
                0,
                23,
                0,
                59,
                hora,
                minuto,
                (object s1, DialogClickEventArgs e1) => { aberto = false; },
                (object s1, DialogClickEventArgs e1) => { ovTXT_Tempo.Text = null; aberto = false; },
                this,
                NumberPickerDialog.DCViewUtilizacao.SERVICOATENDIMENTO);
            dialog.Show(FragmentManager, "number");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            this.Menu = menu;
            MenuInflater.Inflate(Resource.Menu.servico_atendimento_menu, menu);
            // Save and delete follow the retroactive-edit rule, and delete is also hidden for
            // planned activities.
            menu.FindItem(Resource.Id.s_aba2_menu_salvar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.s_aba2_menu_excluir).SetVisible(permiteEditarAtendimentoRetroativo && !RegraAtendimento.atendimento.PlanejamentoAtividade);
            menu.FindItem(Resource.Id.s_aba2_menu_proximo).SetVisible(true);
            // The checks run in order and later ones win. A corrective-action agenda forces save
            // on and delete off, and a linked order then hides both regardless.
            if (RegraAtendimento.AgendaAcaoCorretiva)
            {
                menu.FindItem(Resource.Id.s_aba2_menu_salvar).SetVisible(true);
                menu.FindItem(Resource.Id.s_aba2_menu_excluir).SetVisible(false);
            }
            if (PossuiPVPedido)
            {
                menu.FindItem(Resource.Id.s_aba2_menu_salvar).SetVisible(false);
                menu.FindItem(Resource.Id.s_aba2_menu_excluir).SetVisible(false);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.s_aba2_menu_excluir:
                    this.abreConfirmacao(
                        ref builder,
                        Resource.String.Excluir,
                        Resource.String.ExcluirMensagem,
                        (object s1, DialogClickEventArgs e1) =>
                        {
                            // The history entry is written before the delete is attempted, so it
                            // is recorded even if the rules layer refuses the deletion.
                            new FluxoDeAtividadeAcompanhamentoHistoricoBO().SalvarHistoricoFluxo(idServicoAtendimento, FluxoDeAtividadeEtapaAtividadeAtividade.Servico, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Excluido);
                            Tuple<bool, string> result;
                            // The bool flag is the negation of EmFluxo, the same choice used when
                            // loading and saving.
                            if (EmFluxo)
                                result = RegraServicoAtendimento.Excluir(idServicoAtendimento, false, servicoAtendimento.IDOportunidade_Servico);
                            else
                                result = RegraServicoAtendimento.Excluir(idServicoAtendimento, true,
                                                                         servicoAtendimento.IDOportunidade_Servico);
                            DCUtils.MostraMensagem(string.Empty, result.Item2, DCMessagePosition.BOTTOM);
                            if (result.Item1)
                            {
                                // Result -1 is Android's Ok result; the screen closes only when
                                // the delete succeeded.
                                this.SetResult((global::Android.App.Result)(-1));
                                this.Finish();
                            }
                        },
                        (object s2, DialogClickEventArgs e2) => { });
                    break;
                case Resource.Id.s_aba2_menu_proximo:
                    // Moves to the image screen with the id as a string extra. Nothing is saved
                    // first, so unsaved edits here are not written.
                    var intent = new Intent(this, typeof(InserirServicoAtendimentoImagemActivity));
                    intent.PutExtra("idServicoAtendimento", idServicoAtendimento.ToString());
                    intent.PutExtra("EmFluxo", EmFluxo);
                    intent.PutExtra("PossuiPVPedido", PossuiPVPedido);
                    this.StartActivityForResult(intent, 0);
                    break;
                case Resource.Id.s_aba2_menu_salvar:
                    // On success the caller gets Ok plus the id as a long extra under the key
                    // "IDServicoAtendimento", which differs in case from the incoming key.
                    if (Salvar())
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_SALVO, DCMessagePosition.BOTTOM);
                        var resultIntent = new Intent();
                        resultIntent.PutExtra("IDServicoAtendimento", idServicoAtendimento);
                        this.SetResult((global::Android.App.Result)(-1), resultIntent);
                        this.Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Results from the image screen only reach the base class; nothing on this screen is
        /// refreshed.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Shows the service being edited: its time, note, season, site, property, class, mileage,
        /// opportunity and, with the products section on, the executed quantity and billing flag.
        /// </summary>
        private void PreencheCampos()
        {
            // The time string is copied only when non-empty, so a service without a time keeps the
            // "00:00" default.
            if (!string.IsNullOrEmpty(servicoAtendimento.tempo))
                tempo = servicoAtendimento.tempo;
            ovTXT_Descricao.Text = servicoAtendimento.servico_descricao;
            ovTXT_Tempo.Text = servicoAtendimento.tempo;
            ovTXT_Observacao.Text = servicoAtendimento.observacao;
            ovTXT_Quilometragem.Text = servicoAtendimento.Quilometragem?.ToString();

            if (servicoAtendimento.idSafra != null)
            {
                // Looks up the season again by id and falls back to the stored description when
                // the lookup returns null.
                Safra = SafraRepository.Instance.RetornaSafraPorId((long)servicoAtendimento.idSafra);
                ovTXT_Safra.Text = Safra?.descricao ?? servicoAtendimento.safra_descricao;
            }

            if (servicoAtendimento.idLocal != null)
            {
                // The site object is rebuilt from the stored id and description without a query;
                // when the service has no site, a sole available site is chosen instead.
                Local = new Local { idLocal = (long)servicoAtendimento.idLocal, descLocal = servicoAtendimento.local_descricao };
                ovTXT_Local.Text = servicoAtendimento.local_descricao;
            }
            else
            {
                PreencheSeletorLocal();
            }

            if (servicoAtendimento.idVinculoImobiliario != null)
            {
                propriedade = VinculoImobiliarioRepository.Instance.findVinculoImobiliario((long)servicoAtendimento.idVinculoImobiliario);
                ovTXT_Propriedade.Text = propriedade?.propriedade_descricao ?? servicoAtendimento.propriedade_descricao;
            }

            if (servicoAtendimento.idClasseDeServico != null)
            {
                // Matches only among active classes, so an inactive class shows its stored
                // description while the class field stays null.
                classe = new ClassesDeServicosBO().GetListAtivos().FirstOrDefault(c => c.IDClassesDeServicos == servicoAtendimento.idClasseDeServico);
                ovTXT_Classe.Text = classe?.Descricao ?? servicoAtendimento.classe_descricao;
            }

            // The opportunity is resolved through the attendance's partner list, and it is skipped
            // when no attendance is set.
            if (servicoAtendimento.IDOportunidade_Servico != null && RegraAtendimento.atendimento != null)
            {
                oportunidadeList = oportunidadeDAO.GetOportunidadesServico(RegraAtendimento.atendimento.idParceiro);
                this.oportunidade = oportunidadeList.FirstOrDefault(o => o.IDOportunidade == servicoAtendimento.IDOportunidade_Servico);
                ovTXT_Oportunidade.Text = this.oportunidade != null ? oportunidade.DescricaoComSituacao : string.Empty;
            }

            if (SERVICO_MOSTRA_ABA_PRODUTOS)
            {
                // A stored quantity of 0 is shown as 1, and the billing box is checked only when
                // the stored flag equals 1.
                ovTXT_QuantidadeExecutados.Text = (servicoAtendimento.QuantidadeExecutados == 0 ? 1 : servicoAtendimento.QuantidadeExecutados).ToString();
                ovCB_ParaCobranca.Checked = servicoAtendimento.ParaCobranca == 1;
            }
        }

        /// <summary>
        /// Validates the form and the note's length limits, copies the screen into the service and
        /// saves it: to the database inside a workflow, into the open visit otherwise.
        /// </summary>
        private bool Salvar()
        {
            try
            {
                if (!fv.Validate(FormElements))
                    return false;

                // Length is measured after trimming, so surrounding spaces never count toward
                // either limit. For example, with a minimum of 20, "  short text  " counts 10 and
                // is rejected.
                int caracteres = ovTXT_Observacao.Text.Trim().Length;
                if ((SERVICO_OBS_QTDE_CARACTERES_MINIMA > 0 && caracteres < SERVICO_OBS_QTDE_CARACTERES_MINIMA)
                    || (SERVICO_OBS_QTDE_CARACTERES_MAXIMA > 0 && caracteres > SERVICO_OBS_QTDE_CARACTERES_MAXIMA))
                {
                    DCUtils.MostraMensagem(string.Empty, GetTextObservacao(caracteres), DCMessagePosition.BOTTOM);
                    return false;
                }

                // Fields are copied from the screen into the loaded service object, so a failed
                // save below still leaves these changes in memory.
                servicoAtendimento.tempo = ovTXT_Tempo.Text.Trim();
                servicoAtendimento.observacao = ovTXT_Observacao.Text.Trim();
                servicoAtendimento.IDOportunidade_Servico = this.oportunidade?.IDOportunidade;
                servicoAtendimento.idSafra = Safra?.idSafra;
                servicoAtendimento.safra_descricao = Safra?.descricao;
                servicoAtendimento.idLocal = Local?.idLocal;
                servicoAtendimento.local_descricao = Local?.descLocal;
                servicoAtendimento.Quilometragem = ovTXT_Quilometragem.Text.ToDecimal();
                // Property and class are overwritten only when something was selected or loaded,
                // so a null selection keeps the service's existing values.
                if (this.propriedade != null)
                {
                    servicoAtendimento.idPropriedade = this.propriedade.idPropriedade;
                    servicoAtendimento.idVinculoImobiliario = this.propriedade.idVinculoImobiliario;
                    servicoAtendimento.propriedade_descricao = this.propriedade.propriedade_descricao;
                }
                if (this.classe != null)
                {
                    servicoAtendimento.idClasseDeServico = this.classe.IDClassesDeServicos;
                    servicoAtendimento.classe_descricao = this.classe.Descricao;
                }
                if (SERVICO_MOSTRA_ABA_PRODUTOS)
                {
                    // Non-numeric text is stored as 1, matching the display default.
                    servicoAtendimento.QuantidadeExecutados = ovTXT_QuantidadeExecutados.Text.ToInt() ?? 1;
                    servicoAtendimento.ParaCobranca = ovCB_ParaCobranca.Checked ? 1 : 0;
                }

                // Saves to the database inside a workflow (false) or into the open attendance
                // otherwise (true), the same choice used when loading and deleting.
                Tuple<bool, string> resultado = RegraServicoAtendimento.SalvarOuAtualizar(servicoAtendimento, !EmFluxo);
                if (!resultado.Item1)
                {
                    DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.BOTTOM);
                    return false;
                }
                // Keeps the previous id when the rules layer left the service id null.
                idServicoAtendimento = servicoAtendimento.idServicoAtendimento ?? idServicoAtendimento;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported with its message and counts as a failed save, so the
                // screen stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
                return false;
            }
        }

        /// <summary>
        /// Reports whether the screen differs from the loaded service. Null text fields compare as
        /// empty strings and a missing opportunity as -1, while property and class count only when
        /// one is selected.
        /// </summary>
        private bool AlterouRegistro()
        {
            if ((servicoAtendimento.tempo ?? string.Empty) != ovTXT_Tempo.Text.Trim()) return true;
            if ((servicoAtendimento.observacao ?? string.Empty) != ovTXT_Observacao.Text.Trim()) return true;
            if (!(servicoAtendimento.IDOportunidade_Servico ?? -1).Equals(this.oportunidade?.IDOportunidade ?? -1)) return true;
            if (servicoAtendimento.idSafra != Safra?.idSafra) return true;
            if (servicoAtendimento.idLocal != Local?.idLocal) return true;
            if (servicoAtendimento.Quilometragem != ovTXT_Quilometragem.Text.ToDecimal()) return true;
            if (this.propriedade != null && servicoAtendimento.idPropriedade != this.propriedade.idPropriedade) return true;
            if (this.classe != null && servicoAtendimento.idClasseDeServico != this.classe.IDClassesDeServicos) return true;
            if (SERVICO_MOSTRA_ABA_PRODUTOS)
            {
                // ToInt returns null for blank text, and a null never equals the stored int, so an
                // empty quantity counts as a change.
                if (servicoAtendimento.QuantidadeExecutados != ovTXT_QuantidadeExecutados.Text.ToInt()) return true;
                if (servicoAtendimento.ParaCobranca != (ovCB_ParaCobranca.Checked ? 1 : 0)) return true;
            }
            return false;
        }

        private void PreencheSeletorLocal()
        {
            // Without an attendance nothing is preselected, matching the null check in
            // PreencheCampos.
            if (RegraAtendimento.atendimento == null)
            {
                return;
            }

            if (EXIBIR_LOCAL_SERVICO)
            {
                List<Local> localList = ParceiroRepository.Instance.findLocaisDoParceiroNovaPropriedade_CadastroServico(idParceiro ?? -1, Contexto.Instance.IDUsuario);

                long? idlocal = null;

                // Preselects only when exactly one site is available; zero or several sites leave
                // the field empty for the user.
                if (localList != null && localList.Count == 1)
                {
                    idlocal = localList.Select(c => c.idLocal).FirstOrDefault();
                }

                if (idlocal != null)
                {
                    Local = localList.Where(c => c.idLocal == idlocal).FirstOrDefault();
                    ovTXT_Local.Text = Local.descLocal;
                }
            }
        }

        public void OnValueChange(NumberPicker picker, int oldVal, int newVal)
        {
            try
            {
                if (picker.Id == Resource.Id.NumberPickerHora)
                {
                    // tempo keeps the "HH:MM" set when the picker opened and rebuilt here; each wheel
                    // replaces its own half, e.g. hour 7 on "00:30" gives "07:30".
                    tempo = string.Format("{0}:{1}", newVal.ToString("00"), tempo.Split(':')[1]);
                }
                // Same rebuild for the minute wheel, which keeps the hour half, e.g. minute 5 on
                // "07:30" gives "07:05".
                if (picker.Id == Resource.Id.NumberPickerMinuto)
                {
                    tempo = string.Format("{0}:{1}", tempo.Split(':')[0], newVal.ToString("00"));
                }
                // The field is rewritten after every wheel change, so closing the dialog needs no
                // extra step to apply the value.
                ovTXT_Tempo.Text = tempo;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Builds the counter text in three parts joined by spaces: typed count with the minimum,
        /// then the maximum part, which is empty when no maximum is set, then a closing word.
        /// </summary>
        private string GetTextObservacao(int quantidadeCaracteresInseridos)
        {
            return $"{TZ.MSG_VALIDARCONSIDERACOES(new string[] { quantidadeCaracteresInseridos.ToString(), SERVICO_OBS_QTDE_CARACTERES_MINIMA.ToString() })} " +
                   $"{(SERVICO_OBS_QTDE_CARACTERES_MAXIMA == 0 ? "" : TZ.MSG_MSG_VALIDARCONSIDERACOESMAX(new string[] { SERVICO_OBS_QTDE_CARACTERES_MAXIMA.ToString() }))} " +
                   TZ.TXT_CARACTERES();
        }

        public decimal MaisQuantidade(decimal quantidade)
        {
            return AlteraQuantidade(quantidade, "AUMENTA");
        }
        public decimal MenosQuantidade(decimal quantidade)
        {
            return AlteraQuantidade(quantidade, "DIMINUI");
        }
        /// <summary>
        /// Plus always adds 1. Minus subtracts 1 only above 1, so 3 gives 2, 1 stays 1, and 1.5
        /// gives 0.5. Any other operation string returns the value unchanged.
        /// </summary>
        public decimal AlteraQuantidade(decimal quantidade, string TipoAlteracao)
        {
            if (TipoAlteracao.Equals("AUMENTA"))
            {
                quantidade = quantidade + 1;
            }
            if (quantidade <= 1 && TipoAlteracao.Equals("DIMINUI"))
            {
                return quantidade;
            }
            if (TipoAlteracao.Equals("DIMINUI"))
            {
                quantidade = quantidade - 1;
            }
            return quantidade;
        }
        public override void OnBackPressed()
        {
            // Back always reports Ok with the current id, whether or not anything was saved.
            var resultIntent = new Intent();
            resultIntent.PutExtra("IDServicoAtendimento", idServicoAtendimento);
            this.SetResult((global::Android.App.Result)(-1), resultIntent);
            base.OnBackPressed();
        }
    }
}
