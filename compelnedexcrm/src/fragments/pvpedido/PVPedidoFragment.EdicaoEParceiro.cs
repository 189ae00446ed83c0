/*
 * Drives the order edit screen of this fragment: it shows, hides and marks as required the form
 * rows according to the negotiation type's configurator, fills the widgets from an order already
 * loaded, and handles taps on the selector fields. Each selector handler first loads its list,
 * then opens a popup. The popup callback casts the chosen item, stores it in a fragment field and
 * clears or reloads the selections that depend on it. The handlers share fragment fields such as
 * parceiro, localFaturamento, localEntrega, pvCondicaoPagamento and pvTipoDeNegociacao, plus the
 * order held in PVPedidoController.pvPedido. Whenever required flags change, fv.PrepareValidation
 * is called again over formElements.
 */
namespace com.pelnedex.crm.fragments.pvpedido {
    using Android.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Widget;
    using global::com.pelnedex.crm.activities.pvpedido;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using CRM;
    using CRM.DAO;
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using CRM.Entidades.enums;
    using CRM.Entidades.utils;
    using CRM.Regras.regras;
    using Android.Content.PM;
    using global::com.pelnedex.crm.domain.consulta;
    using Drarator.Commom;

    public partial class PVPedidoFragment : CRMFragment {
        #region Controla Componentes

        /// <summary>
        /// Sets row visibility and required flags from pvConfiguradorTipoNegociacao,
        /// pvTipoDeNegociacao, pvFreteTipo and pvCondicaoPagamento. Later steps override earlier
        /// ones for the same rows, for example the base due date row at the end.
        /// </summary>
        private void ControlaComponentesEdicaoPedido() {
            // When due dates come from the partner, the condition routine runs first. The if/else
            // below then sets the visibility of the same rows.
            if (pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido == VencimentoAPartirDoPedidoEnum.PARCEIRO)
                ControlaCamposCondicaoPagamentoEDataBaseVencimento();
            
            // Any mode other than PARCEIRO shows every payment condition row and both base due
            // date rows. The condition field becomes required only in CONDICAO_NEGOCIACAO mode.
            if (pvConfiguradorTipoNegociacao != null && pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido != VencimentoAPartirDoPedidoEnum.PARCEIRO) {
                ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;
                ovLBL_CondicaoPagamento.Visibility = ViewStates.Visible;
                ovTR_CondicaoPagamento.Visibility = ViewStates.Visible;
                ovTXT_CondicaoPagamento.Visibility = ViewStates.Visible;
                ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Visible;

                ovTXT_CondicaoPagamento.attr_isRequired = pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido == VencimentoAPartirDoPedidoEnum.CONDICAO_NEGOCIACAO;
            } else {
                // Here the base due date row stays visible and the date-from-condition row is
                // hidden. The condition is never required in this branch. The condition rows are
                // hidden only when the mode is PARCEIRO.
                ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;
                ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Gone;
                if (pvConfiguradorTipoNegociacao.VencimentoAPartirDoPedido == VencimentoAPartirDoPedidoEnum.PARCEIRO) {
                    ovLBL_CondicaoPagamento.Visibility = ViewStates.Gone;
                    ovTR_CondicaoPagamento.Visibility = ViewStates.Gone;
                    ovTXT_CondicaoPagamento.Visibility = ViewStates.Gone;
                }
                ovTXT_CondicaoPagamento.attr_isRequired = false;
            }

            // The crop/season row is shown only for purchase negotiations whose branch parameter
            // EXIBIR_SAFRA_PEDIDO equals the string "1". Any other value, or any other category,
            // hides it.
            if (pvTipoDeNegociacao.Categoria == CategoriaTipoDeNegociacao.COMPRA) {
                if ("1".Equals(DCParametro.getParameterValue("EXIBIR_SAFRA_PEDIDO", PVPedidoController.pvPedido.IDFilial))) {
                    ovTR_SafraCultura.Visibility = ViewStates.Visible;
                } else {
                    ovTR_SafraCultura.Visibility = ViewStates.Gone;
                }
                
            } else {
                ovTR_SafraCultura.Visibility = ViewStates.Gone;
            }

            // The observation is required if either the configurator or requerObservacaoPedido
            // asks for it. The flag is reset to false otherwise, so a previous true does not
            // linger.
            if (pvConfiguradorTipoNegociacao.ObrigatorioObservacaoPedido || requerObservacaoPedido)
                ovTXT_Observacao.attr_isRequired = true;
            else
                ovTXT_Observacao.attr_isRequired = false;

            // Only SEM_FRETE locks the modality. Other freight types leave the field's Enabled
            // state as it already was.
            if (pvFreteTipo == PVFreteTipo.SEM_FRETE) { // Se for SEM_FRETE, por padrão passar a Modalidade fica como SEM_FRETE e desabilitar o campo
                ovTXT_FreteModalidade.Enabled = false;
                ovTXT_FreteModalidade.Text = PVFreteModalidade.SEM_FRETE.GetEnumDescription();
                pvFreteModalidade = PVFreteModalidade.SEM_FRETE;
            }

            // The exchange campaign row is visible and required only for negotiation types marked
            // as Troca.
            ovTR_CampanhaTroca.Visibility = pvTipoDeNegociacao.Troca ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_CampanhaTroca.attr_isRequired = pvTipoDeNegociacao.Troca;

            AplicarRegrasCotacao();                       

            // Billing fields are shown only for the VENCIMENTO and VENCIMENTO_E_FECHAMENTO display
            // settings. Any other setting passes false.
            EscondeOuMostraCamposCobranca(pvConfiguradorTipoNegociacao.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.VENCIMENTO
                || pvConfiguradorTipoNegociacao.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.VENCIMENTO_E_FECHAMENTO);

            // Caso já tenham os valores vencimento, não deve limpar o campo quando estourar o onchange do campo condição pagamento
            if (pvCondicaoPagamento != null) {
                // This hides the base due date row again, overriding the Visible set above. It
                // then reruns the condition routine and re-prepares validation, which happens only
                // when a condition is already chosen.
                ovTR_DataBaseVencimento.Visibility = ViewStates.Gone;
                ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                fv.PrepareValidation(formElements);
            }
        }

