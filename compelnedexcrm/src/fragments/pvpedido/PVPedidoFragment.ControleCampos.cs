/*
 * Drives the header fields of the order screen for the order held in PVPedidoController.pvPedido.
 * PreencheTela fills the fields for a new or a stored order, then calls ControlaComponentes.
 * ControlaComponentes loads ConfiguradorGeralDePedido first, because the Controla* and Required*
 * methods after it read that configurator and the negotiation-type configurator to decide which
 * rows are visible, required or enabled. It then re-prepares the validator fv. The menu handler
 * sends both save actions through Salvar, which runs a chain of checks, stores the order through
 * PVPedidoBO and reports its outcome only through a bool callback.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.arquitetura.cm.geral;
using Drarator.Commom;
using Android.Text;
using Android.Views.InputMethods;
using com.pelnedex.crm.activities;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using CRM.Entidades.constantes;
using CRM.Entidades.enums;
using com.pelnedex.crm.activities.pvpedido;
using TZ = Drarator.Commom.TZ;
using CRM.DAO;
using Android.Graphics;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {

        #region Preenche a view 
        public async Task PreencheTela()
        {
            // Every step below writes to widgets of the fragment view, so nothing runs until that
            // view exists.
            if (view == null) return;
            try
            {
                // An IDPVPedido of -1 marks an order that is not stored yet, and it takes the
                // inclusion path. Stored orders load their edit rules first, then the
                // negotiation-type values and the credit-limit configuration.
                if (PVPedidoController.pvPedido.IDPVPedido == -1)
                    await PreencheTelaInclusao();
                else
                {
                    await PreencheTelaEdicaoRegras();
                    if (pvTipoDeNegociacao != null)
                    {
                        // Runs only when a negotiation type was resolved, and uses the ID of the
                        // movement branch.
                        await PreencheValoresDoConfiguradorTipoNegociacao(pvTipoDeNegociacao, filialMovimento.IDFilial);
                    }
                    // grupoDeCompra may be null here, and then a null group ID is passed.
                    await PreencheConfiguracaoLimiteDeCredito(grupoDeCompra?.IDGrupoDeCompra);
                }

                // Runs after the fields are filled, so the visibility and required flags reflect
                // the negotiation type and configurator that were just loaded.
                await ControlaComponentes();

                // The edit validation is skipped for blocked orders and for orders whose
                // processing has finished. Only the code and situation are copied into a fresh
                // PVPedido for the check.
                if ((PVPedidoController.pvPedido.Situacao != PVPedidoSituacao.Bloqueado)
                    && (PVPedidoController.pvPedido.Situacao != PVPedidoSituacao.FinalizadoProcessamento))
                {
                    await new PVPedidoEdicaoBO().ValidaPedidoEdicao(
                                    new ContainerValidaEdicaoPVPedido()
                                    {
                                        PVPedido = new PVPedido()
                                        {
                                            Codigo = PVPedidoController.pvPedido.Codigo,
                                            Situacao = PVPedidoController.pvPedido.Situacao
                                        }
                                    });
                }

                // A referenced order is looked up only for orders that are already stored.
                if (PVPedidoController.pvPedido.IDPVPedido != -1)
                    await PreenchePedidoReferenciado(PVPedidoController.pvPedido);

                // Service-attendance orders re-check their purchase group, with notification
                // turned off.
                if (PVPedidoController.pvPedido.IsServicoAtendimento)
                {
                    await VerificaGrupoDeCompra(DeveNotificar: false);
                }
            }
            catch (System.Exception ex)
            {
                // A failure in any step shows its message, and the steps after it do not run.
                DCUtils.MostraMensagem(ex.Message);
            }
        }
        #endregion

        #region PickerDateTime
        private void OvTXT_DataValidade_Click(object sender, System.EventArgs e)
        {
            // Seeds the picker from the field text, or from the context's current date when the
            // text does not parse.
            DateTime data = ((sender as EditText).Text).ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            // DatePickerDialog takes a zero-based month, hence Month - 1. For example, a date of
            // 15 March opens with month index 2.
            DatePickerDialog dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);


            // The confirm button reads the date from the picker widget itself and writes it as a
            // short date string.
            dataPicker.SetButton(GetString(2131558446), delegate (object s1, DialogClickEventArgs s2)
            {
                ((EditText)sender).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });

            // The second button clears the field.
            dataPicker.SetButton2(GetString(2131558484), delegate (object s1, DialogClickEventArgs s2)
            {
                ((EditText)sender).Text = "";
            });

            dataPicker.Show();
        }

        private void OvTXT_DataBaseVencimento_Click(object sender, System.EventArgs e)
        {
            // While ovTXT_DataBaseVencimento reports IsShowing, a further click does nothing, so
            // no second picker opens.
            if (ovTXT_DataBaseVencimento.IsShowing) return;

            DateTime data = ((sender as EditText).Text).ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            DatePickerDialog dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                var d = arg.Date;
                var now = DateTime.Now;

                // Joins the chosen day with the current time of day. For example, picking 10 May
                // at 14:32:05 gives 10 May 14:32:05.
                var date = new DateTime(d.Year, d.Month, d.Day, now.Hour, now.Minute, now.Second);
                data = date;
            }, data.Year, data.Month - 1, data.Day);

            // limpou records that the clear button was pressed, so the dismiss handler below does
            // not write a date back into the field.
            bool limpou = false;

            dataPicker.SetButton(GetString(2131558446), delegate (object s1, DialogClickEventArgs e1)
            {
                ((EditText)sender).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });

            dataPicker.SetButton2(GetString(2131558484), delegate (object s1, DialogClickEventArgs e1)
            {
                limpou = true;
                ((EditText)sender).Text = "";
            });

            dataPicker.ShowEvent += (s1, e1) =>
            {
                // When a view with the alert_dialog id is found in the window, the window is sized
                // to that view's width and height.
                var alert = dataPicker.Window.DecorView.FindViewById(Resource.Layout.alert_dialog);
                if (alert != null)
                    dataPicker.Window.SetLayout(alert.Width, alert.Height);
            };

            // Dismiss fires after either button and after any other way the dialog closes. Unless
            // the field was cleared, the picker's date is written when its string form differs
            // from the field text.
            dataPicker.DismissEvent += (s1, e1) =>
            {
                // se acontecer de pelo muda a orientacao da tela ao tentar fechar o picker, simular clique nos ov dates

                if (!limpou && !dataPicker.DatePicker.DateTime.DataString().Equals(((EditText)sender).Text))
                {
                    ((EditText)sender).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                }
            };
            dataPicker.Show();
        }
        #endregion

        #region  Botoes 
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {

            // The credit-info item is shown only when the credit-limit container exists and
            // VerificaExibeLimiteDeCredito is true. A null container hides it.
            if (PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito?.VerificaExibeLimiteDeCredito ?? false)
            {
                menu.FindItem(Resource.Id.itm_info_credito).SetVisible(PVPedidoController.containerVerificaConfiguracaoLimiteDeCredito.VerificaExibeLimiteDeCredito);
            }
            else
            {
                menu.FindItem(Resource.Id.itm_info_credito).SetVisible(false);
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Opens the signature screen with the order ID as the IDPVPedido extra and re-enables
            // the menu item. On this path the order is not saved.
            Action abreAssinatura = delegate
            {
                item.SetEnabled(true);
                Intent intent = new Intent(activity, typeof(PVPedidoAssinaturaActivity));
                intent.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
                DroidUtils.AbreActivity(intent, 0, null);
            };

            switch (item.ItemId)
            {
                case Resource.Id.itm_okPVPedido:

                    // The item is disabled while the asynchronous save runs, so repeated taps
                    // cannot start a second save. aposSalvar turns it back on whatever the
                    // outcome.
                    item.SetEnabled(false);

                    Action<bool> aposSalvar = delegate (bool salvou)
                    {
                        if (salvou)
                        {
                            // After a successful save, an invalid minimum installment value only
                            // raises a warning, and the screen still closes. The minimum is
                            // formatted with N2, so 150 appears with two decimals.
                            if (!PVPedidoController.pvPedido.ParcelasValorMinimoValidas)
                                DroidUtils.MostraMensagem(TZ.MSG_DOCUMENTO_DE_COB_SELECIONADO_EXIGE_VALOR_MIN_PARCELA(new[] { PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade.ValorMinimoDaParcela?.ToString("N2") }), GravityFlags.Center);

                            activity.Finish();
                        }

                        item.SetEnabled(true);
                    };

                    // When the configurator asks for a signature reminder and the order has none,
                    // the user chooses. One choice opens the signature screen, and the other saves
                    // without a signature.
                    if (ConfiguradorGeralDePedido.LembreteColetaAssinatura && PVPedidoController.pvPedido.Assinatura == null)
                    {
                        activity.abreConfirmacao(Resource.String.msg_title_confirmacao, GetString(2131560360), delegate
                        {
                            abreAssinatura();

                        }, delegate
                        {
                            Salvar(aposSalvar, false);

                        }, false, false, null, null);
                    }
                    else
                    {
                        Salvar(aposSalvar, false);
                    }
                    break;

                case Resource.Id.itm_okPVPedidoLiberar:

                    // The release path first scans every item for a net unit value of zero or
                    // less.
                    bool TemProdutoZerado = false;

                    // The flag is set on the order before the checks below, so it stays set even
                    // when a check breaks out of the case.
                    PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = true;

                    foreach (var item1 in PVPedidoController.pvPedido.Itens)
                    {
                        if (item1.ValorUnitarioLiquido <= 0m)
                            TemProdutoZerado = true;
                    }

                    // Zero-valued items block the release only when ValidarItemZerado is Sim. For
                    // example, an item at 0.00 passes through when that setting is anything else.
                    if (TemProdutoZerado && ConfiguradorGeralDePedido.ValidarItemZerado == SimNaoEnum.Sim)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_HA_PRODUTOS_COM_VALOR_ZERADO(), GravityFlags.Center);
                        break;
                    }

                    try
                    {
                        // The synchronous observation check throws when an observation is
                        // required. Its message is shown and the release stops.
                        PVPedidoBO.VerificaObrigatoriedadeObservacaoLocalSincrono(PVPedidoController.pvPedido);
                    }
                    catch (Exception e)
                    {
                        DroidUtils.MostraMensagem(e.Message, GravityFlags.Center);
                        break;
                    }

                    // After a save and finalize, this shows a blocked message or a success message
                    // depending on the resulting situation, then closes the screen. Any other
                    // situation closes the screen with no message.
                    Action<bool> aposLiberar = delegate (bool salvouEFinalizou)
                    {
                        if (salvouEFinalizou)
                        {
                            if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Bloqueado)
                            {
                                DroidUtils.MostraMensagem(TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(new string[]
                                {
                                    PVPedidoController.pvPedido.Codigo.ToString()
                                }), GravityFlags.Center);
                            }
                            else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Finalizado)
                            {
                                DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(new string[]
                                {
                                    PVPedidoController.pvPedido.Codigo.ToString()
                                }), GravityFlags.Center);
                            }
                            activity.Finish();
                        }
                        item.SetEnabled(true);
                    };

                    // The release asks for confirmation first, and the item is disabled only once
                    // the user confirms. The cancel delegate does nothing.
                    activity.abreConfirmacao(Resource.String.msg_title_confirmacao, GetString(2131560177), delegate
                    {
                        item.SetEnabled(false);

                        if (ConfiguradorGeralDePedido.LembreteColetaAssinatura && PVPedidoController.pvPedido.Assinatura == null)
                        {
                            activity.abreConfirmacao(Resource.String.msg_title_confirmacao, GetString(2131560360), delegate
                            {
                                abreAssinatura();

                            }, delegate
                            {
                                this.Salvar(aposLiberar, true);

                            }, false, false, null, null);
                            // Returning here keeps the confirmed path from also saving directly
                            // while the signature question is open.
                            return;
                        }

                        this.Salvar(aposLiberar, true);

                    }, delegate
                    {
                        return;

                    }, false, false, null, null);
                    break;
            }

            // Returns at once with the base result, while the save started above goes on
            // asynchronously.
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// As an async void method, Salvar cannot be awaited, so callers learn the outcome only
        /// through callBack. True means the caller may close the screen, not that the order was
        /// stored. Observation Step2, for example, reports true before SalvaTela runs.
        /// </summary>
        public async void Salvar(Action<bool> callBack, bool finalizar = false)
        {
            // An order with no items shows a message built from its NomenclaturaPedido and reports
            // false.
            if (PVPedidoController.pvPedido.Itens.Count == 0 )
            {
                DroidUtils.MostraMensagem(string.Format(PVPedidoController.pvPedido.NomenclaturaPedido + " não possui itens inseridos."), GravityFlags.Center);
                callBack(false);
                return;
            }
            else
            {
                // Any item with a validation message stops the save and reports false. No message
                // is shown here.
                foreach (var item in PVPedidoController.pvPedido.Itens)
                {
                    if (!string.IsNullOrWhiteSpace(item.MensagemDeValidacao))
                    {
                        callBack(false);
                        return;
                    }
                }
            }

            // When VerificarItensLote returns true, the save stops and reports false.
            if (PVPedidoController.pvPedido.VerificarItensLote())
            {
                callBack(false);
                return;
            }


            // Stored orders must also pass the header count check before they are saved.
            if (PVPedidoController.pvPedido.IDPVPedido != -1)
            {
                var retorno = await PVPedidoHeaderCountHelper.CountCheck(PVPedidoController.pvPedido);
                if (!retorno)
                {
                    callBack(false);
                    return;
                }
            }
            // Reloads the item list from the database, so the observation check and the save work
            // on the stored items.
            await PVPedidoItemBO.RecuperaListaItensDB(PVPedidoController.pvPedido);

            try
            {
                var validaButtonOk = await new PVObservacaoBO()
                    .ValidarPedidosComObservacoes(PVPedidoController.pvPedido);

                // Step1 aborts and Step2 reports success without saving. Any other value goes on
                // to the save.
                if (validaButtonOk == PVObservacaoEnum.Step1)
                {
                    callBack(false);
                    return;
                }

                if (validaButtonOk == PVObservacaoEnum.Step2)
                {
                    callBack(true);
                    return;
                }

                // SalvaTela copies the screen into the order before PVPedidoBO.Salvar runs on a
                // thread-pool thread with the chosen billing document type.
                await SalvaTela();

                var containerSalvarPedido =
                await Task.Run(() => new PVPedidoBO().Salvar(
                    tpd: PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade
                    )
                );

                // A null container or a null order inside it counts as failure. The exception is
                // caught by the general handler below, which reports false and shows the message.
                if (containerSalvarPedido == null || containerSalvarPedido.PVPedido == null)
                {
                    throw new Exception(
                        "Erro ao tentar gravar o pedido. Entre em contato com suporte Clover."
                    );
                }

                // Only the release path, where finalizar is true, runs the processing dialog, with
                // the order returned by the save.
                if (finalizar)
                {
                    await Task.Run(
                        () => new PVPedidoLiberarDialogBo()
                            .MostraProcessamento(this.Activity as CRMActivity, containerSalvarPedido.PVPedido)
                        );
                }

                callBack(true);
            }
            catch (AlertaPVPedidoBloqueioAprovacaoException exc)
            {
                // The approval-block alert is handled according to ObrigatorioMotivosTipoMotivo,
                // compared with the friendly names of TipoMotivo. A Yes in the motive dialog
                // releases the order through LiberarPedido with the same callback, and any other
                // answer reports true.
                if (ConfiguradorGeralDePedido.ObrigatorioMotivosTipoMotivo == TipoMotivo.MotivoPedido.FriendlyName())
                {
                    this.ValidarMotivoPVPedido.ValidarAlertaBloqueioAprovacaoComMotivo(
                        PVPedidoController.pvPedido, delegate (CRM.Entidades.constantes.ContainerResultDialog _result)
                        {
                            activity.HideKeyboard();
                            activity.HideSoftKeyboard();
                            if (_result.DialogResult == DialogResult.Yes)
                            {
                                this.LiberarPedido(callBack);
                            }
                            else
                            {
                                callBack(true);
                            }
                        });
                }
                else if (ConfiguradorGeralDePedido.ObrigatorioMotivosTipoMotivo == TipoMotivo.MotivoPedidoGrupo.FriendlyName())
                {
                    // The group variant is awaited, unlike the per-order variant above.
                    await this.ValidarMotivoPVPedido.ValidarAlertaBloqueioAprovacaoComMotivoGrupo(
                        PVPedidoController.pvPedido, delegate (ContainerResultDialog _result)
                        {
                            activity.HideKeyboard();
                            activity.HideSoftKeyboard();
                            if (_result.DialogResult == DialogResult.Yes)
                            {
                                this.LiberarPedido(callBack);
                            }
                            else
                            {
                                callBack(true);
                            }
                        });
                }
                else
                {
                    // When neither motive type is configured, the alert is accepted and true is
                    // reported without asking for a motive.
                    callBack(true);
                }
            }
            catch (AlertaPVPedidoAtendeCreditoRotativoException exc)
            {
                // A revolving-credit alert asks for a motive for the group. Declining reports
                // false, so the screen stays open.
                await this.ValidarMotivoPVPedido.ValidarAlertaAtendeCreditoRotativoComMotivoGrupo(PVPedidoController.pvPedido, delegate (CRM.Entidades.constantes.ContainerResultDialog _result)
                {
                    activity.HideKeyboard();
                    activity.HideSoftKeyboard();

                    if (_result.DialogResult == CRM.Entidades.constantes.DialogResult.Yes)
                    {
                        throw new PVPedidoAtendeAprovadorCreditoRotativoException(exc.Message);
                    }
                    else
                    {
                        callBack(false);
                    }
                });
            }
            catch (Exception exc)
            {
                // Any other failure reports false first and then shows the exception message.
                callBack(false);
                DroidUtils.MostraMensagem(exc.Message, Android.Views.GravityFlags.Center);
            }
        }

        private async Task ControlaComponentes()
        {
            // Reuses the configurator the activity already holds, and loads it by business group
            // only when the activity has none.
            if (activity.ConfiguradorGeralDePedido == null)
            {
                ConfiguradorGeralDePedido = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();
            }
            else
            {
                ConfiguradorGeralDePedido = activity.ConfiguradorGeralDePedido;
            }

            // Only a parameter value of exactly "1" keeps TipoDeAtendimento required. This code
            // never sets the flag to true.
            if (!"1".Equals(DCParametro.getParameterValue("REQUER_TIPODEATENDIMENTO")))
            {
                ovTXT_TipoDeAtendimento.attr_isRequired = false;
            }

            // Both info buttons show the info-circle glyph in the Font Awesome typeface.
            ovBT_InformacoesAprovacao.Text = FAUtil.GetCheatSheet("info-circle");
            ovBT_InformacoesAprovacao.SetTypeface(Typefaces.get(this.Context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            ovBT_InformacoesCotacao.Text = FAUtil.GetCheatSheet("info-circle");
            ovBT_InformacoesCotacao.SetTypeface(Typefaces.get(this.Context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);

            // The required flags for Safra and Cultura are set before their enabled state is
            // checked against stored items.
            RequiredSafraECultura();
            await EnabledSafraECultura();

            ControlaCamposCampanhaTroca();

            RequiredoDataBaseVencimento();
            // Both of these calls use the negotiation-type configurator stored on the order rather
            // than the fragment's own field.
            RequiredoTipoFreteELocalEntrega(PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade);
            ControlaSeUtilizaFilialEntrega(PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade);

            ControlaCampoClienteLocalEntrega();
            ControlaCampoLocalEntrega();
            ControlaCampoFilialCentroDistribuicao();
            ControlaCampoObservacao();
            ControlaCampoNotaFiscal();
            ControlaCampoRepique();
            ControlaCampoAreadeNegocio();
            ovTV_FilialDeEntrega.Text = string.Format(GetString(Resource.String.filialEntrega), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial)));
            ovTV_Parceiro.Text = nomenclaturaParceiro;
            // Uses the configurator's quotation name when it is non-empty, otherwise the default
            // TZ text.
            ovLBL_Cotacao.Text = ConfiguradorGeralDePedido == null || string.IsNullOrEmpty(ConfiguradorGeralDePedido.NomenclaturaCotacao) ? TZ.TXT_COTACAO_COTACAO() : ConfiguradorGeralDePedido.NomenclaturaCotacao;
            ControlaCampoFilialFaturamento();
            // Passing false keeps the agricultural-product fields as they are during the initial
            // layout.
            ControlaCamposArmazenagem(false);
            // Validation is re-prepared after every required flag above is set, so it checks
            // against the current flags.
            fv.PrepareValidation(formElements, false, true);

        }

        private void ControlaCamposArmazenagem(bool RedefineCamposProdutoAgricola = true)
        {
            // The storage row shows only when the exchange campaign asks for storage. Otherwise
            // the row is hidden, the storage choice and its text are cleared, and by default the
            // agricultural-product fields are reset.
            if (pvCampanhaTroca?.SolicitaArmazenagem ?? false)
                ovTR_Armazenagem.Visibility = ViewStates.Visible;
            else
            {
                ovTR_Armazenagem.Visibility = ViewStates.Gone;
                pvPedidoComOuSemArmazenagem = null;
                ovTXT_Armazenagem.Text = string.Empty;

                if (RedefineCamposProdutoAgricola)
                    RedefinirCamposProdutoAgricola();
            }
        }

        private void ControlaCampoICMS()
        {
            // With no negotiation configurator, the ICMS row keeps its current visibility.
            // NaoCalcular hides the row, and any other value shows it.
            if (pvConfiguradorTipoNegociacao != null)
            {
                if (pvConfiguradorTipoNegociacao == null ? false : pvConfiguradorTipoNegociacao.CalculaICMSNosItens == PVCalculaICMS.NaoCalcular)
                {
                    ovLL_CalculaICMSNosItens.Visibility = ViewStates.Gone;

                }
                else
                {
                    ovLL_CalculaICMSNosItens.Visibility = ViewStates.Visible;

                }
            }
        }

        private void ControlaCampoClienteLocalEntrega()
        {
            // The delivery-client row appears only when delivery may differ from billing, and its
            // label is formatted with the partner's name.
            if (ConfiguradorGeralDePedido != null && ConfiguradorGeralDePedido.PermiteEntregaDiferenteFaturamento)
            {
                ovTR_ClienteEntrega.Visibility = ViewStates.Visible;
                ovLBL_ClienteDoLocalDeEntrega.Text = string.Format(GetString(Resource.String.clienteDoLocalDeEntrega), nomenclaturaParceiro);
            }
            else
                ovTR_ClienteEntrega.Visibility = ViewStates.Gone;
        }

        private void ControlaSeUtilizaFilialEntrega(PVConfiguradorTipoNegociacao pvConfiguradorTipoNegociacao)
        {
            // The parameter hides the field of the same name. A null configurator leaves
            // everything unchanged, and any value other than Utiliza hides the row and clears the
            // delivery branch on the order.
            if (pvConfiguradorTipoNegociacao != null)
            {
                if (pvConfiguradorTipoNegociacao?.UtilizaFilialEntregaTipo == PVUtilizaFilialEntregaTipo.Utiliza)
                {
                    ovTR_FilialEntrega.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovTR_FilialEntrega.Visibility = ViewStates.Gone;
                    PVPedidoController.pvPedido.IDFilialEntrega = null;
                    PVPedidoController.pvPedido.FilialEntregaEntidade = null;
                }
            }
        }

        private void ControlaCampoAreadeNegocio()
        {
            // The field is required only under Utiliza. The row is hidden under NaoUtiliza, and
            // this method never shows it again.
            ovTXT_AreaDeNegocio.attr_isRequired = ConfiguradorGeralDePedido.UtilizaPedidoAreadeNegocio == UTILIZA_PEDIDO_AREA_NEGOCIO.Utiliza;

            if (ConfiguradorGeralDePedido.UtilizaPedidoAreadeNegocio == UTILIZA_PEDIDO_AREA_NEGOCIO.NaoUtiliza)
            {
                PVPedido_ovTR_AreaDeNegocio.Visibility = ViewStates.Gone;
            }
        }

        private void ControlaCampoLocalEntrega()
        {

            // Required only under Obrigatorio. A null configurator gives a null comparison, so the
            // field is not required.
            if (ConfiguradorGeralDePedido?.LocalEntregaComCoordenada == ConfiguradorGeralDePedidoOpcoesEnum.Obrigatorio)
            {
                ovTXT_LocalEntrega.attr_isRequired = true;
            }
            else
            {
                ovTXT_LocalEntrega.attr_isRequired = false;

            }
        }

        private void ControlaCampoFilialCentroDistribuicao()
        {
            // A null configurator makes the lifted comparison false, so the row is then shown and
            // required.
            if (ConfiguradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.NaoUtilizar)
            {
                ovTXT_FilialCentroDistribuicao.attr_isRequired = false;
                ovTR_FilialCentroDistribuicao.Visibility = ViewStates.Gone;
            }
            else
            {
                ovTXT_FilialCentroDistribuicao.attr_isRequired = true;
                ovTR_FilialCentroDistribuicao.Visibility = ViewStates.Visible;
            }
        }

        private void ControlaCampoObservacao()
        {
            // A positive configured maximum is used. A null configurator or a value of 0 falls
            // back to 300, for example.
            if (ConfiguradorGeralDePedido?.QTDEMaximaObservacao > 0)
            {
                ovTXT_Observacao.attr_maxLength = ConfiguradorGeralDePedido.QTDEMaximaObservacao;
            }
            else
            {
                ovTXT_Observacao.attr_maxLength = 300;
            }

            // The length filter enforces the limit as the user types, not only at validation.
            ovTXT_Observacao.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(ovTXT_Observacao.attr_maxLength) });

        }

        private void ControlaCampoNotaFiscal()
        {
            // A null configurator compares as not equal to NaoExibir, so the row is shown. The
            // required flag is set only under ExibirObrigatorio and is never cleared here.
            if (ConfiguradorGeralDePedido?.ExibirInformacoesComplementaresDaNotaFiscal != ExibirInformacoesComplementaresDaNotaFiscal.NaoExibir)
            {
                ovTR_NotaFiscal.Visibility = ViewStates.Visible;
                ovTXT_NotaFiscal.attr_maxLength = 300;

                if (ConfiguradorGeralDePedido?.ExibirInformacoesComplementaresDaNotaFiscal == ExibirInformacoesComplementaresDaNotaFiscal.ExibirObrigatorio)
                {
                    ovTXT_NotaFiscal.attr_isRequired = true;
                }

            }
            else
            {
                ovTR_NotaFiscal.Visibility = ViewStates.Gone;
            }

        }

        private void ControlaCampoGrupoCompra(bool MostraCampo, bool HabilitaCampo)
        {
            // Showing the purchase group always makes it required, with HabilitaCampo deciding
            // whether it can be edited. Hiding it clears its text, its required flag and
            // grupoDeCompra.
            if (MostraCampo)
            {
                ovTXT_GrupoDeCompra.Enabled = HabilitaCampo;
                ovTXT_GrupoDeCompra.attr_isRequired = true;
                ovTR_GrupoDeCompra.Visibility = ViewStates.Visible;
            }
            else
            {
                ovTR_GrupoDeCompra.Visibility = ViewStates.Gone;
                ovTXT_GrupoDeCompra.Text = string.Empty;
                ovTXT_GrupoDeCompra.attr_isRequired = false;
                grupoDeCompra = null;
            }

            // Validation is re-prepared because the required flag may have changed.
            fv.PrepareValidation(formElements, false, true);
        }

        private void ControlaCampoRepique()
        {
            // The repique row is visible unless NaoPermitir is set, and it is required only under
            // Obrigatorio. A null configurator hides it and makes it optional.
            ovTR_Repique.Visibility = ConfiguradorGeralDePedido != null && ConfiguradorGeralDePedido.PermitirPedidoRepique != PermitirPedidoRepique.NaoPermitir ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_Repique.attr_isRequired = ConfiguradorGeralDePedido != null && ConfiguradorGeralDePedido.PermitirPedidoRepique == PermitirPedidoRepique.Obrigatorio;
        }
        private void ControlaCampoFilialFaturamento()
        {
            // Both visibility and the required flag follow the same Sim check, so the
            // billing-branch field is required exactly when it is shown.
            ovTR_FilialFaturamento.Visibility =
                (ConfiguradorGeralDePedido != null && ConfiguradorGeralDePedido.FilialdeFaturamenteDiferentedoContexto == SimNaoEnum.Sim) ?
                ViewStates.Visible : ViewStates.Gone;

            ovTXT_FilialFaturamento.attr_isRequired =
                (ConfiguradorGeralDePedido != null && ConfiguradorGeralDePedido.FilialdeFaturamenteDiferentedoContexto == SimNaoEnum.Sim);
        }

        /// <summary>
        /// 0 - NaoObrigatorios
        /// 1 - IdenticosNoPedido
        /// 2 - NaoDigitar
        /// 3 - NaoObrigatorios(Habilitados e editáveis)
        /// </summary>
        private void RequiredSafraECultura()
        {
            // With no negotiation configurator, neither field is required. Of the listed options,
            // only IdenticosNoPedido makes both required.
            if (pvConfiguradorTipoNegociacao == null)
            {
                ovTXT_Cultura.attr_isRequired = false;
                ovTXT_Safra.attr_isRequired = false;
                return;
            }

            switch (pvConfiguradorTipoNegociacao.ObrigatorioSafraECulturaPedido)
            {
                case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoObrigatorios):
                    {
                        ovTXT_Cultura.attr_isRequired = false;
                        ovTXT_Safra.attr_isRequired = false;
                        break;
                    }

                case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.IdenticosNoPedido):
                    {
                        ovTXT_Cultura.attr_isRequired = true;
                        ovTXT_Safra.attr_isRequired = true;
                        break;
                    }

                case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoDigitar):
                    {
                        ovTXT_Cultura.attr_isRequired = false;
                        ovTXT_Safra.attr_isRequired = false;
                        break;
                    }

                case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoObrigatoriosHabilitadosEeditaveis):
                    {
                        ovTXT_Cultura.attr_isRequired = false;
                        ovTXT_Safra.attr_isRequired = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Safra and Cultura are editable only when the order has no stored items and no exchange
        /// agricultural product (null or -1). The NaoDigitar option disables them in all cases, and
        /// NaoObrigatoriosHabilitadosEeditaveis enables them in all cases.
        /// </summary>
        private async Task EnabledSafraECultura()
        {
            var existeItem = false;

            // Stored items are queried only for stored orders, so a new order always counts as
            // having none.
            if (PVPedidoController.pvPedido.IDPVPedido != -1)
            {
                existeItem = await PVPedidoItemBO.GetExistsByPedido(PVPedidoController.pvPedido.IDPVPedido);
            }

            // For example, a new order whose IDProdutoAgricolaTroca is null gets enabled fields. A
            // stored order with items, or with an exchange product ID of 5, gets disabled ones.
            var CampoHabilitado = !existeItem && (PVPedidoController.pvPedido.IDProdutoAgricolaTroca == null || PVPedidoController.pvPedido.IDProdutoAgricolaTroca == -1);

            if (pvConfiguradorTipoNegociacao == null)
            {
                ovTXT_Safra.Enabled = CampoHabilitado;
                ovTXT_Cultura.Enabled = CampoHabilitado;
            }
            else
            {
                // An option not listed here leaves both fields' enabled state unchanged.
                switch (pvConfiguradorTipoNegociacao.ObrigatorioSafraECulturaPedido)
                {
                    case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoObrigatorios):
                    case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.IdenticosNoPedido):
                        {

                            ovTXT_Safra.Enabled = CampoHabilitado;
                            ovTXT_Cultura.Enabled = CampoHabilitado;
                            break;
                        }

                    case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoDigitar):
                        {
                            ovTXT_Cultura.Enabled = false;
                            ovTXT_Safra.Enabled = false;
                            break;

                        }

                    case (PVTipoNegociacaoObrigatorioSafraECulturaPedido.NaoObrigatoriosHabilitadosEeditaveis):
                        {
                            ovTXT_Cultura.Enabled = true;
                            ovTXT_Safra.Enabled = true;
                            break;
                        }
                }

            }
        }
        #endregion
    }
}
