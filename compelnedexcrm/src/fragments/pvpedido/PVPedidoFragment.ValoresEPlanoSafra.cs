/*
 * Copies the order screen's selected entities and field texts into the order held in
 * PVPedidoController.pvPedido, and then works on that same order object. AssociaValoresCampos
 * fills the order, AlterouPedido compares it with another order, and CarregaItensPlanoSafraAsync
 * appends items to it or re-points existing items to the selected harvest's payment plans. The
 * Verifica methods query partner places, purchase groups and partner types, and when the result is
 * unambiguous they preset the fragment's selection fields and text boxes. Fragment fields such as
 * parceiro, safra and pvConfiguradorTipoNegociacao must be set before these methods run, because
 * many of them are read without null checks.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Regras;
using CRM.Regras.regras;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;


namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {
        /// <summary>
        /// Returns true when the form passes validation and every value is copied into the order.
        /// Returns false when validation fails, when the due-date and payment-condition check
        /// fails, or when any step throws, in which case the exception message is shown. Passing
        /// false for ValidaObservacao lets the observation be skipped unless the order requires
        /// one.
        /// </summary>
        public bool AssociaValoresCampos(bool ValidaObservacao = true)
        {
            ovTL_Parent.RequestFocus();

            try
            {
                // The observation field becomes optional only when the caller skips the
                // observation check and the order does not demand an observation. Nothing in this
                // method sets it back to required, so it stays optional for later calls.
                if (!ValidaObservacao && !requerObservacaoPedido)
                {
                    ovTXT_Observacao.attr_isRequired = false;
                }

				// Only form elements whose idForm matches the parent layout are validated, so
				// fields of other forms in formElements are ignored. A failure here returns before
				// the progress indicator is turned on.
				if (!fv.Validate(formElements.Where(s => s.idForm == ovTL_Parent.Id).ToList()))
					return false;

                activity.SetProgressBarIndeterminateVisibility(true);
                // The service type is written both to the linked service record, when there is
                // one, and to the order itself. A null tipoAtendimento clears both.
                if (PVPedidoController.pvPedido.AtendimentoEntidade != null)
                {
                    PVPedidoController.pvPedido.AtendimentoEntidade.IDTipoDeAtendimento = tipoAtendimento?.IDTipoDeAtendimento;
                }
                PVPedidoController.pvPedido.IDTipoDeAtendimento = tipoAtendimento?.IDTipoDeAtendimento;

                // With no general configurator, the ?. yields null, null differs from Sim, and
                // this branch runs, so IDFilial and FilialEntidade come from filialMovimento. Only
                // when the configurator says Sim are they left as they were.
                if (ConfiguradorGeralDePedido?.FilialdeFaturamenteDiferentedoContexto != SimNaoEnum.Sim)
                {
                    // IDFilial será sempre a filial de faturamento
                    PVPedidoController.pvPedido.IDFilial = filialMovimento.IDFilial;
                    PVPedidoController.pvPedido.FilialEntidade = filialMovimento;
                }


                // parceiro, localFaturamento, pvTipoDeNegociacao and pvMoeda are read without ?.,
                // so each must be selected. A null one throws, and the catch turns that into a
                // message and a false result.
                PVPedidoController.pvPedido.IDParceiro = parceiro.IDParceiro;
                PVPedidoController.pvPedido.ParceiroEntidade = parceiro;

                PVPedidoController.pvPedido.IDLocalFaturamento = localFaturamento.IDLocal;
                PVPedidoController.pvPedido.LocalFaturamentoEntidade = localFaturamento;

                // The delivery place and delivery partner are optional: a null selection writes
                // null IDs and null entities.
                PVPedidoController.pvPedido.IDLocalEntrega = localEntrega?.IDLocal;
                PVPedidoController.pvPedido.ParceiroEntregaEntidade = parceiroLocalEntrega;
                PVPedidoController.pvPedido.IDParceiroEntrega = parceiroLocalEntrega?.IDParceiro;
                PVPedidoController.pvPedido.LocalEntregaEntidade = localEntrega;
                PVPedidoController.pvPedido.IDPVTipoDeNegociacao = pvTipoDeNegociacao.IDPVTipoDeNegociacao;
                PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade = pvTipoDeNegociacao;
                PVPedidoController.pvPedido.PVCampanhaTrocaEntidade = pvCampanhaTroca;
                PVPedidoController.pvPedido.IDPVCampanhaTroca = pvCampanhaTroca?.IDPVCampanhaTroca;
                PVPedidoController.pvPedido.Troca = pvTipoDeNegociacao.Troca;
                PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade = pvConfiguradorTipoNegociacao;
                // With no negotiation configurator the ID is stored as 0 rather than null.
                PVPedidoController.pvPedido.IDPVConfiguradorTipoNegociacao = pvConfiguradorTipoNegociacao?.IDPVConfiguradorTipoNegociacao ?? 0;

                // campos de valores monetários
                PVPedidoController.pvPedido.IDPVMoeda = pvMoeda.IDPVMoeda;
                PVPedidoController.pvPedido.PVMoedaEntidade = pvMoeda;
                PVPedidoController.pvPedido.IDTabelaDeCambio = tabelaDeCambio?.IDTabelaDeCambio;
                PVPedidoController.pvPedido.TabelaDeCambioEntidade = tabelaDeCambio;
                // Fetches the exchange row for the month and year of the base due date. If the
                // table has no row for them, the exception thrown there ends the method through
                // the catch, which also clears this field.
                PVPedidoController.pvPedido.TabelaDeCambioItemEntidade = GetTabelaDeCambioDataVencimento();

                PVPedidoController.pvPedido.PVFreteTipo = pvFreteTipo;
                PVPedidoController.pvPedido.PVFreteModalidade = pvFreteModalidade;

                // Culture and harvest are optional and are written as null IDs when not selected;
                // AlterouPedido compares both IDs.
                PVPedidoController.pvPedido.IDCultura = cultura?.IDCultura;
                PVPedidoController.pvPedido.IDSafra = safra?.IDSafra;

                PVPedidoController.pvPedido.IDPVCondicaoPagamento = pvCondicaoPagamento?.IDPVCondicaoPagamento;
                PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade = pvCondicaoPagamento;

                PVPedidoController.pvPedido.Modalidade = pvPedidoModalidade;
                PVPedidoController.pvPedido.Posicao = ovTXT_Posicao.Text.ParseDateTime();

                // se houver frete definido pelo usuário, tem que salvar. caso contrario vai substituir pela definição do configurador geral.
                PVPedidoController.pvPedido.FreteGraoArmazem = pvFreteEntregaGrao;

                PVPedidoController.pvPedido.Armazenagem = pvPedidoComOuSemArmazenagem;

                // ??= keeps a grace period already on the order; otherwise it takes the payment
                // condition's value only when that value is above zero. Example: an existing 15
                // stays 15; an empty value with condition 30 becomes 30; an empty value with
                // condition 0, or with no condition, stays null.
                PVPedidoController.pvPedido.NumeroDiasCarencia ??= PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.NumeroDiasCarencia > 0 ? PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade.NumeroDiasCarencia : null;

                PVPedidoController.pvPedido.IDFilialEntrega = filialEntrega?.IDFilial;
                PVPedidoController.pvPedido.FilialEntregaEntidade = filialEntrega;

                // An empty quote value leaves the ValorCotacao already on the order untouched
                // instead of clearing it, and the quote date follows the same rule.
                if (!ovTXT_ValorCotacao.Text.IsNullOrEmpty())
                {
                    //bug resolvido, quando o valor cotacao está nulo o parse fora if estava dando erro.
                    PVPedidoController.pvPedido.ValorCotacao = ovTXT_ValorCotacao.Text.ToDecimal();
                    }

                if (!ovTXT_DataCotacao.Text.IsNullOrEmpty())
                    PVPedidoController.pvPedido.DataCotacao = ovTXT_DataCotacao.Text.ParseDateTime();

                // In substitution mode the movement, validity, delivery and due dates and the
                // situation are not overwritten, and the missing-condition check below is skipped.
                if (!PVPedidoController.pvPedido.ModoSubstituicao)
                {
                    // DataMovimento reads .Value, so if the date text does not parse to a value
                    // the access throws and the catch reports it. The delivery dates, in contrast,
                    // become null when their text is empty.
                    PVPedidoController.pvPedido.DataMovimento = ovTXT_DataMovimento.Text.ParseDateTime().Value;
                    PVPedidoController.pvPedido.DataValidade = ovTXT_DataValidade.Text.ParseDateTime();

                    if (!ovTXT_DataInicioEntrega.Text.IsNullOrEmpty())
                        PVPedidoController.pvPedido.DataInicioEntrega = ovTXT_DataInicioEntrega.Text.ParseDateTime().Value;
                    else
                        PVPedidoController.pvPedido.DataInicioEntrega = null;

                    if (!ovTXT_DataFinalEntrega.Text.IsNullOrEmpty())
                        PVPedidoController.pvPedido.DataFimEntrega = ovTXT_DataFinalEntrega.Text.ParseDateTime().Value;
                    else
                        PVPedidoController.pvPedido.DataFimEntrega = null;

                    PVPedidoController.pvPedido.DataVencimento = ovTXT_DataBaseVencimento.Text.ParseDateTime();
                    PVPedidoController.pvPedido.DataBaseCondicao = ovTXT_DataBaseVencimentoCondicao.Text.ParseDateTime();
                    PVPedidoController.pvPedido.Situacao = pvPedidoSituacao;

                    // A missing due date is rejected only when no payment condition is chosen and
                    // both the due-date row and the payment-condition row are visible. Focus moves
                    // to the observation field before the message, and the order keeps the values
                    // copied so far.
                    if (PVPedidoController.pvPedido.DataVencimento == null)
                    {
                        if (PVPedidoController.pvPedido.IDPVCondicaoPagamento == null &&
                            ovTR_DataBaseVencimento.Visibility == ViewStates.Visible &&
                            ovTR_CondicaoPagamento.Visibility == ViewStates.Visible)
                        {
                            ovTXT_Observacao.RequestFocus();
                            DCUtils.MostraMensagem(Resource.String.validar_condicao_pagamento_selecionada_pedido);
                            return false;
                        }
                    }

                }

                PVPedidoController.pvPedido.IDFilialCentroDistribuicao = filialCentroDistribuicao?.IDFilial;
                PVPedidoController.pvPedido.FilialCentroDistribuicaoEntidade = filialCentroDistribuicao;
                PVPedidoController.pvPedido.Observacao = ovTXT_Observacao.Text.Trim();
                PVPedidoController.pvPedido.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVPedidoController.pvPedidoAuxiliarEdicao = PVPedidoController.pvPedido;

                PVPedidoController.pvPedido.IDGrupoDeCompra = grupoDeCompra?.IDGrupoDeCompra;
                PVPedidoController.pvPedido.GrupoDeCompraEntidade = grupoDeCompra;

                // The business area ID is written only when an area is selected, so with no
                // selection the previous ID stays on the order.
                if (areadenegocio != null)
                    PVPedidoController.pvPedido.IDAreadenegocio = areadenegocio?.idareadenegocio;
                // Repique has three states: empty text gives null, text equal to the localized Sim
                // string gives true, and any other text gives false.
                if (!string.IsNullOrEmpty(ovTXT_Repique.Text))
                {
                    if (ovTXT_Repique.Text.Equals(GetString(Resource.String.Sim)))
                    {
                        PVPedidoController.pvPedido.Repique = true;
                    }
                    else {
                        PVPedidoController.pvPedido.Repique = false;
                    }
                }
                else
                {
                    PVPedidoController.pvPedido.Repique = null;
                }
                // The observation rule check runs only when ValidaObservacao is true. If it
                // throws, the catch shows its message and the method returns false.
                if (ValidaObservacao) PVPedidoBO.ValidarPedidoObservacao(PVPedidoController.pvPedido);

                PVPedidoController.pvPedido.InformacoesComplementaresDaNotaFiscal = ovTXT_NotaFiscal.Text.Trim();

                PVPedidoController.pvPedido.EstoqueCicloEntidade = EstoqueCiclo;
                PVPedidoController.pvPedido.IDEstoqueCiclo = EstoqueCiclo?.IDEstoqueCiclo;
                PVPedidoController.pvPedido.PVPedidoReferenciadoEntidade = this.pvPedidoReferenciado;

                ControlaComponentesEdicaoPedido();
                GetTabelaDeCambioDataVencimento();
            }
            catch (Exception e)
            {
                // Any failure in the steps above, including a missing exchange row, shows the
                // exception message and clears the order's exchange row before returning false.
                DCUtils.MostraMensagem(e.Message);
                PVPedidoController.pvPedido.TabelaDeCambioItemEntidade = null;
                return false;
            }
            finally
            {
                // The finally block runs on every exit from the try, including the early returns,
                // so the progress indicator is hidden however the method ends.
                activity.SetProgressBarIndeterminateVisibility(false);
            }
            return true;
        }

        /// <summary>
        /// Reports whether the given order differs from the one in PVPedidoController.pvPedido on
        /// the listed header fields. Orders in locked situations, and substitution orders, are
        /// reported as unchanged.
        /// </summary>
        public bool AlterouPedido(PVPedido pedido)
        {
            PVPedido pedidoOriginal = PVPedidoController.pvPedido;
            // A missing service type is filled from the linked service record before comparing, so
            // AtendimentoEntidade must be non-null whenever the ID is null.
            pedido.IDTipoDeAtendimento = pedido.IDTipoDeAtendimento ?? pedido.AtendimentoEntidade.IDTipoDeAtendimento;

            // For orders awaiting approval, approved and awaiting transmission, sent, partially
            // sent, in service, or flagged as substitution, the method returns false without
            // comparing any field.
            if (pedidoOriginal.Situacao == PVPedidoSituacao.Aguardando_Aprovacao
                || pedidoOriginal.Situacao == PVPedidoSituacao.Aprovado_Aguardando_Transmissao
                || pedidoOriginal.Situacao == PVPedidoSituacao.Enviado
                || pedidoOriginal.Situacao == PVPedidoSituacao.Enviado_Parcial
                || pedidoOriginal.IsSubstituicao
                || (pedidoOriginal.Situacao == PVPedidoSituacao.Servico_Em_Atendimento))
            {
                return false;
            }

            // Because && binds tighter than ||, this reads as IDPVPedido == -1 OR all fields
            // equal. An order with ID -1 is reported as unchanged; otherwise a single differing
            // field gives true. FilialEntidade and Itens are compared with ==, that is, with
            // whatever equality their types define.
            if (pedidoOriginal.IDPVPedido == -1 ||
                pedidoOriginal.IDTipoDeAtendimento == pedido.IDTipoDeAtendimento &&
                pedidoOriginal.IDFilial == pedido.IDFilial &&
                pedidoOriginal.FilialEntidade == pedido.FilialEntidade &&
                pedidoOriginal.IDParceiro == pedido.IDParceiro &&
                pedidoOriginal.IDLocalFaturamento == pedido.IDLocalFaturamento &&
                pedidoOriginal.IDLocalEntrega == pedido.IDLocalEntrega &&
                pedidoOriginal.IDPVTipoDeNegociacao == pedido.IDPVTipoDeNegociacao &&
                pedidoOriginal.IDPVCampanhaTroca == pedido.IDPVCampanhaTroca &&
                pedidoOriginal.IDPVConfiguradorTipoNegociacao == pedido.IDPVConfiguradorTipoNegociacao &&
                pedidoOriginal.IDPVMoeda == pedido.IDPVMoeda &&
                pedidoOriginal.PVFreteTipo == pedido.PVFreteTipo &&
                pedidoOriginal.PVFreteModalidade == pedido.PVFreteModalidade &&
                pedidoOriginal.IDCultura == pedido.IDCultura &&
                pedidoOriginal.IDSafra == pedido.IDSafra &&
                pedidoOriginal.IDPVCondicaoPagamento == pedido.IDPVCondicaoPagamento &&
                pedidoOriginal.DataBaseCondicao == pedido.DataBaseCondicao &&
                pedidoOriginal.DataFimEntrega == pedido.DataFimEntrega &&
                pedidoOriginal.DataInicioEntrega == pedido.DataInicioEntrega &&
                pedidoOriginal.DataValidade == pedido.DataValidade &&
                pedidoOriginal.DataVencimento == pedido.DataVencimento &&
                pedidoOriginal.Itens == pedido.Itens &&
                pedidoOriginal.Observacao == pedido.Observacao &&
                pedidoOriginal.InformacoesComplementaresDaNotaFiscal == pedido.InformacoesComplementaresDaNotaFiscal &&
                pedidoOriginal.IDPVTipoDocumentoCobranca == pedido.IDPVTipoDocumentoCobranca)
            {
                return false;
            }
            else
            {
                return true;
            }


        }


        /// <summary>
        /// Loads the partner's billing-and-delivery places, including those of lower partners. It
        /// blocks billing when any place has an active restriction and the configurator blocks
        /// restricted places, and otherwise presets both places when exactly one place exists.
        /// </summary>
        private async Task VerificaSeLocaisSaoUnicos()
        {
            List<LocalTipoRestricao> restricoes = new List<LocalTipoRestricao>();
            List<Local> locais = new List<Local>();
            var retContainerBuscaLocal = await BuscaLocalBO.BuscaLocalAsync(new ContainerBuscaLocal()
            {
                ListIDParceiro = new List<long>() { parceiro.IDParceiro },
                TrazLocalParceiroInferior = true,
            });
            // Only places whose FaturamentoEntrega is true are kept; a null flag would throw at
            // .Value.
            locais = retContainerBuscaLocal.ReturnListLocalFaturamento.Where(x => x.FaturamentoEntrega.Value).ToList();
            string restricoesDescricao = "";
            foreach (Local local in locais)
            {
                // One restriction query runs per place, each awaited in turn.
                List<LocalTipoRestricao> listBuscaLocalTipoRestricao = await new TipoRestricaoLocalParceiroBO().GetListAsync(local.IDLocal);
                // Each loop pass adds to the list, so the restrictions of every place are kept.
                // A restriction with no end date, or one ending after today, counts as
                // active.
                restricoes.AddRange(listBuscaLocalTipoRestricao.Where(x => x.DataFimVigencia > DateTime.Today || x.DataFimVigencia == null));
            }

            // When there are restrictions but blocking is switched off, control falls to the
            // single-place check, so a lone restricted place is still preset.
            if (restricoes.Count > 0 && ConfiguradorGeralDePedido.BloquearLocaisRestricao)
            {
                for (int i = 0; i < restricoes.Count; i++)
                {
                    // Each description is appended as " \n - " followed by its upper-case text;
                    // restrictions X and Y give the tail " \n - X \n - Y".
                    restricoesDescricao = restricoesDescricao + " \n - " + restricoes[i].DescricaoTipoRestricaoParceiro.ToUpper();
                }

                // The message names only locais[0], even when the restrictions came from another
                // place. localFaturamento is cleared, but localEntrega and both text boxes keep
                // their values.
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_LOCALPOSSUIRESTRICAO(locais[0].Descricao.ToUpper()) + restricoesDescricao.ToUpper(), GravityFlags.Center);
                localFaturamento = null;
            }
            else if (locais.Count == 1)
            {
                // With exactly one place, that place becomes both the billing place and the
                // delivery place; with none or several, nothing changes.
                localFaturamento = locais[0];
                localEntrega = locais[0];
                ovTXT_LocalFaturamento.Text = localFaturamento.Descricao;
                ovTXT_LocalEntrega.Text = localEntrega.Descricao;
            }
        }

        /// <summary>
        /// Notifies about the partner's purchase group and presets it when the general configurator
        /// enables this. Passing false for DeveNotificar keeps the same field handling but shows no
        /// messages.
        /// </summary>
        private async Task VerificaGrupoDeCompra(bool DeveNotificar = true)
        {
            if (ConfiguradorGeralDePedido.NotificarGrupoCompras)
            {
                List<GrupoDeCompra> gruposDeCompra = await GrupoDeCompraBO.GetGruposDeCompraPorParceiroAsync(parceiro.IDParceiro);

                bool naoExibirGrupos = false;
                // With two or more groups and DeveNotificar true, both this message and the
                // several-groups message below are shown.
                if (gruposDeCompra.Count > 0 & DeveNotificar)
                {
                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_PARCEIRO_GRUPODECOMPRA().Replace("{{NOMENCLATURA_PARCEIRO_GERAL}}", nomenclaturaParceiro), GravityFlags.Center);
                }
                // With several groups none is picked automatically, and grupoDeCompra keeps its
                // prior value. With zero groups, FirstOrDefault gives null, which clears the
                // selection and the text.
                if (gruposDeCompra.Count > 1)
                {
                    if (DeveNotificar)
                    {
                        DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_PARCEIRO_MAISDEUM_GRUPODECOMPRA().Replace("{{NOMENCLATURA_PARCEIRO_GERAL}}", nomenclaturaParceiro), GravityFlags.Center);
                    }
                    naoExibirGrupos = true;
                }
                else
                {
                    naoExibirGrupos = false;
                    grupoDeCompra = gruposDeCompra.FirstOrDefault();
                    ovTXT_GrupoDeCompra.Text = grupoDeCompra?.Descricao;
                }
                // The field's state depends on whether the partner has any group and whether
                // several were found.
                ControlaCampoGrupoCompra(gruposDeCompra.Count > 0, naoExibirGrupos);
                // A group already saved on the order overrides the automatic pick.
                // GrupoDeCompraEntidade must be set whenever IDGrupoDeCompra has a value, because
                // its Descricao is read directly.
                if (PVPedidoController.pvPedido.IDGrupoDeCompra.HasValue)
                {
                    grupoDeCompra = PVPedidoController.pvPedido.GrupoDeCompraEntidade;
                    ovTXT_GrupoDeCompra.Text = grupoDeCompra.Descricao;
                }
            }
            else
            {
                // With notification disabled, no groups are queried and the field is handled as if
                // the partner had no groups.
                ControlaCampoGrupoCompra(false, false);
            }
        }

        /// <summary>
        /// Applies the same single-place rule as VerificaSeLocaisSaoUnicos, but for the delivery
        /// partner: only localEntrega is preset, and no restrictions are checked.
        /// </summary>
        private async Task VerificaSeLocaisSaoUnicosCliente()
        {
            var locais = (await BuscaLocalBO.BuscaLocalAsync(new ContainerBuscaLocal()
            {
                ListIDParceiro = new List<long>() { parceiroLocalEntrega.IDParceiro },
                TrazLocalParceiroInferior = true,
            })).ReturnListLocalFaturamento;
            var locaisAux = locais.Where(x => x.FaturamentoEntrega.Value).ToList();
            if (locaisAux.Count == 1)
            {
                localEntrega = locaisAux[0];
                ovTXT_LocalEntrega.Text = localEntrega.Descricao;
            }
        }

        /// <summary>
        /// When the EXIBIR_TIPO_PARCEIRO setting is on, lists the delivery partner's partner types
        /// in a validation alert with a single OK button. With no types, no alert is shown.
        /// </summary>
        private async Task VerificaSeNotificaTipoParceiroEntrega()
        {
            string mensagem = string.Empty;
            if (await new ConfiguracoesBO().GetConfiguracaoBoolAsync("EXIBIR_TIPO_PARCEIRO", "1"))
            {
                List<Tipoparceiro> tipoParceiroParceiros = await new TipoParceiroBO().GetListByParceiroAsync(parceiroLocalEntrega.IDParceiro);
                if (tipoParceiroParceiros.Count > 0)
                {
                    foreach (var item in tipoParceiroParceiros)
                    {
                        // Each description is followed by a newline, so types A and B give
                        // "A\nB\n".
                        mensagem += item.Descricao;
                        mensagem += "\n";
                    }
                    await Show_Dialog.Alert(GetString(Resource.String.validacao), mensagem, false, false, Show_Dialog.MessageResult.OK, Show_Dialog.MessageResult.NONE);
                }
            }
        }

        /// <summary>
        /// Maps the configurator's billing-document application to PVTipoAplicacaoDocCobranca. The
        /// second-document case and the bonus-or-no-charge-plan case give Se_obrigatorio; every
        /// other value, including unlisted ones, gives Se_informado.
        /// </summary>
        private PVTipoAplicacaoDocCobranca RetornaAplicacaoDocumentoCobranca()
        {
            PVTipoAplicacaoDocCobranca pvTipoAplicacaoDocCobranca;

            switch (pvConfiguradorTipoNegociacao.TipoAplicacaoDocumentoCobranca)
            {
                case PVTipoAplicacaoDocumentoCobrancaEmun.Primeiro_Documento_De_Cobranca:
                    pvTipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.Se_informado;
                    break;
                case PVTipoAplicacaoDocumentoCobrancaEmun.Somente_Quando_Abono_Ou_Desconto_Negociado:
                    pvTipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.Se_informado;
                    break;
                case PVTipoAplicacaoDocumentoCobrancaEmun.Segundo_Documento_De_Cobranca:
                    pvTipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.Se_obrigatorio;
                    break;
                case PVTipoAplicacaoDocumentoCobrancaEmun.Somente_Quando_Plano_Bonificado_Ou_Sem_Cobranca:
                    pvTipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.Se_obrigatorio;
                    break;
                default:
                    pvTipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.Se_informado;
                    break;
            }

            return pvTipoAplicacaoDocCobranca;
        }


        /// <summary>
        /// Adds one order item per harvest payment plan of the selected harvest, or moves existing
        /// items to a plan whose position changed, and then refreshes the payment-condition list.
        /// Passing true for RemoverItens first drops plan items that have a product but no price.
        /// </summary>
        public async Task CarregaItensPlanoSafraAsync(bool RemoverItens = false)
        {
            //Validações Iniciais
            if (safra == null) return;
            if (tipoAtendimento == null) return;
            if (pvConfiguradorTipoNegociacao == null) return;
            if (pvTipoDeNegociacao == null) return;

            // planosDeletar is taken before any removal or addition, and only its count is used at
            // the end, to decide whether the items fragment is refreshed.
            List<PVPlanoDePagamento> PlanosDisponiveis = PVPedidoController.pvPedido.Itens.Where(i => i.PVPlanoDePagamento != null).Select(i => i.PVPlanoDePagamento).ToList();
            var planosDeletar = PlanosDisponiveis.Where(x => x.IDPVProduto != null).ToList();

            // Both add-price buttons are hidden each time loading gets past the initial checks,
            // whatever happens next.
            imgbt_objetiva_itens_add_preco.Visibility = ViewStates.Gone;
            imgbt_lista_itens_add_preco.Visibility = ViewStates.Gone;

            if (RemoverItens)
            {
                // RemoveAll returns the number of items removed. Only when that number is not zero
                // is the list refreshed, and the item messages are then cleared (order now empty)
                // or hidden (items left).
                if (PVPedidoController.pvPedido.Itens.RemoveAll((e) => e.PVPlanoDePagamento != null && e.PVPreco == null && e.IDPVProduto != null) != 0)
                {
                    pvCondicaoPagamentoAdapter.NotifyDataSetChanged();
                    if (PVPedidoController.pvPedido.Itens.Count == 0)
                    {
                        _ = ovFLE_MensagemItens_Objetiva.ClearAsync();
                        _ = ovFLE_MensagemItens_Lista.ClearAsync();
                    }
                    else
                    {
                        ovLL_Mensagem_Objetiva.Visibility = ViewStates.Gone;
                        ovLL_Mensagem_Lista.Visibility = ViewStates.Gone;
                    }
                }
            }

            // Orders linked to another order take the position-change path for plans that are
            // already present.
            bool VerificaSeHouveMudancaPosicao = pvPedido.HaPedidoAssociado;


            // Plans are loaded when the service type adds all harvest plans, when the order is
            // linked, or when the order is new (ID -1). Otherwise only the else branch runs.
            if (tipoAtendimento.AdicionaTodosOsPlanosDaSafraNovoPedido.Value || VerificaSeHouveMudancaPosicao || pvPedido.IDPVPedido == -1)
            {
                // The third argument is true only when the configurator divides orders by due
                // date.
                List<PVPlanoDePagamento> listPVPlanoDePagamento = await new PVPlanoDePagamentoBO(pvPedido: PVPedidoController.pvPedidoEdicao).GetListPlanosSafraAsync(safra.IDSafra, true, ConfiguradorGeralDePedido.DividePedidoPor == DividePedidoPorEnum.Vencimento);
                int planosNaoAdicionados = 0;
                int planosNovosAdicionados = 0;

                if (!listPVPlanoDePagamento.Any())
                {
                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_ATENDIMENTO_NAO_POSSUI_ITENS_PLANO_SAFRA());
                    return;
                }

                bool AtualizarListaItens = false;
                foreach (PVPlanoDePagamento planoPag in listPVPlanoDePagamento)
                {
                    bool AtualizarLista = false;

                    // An existing item matches a plan by its own plan ID, or when the plan is a
                    // grouping whose IDsPVPlanoDePagamentoAgrupado contains the item's plan ID.
                    // Only the first match is used.
                    PVPedidoItem ItemDoPedido = PVPedidoController.pvPedido.Itens?.Where(i => i.PVPlanoDePagamento?.IDPVPlanoDePagamento == planoPag.IDPVPlanoDePagamento || (i.PVPlanoDePagamento != null && planoPag.IDsPVPlanoDePagamentoAgrupado != null && planoPag.IDsPVPlanoDePagamentoAgrupado.Contains(i.PVPlanoDePagamento.IDPVPlanoDePagamento))).FirstOrDefault();
                    if (ItemDoPedido != null)
                    {
                        // With add-all set, a plan already on the order is counted as not added
                        // and skipped, even when the order is linked.
                        if (tipoAtendimento.AdicionaTodosOsPlanosDaSafraNovoPedido.Value)
                        {
                            planosNaoAdicionados++;
                            continue;
                        }

                        //Valida a posicao do pedido
                        if (VerificaSeHouveMudancaPosicao)
                        {
                            //Valida se é produto novo.
                            if (ItemDoPedido.IDPVProduto != null && ItemDoPedido.PVPlanoDePagamento != null && ItemDoPedido.PVPlanoDePagamento.DataPosicao != planoPag.DataPosicao)
                            {
                                // AtualizarListaItens records that at least one plan's position
                                // moved, and it gates the items-fragment refresh at the end.
                                AtualizarListaItens = true;
                                List<PVPedidoItem> listPVItemAAtualizar = new List<PVPedidoItem>();
                                // The plan the found line had before this loop moves it to the new one.
                                long idPlanoDoItem = ItemDoPedido.PVPlanoDePagamento.IDPVPlanoDePagamento;
                                foreach (PVPedidoItem item in PVPedidoController.pvPedido.Itens)
                                {
                                    // Every product item on the old plan is a candidate, not only
                                    // the item that matched.
                                    if (item.IDPVProduto != null && item.PVPlanoDePagamento != null && item.PVPlanoDePagamento.IDPVPlanoDePagamento == idPlanoDoItem)
                                    {
                                        //preciso verificar se existe o item com o plano novo, evitando conflitos.
                                        PVPedidoItem ItemDoPedidoValidado = PVPedidoController.pvPedido.Itens.Where(i => i.PVPlanoDePagamento?.IDPVPlanoDePagamento == planoPag.IDPVPlanoDePagamento).FirstOrDefault();
                                        // Once the first candidate has moved to the new plan, this
                                        // lookup finds it, so later candidates count as not added.
                                        // Example: with two items on old plan 10 and new plan 20,
                                        // the first is re-pointed to 20 and counted as new; the
                                        // second finds it and is counted as not added.
                                        if (ItemDoPedidoValidado == null)
                                        {
                                            //se nao existir o item com o plano novo, então atualizo o item encontrado, na posição do pedido.
                                            item.IDPVPlanoDePagamento = planoPag.IDPVPlanoDePagamento;
                                            item.PVPlanoDePagamento = planoPag;
                                            item.GTIN = planoPag.GTIN;
                                            listPVItemAAtualizar.Add(item);
                                            planosNovosAdicionados++;
                                        }
                                        else
                                        {
                                            planosNaoAdicionados++;
                                        }
                                    }
                                }

                                if (listPVItemAAtualizar.Count > 0)
                                {
                                    // Each updated item is written back at its own index, looked
                                    // up through Equals.
                                    int max = listPVItemAAtualizar.Count();
                                    for (int i = 0; i < max; i++)
                                    {
                                        int index = PVPedidoController.pvPedido.Itens.FindIndex(x => x.Equals(listPVItemAAtualizar[i])); ;
                                        if (index >= 0)
                                            PVPedidoController.pvPedido.Itens[index] = listPVItemAAtualizar[i];
                                    }
                                }

                                //Atualiza a lista e segue o fluxo
                                _ = ovFLE_MensagemItens_Objetiva.ClearAsync();
                                // The ClearAsync tasks are started without being awaited.
                                _ = ovFLE_MensagemItens_Lista.ClearAsync();
                                AtualizarLista = true;
                            }
                        }
                        else
                        {
                            // Without a position change, a plan already on the order is skipped.
                            // With one, control reaches the code below even when no item was
                            // moved, so the plan is also appended as a new item.
                            continue;
                        }
                    }

                    //Se Houve mudança de posição, ainda sim necessito re-adicionar o plano do produto
                    string codigoProduto = "";
                    // For per-plan harvest plans, grouped or not, the product code is the whole
                    // plan code. For other plans with codes longer than four characters, the last
                    // four characters are cut off, so "ABCD1234" gives "ABCD"; shorter or empty
                    // codes leave codigoProduto empty.
                    if (planoPag.TipoDePlano == PVTipoDePlanoDePagamentoEnum.PlanoSafraPorPlanoSafra
                        || planoPag.TipoDePlano == PVTipoDePlanoDePagamentoEnum.PlanoSafraPorPlanoSafraAgrupado)
                    {
                        codigoProduto = planoPag.CodigoPlano;
                    }
                    else if (!string.IsNullOrEmpty(planoPag.CodigoPlano) && planoPag.CodigoPlano.Length > 4)
                    {
                        codigoProduto = planoPag.CodigoPlano.Substring(0, planoPag.CodigoPlano.Length - 4);
                    }
                    // Prices are fetched once per plan inside the loop. localEntrega must be
                    // selected, because its IDLocal is read directly.
                    List<PVPreco> listPVPreco = await new PVPrecoBO().GetListPlanoSafraValoresInformadosAsync(PVPedidoController.pvPedido.IDPVTipoDeNegociacao, PVPedidoController.pvPedido.IDPVMoeda, safra.IDSafra, localEntrega.IDLocal, pvConfiguradorTipoNegociacao, true, planoPag.AgruparPorVencimento);
                    // The chosen price is the first one whose product code equals codigoProduto
                    // exactly, that has a product, and whose Grao flag is true. ProdutoEntidade
                    // and Grao are read without null checks.
                    PVPreco PVPreco = listPVPreco.FirstOrDefault(p2 => p2.ProdutoEntidade.Codigo.Equals(codigoProduto) && p2.IDPVProduto != null && p2.Grao.Value);

                    PVTipoDeNegociacao tn_linha = default;
                    // The billing-document class is the highest of three candidates compared as
                    // integers. The first is the negotiation value, which defaults to
                    // Se_obrigatorio and is replaced by the lowest ID in PVValoresTipoNegociacao
                    // when any is set. The second is the type-specific value below, and the third
                    // is the plan's own value, which defaults to Se_informado.
                    PVTipoAplicacaoDocCobranca pvTipoDocCobranca_negociacao = PVTipoAplicacaoDocCobranca.Se_obrigatorio;
                    PVTipoAplicacaoDocCobranca pvTipoDocCobranca_tipoNeg;
                    PVTipoAplicacaoDocCobranca pvTipoDocCobranca_plano;

                    if (pvConfiguradorTipoNegociacao.PVValoresTipoNegociacao?.Where(v => v.IDPVTipoAplicacaoDocCobranca != null).Count() > 0)
                    {
                        pvTipoDocCobranca_negociacao = (PVTipoAplicacaoDocCobranca)pvConfiguradorTipoNegociacao.PVValoresTipoNegociacao.Where(v => v.IDPVTipoAplicacaoDocCobranca != null).Min(v => v.IDPVTipoAplicacaoDocCobranca);
                    }
                    // When a relationship exists for the configurator's negotiation type, the
                    // value comes from the entry with IDPVTipoNegociacao 3 instead of the
                    // configurator's own type. In both branches, a missing entry or value falls
                    // back to 3 cast to the enum.
                    if (PVPedidoController.PVRelacionamentoTipoNegociacoes.Any(r => r.IDPVTipoNegociacao == pvConfiguradorTipoNegociacao.IDPVTipoDeNegociacao))
                    {
                        pvTipoDocCobranca_tipoNeg = (PVTipoAplicacaoDocCobranca)(pvConfiguradorTipoNegociacao.PVValoresTipoNegociacao?.FirstOrDefault(v => v.IDPVTipoNegociacao == 3)?.IDPVTipoAplicacaoDocCobranca ?? 3);
                    }
                    else
                    {
                        pvTipoDocCobranca_tipoNeg = (PVTipoAplicacaoDocCobranca)(pvConfiguradorTipoNegociacao.PVValoresTipoNegociacao?.FirstOrDefault(v => v.IDPVTipoNegociacao == pvConfiguradorTipoNegociacao.IDPVTipoDeNegociacao)?.IDPVTipoAplicacaoDocCobranca ?? 3);
                    }
                    pvTipoDocCobranca_plano = planoPag.IDPVTipoAplicacaoDocCobranca != null ? planoPag.IDPVTipoAplicacaoDocCobranca : PVTipoAplicacaoDocCobranca.Se_informado;

                    // Example: if the three candidates have underlying values 1, 3 and 2, the
                    // class is the enum member with value 3.
                    PVTipoAplicacaoDocCobranca classificacao_pvTipoDocCobranca = (PVTipoAplicacaoDocCobranca)Math.Max(Math.Max((int)pvTipoDocCobranca_negociacao, (int)pvTipoDocCobranca_tipoNeg), (int)pvTipoDocCobranca_plano);
                    // Values not listed leave tn_linha null, and the order's own negotiation type
                    // is then used.
                    switch (classificacao_pvTipoDocCobranca)
                    {
                        case PVTipoAplicacaoDocCobranca.Se_informado:
                            // Se_informado also requires the negotiation type of the
                            // non-negotiated price.
                            tn_linha = listPVTipoDeNegociacao.FirstOrDefault(x => x.AplicacaoDocumentoCobranca == PVTipoAplicacaoDocCobranca.Se_informado && x.IDPVTipoDeNegociacao == pvPrecoNaoNegociado?.IDPVTipoDeNegociacao);
                            break;
                        case PVTipoAplicacaoDocCobranca.Se_obrigatorio:
                            // Se_obrigatorio accepts a type with that application or the
                            // campaign's negotiation type, whichever comes first in list order.
                            tn_linha = listPVTipoDeNegociacao.FirstOrDefault(x => (x.AplicacaoDocumentoCobranca == PVTipoAplicacaoDocCobranca.Se_obrigatorio || x.IDPVTipoDeNegociacao == pvCampanhaTroca?.IDPVTipoDeNegociacao));
                            break;
                        case PVTipoAplicacaoDocCobranca.Se_obrigatorio_com_abono_negociado_ou_desconto_negociado:
                            tn_linha = listPVTipoDeNegociacao.FirstOrDefault(x => x.AplicacaoDocumentoCobranca == PVTipoAplicacaoDocCobranca.Se_obrigatorio_com_abono_negociado_ou_desconto_negociado);
                            // When no type has that exact application, the abono-or-discount class
                            // falls back to the Se_obrigatorio search.
                            tn_linha = tn_linha == null ? listPVTipoDeNegociacao.FirstOrDefault(x => (x.AplicacaoDocumentoCobranca == PVTipoAplicacaoDocCobranca.Se_obrigatorio || x.IDPVTipoDeNegociacao == pvCampanhaTroca?.IDPVTipoDeNegociacao)) : tn_linha;
                            break;
                        case PVTipoAplicacaoDocCobranca.Se_obrigatorio_mais_um_por_percentual_tabela_de_preco_calculado:
                            tn_linha = listPVTipoDeNegociacao.FirstOrDefault(x => x.AplicacaoDocumentoCobranca == PVTipoAplicacaoDocCobranca.Se_obrigatorio);
                            break;
                    }

                    if (tn_linha == null)
                        tn_linha = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade;

                    if (pvRegraParceiroEntity != null)
                    {
                        // parceiroEntrega is dereferenced here with no null check, so this rule
                        // needs a delivery partner whenever pvRegraParceiroEntity is set; with no
                        // matching price the rule does not apply. A price with due day 0 or null counts as a
                        // cash sale for a natural person ("F"), and the plan is skipped and
                        // counted as not added.
                        if (tn_linha.NaoPermitirComprasAVistaPFParceiro
                            && (parceiroEntrega.NaturezaDoParceiro == "F")
                            && PVPreco != null
                            && (PVPreco.NumeroDiaVencimento == 0 || PVPreco.NumeroDiaVencimento == null))
                        {
                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_REGRANAOPERMITEPF_NEGOCIACAO().Replace("{{NOMENCLATURA_PARCEIRO_GERAL}}", nomenclaturaParceiro), Android.Views.GravityFlags.CenterVertical);
                            planosNaoAdicionados++;
                            continue;
                        }
                    }

                    PVPedidoItem item_linha = new PVPedidoItem();
                    item_linha.IsNovo = item_linha.IDPVPedidoItem == null;
                    item_linha.PVConfiguradorTipoNegociacaoEntidade = pvConfiguradorTipoNegociacao;
                    item_linha.IdPVConfiguradorTipoNegociacao = pvConfiguradorTipoNegociacao.IDPVConfiguradorTipoNegociacao;
                    item_linha.PVTipoDeNegociacaoEntidade = tn_linha;

                    if (PVPreco != null)
                    {
                        // Vefirica ambos os campos, pois em alguns momentos do fluxo, a entidade PVPreco estava vindo nula, por isso foi criado o campo IDPVProduto.
                        item_linha.IDPVProduto = PVPreco.IDPVProduto;
                    }

                    item_linha.IDPVPlanoDePagamento = planoPag.IDPVPlanoDePagamento;
                    item_linha.PVPlanoDePagamento = planoPag;

                    // This flag decides below whether the item shares the order's exchange row and
                    // whether its price is converted by the rate.
                    item_linha.TrataValoresIndependentesDaNegociacaoDoPedido = planoPag.TrataValoresIndependentesDaNegociacaoDoPedido;

                    item_linha.PermiteEditarValorGrao = planoPag.PermiteEditarValorGrao;
                    item_linha.PermiteEditarValorDesconto = planoPag.PermiteEditarValorDesconto;
                    item_linha.PermiteEditarValorTaxa = planoPag.PermiteEditarValorTaxa;

                    item_linha.PermiteAlterarTabelaDePreco = planoPag.PermiteAlterarTabelaDePreco;

                    //Define o Tipo de Doc de Cobranca
                    item_linha.PVTipoDocCobranca = planoPag.IDPVTipoDocCobranca != null ? (await new PVTipoDocCobrancaBO().GetPVTipoDocCobrancaPorIdAsync(planoPag.IDPVTipoDocCobranca, pvPrecoNaoNegociado?.IDPVTipoDeNegociacao, PVPedidoController.pvPedido.IDPVCampanhaTroca)).FirstOrDefault() : null;

                    // The plan's values become the item's defaults. Valor starts as the plan price
                    // and is converted below only for new independent items.
                    item_linha.ValorDocumentoCobranca = planoPag.Preco;
                    item_linha.PVItemDeCobrancaAutomaticaEntidade = planoPag.PVItemDeCobrancaAutomatica;
                    item_linha.PercentualDesconto = planoPag.PercentualDescontoConvenio;
                    item_linha.PercentualConvenioCalculado = planoPag.PercentualConvenioCalculado;
                    item_linha.PercentualTaxaJuros = planoPag.PercentualTaxaJurosConvenio;
                    item_linha.PercentualJurosPorReservaCalculado = planoPag.PercentualJurosPorReserva;
                    item_linha.PVPedido = PVPedidoController.pvPedido;
                    item_linha.Comissao = planoPag.ComissaoFinanceira;
                    item_linha.PercentualMaisParidadeCalculado = planoPag.PercentualMaisParidadeCalculado;
                    item_linha.Quantidade = planoPag.QuantidadeBase;
                    item_linha.IDPVTabelaDePreco = PVTabelaDePreco?.IDPVTabelaDePreco;
                    item_linha.PVTabelaDePrecoEntidade = PVTabelaDePreco;
                    item_linha.PercentualAbonoCalculado = planoPag.PercentualAbono;
                    item_linha.PercentualMaisBasisCalculado = planoPag.PercentualMaisBasisCalculado;
                    item_linha.PercentualMercado = planoPag.PercentualSobreCotacao;
                    item_linha.PercentualMaisFuturosCalculado = planoPag.PercentualFuturosCalculado;
                    item_linha.Valor = planoPag.Preco;

                    // Items bound to the order's negotiation share the order's exchange row;
                    // independent items get none here.
                    if (item_linha.TrataValoresIndependentesDaNegociacaoDoPedido == null || !item_linha.TrataValoresIndependentesDaNegociacaoDoPedido.Value)
                    {
                        item_linha.TabelaDeCambioItemEntidade = PVPedidoController.pvPedido.TabelaDeCambioItemEntidade;
                    }

                    if (item_linha.IsNovo && item_linha.TrataValoresIndependentesDaNegociacaoDoPedido != null && item_linha.TrataValoresIndependentesDaNegociacaoDoPedido.Value)
                    {
                        item_linha.PrecoMercadoria = planoPag.Preco;

                        // The order's exchange row must be set at this point, because CotacaoVenda
                        // is read without a null check.
                        decimal cotacao = PVPedidoController.pvPedido.TabelaDeCambioItemEntidade.CotacaoVenda;

                        // _Remessa@Plano-de-Pagamento-Pedido
                        if (pvConfiguradorTipoNegociacao.Fixarcotacao.Value && pvConfiguradorTipoNegociacao.ValorCotacao != null)
                        {
                            // A fixed rate on the configurator replaces the order's rate when it
                            // has a value. Fixarcotacao itself must not be null.
                            cotacao = pvConfiguradorTipoNegociacao.ValorCotacao.Value;
                        }
                        //validar se a moeda é real, zerar o valor da cotacao
                        PVMoeda pvMoeda = pvMoedaEntities.FirstOrDefault(p => p.IDPVMoeda == pvPedido.IDPVMoeda);
                        // For the "R$" currency the rate is set to 0 and the price is not converted.
                        if (pvMoeda != null && pvMoeda.SimboloRepresentativo == "R$")
                        {
                            cotacao = 0;
                        }

                        // A rate of 0 keeps the price as is. Otherwise the price is divided by the
                        // rate and rounded to two decimals away from zero: a price of 500 at rate
                        // 4.8 gives 104.17. A negative result is raised to 0.
                        decimal PrecoMoeda = cotacao == 0 ? item_linha.PrecoMercadoria.Value : Math.Round(item_linha.PrecoMercadoria.Value / cotacao, 2, MidpointRounding.AwayFromZero);
                        if (PrecoMoeda < 0)
                        {
                            PrecoMoeda = 0;
                        }
                        item_linha.Valor = PrecoMoeda;
                    }

                    if (PVPedidoController.pvPedido.Itens == null)
                        PVPedidoController.pvPedido.Itens = new List<PVPedidoItem>();

                    PVPedidoController.pvPedido.Itens.Add(item_linha);
                    // AtualizarLista is set just before it is checked, so the adapter is notified
                    // after each appended item.
                    AtualizarLista = true;
                    planosNovosAdicionados++;

                    if (AtualizarLista)
                        pvCondicaoPagamentoAdapter.NotifyDataSetChanged();
                }
                // The summary appears only when some plans were added and some were not. Runs
                // where every plan was added, or none was, show nothing here.
                if (planosNaoAdicionados > 0 && planosNovosAdicionados > 0)
                {
                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_ATENDIMENTO_NOVOS_ITENS_ADICIONADOS_PED(planosNovosAdicionados.ToString(), planosNaoAdicionados.ToString()), Android.Views.GravityFlags.Center);
                }

                // The items fragment is refreshed only when a position move happened and the order
                // already had product plans before loading.
                if (AtualizarListaItens && planosDeletar.Count > 0)
                    PVItensPedidoFragment.GetFragment().UpdateListAdapters();
            }
            else
            {
                // For an existing, unlinked order whose service type does not add all plans, no
                // plan is loaded. The message appears only when the configurator limits plans.
                if (ConfiguradorGeralDePedido.LimitaQuantidadePlanosNoPedido == LimitaQuantidadePlanosNoPedidoEnum.Sim)
                {
                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_ATENDIMENTO_TIPO_NAO_POSSUI_ADICIONAR_PLANOS_SAFRA());
                }
            }
        }
        /// <summary>
        /// Returns the exchange-table row whose month and year match the base due date. It returns
        /// null when the date text or the table is missing, and throws when the table has no such
        /// row. Example: a due date in month 3 of year Y matches only a row with MesDeAplicacao 3
        /// and AnoDeAplicacao Y, and the first such row wins.
        /// </summary>
        private TabelaDeCambioItem GetTabelaDeCambioDataVencimento()
        {
            if (string.IsNullOrEmpty(ovTXT_DataBaseVencimento.Text) || tabelaDeCambio == null)
                return null;

            // If non-empty text does not parse to a date, .Value throws.
            DateTime dat = ovTXT_DataBaseVencimento.Text.ParseDateTime().Value;
            int month = dat.Month;
            int year = dat.Year;

            foreach (var item in tabelaDeCambio.ListaTabelaDeCambioItens)
                if (item.MesDeAplicacao == month && item.AnoDeAplicacao == year)
                    return item;

            throw new Exception(Drarator.Commom.TZ.MSG_TABELA_CAMBIO_SEM_COTACAO_PARA_DATA_VENCIMENTO());
        }
    }
}
