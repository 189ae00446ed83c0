/*
 * Builds the service-visit (atendimento) screen when the activity is created, in one pass through
 * OnCreate. It reads intent extras and configuration flags into instance fields, then loads either
 * an existing visit or a new one. A new visit may be pre-filled from an agenda entry, a trip, a
 * planned marketing activity or a post-sale questionnaire partner. It mutates static state shared
 * with other screens: RegraAtendimento.atendimento, RegraParceiro.parceiro.listPropriedade,
 * RegraAtendimento.ServiceGerarEmailBO and RegraAtendimento.AgendaAcaoCorretiva. Click handlers
 * and form validation are set up only after all loading awaits finish, and any exception is
 * reported and shown instead of propagating.
 */
using CRM.DAO;
using CRM.DAO.SQLite;
using CRM.Regras.regras;
namespace com.pelnedex.crm.activities.atendimento
{
    using global::com.pelnedex.crm.activities;
    using global::com.pelnedex.crm.activities.agenda;
    using global::com.pelnedex.crm.activities.local;
    using global::com.pelnedex.crm.activities.parceiro;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.atendimento;
    using global::com.pelnedex.crm.arquitetura.repository.configuracao;
    using global::com.pelnedex.crm.arquitetura.repository.cultura;
    using global::com.pelnedex.crm.arquitetura.repository.parceiro;
    using global::com.pelnedex.crm.arquitetura.repository.servicoatendimento;
    using global::com.pelnedex.crm.arquitetura.repository.tipoatendimento;
    using global::com.pelnedex.crm.arquitetura.repository.viagem;
    using global::com.pelnedex.crm.com.pelnedex.crm.interfacebo;
    using global::com.pelnedex.crm.domain.atendimento;
    using global::com.pelnedex.crm.domain.parceiro;
    using global::com.pelnedex.crm.domain.servicoagenda;
    using global::com.pelnedex.crm.domain.servicoatendimento;
    using global::com.pelnedex.crm.domain.tipoatendimento;
    using global::com.pelnedex.crm.domain.viagem;
    using CRM.Entidades.entidades;
    using CRM.Entidades.container;
    using CRM.Entidades.container.POMarketing;
    using global::com.pelnedex.crm.arquitetura.regras.agenda;
    using global::com.pelnedex.crm.arquitetura.regras.atendimento;
    using global::com.pelnedex.crm.arquitetura.regras.local;
    using global::com.pelnedex.crm.arquitetura.regras.parceiro;
    using global::com.pelnedex.crm.arquitetura.regras.servicoatendimento;
    using global::com.pelnedex.crm.arquitetura.regras.viagem;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.enuns;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Net;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Newtonsoft.Json;
    using Plugin.Clipboard.Abstractions;
    using SQLite;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using static global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
    using static global::com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento;
    using static global::com.pelnedex.crm.arquitetura.regras.parceiro.RegraParceiro;
    using DralaTra = global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra;
    using global::com.pelnedex.crm.arquitetura.repository.agenda;

#pragma warning disable CS0618

    public partial class AtendimentoActivity : CRMActivity

    {
        /// <summary>
        /// Being async void, the awaits below return control to Android before loading finishes, so
        /// the screen is shown partly filled. Every step, including the code after each await, sits
        /// inside the try so that failures reach the catch at the end and not the caller.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops here, after the base call, when FechandoActivity reports the activity is
            // closing, so none of the loading below runs.
            if (FechandoActivity())
                return;

