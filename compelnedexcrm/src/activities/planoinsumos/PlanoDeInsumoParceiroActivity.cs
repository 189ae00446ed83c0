/*
 * Drives the Android screen where a partner's input plan is created or edited inside the current
 * attendance. The plan being edited is the static
 * `RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro`, which this screen shares with the item,
 * billing-request and signature screens it launches. `OnCreate` points that shared object at an
 * entry from the attendance's list or at a new record, `preencheTela` paints it, and four
 * selectors fill in cascade order: safra, then pacote, then local, then filial.
 * `associaValoresCampos` copies the widgets back into the shared plan before `Salvar` hands it to
 * the rule class. When a child screen returns, the plan is refreshed and the screen is painted
 * again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.activities.PlanoDeInsumo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.filial;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>
    /// The `ConfigurationChanges` flags stop Android from recreating the activity on rotation,
    /// keyboard or screen-size changes. Because of that, the selection fields and the cached
    /// selector lists below survive those events.
    /// </summary>
    [Activity(Label = "PlanoDeInsumoParceiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PlanoDeInsumoParceiroActivity : CRMActivity
    {
        #region Atributos Seletores
        /// <summary>
        /// These hold the options last loaded for each selector. Safras and pacotes are queried
        /// again on every click. Locais and filiais are loaded by their click handlers only while
        /// the list is still null, though the `acelera*` methods replace them whenever they run far
        /// enough.
        /// </summary>
        private List<Safra> listSeletorSafras;
        private List<PacotePlanoDeInsumo> listSeletorPacotes;
        private List<Local> listSeletorLocais;
        private List<Filial> listSeletorFiliais;
        #endregion

        /// <summary>
        /// Each expression-bodied property calls `FindViewById` on every read. They return usable
        /// views only after `SetContentView` in `OnCreate` has inflated `planodeinsumoparceiro`.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.table_layout_parent);
        private CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_safra_txt);
        private CustomFormEditText ovTXT_PacotePlanoDeInsumo => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_pacote_txt);
        private CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_local_txt);
        private CustomFormEditText ovTXT_FilialDeFaturamento => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_filell_de_faturamento_txt);
        private CustomFormEditText ovTXT_DataInclusao => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_data_hora_inclusao_txt);
        private CustomFormEditText ovTXT_DataRegistro => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_data_hora_registro_txt);
        private CustomFormEditText ovTXT_DataPrimeiroPagamento => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_primeiro_pagamento_txt);
        private CustomFormEditText ovTXT_DataSegundoPagamento => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_segundo_pagamento_txt);
        private CheckBox ovCB_Pacote => FindViewById<CheckBox>(Resource.Id.planodeinsumoparceiro_pacote_chk);
        private CheckBox ovCB_Campanha => FindViewById<CheckBox>(Resource.Id.planodeinsumoparceiro_campanha_chk);
        private CustomFormEditText ovTXT_ValorTotalBruto => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_valor_total_bruto_txt);
        private CustomFormEditText ovTXT_ValorTotalLiquido => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_valor_total_liquido_txt);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_observacao_txt);
        private TableRow ovTR_MotivoCancelamento => FindViewById<TableRow>(Resource.Id.planodeinsumoparceiro_motivo_cancelamento_tr);
        private CustomFormEditText ovTXT_MotivoCancelamento => FindViewById<CustomFormEditText>(Resource.Id.planodeinsumoparceiro_motivo_cancelamento_txt);

        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.label_parceiro));
        /// <summary>
        /// The symbol is taken from the formatter that carries a prefix and is trimmed. `OnCreate`
        /// puts it into labels, while totals are shown without it.
        /// </summary>
        private string simboloMonetario => formatacaoPedidoComPrefixo.CurrencySymbol.Trim();
        private Safra safraSelecionada { get; set; }
        private Local localSelecionado { get; set; }
        private Filial filialDeFaturamentoSelecionada { get; set; }
        /// <summary>
        /// This is re-read from configuration on every access. It is true only when the setting
        /// exists and its value equals "1"; a missing setting gives false through `?.` and `==
        /// true`.
        /// </summary>
        private bool ExibirCidadeNoLocal => ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL)?.valor.Equals("1") == true;
        /// <summary>
        /// Field initializers run when the activity is constructed, so they read
        /// `RegraAtendimento.atendimento` as it is at that moment. An attendance must already be
        /// loaded before this screen opens.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// Both formatters use the national default currency and the `Pedido` monetary type. The
        /// prefixed one only supplies the label symbol. The unprefixed one formats the gross and
        /// net totals in `preencheTela`.
        /// </summary>
        private NumberFormatInfo formatacaoPedidoComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Nacional), TipoMonetario.Pedido);
        private NumberFormatInfo formatacaoPedidoSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Nacional), TipoMonetario.Pedido);
        /// <summary>
        /// The repositories are singletons. The plan and item repositories are held in static
        /// fields, so all instances of this screen share them.
        /// </summary>
        private static PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;
        private static ItemPlanoDeInsumoParceiroRepository itemPlanoDeInsumoParceiroDAO = ItemPlanoDeInsumoParceiroRepository.Instance;
        private SafraRepository safraDAO = SafraRepository.Instance;
        private PacotePlanoDeInsumoRepository pacotePlanoDeInsumoDAO = PacotePlanoDeInsumoRepository.Instance;
        private LocalRepository localDAO = LocalRepository.Instance;
        private FilialRepository filialDAO = FilialRepository.Instance;
        public PlanoDeInsumoParceiroActivity() : base(Resource.String.planodeinsumoparceiro_label, string.Empty, true, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            #region
            base.OnCreate(bundle);
            // When `FechandoActivity` reports true, the method stops before the layout is set and
            // before any handler is attached.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.planodeinsumoparceiro);
            #endregion

            // `FormElements` is built from the parent table, and the loop rewrites any label
            // containing the placeholder `SIMBOLO_MONETARIO` with the trimmed currency symbol.
            // Labels without the placeholder are left as they are.
            FormElements = el.ItensMenu(ovTL_Parent, true, true, true);

            foreach (ItemForm item in FormElements)
            {
                if (item.Label.Text.Contains("SIMBOLO_MONETARIO"))
                {
                    item.Label.Text = item.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario);
                }
            }

            // The second argument is true when the attendance does not allow retroactive editing.
            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo, true);

            #region Dados da Tela
            // With an ID extra, the plan is looked up in the attendance's in-memory list
            // `listPlanoDeInsumoParceiro`, not in the database. The matching entry is passed
            // through `DCUtils.CloneObject`, and the result becomes the shared plan.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPlanoDeInsumoParceiro")))
            {
                long IDPlanoDeInsumoParceiro = Convert.ToInt32(Intent.GetStringExtra("IDPlanoDeInsumoParceiro"));
                PlanoDeInsumoParceiro itemTela = RegraAtendimento.atendimento.listPlanoDeInsumoParceiro.Where(s => s.IDPlanoDeInsumoParceiro == IDPlanoDeInsumoParceiro).FirstOrDefault();
                // If no entry matches, a message is shown. The screen then carries on with a
                // brand-new plan built exactly as in the no-extra branch: a new ID from
                // `getNextID("PLANODEINSUMOPARCEIRO")`, with both timestamps set to the current
                // context time.
                if (itemTela == null)
                {
                    DCUtils.MostraMensagem(string.Empty, "Ocorreu um erro inesperado ao recuperar os dados do Plano de Insumo selecionado.");
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro = new PlanoDeInsumoParceiro();
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro = DralaTra.getInstance().getNextID("PLANODEINSUMOPARCEIRO");
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;
                }
                else RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro = DCUtils.CloneObject(itemTela);
                // Opening a plan whose situation is "PENDENTE" moves it back to "EM ABERTO" and
                // empties its export message. This changes only the in-memory plan until it is
                // saved.
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao == "PENDENTE")
                {
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao = "EM ABERTO";
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.MensagemExportacao = "";
                }
            }
            else
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro = new PlanoDeInsumoParceiro();
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro = DralaTra.getInstance().getNextID("PLANODEINSUMOPARCEIRO");
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;
            }
            #endregion

            // `preencheTela` runs before the handlers are attached, so the date fields it fills on
            // first load do not fire the `TextChanged` handlers. Later repaints from
            // `OnActivityResult` do fire them.
            preencheTela();

            ovTXT_Safra.Click += ovTXT_Safra_Click;
            ovTXT_PacotePlanoDeInsumo.Click += ovTXT_PacotePlanoDeInsumo_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovTXT_FilialDeFaturamento.Click += ovTXT_FilialDeFaturamento_Click;
            // The two date handlers write the parsed date into the shared plan on every text
            // change. That includes text set by code, such as the due dates copied from a chosen
            // pacote.
            ovTXT_DataPrimeiroPagamento.TextChanged += ovTXT_DataPrimeiroPagamento_TextChanged;
            ovTXT_DataSegundoPagamento.TextChanged += ovTXT_DataSegundoPagamento_TextChanged;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.opcoes_planodeinsumoparceiro, menu);

            // Save, Finalize and Delete appear only when the rule allows editing and the
            // attendance allows retroactive edits. Selecting items is always offered. Requesting
            // billing and signature appear only once the plan is `Finalizado`.
            menu.FindItem((int)MenuActionItems.SalvarInsumos).SetVisible(RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false) && permiteEditarAtendimentoRetroativo);
            menu.FindItem((int)MenuActionItems.Finalizar).SetVisible(RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false) && permiteEditarAtendimentoRetroativo);
            menu.FindItem((int)MenuActionItems.ExcluirInsumos).SetVisible(RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false) && permiteEditarAtendimentoRetroativo);
            menu.FindItem((int)MenuActionItems.SelecionarInsumos).SetVisible(true);
            menu.FindItem((int)MenuActionItems.SolicitarFaturamento).SetVisible(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Finalizado);
            menu.FindItem((int)MenuActionItems.Assinatura).SetVisible(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Finalizado);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent it = null;
            switch (item.ItemId)
            {
                case (int)MenuActionItems.SalvarInsumos:
                    // `associaValoresCampos(true)` validates and copies the fields, and `Salvar`
                    // runs that step again before persisting. Only this path sets
                    // `AtendimentoActivity._gerouPlanoDeInsumo` before the screen closes.
                    if (associaValoresCampos(true) && Salvar())
                    {
                        AtendimentoActivity._gerouPlanoDeInsumo = true;
                        Finish();
                    }
                    break;

                case (int)MenuActionItems.Finalizar:
                    // The first payment date is checked against the attendance first.
                    // `Salvar(true, true)` then requires items in the plan and asks the rule class
                    // to save the plan as finalized.
                    if (validaDataPrimeiroPagamento() && associaValoresCampos(true) && Salvar(true, true))
                    {
                        Finish();
                    }
                    break;

                case (int)MenuActionItems.ExcluirInsumos:
                    // Deletion goes through a confirmation dialog. The negative button does
                    // nothing, and the screen closes only when `excluir` returns true for the
                    // plan's ID.
                    abreConfirmacao(Resource.String.titulo_mensagem_de_confirmacao_de_exclusao, Resource.String.exclui_planodeinsumoconfirma, (s1, e1) =>
                    {
                        if (RegraPlanoDeInsumoParceiro.excluir(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro))
                        {
                            Finish();
                        }
                    },
                    (s1, e1) => { });
                    break;
                case (int)MenuActionItems.SelecionarInsumos:
                    // The call uses the default `validar = true`, so the form must pass validation
                    // before the item screen opens. The plan ID is passed as a string extra.
                    if (associaValoresCampos())
                    {
                        it = new Intent(this, typeof(ConsultaItensPlanoInsumosActivity));
                        it.PutExtra("IDPlanoDeInsumoParceiro", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro.ToString());
                        // All child screens use request code 0. `OnActivityResult` does not tell
                        // them apart and reloads the plan after any of them.
                        StartActivityForResult(it, 0);
                    }
                    break;

                case (int)MenuActionItems.SolicitarFaturamento:
                    // When the rule refuses the billing request, its messages are shown and the
                    // fields are not touched.
                    if (!RegraPlanoDeInsumoParceiro.permiteSolicitarFaturamento())
                    {
                        MostrarMensagens();
                    }
                    else if (associaValoresCampos())
                    {
                        it = new Intent(this, typeof(ConsultaSolicitacaoFaturamentoActivity));
                        it.PutExtra("IDPlanoDeInsumoParceiro", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro.ToString());
                        StartActivityForResult(it, 0);
                    }
                    break;

                case (int)MenuActionItems.Assinatura:
                    // The signature screen opens only when the rule confirms the plan has items;
                    // otherwise the rule's messages are shown.
                    if (!RegraPlanoDeInsumoParceiro.existemItensNoPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro, true, false))
                    {
                        MostrarMensagens();
                    }
                    else
                    {
                        it = new Intent(this, typeof(PlanoDeInsumoColetarAssinaturaActivity));
                        it.PutExtra("IDPlanoDeInsumoParceiro", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro.ToString());
                        StartActivityForResult(it, 0);
                    }
                    break;
            }
            // `base.OnOptionsItemSelected` is called for every item, including the ones handled
            // above.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // A read-only plan, or an attendance that cannot be edited retroactively, leaves the
            // screen with no save prompt.
            if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false) || !permiteEditarAtendimentoRetroativo)
            {
                base.OnBackPressed();
                return;
            }

            // The widgets are copied into the shared plan without validation so that
            // `alterouRegistro` can compare the current state. If nothing changed, the screen
            // closes silently.
            associaValoresCampos(false);
            if (!RegraPlanoDeInsumoParceiro.alterouRegistro())
            {
                base.OnBackPressed();
                return;
            }
            // "Yes" closes the screen only if `Salvar` succeeds, so a failed validation keeps the
            // user on the form. "No" closes it and drops the unsaved edits.
            abreConfirmacao(Resource.String.label_dialog_cadastro, "Gostaria de Salvar este " + GetString(Resource.String.planodeinsumoparceiro_label) + "?", (s, a) =>
            {
                if (Salvar())
                {
                    base.OnBackPressed();
                }
            }, (s, a) =>
            {
                base.OnBackPressed();
            });
        }

        private bool validaDataPrimeiroPagamento()
        {
            // An empty first-payment field counts as valid. Otherwise the parsed date must pass
            // the rule's check against the attendance date, and a failure shows the rule's
            // messages.
            if (ovTXT_DataPrimeiroPagamento.Text.IsNullOrEmpty())
            {
                return true;
            }
            else if (!RegraPlanoDeInsumoParceiro.validaDataPagamentoDataAtendimento(ovTXT_DataPrimeiroPagamento.Text.ParseDateTime()))
            {
                MostrarMensagens();
                return false;
            }
            return true;
        }

        private void preencheTela()
        {
            //Controla se deve pegar os dados do plano de insumos que foi salvo no BD ou criar um novo a partir dos dados do atendimento
            if (planoDeInsumoParceiroDAO.existe(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro))
            {
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro == null)
                {
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro = planoDeInsumoParceiroDAO.GetPorID(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                }
                // Items are loaded from the database only while the in-memory list is null, so
                // items already held by the shared plan are kept.
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro == null)
                {
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ListItemPlanoDeInsumoParceiro = itemPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                }
                // The selection objects are rebuilt from the stored plan. This lets
                // `associaValoresCampos` write the same safra, pacote, local and filial back
                // unless the user picks new ones.
                inicializaSeletores();

                ovTXT_Safra.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Safra;
                ovTXT_PacotePlanoDeInsumo.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.PacotePlanoDeInsumo;

                // When the plan has no local text, it takes the stored local's `endereco`. With
                // the city setting on and a city present, the field shows city, " - ",
                // description; for example, `cidadeDescricao` "Centro" and `descricao` "Sede" give
                // "Centro - Sede". Otherwise the plan's own `Local` text is shown.
                Local localSalvo = LocalRepository.Instance.GetPorID(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDLocal);
                if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local == null && localSalvo != null)
                {
                    RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local = localSalvo.endereco;
                }
                ovTXT_Local.Text = (ExibirCidadeNoLocal && localSalvo != null && !string.IsNullOrEmpty(localSalvo.cidadeDescricao)) ? localSalvo.cidadeDescricao + " - " + localSalvo.descricao : RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local;
                ovTXT_FilialDeFaturamento.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.FilialPrevFaturamento;

                if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(true))
                {
                    MostrarMensagens();
                }
            }
            else
            {
                // Aceleração da tela, para quando for Plano de Insumo novo e o usuário não ter mais nenhuma opção a ser selecionada no campo Safra,
                // já retorna pré-selecionado para evitar cliques desnecessarios.
                aceleraSeletorSafra();
                // The order matters. Each accelerator returns early unless the earlier selections
                // exist, so a single safra can chain into a single pacote, then a single local,
                // then a single filial.
                aceleraSeletorPacotePlanoDeInsumo();
                aceleraSeletorLocal();
                aceleraSeletorFilial();

                //Seta o local do atendimento como o local selecionado caso ele esteja na lista de locais carregados de acordo com o parceiro
                if (listSeletorLocais == null) listSeletorLocais = localDAO.GetLocalPadraoParceiroAtendimento(RegraAtendimento.atendimento.idParceiro);
                foreach (Local l in listSeletorLocais)
                {
                    if (l.idLocal == RegraAtendimento.atendimento.idLocal)
                    {
                        localSelecionado = l;
                        Local localDados = LocalRepository.Instance.GetPorID(localSelecionado.idLocal);
                        ovTXT_Local.Text = (ExibirCidadeNoLocal && !string.IsNullOrEmpty(localDados.cidadeDescricao)) ? localDados.cidadeDescricao + " - " + localSelecionado.endereco : localSelecionado.endereco;
                    }
                }
            }
            // Both dates are always shown. The payment dates are nullable, so a missing date
            // leaves its field empty through `?.`.
            ovTXT_DataInclusao.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraCadastro.ToShortDateString();
            ovTXT_DataRegistro.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraUltimaAlteracao.ToShortDateString();
            ovTXT_DataPrimeiroPagamento.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento?.ToShortDateString();
            ovTXT_DataSegundoPagamento.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento?.ToShortDateString();

            ovCB_Pacote.Checked = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Pacote;
            ovCB_Campanha.Checked = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.CondicaoCampanha;

            // The totals use the "C" format with the formatter that has no currency prefix, since
            // the labels already carry the symbol.
            ovTXT_ValorTotalBruto.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalBruto);
            ovTXT_ValorTotalLiquido.Text = string.Format(formatacaoPedidoSemPrefixo, "{0:C}", RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.ValorTotalLiquido);

            ovTXT_Observacao.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Observacao;

            // The cancellation-reason row is shown only when the situation is exactly "CANCELADO";
            // in every other case it is removed from the layout with `Gone`.
            if ("CANCELADO".Equals(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Situacao))
            {
                ovTR_MotivoCancelamento.Visibility = ViewStates.Visible;
                ovTXT_MotivoCancelamento.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.MotivoCancelamento;
            }
            else
            {
                ovTR_MotivoCancelamento.Visibility = ViewStates.Gone;
            }

            // This runs last so the enabled state is applied after every field has its value.
            controlarComponentes();
        }

        #region aceleradores Seletor

        private void aceleraSeletorSafra()
        {
            // A plan that already names a safra just shows that text, and `safraSelecionada` stays
            // unset here. Otherwise the options are queried, and only a list of exactly one is
            // auto-selected; zero or several leave the field empty for the user.
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro != null && !string.IsNullOrEmpty(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro?.Safra))
            {
                ovTXT_Safra.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Safra;
                return;
            }

            listSeletorSafras = planoDeInsumoParceiroDAO.getSafra_PlanoDeInsumos();
            if (listSeletorSafras != null && listSeletorSafras.Count == 1)
            {
                safraSelecionada = listSeletorSafras[0];
                ovTXT_Safra.Text = safraSelecionada.descricao;
            }
        }

        /// <summary>
        /// This needs a selected safra. When exactly one pacote is valid for that safra at the
        /// attendance's start date, it becomes the rule's current pacote, and its first and second
        /// due dates fill the payment fields.
        /// </summary>
        private void aceleraSeletorPacotePlanoDeInsumo()
        {
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro != null && !string.IsNullOrEmpty(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro?.PacotePlanoDeInsumo))
            {
                ovTXT_PacotePlanoDeInsumo.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.PacotePlanoDeInsumo;
                return;
            }

            if (safraSelecionada == null) return;
            listSeletorPacotes = pacotePlanoDeInsumoDAO.getPacotePlanoDeInsumoPorSafra(safraSelecionada.idSafra, RegraAtendimento.atendimento.dataInicio);
            if (listSeletorPacotes != null && listSeletorPacotes.Count == 1)
            {
                RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo = listSeletorPacotes[0];
                ovTXT_PacotePlanoDeInsumo.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.Descricao;
                ovTXT_DataPrimeiroPagamento.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataPrimeiroVencimento?.ToShortDateString();
                ovTXT_DataSegundoPagamento.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataSegundoVencimento?.ToShortDateString();
            }
        }

        /// <summary>
        /// A plan whose stored local ID is positive and found in the repository just displays it.
        /// Otherwise a safra and a pacote must already be chosen, and a partner with exactly one
        /// local has it auto-selected and shown.
        /// </summary>
        private void aceleraSeletorLocal()
        {
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro != null && RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDLocal > 0)
            {
                Local localSalvo = LocalRepository.Instance.GetPorID(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDLocal);
                if (localSalvo != null)
                {
                    ovTXT_Local.Text = (ExibirCidadeNoLocal && !string.IsNullOrEmpty(localSalvo.cidadeDescricao)) ? localSalvo.cidadeDescricao + " - " + localSalvo.descricao : RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local;
                    return;
                }
            }

            if (safraSelecionada == null) return;
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo == null) return;

            listSeletorLocais = localDAO.GetLocalPadraoParceiroAtendimento(RegraAtendimento.atendimento.idParceiro);
            if (listSeletorLocais != null && listSeletorLocais.Count == 1)
            {
                localSelecionado = listSeletorLocais[0];
                Local localSalvo = LocalRepository.Instance.GetPorID(localSelecionado.idLocal);
                ovTXT_Local.Text = (ExibirCidadeNoLocal && !string.IsNullOrEmpty(localSalvo.cidadeDescricao)) ? localSalvo.cidadeDescricao + " - " + localSelecionado.endereco : localSelecionado.endereco;
            }
        }

        /// <summary>
        /// A saved filial name is shown as is. Otherwise safra, pacote and local must all be
        /// chosen, and a single available filial is auto-selected.
        /// </summary>
        private void aceleraSeletorFilial()
        {
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro != null && !string.IsNullOrEmpty(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro?.FilialPrevFaturamento))
            {
                ovTXT_FilialDeFaturamento.Text = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.FilialPrevFaturamento;
                return;
            }

            if (safraSelecionada == null) return;
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo == null) return;
            if (localSelecionado == null) return;
            listSeletorFiliais = filialDAO.getFilialPorUsuario_PlanoDeInsumo("");
            if (listSeletorFiliais != null && listSeletorFiliais.Count == 1)
            {
                filialDeFaturamentoSelecionada = listSeletorFiliais[0];
                ovTXT_FilialDeFaturamento.Text = filialDeFaturamentoSelecionada.descricaoLocal;
            }
        }
        #endregion

        /// <summary>
        /// A read-only plan disables the whole table, and the checkboxes are switched off
        /// explicitly as well. An editable plan that already has items locks safra, pacote, local,
        /// filial and both payment dates, while the checkboxes and notes stay editable.
        /// </summary>
        private void controlarComponentes()
        {
            //Desabilita campos se não possuir escrita
            if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false))
            {
                el.SetEnableAll(ovTL_Parent, false);
                ovCB_Pacote.Enabled = false;
                ovCB_Campanha.Enabled = false;
            }
            else
            {
                //Desabilita os campos para que o parceiro não possa alterar o pacote, pois ele gerará bolados diferentes
                bool temItensNoPlano = RegraPlanoDeInsumoParceiro.existemItensNoPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro, false, false);
                ovTXT_Safra.Enabled = !temItensNoPlano;
                ovTXT_PacotePlanoDeInsumo.Enabled = !temItensNoPlano;
                ovTXT_Local.Enabled = !temItensNoPlano;
                ovTXT_FilialDeFaturamento.Enabled = !temItensNoPlano;
                ovTXT_DataPrimeiroPagamento.Enabled = !temItensNoPlano;
                ovTXT_DataSegundoPagamento.Enabled = !temItensNoPlano;
            }
        }

        /// <summary>
        /// Safra, local and filial are rebuilt from the plan's own fields without a lookup. Local
        /// description and address both take the plan's `Local` text. The pacote is fetched by its
        /// ID together with the plan's creation date.
        /// </summary>
        private void inicializaSeletores()
        {
            safraSelecionada = new Safra();
            safraSelecionada.idSafra = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDSafra;
            safraSelecionada.descricao = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Safra;
            safraSelecionada.idCultura = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDCultura;
            safraSelecionada.cultura_descricao = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Cultura;

            RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo = pacotePlanoDeInsumoDAO.GetPorID(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPacotePlanoDeInsumo, RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataHoraCadastro);

            localSelecionado = new Local();
            localSelecionado.idLocal = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDLocal;
            localSelecionado.descricao = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local;
            localSelecionado.endereco = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local;

            filialDeFaturamentoSelecionada = new Filial();
            filialDeFaturamentoSelecionada.idFilial = (long)RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento;
            filialDeFaturamentoSelecionada.descricaoLocal = RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.FilialPrevFaturamento;
        }

        /// <summary>
        /// For a read-only plan this returns true without copying anything, so callers go ahead as
        /// if validation passed.
        /// </summary>
        private bool associaValoresCampos(bool validar = true)
        {
            if (!RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false))
                return true;

            // Form validation runs before any copy. After that, `RequestFocus` on the parent takes
            // focus away from the field being edited.
            if (validar && !fv.Validate(FormElements)) return false;

            ovTL_Parent.RequestFocus();

            // Each selection is copied only when it exists, so a null selection keeps the value
            // already stored in the plan.
            if (safraSelecionada != null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDSafra = safraSelecionada.idSafra;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Safra = safraSelecionada.descricao;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDCultura = (long)safraSelecionada.idCultura;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Cultura = safraSelecionada.cultura_descricao;
            }
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo != null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPacotePlanoDeInsumo = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.IDPacotePlanoDeInsumo;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.PacotePlanoDeInsumo = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.Descricao;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataBase = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataBase;
            }
            if (localSelecionado != null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDLocal = localSelecionado.idLocal;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Local = localSelecionado.endereco;
            }
            if (filialDeFaturamentoSelecionada != null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento = filialDeFaturamentoSelecionada.idFilial;
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.FilialPrevFaturamento = filialDeFaturamentoSelecionada.descricaoLocal;
            }

            // The dates are written before the date checks. A failed check therefore still leaves
            // the new dates in the shared plan but returns before the checkboxes, notes and IDs
            // are copied.
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento = ovTXT_DataPrimeiroPagamento.Text.ParseDateTime();
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento = ovTXT_DataSegundoPagamento.Text.ParseDateTime();
            if (validar)
            {
                if (!validaDataPrimeiroPagamento())
                {
                    MostrarMensagens();
                    return false;
                }
                else if (!RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento, RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento)
                    || !RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento, RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDFilialPrevFaturamento))
                {
                    MostrarMensagens();
                    return false;
                }
            }
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Pacote = ovCB_Pacote.Checked;
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.CondicaoCampanha = ovCB_Campanha.Checked;

            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.Observacao = ovTXT_Observacao.Text;

            // The plan is tied to the current attendance, its partner, the company and the user on
            // every call, whether or not validation is requested.
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDAtendimento = RegraAtendimento.atendimento.idAtendimento;
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDParceiro = RegraAtendimento.atendimento.idParceiro;
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDEmpresa = MobileContext.Instance.getIdEmpresa();

            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDUsuario = Contexto.Instance.IDUsuario;

            // The rule's full plan validation runs last, after every field has been copied, and
            // its messages are shown on failure.
            if (validar && !RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro())
            {
                MostrarMensagens();
                return false;
            }
            return true;
        }

        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            // Safras are queried again through `DroidUtils.ExecuteTask` on every click before the
            // popup opens.
            listSeletorSafras = await DroidUtils.ExecuteTask(() => { return planoDeInsumoParceiroDAO.getSafra_PlanoDeInsumos(); });

            abreSeletorPopup<DBNull>(Resource.String.atendimento_consulta_safra_title, listSeletorSafras, (View)sender,
                (s1, e1) =>
                {
                    // Picking a safra runs the downstream accelerators. A new plan can then chain
                    // into single-option pacote, local and filial selections, while fields that
                    // already hold saved text are left as they are.
                    safraSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                    ((TextView)sender).Text = safraSelecionada.descricao;
                    aceleraSeletorPacotePlanoDeInsumo();
                    aceleraSeletorLocal();
                    aceleraSeletorFilial();
                }, () => DBNull.Value
            );
        }

        private async void ovTXT_PacotePlanoDeInsumo_Click(object sender, EventArgs e)
        {
            // A pacote can only be picked after a safra. The list depends on the safra ID and on
            // the attendance's start date.
            if (safraSelecionada == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_uma_safra));
                return;
            }
            listSeletorPacotes = await DroidUtils.ExecuteTask(() =>
            {
                return pacotePlanoDeInsumoDAO.getPacotePlanoDeInsumoPorSafra(safraSelecionada.idSafra, RegraAtendimento.atendimento.dataInicio);
            });
            abreSeletorPopup<DBNull>(Resource.String.entrega_insumo_selecionar_pacote, listSeletorPacotes, (View)sender,
                (s1, e1) =>
                {
                    RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo = e1.Parent.GetItemAtPosition(e1.Position).Cast<PacotePlanoDeInsumo>();
                    ((TextView)sender).Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.Descricao;
                    // Copying the pacote's due dates into the payment fields fires their
                    // `TextChanged` handlers. Those handlers update the plan's dates and recompute
                    // the rate adjustment.
                    ovTXT_DataPrimeiroPagamento.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataPrimeiroVencimento?.ToShortDateString();
                    ovTXT_DataSegundoPagamento.Text = RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo.DataSegundoVencimento?.ToShortDateString();
                    aceleraSeletorLocal();
                    aceleraSeletorFilial();
                }, () => DBNull.Value
            );
        }

        private async void ovTXT_Local_Click(object sender, EventArgs e)
        {
            if (safraSelecionada == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_uma_safra));
                return;
            }
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_um_pacote));
                return;
            }

            // `ExecuteTask` here wraps a function that itself returns a `Task`. The first `await`
            // yields that inner task and the second yields the list. The list is fetched only
            // while it is still null.
            if (listSeletorLocais == null) listSeletorLocais = await await DroidUtils.ExecuteTask<System.Threading.Tasks.Task<List<Local>>>(() => { return localDAO.GetLocalPadraoParceiroAtendimentoAsync(RegraAtendimento.atendimento.idParceiro, false); });

            abreSeletorPopup<DBNull>(Resource.String.planodeinsumoparceiro_selecionar_locais_titulo, listSeletorLocais, (View)sender,
                (s1, e1) =>
                {
                    localSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Local>();
                    ((TextView)sender).Text = localSelecionado.endereco;
                    aceleraSeletorFilial();
                }, () => DBNull.Value
            );
        }

        /// <summary>
        /// The filial requires safra, pacote and local in that order; the first one missing
        /// produces its own message.
        /// </summary>
        private async void ovTXT_FilialDeFaturamento_Click(object sender, EventArgs e)
        {
            if (safraSelecionada == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_uma_safra));
                return;
            }
            if (RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_um_pacote));
                return;
            }
            if (localSelecionado == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.planodeinsumoparceiro_selecione_um_local));
                return;
            }

            // The filial list is loaded once and reused on later clicks.
            if (listSeletorFiliais == null) listSeletorFiliais = await DroidUtils.ExecuteTask(() => { return filialDAO.getFilialPorUsuario_PlanoDeInsumo(""); });

            abreSeletorPopup<DBNull>(Resource.String.planodeinsumoparceiro_selecionar_filial_de_faturamento, listSeletorFiliais, (View)sender,
                (s1, e1) =>
                {
                    filialDeFaturamentoSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Filial>();
                    ((TextView)sender).Text = filialDeFaturamentoSelecionada.descricaoLocal;
                }, () => DBNull.Value
            );
        }

        private bool Salvar(bool validarItens = false, bool deveFinalizar = false)
        {
            // `associaValoresCampos` always validates here, so every save path runs full form and
            // date validation.
            if (!associaValoresCampos()) return false;

            ovTL_Parent.RequestFocus();

            //validação do valor mínimo
            if ((validarItens || deveFinalizar) && !RegraPlanoDeInsumoParceiro.existemItensNoPlanoDeInsumoParceiro(RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.IDPlanoDeInsumoParceiro, true, true))
            {
                MostrarMensagens();
                return false;
            }

            // `deveFinalizar` is passed through to the rule class, and any failure shows the
            // rule's accumulated messages.
            if (RegraPlanoDeInsumoParceiro.SalvarOuAtualizar(deveFinalizar, showAlert: true)) return true;
            MostrarMensagens();
            return false;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // This runs after every child screen, whatever the request or result code. The shared
            // plan is refreshed and the screen repainted, and this time the date handlers fire.
            RegraPlanoDeInsumoParceiro.atualizarPlanoDeInsumoParceiro();

            preencheTela();

            // Validation is prepared again only while the plan is still editable and retroactive
            // edits are allowed, and `FormElements` is then rebuilt from the table.
            if (RegraPlanoDeInsumoParceiro.permiteEditarPlanoDeInsumo(false) && permiteEditarAtendimentoRetroativo)
            {
                fv.PrepareValidation(FormElements, false, true);
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            }

            controlarComponentes();
        }

        #region Date Validation
        private void ovTXT_DataPrimeiroPagamento_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                return;
            }

            DateTime? data = ((EditText)sender).Text.ParseDateTime();
            if (!data.HasValue)
            {
                return;
            }

            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento = data.Value;
            if (!RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro() || !RegraPlanoDeInsumoParceiro.validaDataPagamentoDataAtendimento(data) || !RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(data, filialDeFaturamentoSelecionada?.idFilial))
            {
                MostrarMensagens();
            }
        }

        private void ovTXT_DataPrimeiroPagamento_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The rate is reset to 1 on every change. An empty or unparseable date therefore
            // leaves a rate of 1. A parsed date replaces it with `getTaxaAjuste` for the current
            // pacote and that date.
            RegraPlanoDeInsumoParceiro.taxa = 1;
            DateTime? data = ((EditText)sender).Text.ParseDateTime();
            // The plan's first payment date follows the field text directly, so clearing the field
            // clears the date.
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataPagamento = data;

            if (!RegraPlanoDeInsumoParceiro.validaDataPagamentoDataAtendimento(data) || !RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(data, filialDeFaturamentoSelecionada?.idFilial))
            {
                MostrarMensagens();
            }

            if (data != null)
            {
                RegraPlanoDeInsumoParceiro.taxa = RegraPlanoDeInsumoParceiro.getTaxaAjuste(RegraPlanoDeInsumoParceiro.pacotePlanoDeInsumo, (DateTime)data);
            }
        }

        private void ovTXT_DataSegundoPagamento_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                return;
            }

            DateTime? data = ((EditText)sender).Text.ParseDateTime();
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento = data;

            if (!RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro() || !RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(data, filialDeFaturamentoSelecionada?.idFilial))
            {
                MostrarMensagens();
            }
        }

        private void ovTXT_DataSegundoPagamento_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The second date is stored and checked against the full plan rule and weekend/holiday
            // rule on each keystroke. Unlike the first date, it does not touch the rate.
            DateTime? data = ((EditText)sender).Text.ParseDateTime();
            RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro.DataSegundoPagamento = data;

            if (!RegraPlanoDeInsumoParceiro.validaPlanoDeInsumoParceiro() || !RegraPlanoDeInsumoParceiro.validaDataFinalDeSemanaOuFeriado(data, filialDeFaturamentoSelecionada?.idFilial))
            {
                MostrarMensagens();
            }
        }
        #endregion
    }
}
