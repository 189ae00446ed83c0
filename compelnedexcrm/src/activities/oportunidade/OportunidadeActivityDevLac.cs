/*
 * Validates an opportunity edited on screen, saves it, and then handles the follow-up work:
 * lost-reason history and, for edits, e-mail and in-app notifications. The async handler first
 * passes through several gates: ValidaOportunidade, the bloqueiaSalvamento flag, the dynamic
 * lost-reason fields, required products, the closing date, and the excluded-status rules. It then
 * copies screen values into the shared oportunidade object and saves it through oportunidadeDAO.
 * Before the save it takes a snapshot of the stored stage and status, so old and new values can be
 * compared once the row has been rewritten. Notification work runs inside one database
 * transaction. The handler ends by either offering to open the agenda or showing the saved message
 * and refreshing the screen.
 */
namespace com.pelnedex.crm.activities.oportunidade
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using global::com.pelnedex.crm.activities.agenda;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
    using global::com.pelnedex.crm.arquitetura.repository.funil;
    using global::com.pelnedex.crm.arquitetura.repository.oportunidade;
    using global::com.pelnedex.crm.domain.oportunidade;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.enuns;
    using CRM.DAO;
    using CRM.DAO.dao;
    using CRM.Entidades;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;
    using CRM.Regras.regras;
    using Refractored.Controls;
    using Drarator.Commom;
    using static Android.Widget.PopupMenu;
    using static global::Android.Gms.Maps.GoogleMap;
    using TipoOperacaoOportunidade = global::com.pelnedex.crm.domain.oportunidade.TipoOperacaoOportunidade;
    using Oportunidade_Produto = global::com.pelnedex.crm.domain.oportunidade.Oportunidade_Produto;
    using Oportunidade = global::com.pelnedex.crm.domain.oportunidade.Oportunidade;

    public partial class OportunidadeActivity : CRMActivity, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Being async void, this runs as a fire-and-forget event handler. Every early return
        /// leaves the opportunity unsaved; some returns show a message and others return silently.
        /// </summary>
        private async void SalvarOportunidade(object sender, EventArgs e)
        {
            // All work happens only when ValidaOportunidade resolves to true; otherwise the
            // handler does nothing.
            if (await ValidaOportunidade())
            {
                // The save is stopped here without any message while bloqueiaSalvamento is set.
                if (bloqueiaSalvamento)
                {
                    return;
                }

                // A lost opportunity (situation 2) must first pass validation of the dynamic
                // lost-reason fields before anything is stored.
                if (oportunidade.Situacao == 2)
                {
                    // Removes focus from every input on the page, so no field is still being
                    // edited while the dynamic fields are validated.
                    el.ItensMenu(ovSCV_Page, false, false, false).ForEach(x => x.Input.ClearFocus());

                    // Only false entries are ever added, and the loops stop at the first failure,
                    // so the count ends as 0 (all valid) or 1 (one failure).
                    var isValidList = new List<bool>();
                    foreach (var item in _ListaDeCamposDinamicosMotivoNaoFechamento)
                    {
                        if (!await item.IsValido())
                        {
                            isValidList.Add(false);
                        }
                        else
                        {
                            // A child is checked only when its parent field passed. It counts only
                            // when the parent shows its children and is required; the first
                            // failing child ends the inner loop.
                            if (item.Childs != null)
                            {
                                foreach (var child in item.Childs)
                                {
                                    if (item.ShowChilds && item.IsRequired && !await child.IsValido())
                                    {
                                        isValidList.Add(false);
                                        break;
                                    }
                                }
                            }
                        }

                        // Stops scanning the remaining fields as soon as one failure has been
                        // recorded.
                        if (isValidList.Count == 1)
                        {
                            break;
                        }
                    }

                    // A failed dynamic field cancels the save without a message from this method.
                    if (isValidList.Count == 1)
                    {
                        return;
                    }

                    // A false result here cancels the save after the fields have passed
                    // validation.
                    if (!await AssociaValoresSalvarMotivoNaoFechamento())
                    {
                        return;
                    }
                }

                // Products are required only when a configurator exists and marks them
                // Obrigatorio. In that case an empty product list blocks the save and names the
                // product field in the message.
                if (ConfiguradorObrigatoriedade != null)
                {
                    if (ConfiguradorObrigatoriedade.OportunidadeProduto == CRM.Entidades.enums.OportunidadeConfiguradorObrigatoriedadeValorEnum.Obrigatorio)
                    {
                        if (oportunidade.Produtos.Count == 0)
                        {
                            DCUtils.MostraMensagem(GetString(Resource.String.message_requered_last_name), GetString(Resource.String.lbl_Produto), DCMessagePosition.Bottom);
                            return;
                        }
                    }
                }

                // Only a new opportunity (ID 0) takes its value from its products; an existing one
                // keeps whatever Valor it already holds. Example: totals of 150 and 50 give Valor
                // 200. With no products, or totals summing to 0, a non-empty value field is parsed
                // and used instead.
                if (oportunidade.IDOportunidade == 0)
                {
                    valorTotalProdutos = 0;
                    foreach (var item in oportunidade.Produtos)
                    {
                        valorTotalProdutos = valorTotalProdutos + item.Total;
                    }

                    oportunidade.Valor = valorTotalProdutos;

                    if (valorTotalProdutos == 0 && !string.IsNullOrEmpty(ovTXT_Valor.Text))
                    {
                        oportunidade.Valor = ovTXT_Valor.Text.ParseCurrency(configMonetaria);
                    }
                }

                // The exchange rate is always re-read from its text field, using the same monetary
                // configuration as the value field.
                oportunidade.Cambio = ovTXT_Cambio.Text.ParseCurrency(configMonetaria);

                // The label starts as the default closing-date resource text and is replaced by
                // the general nomenclature when one exists. It is used only in the error message
                // below.
                string nomencaltura = GetString(Resource.String.lbl_data_fechamento);
                ConfiguradorGestaoOportunidadesDataFechamento existeNomecalturaGeral = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfigExisteNomenclaturaAsync();
                // Stage-level and funnel-level configurations are looked up separately; the
                // closing-date check below depends on which of them exist.
                ConfiguradorGestaoOportunidadesDataFechamento nomecalturaGeral = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(idFunil, oportunidade.IDOportunidade_Funil_Etapa);
                ConfiguradorGestaoOportunidadesDataFechamento nomecalturaGeralTitulo = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(idFunil);
                if (existeNomecalturaGeral != null)
                {
                    nomencaltura = existeNomecalturaGeral.Nomenclatura;
                }

                // The closing date is checked only for an open opportunity (situation 0). The
                // check runs when there is no funnel-level config or when a stage-level config
                // exists. Example: a funnel config with no stage config skips the check.
                if (oportunidade.Situacao == 0)
                {
                    if (nomecalturaGeralTitulo == null || nomecalturaGeral != null)
                    {
                        if (!DataFechamentoValida())
                        {
                            DCUtils.MostraMensagem(string.Format(GetString(Resource.String.error_save_oportunidade_data), nomencaltura));
                            return;
                        }
                    }
                }

                // The situation is read from the stored row rather than the screen. A stored 3 may
                // not be changed to lost (2): the status field gets an error border and focus, and
                // the save stops.
                int? situacao = await oportunidadeDAO.GetSituacaoOportunidadeAsync(oportunidade.IDOportunidade);
                if (situacao.HasValue && situacao == 3 && oportunidade.Situacao == 2)
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.msg_reabri_oportunidade_nao_permitido), GravityFlags.CenterHorizontal);
                    ovTXT_Situacao.SetBackgroundResource(Resource.Drawable.campo_border_error);
                    ovTXT_Situacao.RequestFocus();
                    return;
                }


                // Moving to situation 3 is refused when the current stage forbids it. First()
                // requires the current stage to be present in etapas and throws if it is not.
                if (oportunidade.Situacao == 3
                    && etapas.Where(x => x.IDOportunidade_Funil_Etapa == oportunidade.IDOportunidade_Funil_Etapa).First().PermiteAlterarSituacaoParaExcluida == false)
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.msg_alterar_situacao_excluida_nao_permitido), GravityFlags.CenterHorizontal);
                    return;
                }

                // The billing forecast date is parsed with DateTime.Parse under the current
                // culture. Empty text leaves the previous value untouched.
                if ((ovTXT_DataFaturamento.Text != null) && (ovTXT_DataFaturamento.Text != ""))
                {
                    oportunidade.DataPrevisaoFaturamento = DateTime.Parse(ovTXT_DataFaturamento.Text);
                }

                var configuradorObrigatoriedadePrevisaoFaturamento = new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfigExisteNomenclaturaFaturamento();
                var nomecalturaFaturamento = new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapa(idFunil, oportunidade.IDOportunidade_Funil_Etapa);
                // The billing-forecast label defaults to a resource string and takes the general
                // configuration's nomenclature when that configuration exists.
                string nomencalturaPrevisaoFaturamento = GetString(Resource.String.nomencalturaFaturamento_padrao);

                if (configuradorObrigatoriedadePrevisaoFaturamento != null)
                {
                    nomencalturaPrevisaoFaturamento = configuradorObrigatoriedadePrevisaoFaturamento.Nomenclatura;
                }

                // The machine type is written only when both the text and a selection are present;
                // otherwise the previous value is kept.
                if (!string.IsNullOrWhiteSpace(ovTXT_TipoDeMaquina.Text) && tipoDeMaquinaSelecionado != null)
                {
                    oportunidade.TipoDeMaquina = Convert.ToInt64(tipoDeMaquinaSelecionado.Value);
                }

                // The status type id is found by matching the displayed description exactly
                // against the full list, and First() needs a match. Empty text clears the id.
                if (!ovTXT_Tipo_Status.Text.IsNullOrEmpty())
                {
                    oportunidade.IDOportunidade_Tipo_Status = oportunidadeDAO.GetOportunidadeTipoStatus(-1).Where(x => x.Descricao.Equals(ovTXT_Tipo_Status.Text)).First().IDOportunidade_Tipo_Status;
                }
                else
                {
                    oportunidade.IDOportunidade_Tipo_Status = null;
                }

                // The status date is parsed from its field, or cleared when the field is empty.
                if (!ovTXT_Data_Status.Text.IsNullOrEmpty())
                {
                    oportunidade.DataTipoStatus = DateTime.Parse(ovTXT_Data_Status.Text);
                }
                else
                {
                    oportunidade.DataTipoStatus = null;
                }

                // These three text fields are copied as typed, with no validation.
                oportunidade.Codigo = ovTXT_Codigo.Text;
                oportunidade.TelefoneVendedorRevenda = ovTXT_TelefoneVendedorRevenda.Text;
                oportunidade.VendedorRevenda = ovTXT_VendedorRevenda.Text;

                // Won (1) and lost (2) each keep their stored date, or stamp the device time when
                // there is none, and clear the other. Any other status clears both. The screen's
                // copy is loaded without these dates, so they are read from the stored row.
                var gravada = new OportuniadeDAO().Get(oportunidade.IDOportunidade);
                if (oportunidade.Situacao == 1)
                {
                    // Example: a newly won opportunity with no stored row has gravada null, so the
                    // device time is stamped. A value already in memory is never overwritten.
                    oportunidade.DataOportunidadeGanha ??= gravada?.DataOportunidadeGanha ?? DateTime.Now;
                    if (oportunidade.DataOportunidadePerdida != null)
                    {
                        oportunidade.DataOportunidadePerdida = null;
                    }
                }
                else if (oportunidade.Situacao == 2)
                {
                    // Because ??= always ends non-null here, DataOportunidadePerdida is non-null
                    // from this point exactly when the situation is 2. The notification checks
                    // below rely on this.
                    oportunidade.DataOportunidadePerdida ??= gravada?.DataOportunidadePerdida ?? DateTime.Now;
                    if (oportunidade.DataOportunidadeGanha != null)
                    {
                        oportunidade.DataOportunidadeGanha = null;
                    }
                }
                else
                {
                    if (oportunidade.DataOportunidadeGanha != null)
                    {
                        oportunidade.DataOportunidadeGanha = null;
                    }

                    if (oportunidade.DataOportunidadePerdida != null)
                    {
                        oportunidade.DataOportunidadePerdida = null;
                    }
                }

                // The progress indicator stays visible across the save and the lost-reason writes,
                // and is hidden again before notifications start.
                SetProgressBarIndeterminateVisibility(true);

                // ID 0 means the row does not exist yet, so it is inserted; any other id is
                // updated.
                DCTipoOperacao tipoOperacaoOportunidade = oportunidade.IDOportunidade == 0 ? DCTipoOperacao.Inserir : DCTipoOperacao.Alterar;

                // Snapshot of the stored stage, stage name and situation, taken before the save
                // overwrites them. It is null when no stored row comes back, and that null later
                // skips all notifications.
                var historico = (await oportunidadeDAO.GetOportunidadesSync(-1, -1, oportunidade.IDOportunidade))
                    .Select(s => new Oportunidade
                    {
                        IDOportunidade_Funil_Etapa = s.IDOportunidade_Funil_Etapa, NomeEtapa = s.NomeEtapa, Situacao = s.Situacao
                    }).FirstOrDefault();

                //Salva Oportunidade
                oportunidade.IDOportunidade = await oportunidadeDAO.SalvarAsync(oportunidade, tipoOperacaoOportunidade);
                // The lost reason is stored only when one is attached. Its record is built with
                // the id returned by the save, so a newly inserted opportunity links to its fresh
                // id.
                if (oportunidade.MotivoNaoFechamento != null)
                {
                    OportunidadeMotivoNaoFechamento motivoNaoFechamento = new OportunidadeMotivoNaoFechamento(oportunidade.MotivoNaoFechamento.IDBancoCooperativa
                            , oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao, oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamento, oportunidade.MotivoNaoFechamento.IDEmpresaconcorrente
                            , oportunidade.MotivoNaoFechamento.IDGRupo, oportunidade.MotivoNaoFechamento.IDMarca, oportunidade.MotivoNaoFechamento.IDMotivoDesistencia, oportunidade.IDOportunidade, oportunidade.MotivoNaoFechamento.IDOportunidadeMotivo
                            , oportunidade.MotivoNaoFechamento.IDOportunidadeMotivoNaoFechamento, oportunidade.MotivoNaoFechamento.IDOrigemCompra, oportunidade.MotivoNaoFechamento.IDProduto
                            , oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCredito, oportunidade.MotivoNaoFechamento.IDTipoInsatisfacao, oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento, oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia
                            , oportunidade.MotivoNaoFechamento.Ano, oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque, oportunidade.MotivoNaoFechamento.PrecoConcorrente, oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo
                            , oportunidade.MotivoNaoFechamento.ProgramarAlerta, oportunidade.MotivoNaoFechamento.TempoMes, oportunidade.MotivoNaoFechamento.IDProdutoConcorrente);

                    // The previous reason must be read before the new one is saved. If read
                    // afterwards, the lookup would return the new reason and both history checks
                    // below would see no change.
                    OportunidadeMotivoNaoFechamento motivoOld = new OportunidadeMotivoNaoFechamentoBO().GetPorIDOportunidade(oportunidade.IDOportunidade);
                    if (historico != null)
                    {
                        // The snapshot keeps only the old reason id, which is all the notification
                        // check compares. It is null when no previous reason was stored.
                        historico.MotivoNaoFechamento = motivoOld == null ? null : new CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade.OportunidadeMotivoNaoFechamento { IDOportunidadeMotivo = motivoOld.IDOportunidadeMotivo };
                    }
                    await new OportunidadeMotivoNaoFechamentoBO().SalvarAsync(motivoNaoFechamento);

                    // With no previous reason, motivoOld?.IDOportunidadeMotivo is null, so any new
                    // reason differs. Example: old null, new reason 5 writes a history entry whose
                    // old description is null.
                    if (motivoOld?.IDOportunidadeMotivo != oportunidade.MotivoNaoFechamento.IDOportunidadeMotivo)
                    {
                        this.oportunidadeDAO.InsertHistorico(
                            oportunidade.IDOportunidade
                            , TipoOperacaoOportunidade.MotivoNaoFechamento
                            , motivoOld?.IDOportunidadeMotivoDescricao
                            , oportunidade.MotivoNaoFechamento.IDOportunidadeMotivoDescricao
                        );
                    }
                    // A description change is logged only when the new text is non-empty, so
                    // clearing the description records no history.
                    if ((motivoOld?.DescricaoMotivoNaoFechamento != oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento)
                        && !oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento.IsNullOrEmpty())
                    {
                        this.oportunidadeDAO.InsertHistorico(
                            oportunidade.IDOportunidade
                            , TipoOperacaoOportunidade.DescricaoMotivoNaoFechamento
                            , motivoOld?.DescricaoMotivoNaoFechamento
                            , oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento
                        );
                    }
                }

                SetProgressBarIndeterminateVisibility(false);

                // A non-zero id after the save means it succeeded; a zero id falls through to the
                // validation message at the end.
                if (oportunidade.IDOportunidade != 0)
                {
                    // Notifications are considered only for updates that have a pre-save snapshot.
                    // New opportunities never reach this block.
                    if (tipoOperacaoOportunidade == DCTipoOperacao.Alterar
                        && historico != null)
                    {
                        var emailsNotifically = new List<Usuario>();
                        // One transaction is shared by stage and situation e-mails, the
                        // lost-reason e-mail and every notification record. It is committed at the
                        // end or rolled back on any exception.
                        using var transaction = Contexto.Util.TransactionDBNewInstance();
                        transaction.BeginTransaction();
                        try
                        {
                                // Receives the pre-save snapshot so stage and situation changes
                                // can be compared against the values just saved.
                                GerarEmailsEtapaSituacao(this, tipoOperacaoOportunidade, oportunidade, historico, transaction);

                            bool notificaEnviaMotivoNaoFechamento = false;

                            if (historico != null)
                            {
                                if (oportunidade.MotivoNaoFechamento != null &&
                                    oportunidade.DataOportunidadePerdida != null)
                                {
                                    // historico.MotivoNaoFechamento holds the reason stored before
                                    // the save, so only a new or changed lost reason on a lost
                                    // deal sets the flag.
                                    if (historico.MotivoNaoFechamento == null ||
                                        (historico.MotivoNaoFechamento != null && historico.MotivoNaoFechamento.IDOportunidadeMotivo != oportunidade.MotivoNaoFechamento.IDOportunidadeMotivo))
                                    {
                                        notificaEnviaMotivoNaoFechamento = true;
                                    }
                                }

                                // Since only situation 2 keeps a lost date at this point, this
                                // fires when the situation has changed into lost, even if the
                                // reason itself did not change.
                                if (historico.Situacao != oportunidade.Situacao && oportunidade.DataOportunidadePerdida != null)
                                {
                                    notificaEnviaMotivoNaoFechamento = true;
                                }
                            }

                            if (notificaEnviaMotivoNaoFechamento)
                            {

                                // The reason's three flags decide who is told. With all three
                                // false, no e-mail or notification is produced.
                                var motivo = oportunidadeDAO.GetMotivoNaoFechamento(oportunidade.MotivoNaoFechamento.IDOportunidadeMotivo);
                                if (motivo.ComunicaCriador
                                    || motivo.ComunicaSuperior
                                    || motivo.ComunicaTodosSuperiores)
                                {
                                    // The fields configured for this reason decide which lines
                                    // enter the message body, in the order they are returned.
                                    var configuradorMotivoNaoFechamentoCampos = new OportunidadeMotivoDadoNaoFechamentoBO().GetListByIDOportunidadeMotivo(motivo.IDOportunidade_Motivo);
                                    GetOportunidadeMotivoNaoFechamento(oportunidade);
                                    StringBuilder builder = new StringBuilder();
                                    foreach (var item in configuradorMotivoNaoFechamentoCampos)
                                    {
                                        // Each configured field appends a line through
                                        // ObtemMensagemDadosNaoFechamento and passes its
                                        // Nomenclatura as the custom label. Follow-up lines such
                                        // as months, alert, bank or department pass null instead.
                                        switch (item.DadoDeNaoFechamento)
                                        {
                                            case DadoDeNaoFechamento.Ano:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_ANO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.Ano, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.Observacao:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_OBSERVACAO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.PrecoConcorrente:
                                                // The competitor price is formatted with two
                                                // decimals under the current culture; for example,
                                                // 1234.5 gives 1,234.50 under en-US. A missing price
                                                // passes null.
                                                string valor = oportunidade.MotivoNaoFechamento.PrecoConcorrente != null ? oportunidade.MotivoNaoFechamento.PrecoConcorrente.Value.ToString("n2") : null;
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_PRECODOCONCORRENTE(), item.Nomenclatura, valor, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.EmpresaConcorrente:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_CONCORRENTE(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDEmpresaconcorrenteDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.ComprouDaConcorrencia:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_COMPROUDACONCORRENCIA(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.ComprouDaConcorrencia ? TZ.TXT_SIM() : TZ.TXT_NAO(), ref builder);
                                                break;
                                            case DadoDeNaoFechamento.PretendeComprarNoFuturo:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_PRETENDECOMPRARNOFUTURO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.PretendeComprarNoFuturo ? TZ.TXT_SIM() : TZ.TXT_NAO(), ref builder);
                                                // The months and alert lines are added only when
                                                // TempoMes has a value.
                                                if (oportunidade.MotivoNaoFechamento.TempoMes != null)
                                                {
                                                    ObtemMensagemDadosNaoFechamento(TZ.TXT_EMQUANTOTEMPOMESES(), null, oportunidade.MotivoNaoFechamento.TempoMes, ref builder);

                                                    ObtemMensagemDadosNaoFechamento(TZ.TXT_DESEJAPROGRAMARALERTA(), null, oportunidade.MotivoNaoFechamento.ProgramarAlerta ? TZ.TXT_SIM() : TZ.TXT_NAO(), ref builder);
                                                }
                                                break;
                                            case DadoDeNaoFechamento.DiferencialDeCondicaoDePagamento:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_DIFERENCIALDECONDICAODEPAGAMENTO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDDiferencialCondicaoDePagamentoDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.Grupo:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_GRUPO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDGRupoDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.Marca:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_MARCA(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDMarcaDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.Produto:
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_PRODUTO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDProdutoDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.IndisponibilidadeDeEstoque:
                                                string indisponibilidade = string.Empty;
                                                // Value 0 shows "N/D", value 1 shows the company
                                                // label, and any other value shows the factory
                                                // label.
                                                if (oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque == 0)
                                                {
                                                    indisponibilidade = "N/D";
                                                }
                                                else if (oportunidade.MotivoNaoFechamento.IndisponibilidadeDeEstoque == 1)
                                                {
                                                    indisponibilidade = TZ.MENU_EMPRESA();
                                                }
                                                else
                                                {
                                                    indisponibilidade = TZ.TXT_FABRICA();
                                                }

                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_INDISPONIBILIDADEDEESTOQUE(), item.Nomenclatura, indisponibilidade, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.MotivoDeDesistencia:
                                                ObtemMensagemDadosNaoFechamento(TZ.MENU_MOTIVO_DESISTENCIA(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDMotivoDesistenciaDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.OrigemDaCompra:
                                                ObtemMensagemDadosNaoFechamento(TZ.MENU_ORIGEM_DA_COMPRA(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDOrigemCompraDescricao, ref builder);
                                                break;
                                            case DadoDeNaoFechamento.TipoDeIndeferimentoDeCredito:
                                                ObtemMensagemDadosNaoFechamento(TZ.MENU_TIPO_DE_INDEFERIMENTO_DE_CREDITO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDTipoIndeferimentoCreditoDescricao, ref builder);
                                                // The bank line follows the credit-refusal type only
                                                // when a bank id is set.
                                                if (oportunidade.MotivoNaoFechamento.IDBancoCooperativa != null)
                                                {
                                                    ObtemMensagemDadosNaoFechamento(TZ.TXT_BANCO(), null, oportunidade.MotivoNaoFechamento.IDBancoCooperativaDescricao, ref builder);
                                                }
                                                break;
                                            case DadoDeNaoFechamento.TipoDeInsatisfacao:
                                                ObtemMensagemDadosNaoFechamento(TZ.MENU_TIPODEINSATISFACAO(), item.Nomenclatura, oportunidade.MotivoNaoFechamento.IDTipoInsatisfacaoDescricao, ref builder);
                                                // The department line is always added right after
                                                // the dissatisfaction type.
                                                ObtemMensagemDadosNaoFechamento(TZ.TXT_DEPARTAMENTOGERADORDAINSATISFACAO(), null, oportunidade.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacaoDescricao, ref builder);
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // ADICIONA OS PRODUTOS
                                    List<Oportunidade_Produto> produtos = oportunidadeDAO.GetProdutosOportunidade(oportunidade.IDOportunidade);
                                    // Product names are joined by commas without spaces, for
                                    // example "A,B". The string stays empty when there are no
                                    // products.
                                    string nomesProdutos = string.Empty;
                                    if (produtos != null && produtos.Count > 0)
                                    {
                                        nomesProdutos = string.Join(",", produtos.Select(o => o.NomeProduto).ToList());
                                    }

                                    DateTime? dataOportunidadePerdida = oportunidadeDAO.GetDataOportunidadePerdida(oportunidade.IDOportunidade);
                                    // The lost date read from the database is rendered as "Data: "
                                    // plus a dd/MM/yyyy date and a trailing " -". It becomes an
                                    // empty string when there is none.
                                    string dataPerdida = dataOportunidadePerdida.HasValue ? "Data: " + dataOportunidadePerdida.Value.ToString("dd/MM/yyyy") + " -" : "";

                                    #region Envio Email
                                    // The creator is added only when that user's
                                    // Notificacaonaofechamento flag equals 1.
                                    if (motivo.ComunicaCriador)
                                    {
                                        var usuarioCriador = new UsuarioDAO().Get(oportunidade.IDUsuario);
                                        if (usuarioCriador.Notificacaonaofechamento == 1)
                                        {
                                            emailsNotifically.Add(usuarioCriador);
                                        }
                                    }

                                    var usuariosDeEmail = new List<Usuario>();

                                    // ComunicaTodosSuperiores takes precedence over
                                    // ComunicaSuperior. For each first-level superior, the whole
                                    // hierarchy inside that superior's domain range is added, so
                                    // the same user can appear more than once.
                                    if (motivo.ComunicaTodosSuperiores)
                                    {
                                        foreach (var item in new BuscaUsuariosDaHierarquiaBO().BuscaUsuariosPrimeiroNivelHierarquiaAndroid(oportunidade.IDUsuario))
                                        {
                                            usuariosDeEmail.AddRange(new BuscaUsuariosDaHierarquiaBO().BuscaTodosUsuariosHierarquiaAndroid(item.IDUsuario, item.Iniciodominio, item.Finaldominio));
                                        }
                                    }
                                    else if (motivo.ComunicaSuperior)
                                    {
                                        usuariosDeEmail = new BuscaUsuariosDaHierarquiaBO().BuscaUsuariosHierarquiaAndroid(oportunidade.IDUsuario);
                                    }

                                    // Only hierarchy users whose Notificacaonaofechamento flag
                                    // equals 1 are kept.
                                    if (usuariosDeEmail != null && usuariosDeEmail.Count > 0)
                                    {
                                        emailsNotifically.AddRange(usuariosDeEmail
                                                .Where(x => x.Notificacaonaofechamento == 1).ToList());
                                    }

                                    // Entries with an empty e-mail are dropped, and grouping by
                                    // address keeps the first user for each e-mail. Example: a
                                    // creator and a superior sharing one address produce a single
                                    // recipient. The result is sorted by e-mail.
                                    emailsNotifically = emailsNotifically.Distinct()
                                            .Where(x => x.Email != "")
                                            .GroupBy(x => x.Email)
                                            .Select(x => x.FirstOrDefault())
                                            .OrderBy(u => u.Email).ToList();

                                    // A missing responsible name is filled from the user record,
                                    // which also changes the oportunidade object.
                                    if (string.IsNullOrEmpty(oportunidade.NomeResponsavel))
                                    {
                                        var response = new UsuarioBO().Get(oportunidade.IDUsuario);
                                        oportunidade.NomeResponsavel = response?.Nome;
                                    }

                                    // The e-mail is generated through the open transaction, and
                                    // all recipient addresses are joined with ";".
                                    var email = new ServiceGerarEmailBO(transaction).GerarEmailOportunidadeSituacaoPerdidoMotivoFechamento(
                                    oportunidade.IDOportunidade, oportunidade.Descricao, dataPerdida, motivo.Descricao, oportunidade.NomeResponsavel,
                                    oportunidade.NomeParceiro, oportunidade.NomeContato, oportunidade.DataCriacao?.ToString("dd/MM/yyyy"),
                                    oportunidade.DataFechamentoEsperada?.ToString("dd/MM/yyyy"), nomesProdutos,
                                    oportunidade.Valor?.ToString("n2"), oportunidade.ProbabilidadeDeFechamento?.ToString(), builder.ToString(),
                                    oportunidade.MotivoNaoFechamento.DescricaoMotivoNaoFechamento, string.Join(";", emailsNotifically.Select(x => x.Email)));

                                    // Each recipient gets one notification with the e-mail's
                                    // subject and a body from which the lost-opportunity heading
                                    // is removed.
                                    foreach (var uss in emailsNotifically)
                                     {
                                        new NotificacaoBO(transaction).Salvar(
                                             new Notificacao
                                             {
                                                 DataCadastro = Contexto.Instance.DataHoraAtual,
                                                 Titulo = email.Assunto,
                                                 Descricao = email.Mensagem.Replace($"<br/><h4>{TZ.TXT_OPORTUNIDADE_PERDIDA()}</h4><br/>", string.Empty),
                                                 IDNotificacao = -1,
                                                 IDUsuario = uss.IDUsuario,
                                                 NomeUsuario = uss.Nome,
                                                 Lida = 0,
                                                 Tipo = DCTipoNotificacao.Tarefa,
                                                 NomeUsuarioCadastro = Contexto.Instance.Usuario.Nome,
                                                 IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                                                 IDOrigem = oportunidade.IDOportunidade
                                             });
                                    }
                                     #endregion

                                }
                            }

                            // The commit is reached only when every step above succeeded.
                            transaction.Commit();
                        }
                        catch (System.Exception txEx)
                        {
                            // On failure, all work done in the transaction is rolled back and the
                            // exception text is shown. The handler then continues.
                            transaction.Rollback();
                            DCUtils.MostraMensagem(txEx.Message);
                        }

                        // This runs outside the transaction, whether it committed or rolled back,
                        // and writes one history entry per recipient collected so far.
                        emailsNotifically.ForEach(x => OportunidadeRepository.Instance.InsertHistorico(oportunidade.IDOportunidade, TipoOperacaoOportunidade.GerarEmail, x.Nome, x.Email));
                    }

                    // When the opportunity was originally lost and is now open, the user is asked
                    // whether to schedule. Both answers show the saved message and refresh the
                    // screen.
                    if (situacaoOriginalPerdida && Convert.ToInt32(oportunidade.Situacao) == 0)
                    {
                        abreConfirmacao(Resource.String.popup_title_attention,
                            string.Format(GetString(Resource.String.message_situacao_produtor_pendente), MobileContext.Instance.getNomenclaturaProdutorAT(GetString(Resource.String.lbl_producer))),
                        (object s1, DialogClickEventArgs e1) =>
                        {
                            Intent agendaActIntent;
                            agendaActIntent = new Intent(this, typeof(AgendaActivity));
                            // The agenda receives the idOportunidade field, converted to int, and
                            // not the id returned by the save.
                            agendaActIntent.PutExtra("idOportunidade", Convert.ToInt32(idOportunidade));
                            StartActivityForResult(agendaActIntent, 0);
                            MostraMsgSalvoEAtualizaTela();
                        },
                        (object s1, DialogClickEventArgs e1) =>
                        {
                            MostraMsgSalvoEAtualizaTela();
                        });
                    }
                    else
                    {
                        MostraMsgSalvoEAtualizaTela();
                    }
                }
                else
                {
                    // Reached when the save returned id 0; the validation message is shown at the
                    // top.
                    DCUtils.MostraMensagem(GetString(Resource.String.message_requered_last_name),
                        GetString(Resource.String.lbl_Validacao_oportunidade), DCMessagePosition.Top);
                }
            }
        }
    }
}