            try
            {
                SetContentView(Resource.Layout.atendimento);
                SetProgressBarIndeterminateVisibility(true);
                // Resets cached actions and the shared partner property list so values from a
                // previous visit screen are not reused.
                acoes = null;
                RegraParceiro.parceiro.listPropriedade = null;

                // Only the exact string "1" marks the visit as coming from the agenda; any other
                // non-empty value sets VemDaAgenda to false, and a missing extra leaves it
                // unchanged.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("isAgenda")))
                    VemDaAgenda = this.Intent.GetStringExtra("isAgenda").Equals("1");

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idViagem")))
                    idViagem = Convert.ToInt64(Intent.GetStringExtra("idViagem"));

                // Service selection is required if either the branch parameter is "1" or the
                // caller passed the boolean extra; either source alone is enough.
                requerServicoAtendimento = "1".Equals(DataUtils.GetParameterValue("ATENDIMENTO_REQUER_SERVICO", MobileContext.Instance.getIdFilial(), true))
                    || Intent.GetBooleanExtra("requerServicoAtendimento", false);

                // Start hour, end date/hour and the review block are hidden only when the
                // configuration exists and equals "0"; a missing configuration keeps them visible.
                if (configuracaoDAO.GetValorConfiguracao(DCConfiguracao.EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO) != null &&
                    configuracaoDAO.GetValorConfiguracao(DCConfiguracao.EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO) == "0")
                {
                    ovLinearLayout_Hora_Inicio.Visibility = ViewStates.Gone;
                    ovLinearLayout_Hora_Termino.Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.llReviewAtendimento).Visibility = ViewStates.Gone;
                }