        #endregion Controla Componentes

        #region Preenche

        /// <summary>
        /// Copies the loaded order and its related entities into the widgets. It also assigns
        /// pvConfiguradorTipoNegociacao from the negotiation type, which
        /// ControlaComponentesEdicaoPedido reads. Any exception ends the fill at the failing line
        /// and is shown as a bottom message, so the later fields stay unfilled.
        /// </summary>
        private async Task PreencheTelaEdicao() {
            try {
                // Data.Value throws when the order has no date, which lands in the catch below.
                ovLBL_DataHoraPedido.Text = pvPedido.Data.Value.ToString(DCUtils.ObterFormatoData("dd/MM/yyyy HH:mm"));
                ovLBL_PedidoNumero.Text = pvPedido.Numero.ToString();
                ovTXT_FilialMovimento.TextoFiltro = filialMovimento.Descricao;
                ovTXT_AreaDeNegocio.TextoFiltro = areadenegocio.descricao;
                ovTXT_TipoNegociacao.TextoFiltro = pvTipoDeNegociacao.Descricao;
                pvConfiguradorTipoNegociacao = pvTipoDeNegociacao.ConfiguradorTipoNegociacao;
                ovTXT_TipoDeAtendimento.TextoFiltro = tipoAtendimento != null ? tipoAtendimento.Descricao : string.Empty;
                ovTXT_Parceiro.TextoFiltro = parceiro.nome;
                // The partner nomenclature kept here is reused as part of the delivery client
                // popup title in OvTXT_ClienteEntrega_Click.
                nomenclaturaParceiro = MobileContext.Instance.getNomenclaturaProdutores(Resources.GetString(Resource.String.TXT_PRODUTOR));
                nomenclaturaPedido = MobileContext.Instance.getNomenclaturaProdutores(Resources.GetString(Resource.String.TXT_NOMENCLATURAPEDIDO));

                // The billing location is reloaded by ID into filterLocal. The delivery selector
                // also overwrites filterLocal.
                if (localFaturamento != null) {
                    filterLocal = LocalBO.GetByID(localFaturamento.IDLocal);
                    ovTXT_LocalFaturamento.TextoFiltro = filterLocal.Descricao;
                }

                // Only the value 1 ticks the quoted checkbox. Other values leave the checkbox
                // untouched rather than unticking it.
                if (pvPedidoCotado == 1)
                    ovTXT_PedidoCotado.Checked = true;

                if (pvCondicaoPagamento != null) {
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Gone;
                    ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                }

                // The delivery client name is filled in only when the order has a nonzero delivery
                // location ID and a nonzero financial log ID, and the delivery partner is the
                // order's own partner.
                if ((pvPedido.IDPVLocalEntrega != null && pvPedido.IDPVLocalEntrega != 0) && (pvPedido.IDFinanceiroLog != null && pvPedido.IDFinanceiroLog != 0)) {
                    if (parceiroLocalEntrega.IDParceiro == parceiro.IDParceiro) {
                        ovTXT_ClienteLocalEntrega.TextoFiltro = parceiro.nome;
                        ovTXT_ClienteLocalEntrega.Text = parceiro.nome;
                    }
                }

                #region Pedido referenciado

                // When a referenced order exists, its row becomes visible and required, and the
                // entity is attached to the controller's order. Otherwise the row is hidden, made
                // optional and cleared.
                PVPedidoReferenciado entidade = await new PVPedidoReferenciadoBO().GetByIDPVPedidoAsync(pvPedido.IDPVPedido);

                if (entidade != null) {
                    ovTR_PedidoReferenciado.Visibility = ViewStates.Visible;
                    ovTXT_PedidoReferenciado.attr_isRequired = true;
                    PVPedidoController.pvPedido.PVPedidoReferenciadoEntidade = entidade;
                    ovTXT_PedidoReferenciado.Text = entidade.Descricao;
                } else {
                    ovTR_PedidoReferenciado.Visibility = ViewStates.Gone;
                    ovTXT_PedidoReferenciado.attr_isRequired = false;
                    ovTXT_PedidoReferenciado.Text = string.Empty;
                }

                #endregion  // Pedido referenciado
            } catch (Exception ex) {
                DroidUtils.MostraMensagem(ex.Message, arquitetura.cm.geral.DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Same referenced-order logic as in PreencheTelaEdicao but without a try/catch, so
        /// failures reach the awaiting caller. It looks up by the parameter's ID but stores the
        /// entity on PVPedidoController.pvPedido.
        /// </summary>
        public async Task PreenchePedidoReferenciado(CRM.Entidades.entidades.PVPedido PVPedido) {
            CRM.Entidades.entidades.PVPedidoReferenciado entidade = await new PVPedidoReferenciadoBO().GetByIDPVPedidoAsync(PVPedido.IDPVPedido);

            if (entidade != null) {
                ovTR_PedidoReferenciado.Visibility = ViewStates.Visible;
                ovTXT_PedidoReferenciado.attr_isRequired = true;
                PVPedidoController.pvPedido.PVPedidoReferenciadoEntidade = entidade;
                ovTXT_PedidoReferenciado.Text = entidade.Descricao;
            } else {
                ovTR_PedidoReferenciado.Visibility = ViewStates.Gone;
                ovTXT_PedidoReferenciado.attr_isRequired = false;
                ovTXT_PedidoReferenciado.Text = string.Empty;
            }
        }

        #endregion Preenche

        #region Inicializa Seletores

        /// <summary>
        /// Pre-selects the first entry of four selectors in a fixed order. An exception in one
        /// skips the ones after it and shows its message.
        /// </summary>
        private void InicializaSeletores() {
            try {
                OvTXT_TipoDeAtendimento_SelecionaPrimeiro();
                OvTXT_AreaDeNegocio_SelecionaPrimeiro();
                OvTXT_TipoNegociacao_SelecionaPrimeiro();
                ovTXT_ClienteLocalEntrega_SelecionaPrimeiro();
            } catch (Exception ex) {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        #endregion Inicializa Seletores

        #region Eventos campo

        /// <summary>
        /// Handlers here follow one pattern: DroidUtils.EditText runs the loader for the tapped
        /// field, and the result feeds the popup. The selection callback stores the cast item and
        /// writes its description into the sender.
        /// </summary>
        private async void OvTXT_TipoDeAtendimento_Click(object sender, EventArgs e) {
            listTipoAtendimento = await DroidUtils.EditText(() => new TipoDeAtendimentoBO().GetListAtivosAsync(), sender);

            activity.abreSeletorPopup(
                Resources.GetString(Resource.String.TXT_TIPODEATENDIMENTO),
                listTipoAtendimento,
                sender,
                (s1, e1) => {
                    tipoAtendimento = ObjectTypeHelper.Cast<TipoDeAtendimento>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = tipoAtendimento.Descricao;
                },
                () => DBNull.Value
            );
        }

        /// <summary>
        /// A branch change writes the new IDFilial into the controller's order before recalculating
        /// the situation. AtualizaSituacaoPedidoAsync receives that same order with the
        /// EVENTO_SELECAO_DE_FILIAL origin.
        /// </summary>
        private async void OvTXT_FilialMovimento_Click(object sender, EventArgs e) {
            listFilialMovimento = await DroidUtils.EditText(() => FilialBO.GetFiliaisVinculadasAoUsuario(Contexto.Instance.IDUsuario, true), sender);

            activity.abreSeletorPopup(
               Resources.GetString(Resource.String.TXT_FILIALATENDIMENTO),
               listFilialMovimento,
               sender,
               async (s1, e1) => {
                   filialMovimento = ObjectTypeHelper.Cast<Filial>(e1.Parent.GetItemAtPosition(e1.Position));
                   ((EditText)sender).Text = filialMovimento.Descricao;
                   PVPedidoController.pvPedido.IDFilial = filialMovimento.IDFilial;

                   await new BuscaSituacaoPVPedidoBO().AtualizaSituacaoPedidoAsync(PVPedidoController.pvPedido, BuscaSituacaoPedidoAcaoOrigem.EVENTO_SELECAO_DE_FILIAL);
                   // The situation read back from the order is shown. The payment condition is
                   // then dropped, and configurator values are reloaded for the new branch only if
                   // a negotiation type is already chosen.
                   pvPedidoSituacao = PVPedidoController.pvPedido.Situacao;
                   ovTXT_Situacao.Text = pvPedidoSituacao.GetEnumDescription();
                   pvCondicaoPagamento = null;
                   ovTXT_CondicaoPagamento.Text = string.Empty;

                   if (pvTipoDeNegociacao != null)
                       await PreencheValoresDoConfiguradorTipoNegociacao(pvTipoDeNegociacao, filialMovimento.IDFilial);
               },
               () => DBNull.Value
            );
        }

        /// <summary>
        /// The partner popup is limited: it opens on the list loaded with an empty search text, and
        /// further searches call SeletorParceiro by name. DiasNotificar is read once, when the
        /// popup is opened.
        /// </summary>
        private async void OvTXT_Parceiro_Click(object sender, EventArgs e) {

            var listaParceiro = await DroidUtils.EditText(async () => (await BuscaParceiroBO.SeletorParceiroAsync(string.Empty)).ReturnListParceiro, sender);

            int? DiasNotificar = ConfiguradorGeralDePedido.PeriodoNotificacaoDesatualizado;

            activity.abreSeletorPopupLimitado(
                MobileContext.Instance.getNomenclaturaProdutores(Resources.GetString(Resource.String.TXT_PRODUTOR)),
                listaParceiro,
                sender,
                async (s1, e1) => {
                    parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = parceiro.nome;
                    // A blocked partner only produces a message. It stays selected and the field
                    // is kept enabled.
                    if (parceiro.Bloqueado == true) {
                        DCUtils.MostraMensagem(string.Format(TZ.MSG_PVPEDIDO_PARCEIROPEDIDOBLOQUEADO(), parceiro.nome), DCMessagePosition.BOTTOM);
                        ovTXT_Parceiro.Enabled = true;
                    }
                    // After the partner-type alert, both locations and the payment condition are
                    // cleared. Purchase group, credit limit and unique-location checks then run in
                    // sequence, and the credit limit call reads grupoDeCompra after
                    // VerificaGrupoDeCompra has run.
                    await VerificaSeNotificaTipoParceiro();
                    localFaturamento = null;
                    ovTXT_LocalFaturamento.Text = string.Empty;
                    localEntrega = null;
                    ovTXT_LocalEntrega.Text = string.Empty;
                    pvCondicaoPagamento = null;
                    ovTXT_CondicaoPagamento.Text = string.Empty;

                    await VerificaGrupoDeCompra(DeveNotificar: true);
                    await PreencheConfiguracaoLimiteDeCredito(grupoDeCompra?.IDGrupoDeCompra);
                    await VerificaSeLocaisSaoUnicos();


                    // The staleness check runs only for a positive configured period. Both dates
                    // are cut to the day, so the difference is whole days; DataCadastro is used
                    // when there is no last update. Example: updated nine days ago with a period
                    // of 7 gives 9 > 7, so the warning appears; exactly 7 days shows nothing.
                    if (DiasNotificar != null && DiasNotificar > 0 && parceiro != null) {
                        DateTime hoje = Convert.ToDateTime(Contexto.Instance.DataHoraAtual.Date.ToShortDateString());
                        DateTime dataUltimaAtualizacao = Convert.ToDateTime(parceiro.DataUltimaAtualizacao != null ? parceiro.DataUltimaAtualizacao.Value.ToShortDateString() : parceiro.DataCadastro.Value.ToShortDateString());

                        int dias = (int)(hoje - dataUltimaAtualizacao).TotalDays;

                        if (dias > DiasNotificar)
                            DCUtils.MostraMensagem(string.Format(TZ.TXT_PARCEIRO_CADASTRODESATUALIZADO(), parceiro.nome), DCMessagePosition.BOTTOM);

                        // The first-location pre-selection sits inside this block, so it does not
                        // happen when no notification period is configured.
                        ovTXT_LocalEntrega_SelecionaPrimeiro();
                        ovTXT_LocalFaturamento_SelecionaPrimeiro();
                    }


                },
                nome => BuscaParceiroBO.SeletorParceiro(nome).ReturnListParceiro);
        }

        /// <summary>
        /// Both the initial load and the search pass 50 and false to SeletorParceiro. The title
        /// combines TXT_X_ENTREGA with nomenclaturaParceiro, which is filled in PreencheTelaEdicao.
        /// </summary>
        private async void OvTXT_ClienteEntrega_Click(object sender, EventArgs e) {
            var listaParceiro = await DroidUtils.EditText(async () => (await BuscaParceiroBO.SeletorParceiroAsync(string.Empty, 50, false)).ReturnListParceiro, sender);

            string fieldName = string.Format(GetString(Resource.String.TXT_X_ENTREGA), nomenclaturaParceiro);

            activity.abreSeletorPopupLimitado(
               fieldName,
               listaParceiro,
               sender,
               async (s1, e1) => {
                   parceiroLocalEntrega = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));

                   ((EditText)sender).Text = parceiroLocalEntrega.nome;

                   // Choosing a delivery client clears the delivery location, then checks whether
                   // that client's locations are unique.
                   VerificaSeNotificaTipoParceiroEntrega();

                   localEntrega = null;
                   ovTXT_LocalEntrega.Text = string.Empty;

                   await VerificaSeLocaisSaoUnicosCliente();
               },
               nome => BuscaParceiroBO.SeletorParceiro(nome, 50, false).ReturnListParceiro
           );
        }

        /// <summary>
        /// Runs only when the EXIBIR_TIPO_PARCEIRO setting is true. It appends each partner type's
        /// description followed by a newline, so types A and B give "A\nB\n", and awaits one alert.
        /// An empty type list shows nothing.
        /// </summary>
        private async Task VerificaSeNotificaTipoParceiro() {
            string mensagem = string.Empty;
            bool visualizarTipoParceiro = await new ConfiguracoesBO().GetConfiguracaoBoolAsync("EXIBIR_TIPO_PARCEIRO");
            if (visualizarTipoParceiro) {

                var listPartipo = await new TipoParceiroBO().GetListByParceiroAsync(parceiro.IDParceiro);

                if (listPartipo.Count > 0) {
                    foreach (var item in listPartipo) {
                        mensagem += item.Descricao;
                        mensagem += "\n";
                    }

                    await Show_Dialog.Alert(
                    Resources.GetString(Resource.String.txt_atencao),
                    mensagem);
                }
            }
        }

        /// <summary>
        /// A partner must be chosen first. Locations are searched for that partner with
        /// TrazLocalParceiroInferior set to true.
        /// </summary>
        private async void OvTXT_LocalFaturamento_Click(object sender, EventArgs e) {

            if (parceiro == null) {
                DCUtils.MostraMensagem(GetString(Resource.String.MSG_GER_INFORME_SELECIONE_PARCEIRO, MobileContext.Instance.getNomenclaturaProdutores(Resources.GetString(Resource.String.TXT_PRODUTOR))), DCMessagePosition.BOTTOM);
                return;
            }

            var locais = (await BuscaLocalBO.BuscaLocalAsync(new CRM.Entidades.container.ContainerBuscaLocal { ListIDParceiro = new List<long> { parceiro.IDParceiro }, TrazLocalParceiroInferior = true })).ReturnListLocalFaturamento;
            // Bloqueado null counts as not blocked, so only locations explicitly flagged true are
            // hidden.
            var locaisAtivos = locais.Where(s => !s.Bloqueado.GetValueOrDefault()).ToList();

            activity.abreSeletorPopup(
                Resources.GetString(Resource.String.TXT_LOCALFATURAMENTO),
                locaisAtivos,
                sender,
                (s1, e1) => {
                    // VerificaRestricaoLocalFaturamento may reset localFaturamento to null. The
                    // payment condition is cleared either way, and CFOP is filled only when a
                    // negotiation type is selected.
                    localFaturamento = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                    VerificaRestricaoLocalFaturamento();
                    pvCondicaoPagamento = null;
                    ovTXT_CondicaoPagamento.Text = string.Empty;

                    if (pvTipoDeNegociacao != null)
                        PreencheCFOPETipoOperacao();
                },
                () => DBNull.Value
            );
        }

        /// <summary>
        /// Only restrictions still in force count: an end date after today or no end date. When any
        /// exist and BloquearLocaisRestricao is on, the restrictions are listed one per line, the
        /// selection is reset to null and the method returns before the field text is set.
        /// </summary>
        private void VerificaRestricaoLocalFaturamento() {
            string restricao = "";
            List<LocalTipoRestricao> tipoRestricaoLocal = new List<LocalTipoRestricao>();

            tipoRestricaoLocal = new TipoRestricaoLocalParceiroBO().GetListIDLocal(localFaturamento.IDLocal).Where(x => x.DataFimVigencia > DateTime.Today || x.DataFimVigencia == null).ToList();
            if (tipoRestricaoLocal.Count > 0 && ConfiguradorGeralDePedido.BloquearLocaisRestricao) {
                for (int i = 0; i < tipoRestricaoLocal.Count; i++) {
                    restricao += "\n - " + tipoRestricaoLocal[i].DescricaoTipoRestricaoParceiro.ToUpper();
                }

                DroidUtils.MostraMensagem(TZ.MSG_LOCALPOSSUIRESTRICAO(localFaturamento.Descricao.ToUpper()) + restricao.ToUpper(), GravityFlags.Center);
                localFaturamento = null;
                return;
            }

            ovTXT_LocalFaturamento.Text = localFaturamento.Descricao;

            // When delivery may not differ from billing, the billing location is copied into the
            // delivery location.
            if (!ConfiguradorGeralDePedido.PermiteEntregaDiferenteFaturamento) {
                // Caso seja nulo / Bases que não possuem essa configuração
                if (ConfiguradorGeralDePedido?.LocalEntregaComCoordenada != 0) {
                    if (!string.IsNullOrEmpty(localFaturamento.Longitude) && !string.IsNullOrEmpty(localFaturamento.Latitude))
                        localEntrega = localFaturamento;
                } else {
                    localEntrega = localFaturamento;
                }
                
                // The text and the order's coordinates follow localEntrega as it stands, so a null
                // localEntrega leaves all three null.
                ovTXT_LocalEntrega.Text = localEntrega?.Descricao;

                PVPedidoController.pvPedido.LocalEntregaLatitude = localEntrega?.Latitude;
                PVPedidoController.pvPedido.LocalEntregaLongitude = localEntrega?.Longitude;
            }
        }

        /// <summary>
        /// This selector requires the delivery client (parceiroLocalEntrega), not the order
        /// partner. The consigned filter is taken from the attendance type and is false when none
        /// is chosen.
        /// </summary>
        private async void OvTXT_LocalEntrega_Click(object sender, EventArgs e) {
            if (parceiroLocalEntrega == null) {
                DCUtils.MostraMensagem(DCLanguages.Instance.GetTranslation(KeysForTranslation.GEROutput["MSG_GER_INFORME_SELECIONE_PARCEIRO_LOCALENTREGA"]), DCMessagePosition.BOTTOM);
                return;
            }

            bool consignado = tipoAtendimento != null ? tipoAtendimento.Consignado : false;

            listLocal = (await BuscaLocalBO.BuscaLocalAsync(new CRM.Entidades.container.ContainerBuscaLocal { ListIDParceiro = new List<long> { parceiroLocalEntrega.IDParceiro }, TrazLocalParceiroInferior = true, Consignado = consignado })).ReturnListLocalEntrega;
            var locaisAtivos = listLocal.Where(s => !s.Bloqueado.GetValueOrDefault()).ToList();

            activity.abreSeletorPopup(
                Resources.GetString(Resource.String.TXT_LOCALENTREGA),
                locaisAtivos,
                sender,
                (s1, e1) => {
                    Local local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                    localEntrega = local;
                    // The chosen location is reloaded by ID for its description. The coordinates
                    // are still copied from the list item, and the service UF is filled
                    // afterwards.
                    filterLocal = LocalBO.GetByID(localEntrega.IDLocal);
                    ovTXT_LocalEntrega.Text = filterLocal.Descricao;
                    ovTXT_LocalEntrega.TextoFiltro = filterLocal.Descricao;
                    PVPedidoController.pvPedido.LocalEntregaLatitude = localEntrega.Latitude;
                    PVPedidoController.pvPedido.LocalEntregaLongitude = localEntrega.Longitude;
                    PreencheUFPrestacaoServicoSeMobile();
                },
                () => DBNull.Value
            );
        }

        /// <summary>
        /// Negotiation types are loaded for the chosen business area, passing a null ID when there
        /// is none, before the branch check. A missing branch shows a message and returns without a
        /// popup.
        /// </summary>
        private async void OvTXT_TipoNegociacao_Click(object sender, EventArgs e) {
            var listaTipoNegociacao = await DroidUtils.EditText(() => new PVTipoDeNegociacaoBO().GetListAtivosComGrupoEmpresarialDoContextoAsync(areadenegocio?.idareadenegocio), sender);

            if (filialMovimento == null) {
                DCUtils.MostraMensagem(GetString(Resource.String.MSG_GER_INFORME_X, GetString(Resource.String.TXT_FILIALATENDIMENTO)), DCMessagePosition.BOTTOM);
                return;
            }

            activity.abreSeletorPopup(
                Resources.GetString(Resource.String.TXT_NEGOCIACAO),
                listaTipoNegociacao,
                sender,
                async (s1, e1) => {
                    pvTipoDeNegociacao = ObjectTypeHelper.Cast<PVTipoDeNegociacao>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = pvTipoDeNegociacao.Descricao;
                    await OnChangeOvTXT_TipoNegociacao();
                },
                () => DBNull.Value
            );
        }

        /// <summary>
        /// Order matters here: configurator values are loaded for the type and branch first, then
        /// the exchange table and campaign are reset, quotation rules applied, CFOP filled when a
        /// billing location exists, the referenced-order row set, and validation prepared last.
        /// </summary>
        private async Task OnChangeOvTXT_TipoNegociacao() {
            ovTXT_CategoriaNegociacao.Text = pvTipoDeNegociacao.Categoria.GetEnumDescription();
            await PreencheValoresDoConfiguradorTipoNegociacao(pvTipoDeNegociacao, filialMovimento.IDFilial);

            tabelaDeCambio = null;
            ovTXT_TabelaDeCambio.Text = string.Empty;

            if (pvTipoDeNegociacao.Troca) {
                ovTR_CampanhaTroca.Visibility = ViewStates.Visible;
                ovTXT_CampanhaTroca.attr_isRequired = true;
            } else {
                // Non-exchange types clear the campaign text and selection, and call
                // ControlaCamposArmazenagem with true.
                ovTR_CampanhaTroca.Visibility = ViewStates.Gone;
                ovTXT_CampanhaTroca.attr_isRequired = false;
                ovTXT_CampanhaTroca.Text = string.Empty;
                pvCampanhaTroca = null;
                ControlaCamposArmazenagem(true);
            }

            AplicarRegrasCotacao();

            if (localFaturamento != null)
                PreencheCFOPETipoOperacao();


            if (pvTipoDeNegociacao != null) {
                // The referenced-order row is visible and required when the type has at least one
                // referenced order. Unlike the fill methods, this does not touch the controller's
                // entity.
                List<PVPedidoReferenciado> referenciado = await new PVPedidoReferenciadoBO().GetListPedidosReferenciados(pvTipoDeNegociacao.IDPVTipoDeNegociacao);
                if (referenciado != null && referenciado.Count > 0) {
                    ovTR_PedidoReferenciado.Visibility = ViewStates.Visible;
                    ovTXT_PedidoReferenciado.attr_isRequired = true;
                } else {
                    ovTR_PedidoReferenciado.Visibility = ViewStates.Gone;
                    ovTXT_PedidoReferenciado.attr_isRequired = false;
                    ovTXT_PedidoReferenciado.Text = string.Empty;
                }
            }

            // This runs after every required flag above has changed, so the validator sees the
            // final set of flags.
            fv.PrepareValidation(formElements);
        }

        /// <summary>
        /// The list comes from the current negotiation type. The choice is stored in
        /// pvPedidoReferenciado, separate from the entity attached to PVPedidoController.pvPedido.
        /// </summary>
        private async void OvTXT_PedidoReferenciado_Click(object sender, EventArgs e) {
            List<PVPedidoReferenciado> referenciado = await DroidUtils.EditText(() => new PVPedidoReferenciadoBO().GetListPedidosReferenciados(pvTipoDeNegociacao.IDPVTipoDeNegociacao), sender);

            activity.abreSeletorPopup(
                Resources.GetString(Resource.String.TXT_ORIGEMVENDA),
                referenciado,
                sender,
                (s1, e1) => {
                    pvPedidoReferenciado = ObjectTypeHelper.Cast<PVPedidoReferenciado>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((CustomFormEditText)sender).Text = pvPedidoReferenciado.Descricao;
                },
                () => DBNull.Value
            );
        }

        #endregion Eventos campo
    }
}
