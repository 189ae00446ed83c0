/*
 * Shows an Android screen that lists the producers or partners for the current safra and partner
 * type, and creates or reuses the day's visit when the user acts on one of them.
 * PreencheListProdutores loads rows through SelecionaRegistros and sorts them with
 * OrdenarListaProdutores. A tap calls abreTela, which goes through abrirTelaIntent into
 * CriaAtendimento; that first offers to link a pending schedule and then calls itself again to
 * fill in and save the visit. All of these steps share the static RegraAtendimento.atendimento,
 * the static acoes list and ultimaPosicao. OnActivityResult fills in the visit's local and reloads
 * the list. OnDestroy updates the linked schedule's status and drops a visit that recorded no
 * activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.agenda;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.controlesanitario;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimentoprodutor;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.produtor;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Regras.regras;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.tipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro;
using Microcharts;
using Microcharts.Droid;
using OsmSharp.Math.Geo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao;
using static com.pelnedex.crm.arquitetura.cm.geral.DCParametro;
using static com.pelnedex.crm.arquitetura.cm.geral.MobileContext;
using static com.pelnedex.crm.utils.DataUtils;
using global::com.pelnedex.crm.activities.colheita;
using global::com.pelnedex.crm.activities.controlesanitario;
using global::com.pelnedex.crm.activities.plantio;
using global::com.pelnedex.crm.activities.planosafra;
using global::com.pelnedex.crm.activities.propriedade;
using global::com.pelnedex.crm.activities.questionario;
using global::com.pelnedex.crm.activities.rebanholeiteiro;
using global::com.pelnedex.crm.activities.servicoatendimento;
using global::com.pelnedex.crm.activities.vistoria;
using global::com.pelnedex.crm.adapters.atendimento;
using global::com.pelnedex.crm.arquitetura.regras.agenda;
using global::com.pelnedex.crm.arquitetura.regras.atendimento;
using global::com.pelnedex.crm.arquitetura.regras.controlesanitario;
using global::com.pelnedex.crm.arquitetura.repository.atendimento;
using global::com.pelnedex.crm.arquitetura.repository.atendimentoprodutor;
using global::com.pelnedex.crm.arquitetura.repository.configuracao;
using global::com.pelnedex.crm.arquitetura.repository.controlesanitario;
using global::com.pelnedex.crm.arquitetura.repository.parceiro;
using global::com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using global::com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using global::com.pelnedex.crm.arquitetura.repository.usuario;
using global::com.pelnedex.crm.domain.agenda;
using global::com.pelnedex.crm.domain.produtor;
using global::com.pelnedex.crm.domain.atendimento;
using global::com.pelnedex.crm.domain.configuracao;
using global::com.pelnedex.crm.domain.safra;
using global::com.pelnedex.crm.domain.tipoatendimento;
using global::com.pelnedex.crm.services.location;
using global::com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.activities.ocorrenciaidentificada;
using com.pelnedex.crm.activities.ocorrenciamultipla;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place, so rotating the device keeps the
    /// chosen safra, visit type and filters instead of recreating the activity.
    /// </summary>
    [Activity(Label = "AtendimentoProdutorActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AtendimentoProdutorActivity : CRMActivity
    {
        #region Atributos

        /// <summary>
        /// Set by OnCreateOptionsMenu and null until then; HabilitaOuDesabilitaComponentes stops
        /// before the menu items while it is null.
        /// </summary>
        private IMenu menu;

        /// <summary>
        /// These fields only hold the repositories' Instance references; nothing below replaces
        /// them.
        /// </summary>
        private SafraRepository safraDAO = SafraRepository.Instance;
        private TipoParceiroRepository tipoParceiroDAO = TipoParceiroRepository.Instance;
        private AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        private AtendimentoProdutorRepository atendimentoProdutorDAO = AtendimentoProdutorRepository.Instance;
        private AgendaRepository agendaDAO = AgendaRepository.Instance;
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private UsuarioRepository usuarioDAO = UsuarioRepository.Instance;
        private LocalRepository localDAO = LocalRepository.Instance;
        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private TipoAtendimentoRepository tipoAtendimentoDAO = TipoAtendimentoRepository.Instance;

        /// <summary>
        /// Reloaded from the repository each time the safra selector is opened.
        /// </summary>
        private List<Safra> safraList;
        /// <summary>
        /// The chosen safra filter. Null means no filter and is sent as -1 to the producer query.
        /// It is also required by the multiple-harvest and multiple-occurrence menu items, and its
        /// id is forwarded as the idSafra extra.
        /// </summary>
        private Safra safra;
        /// <summary>
        /// The producer of the previous abreTela call. When the next call is for a different
        /// idparceiro, the chosen visit type and the skip-confirmation flag are cleared.
        /// </summary>
        private Produtor ultimoProdutor;

        private List<TipoParceiro> tipoParceiroList;
        /// <summary>
        /// Null means no partner-type filter, sent as -1 to the producer query.
        /// </summary>
        private TipoParceiro tipoParceiro;

        /// <summary>
        /// Rows from the last load, already sorted. It is narrowed to a single partner when the
        /// screen came from a schedule, and the totals dialog sums over it.
        /// </summary>
        private List<Produtor> produtorList;
        /// <summary>
        /// Taken from the idViagem extra. New visits are stamped with it and added to the trip's
        /// in-memory list, and it narrows the search for today's existing visit.
        /// </summary>
        private long? idViagem;
        /// <summary>
        /// Comes from the idAgenda extra. CriaAtendimento also sets it for a moment while linking a
        /// chosen schedule and clears it back to null afterwards.
        /// </summary>
        private long? idAgenda;

        /// <summary>
        /// Loaded by CarregaParametros. When true, abreTela reuses today's visit without asking
        /// whether to insert a new one.
        /// </summary>
        public bool restringirUmAtendimentoPorDia = false;

        // Relaciona Tipo de Atendimento
        private TipoAtendimento tipoAtendimento;
        private string descricaoAtendimento;
        /// <summary>
        /// Forwarded as the idTipoAtendimento extra; it stays 0 until a type is picked in a popup.
        /// </summary>
        private long idTipoAtendimento;
        /// <summary>
        /// Once true, later actions on the same producer skip the confirmation about inserting a
        /// new visit. It is reset when another producer is chosen.
        /// </summary>
        private bool ignorarNovoAtendimento = false;

        // Exibir por () 
        private List<OrderBy> exibirPorList;
        /// <summary>
        /// The current ordering; IdOrderBy 1, 2 and 3 select the cases in OrdenarListaProdutores.
        /// </summary>
        private OrderBy exibirPor;
        /// <summary>
        /// Set only on the mandatory-visits entry, and forwarded as the IDServico extra only while
        /// that entry's extra is present.
        /// </summary>
        private long? IDServico = null;

        /// <summary>
        /// The row to reselect after a reload, where -1 means none. Being static, it would outlive
        /// a previous instance, which is why OnCreate resets it.
        /// </summary>
        public static int ultimaPosicao = -1;
        /// <summary>
        /// Actions shown in the action selector. The list is static and only ever appended to, so
        /// setting it to null is how callers start a fresh list.
        /// </summary>
        private static List<ItemSeletorAcao> acoes = null;

        /// <summary>
        /// Read from the Contexto singleton on every access rather than cached.
        /// </summary>
        private long IDUsuario { get { return Contexto.Instance.IDUsuario; } }

        private long IDFilial { get { return Contexto.Instance.IDFilial; } }

        /// <summary>
        /// True when the visit being created is not tied to a pending schedule. Callers then open
        /// the target screen themselves; otherwise the schedule flow in CriaAtendimento opens it.
        /// </summary>
        public bool SemAgenda { get; private set; }

        /// <summary>
        /// Built on each read from MobileContext, given the lbl_parceiro string, and used in the
        /// partner-type label and the popup title.
        /// </summary>
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.lbl_parceiro)); } }

        /// <summary>
        /// Reads the configuration on every access; when the configuration or its Valor is null the
        /// title falls back to the literal text.
        /// </summary>
        private string NOMENCLATURA_COLHEITA_MULTIPLA { get { return new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.COLHEITA_DESCRICAO_MENU)?.Valor ?? "Colheita Múltipla"; } }

        #endregion Atributos

        /// <summary>
        /// Passes the title resource to CRMActivity.
        /// </summary>
        public AtendimentoProdutorActivity() : base(Resource.String.actAtendimentoProdutor_titulo) { }

        #region Componentes de Tela

        /// <summary>
        /// Each property calls FindViewById on every access, so it returns null before
        /// SetContentView has run; HabilitaOuDesabilitaComponentes checks for that.
        /// </summary>
        private ListView ovLV_AtendimentoProdutor => FindViewById<ListView>(Resource.Id.ovLV_AtendimentoProdutor);
        private TextView ovTXT_Safra => FindViewById<TextView>(Resource.Id.ovTXT_Safra);
        private TextView ovTXT_ExibirPor => FindViewById<TextView>(Resource.Id.ovTXT_ExibirPor);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);
        private TextView ovTXT_TipoParceiro => FindViewById<TextView>(Resource.Id.ovTXT_TipoParceiro);
        private TextView ovLBL_TipoParceiro => FindViewById<TextView>(Resource.Id.ovLBL_TipoParceiro);

        #endregion Componentes de Tela

        /// <summary>
        /// Order of steps: the optional mandatory-visits shortcut, then base setup, an early exit
        /// while closing, the layout, parameters and selectors, and finally the list load, narrowed
        /// to one partner when an idAgenda extra is present.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            #region Navegador Por Agenda
            // Entry from mandatory visits. It runs before base.OnCreate and opens the service
            // screen straight away for the given partner, forwarding the service id on the
            // produtor. The list is loaded without a position to reselect.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDServicoVisitasObrigatorias")))
            {
                // Both extras are parsed with Convert.ToInt64, which throws on text that is not
                // numeric.
                var IdParceiro = Convert.ToInt64(Intent.GetStringExtra("IDParceiro"));
                IDServico = Convert.ToInt64(Intent.GetStringExtra("IDServico"));
                Produtor produtor = new Produtor();
                acoes = null;
                
                // Starts the list load without awaiting it. The null partner skips the
                // sanitary-control and schedule narrowing steps.
                PreencheListProdutores(IDParceiroAtendimento: null);
                produtor = atendimentoProdutorDAO.GetProdutor(IdParceiro);
                // The service id is cast to decimal because that is the type of the servicos
                // field.
                produtor.servicos = (decimal)IDServico;
                // The shared visit's partner is set before abreTela, because
                // PreencheListProdutores later looks rows up by this value.
                // RegraAtendimento.atendimento must already exist at this point.
                RegraAtendimento.atendimento.idParceiro = produtor.idparceiro;
                abreTela(TipoAtendimentoProdutor.servico, produtor);
            }
            #endregion

            base.OnCreate(bundle);

            // Stops before the layout is inflated when the base class reports the activity is
            // closing.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.AtendimentoProdutorLayout);

            this.ovTXT_Safra.Enabled = true;

            // Clears any position left over from an earlier instance, because the field is static.
            ultimaPosicao = -1;

            #region Parâmetros

            // This local shadows the descricaoAtendimento field. The title changes only when the
            // branch parameter holds text.
            var descricaoAtendimento = GetParameterValue(PARAM_DESCRICAOATENDIMENTO_PRODUTOR, IDFilial);
            if (!string.IsNullOrEmpty(descricaoAtendimento))
            {
                this.Title = descricaoAtendimento;
            }
            #endregion

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idViagem")))
            {
                idViagem = Convert.ToInt64(Intent.GetStringExtra("idViagem"));
            }

            this.ovTXT_Safra.Click += ovTXT_Safra_Click;
            this.ovTXT_ExibirPor.Click += ovTXT_ExibirPor_Click;
            this.ovTXT_TipoParceiro.Click += OvTXT_TipoParceiro_Click;

            // Schedule date is the default ordering; the ids 1 to 3 must match the cases in
            // OrdenarListaProdutores.
            exibirPor = new OrderBy(1, "Data de Agenda");
            exibirPorList = new List<OrderBy> { exibirPor, new OrderBy(2, "Data de Atendimento"), new OrderBy(3, "Ordem Alfabética") };

            ovTXT_ExibirPor.Text = exibirPor.Label;
            ovLBL_TipoParceiro.Text = GetString(Resource.String.actAtendimentoProdutor_lblTipoParceiro) + " " + nomenclaturaParceiro;

            // Parameters load before the list, so the one-visit-per-day rule is known before any
            // tap reaches abreTela.
            CarregaParametros();

            // Schedule entry: the partner id is passed so the list is narrowed to that single
            // partner and its sanitary-control count is filled.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idAgenda")))
            {
                this.idAgenda = Convert.ToInt64(Intent.GetStringExtra("idAgenda"));
                var idParceiroAtendimento = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
                PreencheListProdutores(IDParceiroAtendimento: Convert.ToInt32(idParceiroAtendimento));
            }
            else
            {
                PreencheListProdutores();
            }
        }

        /// <summary>
        /// The flag is true only when the parameter is exactly "1". Any exception while reading it
        /// leaves the flag at false.
        /// </summary>
        private void CarregaParametros()
        {
            try
            {
                //Restringir um atendimento por dia
                restringirUmAtendimentoPorDia = "1".Equals(GetParameterValue("RESTRINGIR_UM_ATENDIMENTO_DIA", IDFilial, true));
            }
            catch { }
        }

        #region Componenentes

        /// <summary>
        /// Queries the group's safras for today's date off the UI thread, then opens the picker.
        /// Picking a safra reloads the list filtered by it, and closing the picker removes the
        /// filter.
        /// </summary>
        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            await DroidUtils.ExecuteTask(() =>
            {
                return safraList = safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), Contexto.Instance.DataHoraAtual.Date, false);
            });

            abreSeletorPopup<DBNull>(Resource.String.actAtendimentoProdutor_lblSafra, safraList, sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    // The cast may give null; the label then keeps its old text, but the list
                    // still reloads with the null filter.
                    safra = ObjectTypeHelper.Cast<Safra>(item);
                    if (safra != null)
                    {
                        ovTXT_Safra.Text = safra.descricao;
                    }
                    PreencheListProdutores();
                },
                () => { return DBNull.Value; },
                eventoFechar: delegate (object s1, DialogClickEventArgs e1)
                {
                    // Closing without a choice clears the safra filter, and the reload then
                    // queries with -1.
                    safra = null;
                    PreencheListProdutores();
                });
        }

        /// <summary>
        /// Changing the ordering only re-sorts the rows already in memory through
        /// AtualizaListaProdutores; it sends no new query.
        /// </summary>
        private void ovTXT_ExibirPor_Click(object sender, EventArgs e)
        {
            abreSeletorPopup("Exibir por", exibirPorList, sender,
                delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    exibirPor = ObjectTypeHelper.Cast<OrderBy>(item);
                    if (exibirPor != null)
                    {
                        ovTXT_ExibirPor.Text = exibirPor.Label;
                    }
                    AtualizaListaProdutores();
                },
                () => { return DBNull.Value; });
        }

        private async void OvTXT_TipoParceiro_Click(object sender, EventArgs e)
        {
            // The partner-type list is queried again on every click.
            await DroidUtils.ExecuteTask(() => { return tipoParceiroList = tipoParceiroDAO.findTipoParceiro(); });

            abreSeletorPopup(GetString(Resource.String.actAtendimentoProdutor_lblTipoParceiro) + " " + nomenclaturaParceiro,
                tipoParceiroList, sender, delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    tipoParceiro = ObjectTypeHelper.Cast<TipoParceiro>(item);
                    if (tipoParceiro != null)
                    {
                        ovTXT_TipoParceiro.Text = tipoParceiro.descricao;
                    }
                    PreencheListProdutores();
                },
                () => { return DBNull.Value; },
                eventoFechar: delegate (object s1, DialogClickEventArgs e1)
                {
                    // Closing this picker clears both the partner type and the safra filter before
                    // the reload.
                    tipoParceiro = null;
                    safra = null;
                    PreencheListProdutores();
                });
        }

        #endregion Componenentes

        /// <summary>
        /// Missing filters are sent as -1, and the second argument is always -1. The result is
        /// stored in produtorList and then sorted in the current order.
        /// </summary>
        private async Task<List<Produtor>> SelecionaRegistros()
        {
            produtorList = await atendimentoProdutorDAO.findProdutoresDaSafra(safra?.idSafra ?? -1, -1, tipoParceiro?.idTipoParceiro ?? -1);
            produtorList = OrdenarListaProdutores();

            return produtorList;
        }

        /// <summary>
        /// Requires the adapter already set by PreencheListProdutores, because the cast to
        /// AtendimentoProdutorAdapter would fail otherwise. It pushes the re-sorted list into that
        /// adapter and clears the row to reselect.
        /// </summary>
        private void AtualizaListaProdutores()
        {
            ultimaPosicao = -1;
            ((AtendimentoProdutorAdapter)ovLV_AtendimentoProdutor.Adapter).UpdateList(OrdenarListaProdutores());
        }

        /// <summary>
        /// Sorts produtorList with LINQ, so every case returns a new list and leaves the source
        /// untouched.
        /// </summary>
        private List<Produtor> OrdenarListaProdutores()
        {
            switch (exibirPor.IdOrderBy)
            {
                case 1://Data de Agenda
                    // Rows with a schedule date come first, oldest date first, then by name. For
                    // example, dates on day 10, day 5 and none sort as day 5, day 10, none.
                    return produtorList.OrderByDescending(x => x.dataUltimaAgenda.HasValue).ThenBy(x => x.dataUltimaAgenda).ThenBy(x=>x.nome).ToList();
                case 2://Data de Atendimento
                    // Partners with a visit come first, newest first. The date and the stored time
                    // text are combined into one DateTime, so two visits on the same day are
                    // ordered by time. Parsing uses a fixed culture, and the hour text must be
                    // parseable.
                    return produtorList.OrderByDescending(x => x.dataUltimoAtendimento.HasValue)
                        .ThenByDescending(x => x.dataUltimoAtendimento.HasValue ? DateTime.Parse(x.dataUltimoAtendimento.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + x.horaUltimoAtendimento, CultureInfo.InvariantCulture) : x.dataUltimoAtendimento).ThenBy(x => x.nome).ToList();
                // Handles id 3 and any other id.
                default://Ordem Alfabética
                    return produtorList.OrderBy(x => x.nome).ToList();
            }
        }

        /// <summary>
        /// Disables the selectors, loads and sorts the rows, optionally handles one partner, binds
        /// a new adapter, toggles the empty message, reselects the stored row and re-enables the
        /// controls.
        /// </summary>
        private async void PreencheListProdutores(long? IDParceiroAtendimento = null, int? UltimaPosicao = null)
        {
            HabilitaOuDesabilitaComponentes(false);
            SetProgressBarIndeterminateVisibility(true);

            await SelecionaRegistros();

            // The sanitary-control lookup matches on the shared visit's idParceiro, not on the
            // IDParceiroAtendimento argument.
            if (IDParceiroAtendimento != null)
            {
                var produtorSelecionado = produtorList.Where(o => o.idparceiro == RegraAtendimento.atendimento.idParceiro).FirstOrDefault();

                if (produtorSelecionado != null)
                {
                    if (produtorSelecionado.controleSanitario == null)
                    {
                        // Counts only the pending entries, with a null list counting as 0. The
                        // pending flag is true when the count is above 0, and the count is
                        // computed only while controleSanitario is still null.
                        var listaControleSanitarioPendente = ControleSanitarioRebanhoRepository.Instance.GetControleSanitarioRebanhoPorParceiro(produtorSelecionado.idparceiro);
                        produtorSelecionado.controleSanitario = listaControleSanitarioPendente?.Where(cs => cs.Pendente).Count() ?? 0;
                        produtorSelecionado.controleSanitario_pendente = produtorSelecionado.controleSanitario > 0 ? true : false;
                    }

                }


                // Narrowing happens only on the schedule entry; otherwise the partner id just goes
                // to the adapter.
                if (idAgenda != null)
                {
                    produtorList = produtorList.Where(o => o.idparceiro == IDParceiroAtendimento).ToList();
                }
            }

            // A new adapter replaces the old one on every load and receives the partner to
            // highlight.
            ovLV_AtendimentoProdutor.Adapter = new AtendimentoProdutorAdapter(this, produtorList, IDParceiroAtendimento);
            ovEmptyMessage.Visibility = ovLV_AtendimentoProdutor.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            // A position passed by the caller overrides the stored one.
            if (UltimaPosicao != null && UltimaPosicao != null)
            {
                ultimaPosicao = (int)UltimaPosicao;
            }

            // Scrolls to the stored row and fires its click again, so the row's handler runs once
            // more after the reload.
            ovLV_AtendimentoProdutor.SetSelection(ultimaPosicao);
            ovLV_AtendimentoProdutor.PerformItemClick(ovLV_AtendimentoProdutor, ultimaPosicao, ovLV_AtendimentoProdutor.GetItemIdAtPosition(ultimaPosicao));

            HabilitaOuDesabilitaComponentes(true);
            SetProgressBarIndeterminateVisibility(false);
        }

        /// <summary>
        /// Stops at the first view or menu that is still null. OnCreateOptionsMenu calls it again
        /// with true once the menu exists, so the menu items get enabled then.
        /// </summary>
        private void HabilitaOuDesabilitaComponentes(bool Habilitar)
        {
            if (ovTXT_Safra == null)
            {
                return;
            }

            this.ovTXT_Safra.Enabled = Habilitar;

            if (ovTXT_ExibirPor == null)
            {
                return;
            }

            this.ovTXT_ExibirPor.Enabled = Habilitar;

            if (menu == null)
            {
                return;
            }

            menu.FindItem(Resource.Id.menu_colheita_multipla).SetEnabled(Habilitar);
            menu.FindItem(Resource.Id.menu_ocorrencia_multipla).SetEnabled(Habilitar);
            menu.FindItem(Resource.Id.menu_servico_multiplo).SetEnabled(Habilitar);
            menu.FindItem(Resource.Id.menu_totais).SetEnabled(Habilitar);
        }

        #region eventos da activity

        /// <summary>
        /// Results from screens started with REQUEST_ATENDIMENTO_COMPRA skip the local lookup and
        /// the saving of dependents. Every other result makes sure the shared visit has a local,
        /// then saves the visit and its dependents.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode != DCRequestCode.REQUEST_ATENDIMENTO_COMPRA)
            {
                // A local is looked for in this order: the first dependent that has one, the
                // partner's default local for this user, then the user's local linked to the
                // partner. Each step returns -1 when it finds nothing.
                if (RegraAtendimento.atendimento.idLocal == null)
                {
                    var idLocal = RegraAtendimento.GetIDLocalDoPrimeiroDependenteEncontrado();

                    if (idLocal == -1) // Pega o local do usuário
                    {
                        idLocal = parceiroDAO.GetIDLocalPadrao(RegraAtendimento.atendimento.idParceiro, IDUsuario);
                        if (idLocal == -1)
                        {
                            idLocal = usuarioDAO.GetIDLocalUsuario_VincularAtendimentoProdutor(RegraAtendimento.atendimento.idParceiro);
                        }
                    }

                    if (idLocal != -1)
                    {
                        RegraAtendimento.atendimento.idLocal = idLocal;
                        RegraAtendimento.atendimento.endereco = localDAO.GetPorID(idLocal)?.endereco;

                        // The visit takes the first purchase group found for this partner and
                        // local, or null when there is none.
                        var grupoDeCompraParceiro = new CRM.Regras.regras.GrupoDeCompraParceiroBO().GetGruposDeCompraPorParceiroELocal(RegraAtendimento.atendimento.idParceiro, RegraAtendimento.atendimento.idLocal);

                        if (grupoDeCompraParceiro.Count > 0)
                        {
                            RegraAtendimento.atendimento.IDGrupoDeCompra = grupoDeCompraParceiro[0].IDGrupoDeCompra;
                        }
                        else
                        {
                            RegraAtendimento.atendimento.IDGrupoDeCompra = null;
                        }
                    }

                    // The visit is saved even when no local was found, but the local lookup runs
                    // only while idLocal is null.
                    RegraAtendimento.SalvarOuAtualizar(RegraAtendimento.atendimento);
                }

                AtendimentoActivity.ReferenciaImagens();
                RegraAtendimento.SalvarOuAtualizarDependentes();
            }

            // When the flag is set, the list reloads around the visit's partner, and the flag is
            // cleared so a later result does not reload again.
            if (DCStatics.salvouRegistro)
            {
                PreencheListProdutores(IDParceiroAtendimento: RegraAtendimento.atendimento.idParceiro);
                DCStatics.salvouRegistro = false;
            }

            // Back from the service screen: the action list starts fresh and ExibeAcao(null)
            // rebuilds and reopens the selector.
            if (requestCode == DCRequestCode.ACTIVITY_INSERIR_SERVICO_ATENDIMENTO)
            {
                acoes = null;
                ExibeAcao(null);
            }
        }

        /// <summary>
        /// Returns null for producao, producaoatual, pastagem and cultivavel, since none of them
        /// has a case here.
        /// </summary>
        private Intent RetornaTelaAtendimentoProdutor(TipoAtendimentoProdutor tipo)
        {
            Intent intentTela = null;
            switch (tipo)
            {
                case TipoAtendimentoProdutor.servico:
                    intentTela = new Intent(this, typeof(InserirServicoAtendimentoActivity));
                    break;
                case TipoAtendimentoProdutor.areaplano:
                    intentTela = new Intent(this, typeof(ConsultaPlanoSafraActivity));
                    break;
                case TipoAtendimentoProdutor.plantio:
                    intentTela = new Intent(this, typeof(ConsultaPlantioActivity));
                    break;
                case TipoAtendimentoProdutor.ocorrencia:
                    intentTela = new Intent(this, typeof(OcorrenciaIdentificadaActivity));
                    break;
                case TipoAtendimentoProdutor.questionario:
                    intentTela = new Intent(this, typeof(ConsultaQuestionarioActivity));
                    break;
                case TipoAtendimentoProdutor.controlesan:
                    intentTela = new Intent(this, typeof(ConsultaControleSanitarioActivity));
                    break;
                case TipoAtendimentoProdutor.rebanho:
                    intentTela = new Intent(this, typeof(ConsultaVistoriaRebanhoLeiteiroActivity));
                    break;
                case TipoAtendimentoProdutor.vistoria:
                    intentTela = new Intent(this, typeof(ConsultaVistoriaActivity));
                    break;
                case TipoAtendimentoProdutor.colheita:
                    intentTela = new Intent(this, typeof(ConsultaColheitaActivity));
                    break;

            }
            return intentTela;
        }

        /// <summary>
        /// Decides whether the producer's action reuses today's visit or creates a new one, and
        /// opens the target screen. producao, producaoatual and pastagem do nothing, and cultivavel
        /// opens the property screen without touching any visit.
        /// </summary>
        public async void abreTela(TipoAtendimentoProdutor tipo, Produtor produtor, View sender = null)
        {
            if (this.ultimoProdutor == null || this.ultimoProdutor.idparceiro != produtor.idparceiro)
            {
                this.tipoAtendimento = null;
                this.ignorarNovoAtendimento = false;
            }
            this.ultimoProdutor = produtor;

            if (tipo == TipoAtendimentoProdutor.producao || tipo == TipoAtendimentoProdutor.producaoatual || TipoAtendimentoProdutor.pastagem == tipo)
            {
                return;
            }

            #region Propriedades

            if (tipo == TipoAtendimentoProdutor.cultivavel)
            {
                Intent intent = new Intent(this, typeof(ConsultaPropriedadeActivity));
                if (intent == null)
                {
                    return;
                }

                intent.PutExtra("origem", "ATD_PROD");
                intent.PutExtra("idParceiro", produtor.idparceiro.ToString());
                intent.PutExtra("parceiro_nome", produtor.nome);
                DroidUtils.AbreActivity(intent, requestCode: 0);
            }

            #endregion Propriedades
            else
            {
                // Visit types are loaded up front so any of the branches below can open the type
                // picker.
                List<TipoAtendimento> listTipoAtendimento = await tipoAtendimentoDAO.findTipoAtendimentoaAsync();

                // Looks for today's visit for this partner, narrowed by the trip; null means there
                // is none yet.
                long? idAtendimento = atendimentoProdutorDAO.findIDAtendimento("", produtor.idparceiro, Contexto.Instance.DataHoraAtual.Date, idViagem);

                if (idAtendimento != null)
                {
                    //Se for true, só poderá um atendimento por atendimento no dia
                    if (!restringirUmAtendimentoPorDia && !ignorarNovoAtendimento)
                    {
                        // Neither button can be skipped. The first handler creates a new visit,
                        // picking a type first when none is chosen. The second handler loads the
                        // existing visit into shared state and opens the screen for it.
                        abreConfirmacao(Resource.String.dialog_confirmarAcao, Resource.String.dialog_confirmarInsercaoAtendimentoProdutor,
                        delegate (object s, DialogClickEventArgs a)
                        {
                            if (tipoAtendimento == null)
                            {
                                ultimoProdutor = produtor;
                                abreSeletorPopup(Resource.String.actAtendimento_selecioneTipoAtendimento, listTipoAtendimento, sender,
                                   delegate (object s1, AdapterView.ItemClickEventArgs e1)
                                   {
                                       var item = e1.Parent.GetItemAtPosition(e1.Position);
                                       tipoAtendimento = ObjectTypeHelper.Cast<TipoAtendimento>(item);
                                       descricaoAtendimento = tipoAtendimento.descricao;
                                       idTipoAtendimento = tipoAtendimento.idTipoAtendimento;
                                       ignorarNovoAtendimento = true;
                                       // Waits for abrirTelaIntent, which saves the new visit. The
                                       // screen is opened here only when SemAgenda is set;
                                       // otherwise the schedule flow in CriaAtendimento opens it.
                                       var intentSelecionado = abrirTelaIntent(tipo, produtor).Result;
                                       if (SemAgenda)
                                       {
                                           DroidUtils.AbreActivity(intentSelecionado, requestCode: 0);
                                       }
                                   },
                                  () => { return DBNull.Value; },
                                  eventoFechar: delegate (object s2, DialogClickEventArgs e2)
                                  {
                                      tipoAtendimento = null;
                                  });
                            }
                            else
                            {
                                var intentTipo = abrirTelaIntent(tipo, produtor).Result;
                                if (SemAgenda)
                                {
                                    DroidUtils.AbreActivity(intentTipo, requestCode: 0);
                                }
                            }
                        },
                        delegate (object s, DialogClickEventArgs a)
                        {
                            Intent intentTela = RetornaTelaAtendimentoProdutor(tipo);
                            // Loads the existing visit into RegraAtendimento.atendimento so the
                            // target screen edits that record.
                            RegraAtendimento.atendimento = atendimentoDAO.GetPorID((long)idAtendimento);
                            intentTela.PutExtra("idAtendimento", idAtendimento.ToString());
                            intentTela.PutExtra("idParceiro", produtor.idparceiro.ToString());
                            intentTela.PutExtra("parceiro_nome", produtor.nome);
                            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDServicoVisitasObrigatorias")))
                            {
                                intentTela.PutExtra("IDServico", IDServico.ToString());
                            }
                            DroidUtils.AbreActivity(intentTela, requestCode: 0);
                        }, permitirFechar: false, exibirCancelar: false);
                        // Set as soon as the dialog is shown, not when it is answered, so later
                        // taps on the same producer skip it whichever button was used.
                        ignorarNovoAtendimento = true;
                    }
                    else
                    {
                        // One-visit-per-day rule, or the question was already asked: the existing
                        // visit is reused without a dialog.
                        Intent intentTela = RetornaTelaAtendimentoProdutor(tipo);
                        RegraAtendimento.atendimento = atendimentoDAO.GetPorID((long)idAtendimento);
                        intentTela.PutExtra("idAtendimento", idAtendimento.ToString());
                        intentTela.PutExtra("idParceiro", produtor.idparceiro.ToString());
                        intentTela.PutExtra("parceiro_nome", produtor.nome);
                        if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDServicoVisitasObrigatorias"))) 
                        { 
                            intentTela.PutExtra("IDServico", IDServico.ToString()); 
                        }
                        DroidUtils.AbreActivity(intentTela, requestCode: 0);
                    }
                }
                else
                {
                    // No visit exists today: a type is picked first when none has been chosen, and
                    // then a new visit is created.
                    if (tipoAtendimento == null)
                    {
                        ultimoProdutor = produtor;
                        abreSeletorPopup(Resource.String.actAtendimento_selecioneTipoAtendimento, listTipoAtendimento, sender,
                           delegate (object s1, AdapterView.ItemClickEventArgs e1)
                           {
                               var item = e1.Parent.GetItemAtPosition(e1.Position);
                               tipoAtendimento = ObjectTypeHelper.Cast<TipoAtendimento>(item);
                               descricaoAtendimento = tipoAtendimento.descricao;
                               idTipoAtendimento = tipoAtendimento.idTipoAtendimento;
                               ignorarNovoAtendimento = true;
                               var intent = abrirTelaIntent(tipo, produtor).Result;
                               if (SemAgenda)
                               {
                                   DroidUtils.AbreActivity(intent, requestCode: 0);
                               }

                           },
                          () => { return DBNull.Value; },
                          eventoFechar: delegate (object s2, DialogClickEventArgs e2)
                          {
                              tipoAtendimento = null;
                          });
                    }
                    else
                    {
                        var intentTipo = abrirTelaIntent(tipo, produtor).Result;
                        if (SemAgenda)
                        {
                            DroidUtils.AbreActivity(intentTipo, requestCode: 0);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns null before creating any visit when the type has no screen. Otherwise it fills
        /// the extras, lets CriaAtendimento create the visit and returns the intent.
        /// </summary>
        private async Task<Intent> abrirTelaIntent(TipoAtendimentoProdutor tipo, Produtor produtor, View sender = null)
        {
            Intent intent = RetornaTelaAtendimentoProdutor(tipo);

            if (intent == null)
            {
                return intent;
            }

            if (safra != null)
            {
                intent.PutExtra("idSafra", safra.idSafra.ToString());
            }

            intent.PutExtra("origem", "ATD_PROD");
            intent.PutExtra("idParceiro", produtor.idparceiro.ToString());
            intent.PutExtra("parceiro_nome", produtor.nome);
            intent.PutExtra("idTipoAtendimento", idTipoAtendimento.ToString());

            // Entered from a schedule, so the check for pending schedules is skipped and the visit
            // is linked to idAgenda directly.
            if (idAgenda != null)
            {
                SemAgenda = false;
                await CriaAtendimento(produtor, intent, true, false);
            }
            else
            {
                await CriaAtendimento(produtor, intent, true);
            }

            // When CriaAtendimento left a dialog open, the visit is not saved yet and this extra
            // still reads -1; the dialog handlers write the extra again before they open the
            // screen.
            intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());

            return intent;
        }

        /// <summary>
        /// Runs in two phases. With verificarAgendasPendentes true it only looks for pending
        /// schedules, asks the user, and calls itself again with false. With false it fills in the
        /// visit, saves it and decides who opens the screen.
        /// </summary>
        private async Task CriaAtendimento(Produtor produtor, Intent intent, bool salvandoAntecipado = false, bool verificarAgendasPendentes = true)
        {
            // Item1 becomes false whenever a dialog is shown, and the post-save action at the end
            // is then skipped.
            var tupla = new Tuple<bool, string>(true, null);
            // An unsaved draft with id -1 is kept, together with any coordinates already on it;
            // any other visit is replaced by a fresh draft.
            RegraAtendimento.atendimento = RegraAtendimento.atendimento != null && RegraAtendimento.atendimento.idAtendimento == -1 ?
                                           RegraAtendimento.atendimento :
                                           new Atendimento { idAtendimento = -1 };

            if (verificarAgendasPendentes)
            {
                //Verifica quantidade de dias de agenda pendente para exibir agenda pendente
                var configuracao = configuracaoDAO.GetConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);

                // Falls back to 30 days when the configuration or its value is missing.
                // Convert.ToInt32 throws if the value is not a number.
                int dias = configuracao != null && !string.IsNullOrEmpty(configuracao.valor) ? Convert.ToInt32(configuracao.valor) : 30;

                List<Agenda> agendas = agendaDAO.GetAgendasPendentesPorDias(produtor.idparceiro, dias, Contexto.Instance.DataHoraAtual,null);

                switch (agendas.Count)
                {
                    // No pending schedule: SemAgenda tells the caller to open the screen, and the
                    // visit is created without a link.
                    case 0:
                        SemAgenda = true;
                        await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                        return;
                    // One pending schedule: the caller must not open the screen, because these
                    // handlers do it. Linking sets idAgenda so the inner call takes the schedule
                    // branch; declining saves without a link and opens the screen directly.
                    case 1:
                        SemAgenda = false;
                        abreConfirmacao(Resource.String.dialog_confirmarAcao, Resource.String.dialog_confirmarVincularAgenda, async delegate (object s, DialogClickEventArgs e)
                        {
                            RegraAtendimento.atendimento.idAgenda = agendas[0].idAgenda;
                            idAgenda = RegraAtendimento.atendimento.idAgenda;
                            await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                            idAgenda = null;
                        }, async delegate (object s, DialogClickEventArgs e)
                        {
                            SemAgenda = true;
                            await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                            intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                            DroidUtils.AbreActivity(intent, requestCode: 0);
                        }, permitirFechar: false, exibirCancelar: false);
                        tupla = new Tuple<bool, string>(false, "Chamada do método SalvarOuAtualizar com flag verificarAgendasPendentes = true");
                        break;
                    // Several pending schedules: after confirming, the user picks one to link;
                    // closing the picker or declining creates the visit without a link and opens
                    // the screen directly.
                    default:
                        SemAgenda = false;
                        abreConfirmacao(Resource.String.dialog_confirmarAcao, Resource.String.dialog_confirmarVincularAgendas,
                            delegate (object s, DialogClickEventArgs e)
                            {
                                abreSeletorPopup(Resource.String.dialog_confirmarVincularAgendaMensagem, agendas, null,
                                  async delegate (object s1, AdapterView.ItemClickEventArgs e1)
                                  {
                                      RegraAtendimento.atendimento.idAgenda = ObjectTypeHelper.Cast<Agenda>(e1.Parent.GetItemAtPosition(e1.Position)).idAgenda;
                                      idAgenda = RegraAtendimento.atendimento.idAgenda;
                                      await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                                      idAgenda = null;
                                      if (SemAgenda)
                                      {
                                          DroidUtils.AbreActivity(intent, requestCode: 0);
                                      }
                                  },
                                 () => { return DBNull.Value; },
                                 async delegate (object s2, DialogClickEventArgs e2)
                                 {
                                     await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                                     intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                                     DroidUtils.AbreActivity(intent, requestCode: 0);
                                 });
                            }, async delegate (object s, DialogClickEventArgs e)
                            {
                                await CriaAtendimento(produtor, intent, salvandoAntecipado, verificarAgendasPendentes: false);
                                intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                                DroidUtils.AbreActivity(intent, requestCode: 0);
                            }, permitirFechar: false, exibirCancelar: false);
                        tupla = new Tuple<bool, string>(false, "Chamada do método SalvarOuAtualizar com flag verificarAgendasPendentes = true");
                        break;
                }
            }
            else
            {
                // Second phase: tipoAtendimento must already be chosen, since its id is read here.
                // The start time is stored as HH:mm text, for example 14:05.
                RegraAtendimento.atendimento.dataInicio = Contexto.Instance.DataHoraAtual;
                RegraAtendimento.atendimento.horaInicio = Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                RegraAtendimento.atendimento.idParceiro = produtor.idparceiro;
                RegraAtendimento.atendimento.idTipoAtendimento = tipoAtendimento.idTipoAtendimento;
                RegraAtendimento.atendimento.idFilial = IDFilial;
                RegraAtendimento.atendimento.idViagem = idViagem;
                RegraAtendimento.atendimento.idUsuario = IDUsuario;
                RegraAtendimento.atendimento.idAgenda = idAgenda;

                // Coordinates are filled only while the visit has none. Latitude and longitude are
                // set only when the parameter is "1" and a GPS fix exists; commas become dots, so
                // -23,5 is stored as -23.5. statusgps is set whenever the parameter is on, even
                // without a fix.
                bool coletaPonto = (GetParameterValue("COLETA_PONTO_ATENDIMENTO", IDFilial, true) ?? "0").Equals("1");
                if (string.IsNullOrEmpty(RegraAtendimento.atendimento.latitude) || string.IsNullOrEmpty(RegraAtendimento.atendimento.longitude)) 
                { 
                 RegraAtendimento.atendimento.latitude = coletaPonto && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
                 RegraAtendimento.atendimento.longitude = coletaPonto && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;
                 RegraAtendimento.atendimento.altitude = !coletaPonto || CRM_GPS.coordenadas == null ? null : CRM_GPS.coordenadas.Altitude?.ToString().Replace(",", ".");
                 RegraAtendimento.atendimento.statusgps = !coletaPonto ? null : CRM_GPS.Status;
                }

                // Saves before any target screen opens; the idAtendimento extras below are read
                // after this call.
                RegraAtendimento.SalvarOuAtualizar(RegraAtendimento.atendimento, default, true);

                // Visits made during a trip are also added to the trip's in-memory list, which is
                // created on first use.
                if (idViagem != null)
                {
                    if (RegraViagem.viagem.listAtendimento == null)
                    {
                        RegraViagem.viagem.listAtendimento = new List<Atendimento>();
                    }
                    RegraViagem.viagem.listAtendimento.Add(RegraAtendimento.atendimento);
                }

                // Without a schedule, the pending post-save action runs once and is cleared, and
                // the caller opens the screen because SemAgenda is set.
                if (RegraAtendimento.atendimento.idAgenda == null)
                {
                    RegraAtendimento.acaoAExecutarAposSalvarAntecipado?.Invoke();
                    RegraAtendimento.acaoAExecutarAposSalvarAntecipado = null;
                    return;
                }
                else
                {
                    // With a schedule, the action list starts fresh. When the schedule has
                    // services, a service action is offered, and closing the selector opens the
                    // target screen; otherwise the screen opens at once.
                    acoes = null;
                    if (RegraAgenda.PossuiServicos((long)RegraAtendimento.atendimento.idAgenda))
                    {
                        ExibeAcao(new ItemSeletorAcao
                        {
                            requestCode = DCRequestCode.ACTIVITY_INSERIR_SERVICO_ATENDIMENTO,
                            icone = Resource.Drawable.icon_servico_atendimento,
                            texto = GetString(Resource.String.lbl_servico),
                            acao = delegate (int requestCode)
                            {
                                InserirServicoAtendimentoActivity._servicosAgenda = true;
                                ChamaItemServico(requestCode, idAgenda: RegraAtendimento.atendimento.idAgenda, idParceiro: produtor.idparceiro, nomeParceiro: produtor.nome);
                            }
                        }, delegate
                        {
                            intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                            DroidUtils.AbreActivity(intent, requestCode: 0);
                        });
                        return;
                    }
                    else
                    {
                        intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
                        DroidUtils.AbreActivity(intent, requestCode: 0);
                        return;
                    }
                }
            }

            if (!tupla.Item1)
            {
                return;
            }

            #region Agendamento

            RegraAtendimento.acaoAExecutarAposSalvarAntecipado?.Invoke();
            RegraAtendimento.acaoAExecutarAposSalvarAntecipado = null;
            #endregion
        }

        /// <summary>
        /// When the schedule lists services, the static flag is set if any of them is missing from
        /// the visit. For example, schedule services 1, 2 and 3 against visit services 1 and 2
        /// leave 3 after Except, so the flag is set. The service screen then starts for a result
        /// with the given request code.
        /// </summary>
        private void ChamaItemServico(int requestCode = 0, long? idAgenda = null, long? idParceiro = null, string nomeParceiro = null)
        {
            if (idAgenda != null)
            {
                var agenda = AgendaRepository.Instance.GetPorID((int)idAgenda);
                if (agenda.ListaAgendaServico != null && agenda.ListaAgendaServico.Count > 0)
                {
                    var agendaServicos = new List<ServicoAtendimento>();
                    agendaServicos = ServicoAtendimentoRepository.Instance.findServicoAtendimento(RegraAtendimento.atendimento.idAtendimento, somenteClassificacao: true);

                    // Falls back to the visit's in-memory services when the repository returns
                    // none.
                    if (agendaServicos == null || agendaServicos.Count == 0)
                    {
                        if (RegraAtendimento.atendimento.listServicoAtendimento != null)
                        {
                            agendaServicos = RegraAtendimento.atendimento.listServicoAtendimento;
                        }
                    }

                    var listaIds = agendaServicos.Select(id2 => id2.idServico).ToList();
                    if ((agenda.ListaAgendaServico.Select(id => id.IDServico).ToList())
                    .Except((listaIds))
                    .Count() > 0)
                    {
                        InserirServicoAtendimentoActivity._servicosAgenda = true;
                    }
                }
            }

            Intent intent = new Intent(this, typeof(InserirServicoAtendimentoActivity));
            // A null idParceiro is converted to an empty string extra.
            intent.PutExtra("idParceiro", idParceiro.ToString());
            intent.PutExtra("idAtendimento", RegraAtendimento.atendimento.idAtendimento.ToString());
            intent.PutExtra("parceiro_nome", nomeParceiro);
            intent.PutExtra("origem", "ATD_PROD");
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// A non-null action is added to the static list; null lets insereItemNoSeletorAcao fill
        /// the list instead. The selector opens anchored to the partner-type field. Because the
        /// list only grows, callers clear acoes first so the same action is not shown twice.
        /// </summary>
        public void ExibeAcao(ItemSeletorAcao acao, Action eventoFecharSeletor = null)
        {
            if (acoes == null)
            {
                acoes = new List<ItemSeletorAcao>();
            }

            if (acao != null)
            {
                acoes.Add(acao);
            }
            else
            {
                insereItemNoSeletorAcao(acoes);
            }

            abreSeletorAcao(GetString(Resource.String.lblProdutor), ovTXT_TipoParceiro, acoes, eventoFecharSeletor);
        }

        /// <summary>
        /// Runs on a background thread, and OnDestroy does not wait for it. The schedule is marked
        /// as done when AgendaComAtendimentoRealizada returns false. If the visit then has no
        /// activities, it is deleted, the schedule goes back to pending and the shared visit is
        /// cleared.
        /// </summary>
        protected async void AtualizaAgenda()
        {            
                await Task.Run(() =>
                {
                    if (!agendaDAO.AgendaComAtendimentoRealizada(RegraAtendimento.atendimento.idAgenda.Value, RegraAtendimento.atendimento.idAtendimento))
                    {
                        agendaDAO.updateStatusAgendaRealizada(RegraAtendimento.atendimento.idAgenda.Value);
                    }

                    if (RegraAtendimento.atendimento != null)
                    {
                        if (!RegraAtendimento.VerificaSeExistemAtividadesAoSairDoAtendimentoProdutor(true))
                        {
                            atendimentoDAO.Excluir(RegraAtendimento.atendimento.idAtendimento);
                            agendaDAO.updateStatusAgendaPendente(RegraAtendimento.atendimento.idAgenda.Value);
                            RegraAtendimento.atendimento = null;
                        }
                    }
                });          
        }

        /// <summary>
        /// Schedule cleanup runs only when the shared visit is linked to a schedule whose id is
        /// non-zero, so a null idAgenda never reaches the Value reads.
        /// </summary>
        protected override void OnDestroy()
        {
            if (RegraAtendimento.atendimento != null)
            {
                if (RegraAtendimento.atendimento.idAgenda.GetValueOrDefault() != 0)
                {
                    AtualizaAgenda();
                }
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Keeps the menu for HabilitaOuDesabilitaComponentes, shows the three multiple-action
        /// items, takes the harvest title from configuration and enables the items.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_colheita_multipla, menu);

            menu.FindItem(Resource.Id.menu_colheita_multipla).SetVisible(true);
            menu.FindItem(Resource.Id.menu_colheita_multipla).SetTitle(NOMENCLATURA_COLHEITA_MULTIPLA);
            menu.FindItem(Resource.Id.menu_ocorrencia_multipla).SetVisible(true);
            menu.FindItem(Resource.Id.menu_servico_multiplo).SetVisible(true);

            HabilitaOuDesabilitaComponentes(true);

            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Relaciona o tipo de atendimento para realizar as 
        /// </summary>
        public async void abreSelecaoTipoAtendimeno(Intent intent)
        {
            // Asks for a visit type only when none has been chosen; picking one starts the screen.
            // When a type is already set, the screen starts directly.
            if (tipoAtendimento == null)
            {
                List<TipoAtendimento> listTipoAtendimento = await tipoAtendimentoDAO.findTipoAtendimentoaAsync();

                abreSeletorPopup(Resource.String.actAtendimento_selecioneTipoAtendimento, listTipoAtendimento, null,
                   delegate (object s1, AdapterView.ItemClickEventArgs e1)
                   {
                       var item = e1.Parent.GetItemAtPosition(e1.Position);
                       tipoAtendimento = ObjectTypeHelper.Cast<TipoAtendimento>(item);
                       descricaoAtendimento = tipoAtendimento.descricao;
                       idTipoAtendimento = tipoAtendimento.idTipoAtendimento;
                       IniciarActivityAtendimento(intent);
                   },
                  () => { return DBNull.Value; },
                  eventoFechar: delegate (object s2, DialogClickEventArgs e2)
                  {
                      tipoAtendimento = null;
                  });
            }

            if (tipoAtendimento != null)
            {
                IniciarActivityAtendimento(intent);
            }
        }
        /// <summary>
        /// Inicia a tela atendimento
        /// </summary>
        public void IniciarActivityAtendimento(Intent intent)
        {
            // idTipoAtendimento.ToString() is never empty, so that extra is always added, as 0
            // when no type was picked. The screen starts with REQUEST_ATENDIMENTO_COMPRA, which
            // makes OnActivityResult skip the local lookup.
            if (safra != null)
            {
                if (!String.IsNullOrEmpty(safra.idSafra.ToString()))
                {
                    intent.PutExtra("idSafra", safra.idSafra.ToString());
                }
            }
            if (!String.IsNullOrEmpty(idTipoAtendimento.ToString()))
            {
                intent.PutExtra("idTipoAtendimento", idTipoAtendimento.ToString());
            }
            StartActivityForResult(intent, DCRequestCode.REQUEST_ATENDIMENTO_COMPRA);
        }

        /// <summary>
        /// Totals open a dialog. Multiple harvest and multiple occurrence need a chosen safra,
        /// while multiple service does not and forwards the trip id. The base handler runs for
        /// every item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_totais:
                    abreConfirmacao(Resource.String.lblAtendimentoProdutor_visualizacao, preencheTotais(), null, false);
                    break;
                case Resource.Id.menu_colheita_multipla:
                    if (safra == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.act_atendimentoProdutor_nseletroc);
                    }
                    else
                    {
                        var intent = new Intent(this, (typeof(ColheitaMultiplaActivity)));
                        intent.PutExtra("DescricaoMenu", NOMENCLATURA_COLHEITA_MULTIPLA);
                        abreSelecaoTipoAtendimeno(intent);
                    }

                    break;
                case Resource.Id.menu_ocorrencia_multipla:
                    if (safra == null)
                    { DCUtils.MostraMensagem(string.Empty, Resource.String.act_atendimentoProdutor_nseletroc1); }
                    else
                    {
                        abreSelecaoTipoAtendimeno(new Intent(this, typeof(OcorrenciaMultiplaActivity)));
                    }
                    break;
                case Resource.Id.menu_servico_multiplo:
                    Intent intent_servico = new Intent(this, (typeof(ServicoMultiploActivity)));
                    if (idViagem != null)
                        intent_servico.PutExtra("idViagem", idViagem.ToString());
                    abreSelecaoTipoAtendimeno(intent_servico);
                    break;

                default:
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sums the named property over produtorList through reflection and Convert.ToDecimal. The
        /// name must match a public property exactly. For example, servicos values 2 and 3 with 0
        /// decimals give 5. An empty or null list returns "0" without formatting.
        /// </summary>
        private String totalProperty(String propriedadeDoObjeto, int casasDecimais = 2)
        {
            if (produtorList == null || produtorList.Count == 0)
            {
                return "0";
            }

            return produtorList.Sum(x => Convert.ToDecimal(x.GetType().GetProperty(propriedadeDoObjeto).GetValue(x, null))).ToNumero(casasDecimais);
        }

        /// <summary>
        /// The arguments must follow the placeholder order in msgAtendimentoProdutorTotais: the
        /// area unit, the productivity unit, the row count, then the totals. Services, occurrences
        /// and harvests are shown with 0 decimals and the rest with 2.
        /// </summary>
        private string preencheTotais()
        {
            var unidadeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            var unidadeMedidaProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

            return string.Format(GetString(Resource.String.msgAtendimentoProdutorTotais), unidadeMedidaArea, unidadeMedidaProdutividade, produtorList.Count, totalProperty("servicos", 0), totalProperty("cultivavel"), totalProperty("area_plano"),
                totalProperty("producao_plano"), totalProperty("area_plantio"), totalProperty("ocorrencias", 0), totalProperty("producao_atual"), totalProperty("colheita", 0));
        }
        #endregion

        #region Enumerators

        /// <summary>
        /// Each member is mapped to a screen in RetornaTelaAtendimentoProdutor. producao,
        /// producaoatual and pastagem are ignored by abreTela, and cultivavel opens the property
        /// screen.
        /// </summary>
        public enum TipoAtendimentoProdutor
        {
            servico,
            areaplano,
            producao,
            plantio,
            ocorrencia,
            producaoatual,
            questionario,
            controlesan,
            rebanho,
            pastagem,
            cultivavel,
            vistoria,
            colheita
        }
        #endregion
    }
}