                // A missing configuration falls back to "0", so the city filter is hidden unless
                // the value is exactly "1".
                ExibirCidade = "1".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRFILTROCIDADES)?.valor ?? "0");

                if (ExibirCidade)
                {
                    ovTXT_Cidade.Visibility = ViewStates.Visible;
                    ovLBL_Cidade.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovTXT_Cidade.Visibility = ViewStates.Gone;
                    ovLBL_Cidade.Visibility = ViewStates.Gone;
                }

                // Convert.ToDateTime parses with the current culture, and a malformed string
                // throws into the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("dataInicio")))
                    dataInicio = Convert.ToDateTime(Intent.GetStringExtra("dataInicio"));

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("horaInicio")))
                    horaInicio = Intent.GetStringExtra("horaInicio");

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idAtendimento")))
                    idAtendimento = Convert.ToInt64(Intent.GetStringExtra("idAtendimento"));

                // Start date is editable by default (missing config counts as "0"). The agenda and
                // planning branches below can override this, and planning runs last, so a planned
                // activity always ends with the date locked.
                habilitarDataInicio = "0".Equals(configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_BLOQUEARDATAINICIO)?.valor ?? "0");

                // The local id is read only when an agenda id is also present; without idAgenda an
                // idLocal extra is ignored.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idAgenda")))
                {
                    if (!string.IsNullOrEmpty(Intent.GetStringExtra("idLocal")))
                        idLocal = Convert.ToInt64(Intent.GetStringExtra("idLocal"));

                    idAgenda = Convert.ToInt64(Intent.GetStringExtra("idAgenda"));
                    _fromAgenda = true;

                    this.habilitarDataInicio = "1".Equals(DataUtils.GetParameterValue("ALTERAR_DATA_ATENDIMENTO_AGENDA", MobileContext.Instance.getIdFilial(), true));
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                    idParceiroAgenda = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDLead")))
                    this.IDLead = Convert.ToInt64(this.Intent.GetStringExtra("IDLead"));

                originouDeViagem = Intent.GetBooleanExtra("originouDeViagem", false);
                jaSalvouViagem = Intent.GetBooleanExtra("jaSalvouViagem", false);

                // A planned marketing activity arrives as JSON and supplies the partner and visit
                // ids, overriding any idAtendimento read from its own extra above.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("POMARKETINGLISTAMODALPLANEJAMENTO")))
                {
                    this.PlanejamentoAtividades = JsonConvert.DeserializeObject<POMarketingListaModalPlanejamento>(this.Intent.GetStringExtra("POMARKETINGLISTAMODALPLANEJAMENTO"));

                    this.habilitarDataInicio = false;
                    this.idParceiro = this.PlanejamentoAtividades.IDParceiro;
                    this.idAtendimento = this.PlanejamentoAtividades.IDAtendimento;
                    this.VeioDoPlanejamento = true;
                }

                // For an existing visit, a recorded realization of a planned activity replaces
                // whatever planning data came from the intent. The rebuilt object copies only the
                // listed fields, so anything else read from the intent JSON is dropped.
                if (this.idAtendimento.HasValue)
                {
                    POMarketingPlanejamentoDeAtividadeRealizada planejamentoDeAtividadeRealizada = new POMarketingPlanejamentoDeAtividadeRealizadaBO().GetPorIDAtendimento(this.idAtendimento.Value);
                    if (planejamentoDeAtividadeRealizada != null)
                    {
                        this.PlanejamentoAtividades = new POMarketingListaModalPlanejamento
                        {
                            IDPOMarketingPlanejamentoDeAtividade = planejamentoDeAtividadeRealizada.IDPOMarketingPlanejamentoDeAtividade,
                            ID = planejamentoDeAtividadeRealizada.IDPOMarketingPlanejamentoDeAtividadeRealizada,
                            DataRealizada = planejamentoDeAtividadeRealizada.DataRealizada,
                            Atividade = planejamentoDeAtividadeRealizada.AtividadeEntidade,
                            IDAtividade = planejamentoDeAtividadeRealizada.IDAtividade,
                            IDAtendimento = planejamentoDeAtividadeRealizada.IDAtendimento,
                            Mes = planejamentoDeAtividadeRealizada.Mes
                        };
                    }
                }

                // Read before VerificaParametros so that call sees the current value.
                this.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES = this.configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES, "1");
                VerificaParametros(true);

                // limpado para que seja carregado do DAO na segunda chamada
                RegraAtendimento.atendimento = null;
                // Label text comes from nomenclaturaParceiro, which is read only after
                // VerificaParametros has run.
                ovLBL_Produtor.Text = nomenclaturaParceiro;

                // Created lazily and kept in a static field, so later screens reuse the same
                // instance.
                if (RegraAtendimento.ServiceGerarEmailBO == null)
                    RegraAtendimento.ServiceGerarEmailBO = new ServiceGerarEmailBOImpl();

                // Visit types are fetched only when the field is still null, avoiding a second
                // database read for this instance.
                if (listTipoAtendimento == null)
                {
                    listTipoAtendimento = await tipoAtendimentoDAO.findTipoAtendimentoAtivoaAsync();
                }

                // Existing visit: data is loaded before PreencheCampos, which relies on
                // parceiroSelecionado set by that load.
                if (idAtendimento.HasValue)
                {
                    await CarregaDadosAtendimento();
                    PreencheCampos(parceiroSelecionado);

                    if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.Asq))
                        VerificaStatusQuestionario();

                    // When at least one order has already been generated from this visit's
                    // services, the fields are locked.
                    if (idAtendimento != null && idAtendimento != -1)
                    {
                        var listaServAtendimento = await new PVPedidoServicoAtendimentoBO().GetPedidosGeradosByIDAtendimento(idAtendimento ?? -1);

                        if (listaServAtendimento.Count > 0)
                            BloqueiaCampos();
                    }
                }
                else
                {
                    // New visit. A trip missing from the repository falls back to the trip held in
                    // RegraViagem, which may be one that has not been saved yet.
                    if (idViagem.HasValue)
                    {
                        viagem = ViagemRepository.Instance.findViagem(idViagem.Value) ?? RegraViagem.viagem;

                        if (this.exibirDataHoraAtendimentoDaViagem)
                        {
                            dataInicio = viagem.dataSaida;
                            horaInicio = viagem.horaSaida;
                        }
                    }

                    // Planning forces the start date to now, overriding a trip departure date set
                    // just above.
                    if (this.PlanejamentoAtividades != null)
                    {
                        this.dataInicio = DateTime.Now;

                        //ATUALIZA O ATENDIMENTO COM EXCESÃO DE FUNCIONAR OFFLINE ENQUANTO PEGA OS DADOS DO BANCO ONLINE
                        atendimento.PlanejamentoAtividade = true;
                        atendimento.idParceiro = this.PlanejamentoAtividades.IDParceiro;
                        atendimento.dataInicio = (DateTime)this.dataInicio;
                    }

                    // Format "d" is the short date pattern of the current culture; without a start
                    // date today is shown.
                    ovTXT_Data.Text = dataInicio != null ? dataInicio.Value.ToString("d") : DateTime.Now.ToString("d");

                    // The hour is filled only when the field is empty. A given hour is parsed and
                    // reformatted, so "8:05" is shown as "08:05".
                    if (string.IsNullOrEmpty(ovTXT_Hora.Text))
                        ovTXT_Hora.Text = horaInicio == null ? DateTime.Now.ToString("HH:mm") : Convert.ToDateTime(horaInicio).ToString("HH:mm");

                    // idParceiroAgenda is set only from the idParceiro extra, so this block runs
                    // only when that extra was passed.
                    if (idParceiroAgenda != null)
                    {
                        // Looks the partner up among the user's partners first, including leads
                        // via IDLead, then falls back to a plain lookup by id.
                        var listaParceiros = await parceiroDAO.findParceirosDoUsuarioAsync(idParceiroAgenda, null, true, false, IDLead);
                        parceiroSelecionado = listaParceiros.FirstOrDefault();

                        if (parceiroSelecionado == null)
                        {
                            parceiroSelecionado = ParceiroRepository.Instance.GetPorID(idParceiroAgenda.Value);
                        }

                        if (parceiroSelecionado != null)
                        {
                            // A partner passed in by the caller cannot be changed, so the partner
                            // and city pickers are disabled.
                            ovTXT_Produtor.Enabled = ovTXT_Cidade.Enabled = false;

                            ovTXT_Produtor.Text = parceiroSelecionado.nome;

                            // The contact defaults to the partner name only for non-lead visits.
                            if (!IDLead.HasValue)
                                ovTXT_Contato.Text = parceiroSelecionado.nome;

                            acoes = null;

                            // Only the date part is compared, so a registration expiring today is
                            // still valid, while one that expired yesterday raises the
                            // confirmation. In that case the point/reservoir checks are handed to
                            // the dialog as its callback instead of running at once.
                            if (parceiroSelecionado.dataVencimento != null && parceiroSelecionado.dataVencimento.Value.Date < DateTime.Now.Date)
                            {
                                abreConfirmacao(Resource.String.mn_questiona_acesso_imovel, string.Format(GetString(Resource.String.msg_atendimento_bloqueado_cadastro_vencido), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.nomenclatura_parceiro)), parceiroSelecionado.dataVencimento.Value.Date.ToShortDateString()), delegate
                                {
                                    VerificaPropriedadesSemPontos(parceiroSelecionado.idParceiro, false);
                                    VerificaLocaisSemPontos(parceiroSelecionado.idParceiro, false);
                                    VerificaPropriedadesComReservatorioIrregular(parceiroSelecionado.idParceiro);
                                });
                            }
                            else
                            {
                                VerificaPropriedadesSemPontos(parceiroSelecionado.idParceiro, false);
                                VerificaLocaisSemPontos(parceiroSelecionado.idParceiro, false);
                                VerificaPropriedadesComReservatorioIrregular(parceiroSelecionado.idParceiro);
                            }

                            // Leads have no local to load, so for them the partner and
                            // planning-specific fields are hidden instead.
                            if (parceiroSelecionado.IDLead == null)
                            { await CarregaLocalParceiro(); }
                            else
                            {
                                OcultarCampos(true, this.PlanejamentoAtividades != null);
                            }
                        }
                        else if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                        {
                            this.idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
                            this.ovTXT_Produtor.Text = await DroidUtils
                                .ExecuteTask(() => parceiroDAO.findParceirosDoUsuario(idParceiro, null, true, false)
                                    .Select(s => s.nome).FirstOrDefault());

                            ovTXT_Produtor.Enabled = ovTXT_Cidade.Enabled = true;

                        }
                    }


                    // For a new planned visit the partner comes from the planning data. First
                    // throws when the user has no such partner, which ends in the catch below.
                    if (this.PlanejamentoAtividades != null
                        && this.idParceiro.HasValue
                        && atendimento.novo)
                    {
                        this.parceiroSelecionado = await DroidUtils.ExecuteTask(() => parceiroDAO.findParceirosDoUsuario(idParceiro, null, true, false).Select(s => s).First());

                        this.ovTXT_Produtor.Text = parceiroSelecionado.nome;
                        ovTXT_Produtor.Enabled = false;

                        RegraAtendimento.atendimento.idParceiro = this.PlanejamentoAtividades.IDParceiro;

                        await this.CarregaDadoDoParceiro();

                        await CarregaLocalParceiro();
                    }

                    // The hour stays editable even when the start date is locked.
                    ovTXT_Data.Enabled = habilitarDataInicio;
                    ovTXT_Hora.Enabled = true;

                    // The default visit type is applied only for new visits. A non-numeric value
                    // makes Convert.ToInt64 throw, and an unknown id leaves the field empty.
                    var idTipoAtendimento = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_TIPODEATENDIMENTOPADRAO)?.valor;

                    if (!string.IsNullOrEmpty(idTipoAtendimento))
                    {
                        tipoAtendimentoSelecionado = TipoAtendimentoRepository.Instance.GetPorID(Convert.ToInt64(idTipoAtendimento));
                        if (tipoAtendimentoSelecionado != null)
                            ovTXT_TipoAtendimento.Text = tipoAtendimentoSelecionado.descricao;
                    }
                }


                // Runs for both new and existing visits. A post-sale questionnaire fixes the
                // partner, so the partner picker is disabled.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiroQuestionarioPosvenda")))
                {
                    idParceiroQuestionarioPosVenda = Convert.ToInt64(Intent.GetStringExtra("idParceiroQuestionarioPosvenda"));


                    parceiroSelecionado = parceiroDAO.GetPorID(idParceiroQuestionarioPosVenda);
                    ovTXT_Produtor.Enabled = false;

                    // With the one-visit-per-day rule, an existing visit for this partner on
                    // today's date is reopened and loaded instead of creating a new one.
                    if (restringirUmAtendimentoPorDia)
                    {
                        idAtendimento = atendimentoDAO.findAtendimentoNaData(idParceiroQuestionarioPosVenda);
                        if (idAtendimento != null)
                        {
                            //Aviso
                            DCUtils.MostraMensagem(string.Empty, Resource.String.mn_atendimento_aberto_hoje, DCMessagePosition.Bottom);
                            await CarregaDadosAtendimento();
                        }
                    }

                    // Partner data is loaded before its location, in the same order as the
                    // planning branch above.
                    await CarregaDadoDoParceiro();
                    await CarregaLocalParceiro();
                }


                // popula o serviço caso a agenda seja nula
                if (idAgenda == null)
                    PopulaServicosAgenda(
                        false,
                        false);


                // Handlers are attached only after all loading, so taps made while data is still
                // loading have no effect.
                ovTXT_Cidade.Click += ovTXT_Cidade_Click;
                ovTXT_Produtor.Click += ovTXT_Produtor_Click;
                ovIB_Selecionar.Click += ovIB_Selecionar_Click;
                ovIB_Limpar.Click += ovIB_Limpar_Click;
                ovTXT_TipoAtendimento.Click += ovTXT_TipoAtendimento_Click;

                ovLL_QuestionarioPendente.Click += ovLL_QuestionarioPendente_Click;
                ovTXT_Local.Click += ovTXT_Local_Click;
                ovLL_ControleSanitarioPendente.Click += ovLL_ControleSanitarioPendente_Click;
                ovBL_Parceiro_Ic.Click += ovBL_Parceiro_Ic_Click;

                // The questionnaire check uses the visit's partner, or the agenda partner when
                // coming from the agenda. Convert.ToInt64 of a null idParceiroAgenda yields 0.
                if (RegraAtendimento.atendimento != null)
                {
                    // busca se existe informativo para exibir caso seja se atendimento agenda o parceiro tem que estar carregado antes
                    long IDPropriedade = RegraAtendimento.atendimento.idParceiro;
                    if (VemDaAgenda)
                        IDPropriedade = Convert.ToInt64(idParceiroAgenda);

                    // Leads and planned activities skip the questionnaire status check.
                    if (!RegraAtendimento.atendimento.IDLead.HasValue &&
                        !RegraAtendimento.atendimento.PlanejamentoAtividade)
                    {
                        VerificaStatusQuestionario(IDPropriedade, RegraAtendimento.atendimento.dataInicio);
                    }
                }

                // For a new visit whose agenda holds exactly one service flagged as corrective
                // action, that service is attached automatically. It is attached only when the
                // partner's service group has exactly one matching service, and the ids are copied
                // from the current visit first. The static AgendaAcaoCorretiva flag records that
                // this happened.
                if (idAgenda is not null)
                {
                    var agenda = AgendaRepository.Instance.GetPorID((int)idAgenda);

                    if (agenda != null && agenda.ListaAgendaServico != null && agenda.ListaAgendaServico.Count == 1 && agenda.ListaAgendaServico.First().Acao_Corretiva)
                        if (RegraAtendimento.atendimento.novo)
                        {
                            var AtendimentoServicos = new List<ServicoAtendimento>();
                            AtendimentoServicos = ServicoAtendimentoRepository.Instance.findServicosDoGrupoAtendimento(RegraAtendimento.atendimento.idParceiro, false, "");
                            if (AtendimentoServicos.Where(SA => SA.idServico == agenda.ListaAgendaServico.First().IDServico).ToList().Count == 1)
                            {
                                var atendimentoServ = AtendimentoServicos.Where(SA => SA.idServico == agenda.ListaAgendaServico.First().IDServico).First();
                                atendimentoServ.idAtendimento = RegraAtendimento.atendimento.idAtendimento;
                                atendimentoServ.idParceiro = RegraAtendimento.atendimento.idParceiro;
                                atendimentoServ.idLocal = RegraAtendimento.atendimento.idLocal;
                                atendimentoServ.idTipoatendimento = RegraAtendimento.atendimento.idTipoAtendimento;

                                RegraAtendimento.AdicionarOneServicoAgenda(atendimentoServ);
                                RegraAtendimento.AgendaAcaoCorretiva = true;
                            }
                        }
                }
                //Dados do Planejamento
                if (this.PlanejamentoAtividades != null && atendimento.novo)
                {
                    atendimento.listServicoAtendimento = new List<ServicoAtendimento>
                    {
                        new ServicoAtendimento
                        {
                            idAtendimento = RegraAtendimento.atendimento.idAtendimento,
                            idServico = this.PlanejamentoAtividades.IDAtividade,
                            idParceiro = this.PlanejamentoAtividades.IDParceiro,
                            servico_descricao = this.PlanejamentoAtividades.AtividadeDescricao,
                            idLocal = atendimento.idLocal,
                            local_descricao = atendimento.LocalDescricao,
                            idServicoAtendimento = DralaTra.getInstance().getNextID("SERVICOATENDIMENTO"),
                            novo = true,
                            requerSafra = this.PlanejamentoAtividades.Atividade.RequerSafra ?? false,
                            requerOportunidade = this.PlanejamentoAtividades.Atividade.Requeroportunidade ?? false,
                            RequerTempo = this.PlanejamentoAtividades.Atividade.RequerTempo ?? false,
                            icone = this.PlanejamentoAtividades.Atividade.Icone,
                            acao_corretiva = this.PlanejamentoAtividades.Atividade.Acao_Corretiva
                        }
                    };
                }

                // Form elements are collected before validation is prepared. When retroactive
                // editing is not allowed, the select and clear buttons are disabled and
                // PrepareValidation receives true.
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                if (!this.permiteEditarAtendimentoRetroativo)
                {
                    this.ovIB_Limpar.Enabled = false;
                    this.ovIB_Selecionar.Enabled = false;

                    fv.PrepareValidation(FormElements, true);
                }
                else
                {
                    fv.PrepareValidation(FormElements, false);
                }

                SetProgressBarIndeterminateVisibility(false);

                // The purchase-behaviour field is disabled and hidden before
                // PopulaComportamentoCompra runs.
                ovTXT_ComportamentoCompra.Enabled = false;
                ovDIV_ComportamentoCompra.Visibility = Android.Views.ViewStates.Gone;
                PopulaComportamentoCompra();

                this.VerificaSeBloqueiaCampoLocal();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is reported, the progress indicator is cleared
                // and the raw exception message is shown at the top, so the activity stays open
                // with whatever was already filled.
                DCUtils.EnviaInsights(ex);

                SetProgressBarIndeterminateVisibility(false);

                Log("CATCH| OnCreate() 2");

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Top);
            }
        }

    }
}
