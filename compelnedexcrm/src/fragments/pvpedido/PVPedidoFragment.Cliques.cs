/*
 * Click and text-change handlers for the order-entry screen, part of the PVPedidoFragment partial
 * class. Most handlers follow one pattern: they load a list, often through DroidUtils.EditText
 * with the tapped field as sender, and then open activity.abreSeletorPopup with a title, the list
 * and the field as anchor. The selection callback writes the chosen item into a fragment field or
 * into the shared PVPedidoController.pvPedido and shows it in the EditText, and a second callback
 * returns DBNull.Value; some calls also pass null and a later callback that clears or resets the
 * choice. Date fields use DatePickerDialog, seeded from the field's current text or the context's
 * current date. Changing the billing branch also switches the app-wide branch context, and
 * changing the delivery start date recalculates freight and saves each qualifying item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Integracao;
using CRM.Regras;
using CRM.Regras.regras;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Util;
using Drarator.Commom;
using String = System.String;
using SQLite;
using Entrega = CRM.Entidades.entidades.Entrega;
using TipoCobrancaFrete = CRM.Entidades.enums.TipoCobrancaFrete;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using ImageView = Android.Widget.ImageView;
using CRM.Entidades.EnumDescription;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {
        /// <summary>
        /// Shows an OK-only alert whose text depends on pvTipoDeNegociacao.CotacaoManualDoPedido:
        /// one message for Obrigatorio, one for Opcional, and otherwise a message built around the
        /// quote term.
        /// </summary>
        private async void OvBT_InformacoesCotacao_Click(object sender, EventArgs e)
        {
            // A null or empty NomenclaturaCotacao falls back to the default TZ quote term. The
            // term only reaches the user through the default message below.
            var texto = ConfiguradorGeralDePedido.NomenclaturaCotacao == null || ConfiguradorGeralDePedido.NomenclaturaCotacao == "" ? TZ.TXT_COTACAO_COTACAO() : ConfiguradorGeralDePedido.NomenclaturaCotacao;

            var mensagem = TZ.MSG_INFO_COTACAO_INFORMADA_MANUAL(texto);

            if (this.pvTipoDeNegociacao.CotacaoManualDoPedido == PVCotacaoManualDoPedido.Obrigatorio)
            {
                mensagem = TZ.MSG_INFO_COTACAO_OBRIGATORIA();
            }
            else if (this.pvTipoDeNegociacao.CotacaoManualDoPedido == PVCotacaoManualDoPedido.Opcional)
            {
                mensagem = TZ.MSG_INFO_COTACAO_OPCIONAL();
            }

            await Show_Dialog.Alert(TZ.BTN_INFORMACOES(), mensagem, false, false, Show_Dialog.MessageResult.OK);
        }
        /// <summary>
        /// Lists branches of the same partner as the user's current branch and lets the user pick
        /// the order's billing branch.
        /// </summary>
        private async void OvTXT_FilialFaturamento_Click(object sender, EventArgs e)
        {
            List<Filial> lista;
            // The user's current branch is loaded only for its IDParceiro. The variable `filial`
            // is captured by the selection callback and reassigned to the chosen branch.
            Filial filialUsuario = await new FilialBO().GetAsync(Contexto.Instance.IDFilial);
            Filial filial = filialUsuario;
            lista = await DroidUtils.EditText<List<Filial>>(() => FilialBO.GetListFiliaisDaEmpresaDoUsuario(Contexto.Instance.IDUsuario, filial.IDParceiro), sender, true);

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.txt_filialFaturamento), lista, (View)sender, (s1, e1) =>
            {
                // Records the branch that was in context before the first switch. Later selections
                // keep that first value because the property already has one.
                if (!PVPedidoController.IDFilialFaturamentoContexto.HasValue)
                {
                    PVPedidoController.IDFilialFaturamentoContexto = Contexto.Instance.IDFilial;
                }
                filial = e1.Parent.GetItemAtPosition(e1.Position).Cast<Filial>();
                ((EditText)sender).Text = filial.Descricao;

                // Switches the global branch context first, then writes the chosen branch ID and
                // entity into the order.
                TrocaContexto(filial);

                PVPedidoController.pvPedido.IDFilialFaturamento = filial.IDFilial;
                PVPedidoController.pvPedido.FilialFaturamentoEntidade = filial;
                // Clearing the negotiation type means the user must choose it again after a branch
                // change.
                ovTXT_TipoNegociacao.Text = string.Empty;
            }
            , () =>
            {
               return System.DBNull.Value;
            });
        }

        /// <summary>
        /// Sets the mobile context's branch ID and description, clears the current Contexto, then
        /// reloads parameters. The reload comes last, after the new branch ID is set and the old
        /// context is cleared.
        /// </summary>
        private void TrocaContexto(Filial Filial)
        {
            MobileContext.Instance.setIdFilial(Filial.IDFilial);
            MobileContext.Instance.setFilialDescricao(Filial.DescricaoLocal);

            Contexto.LimparContextoAtual();
            DCParametro.atualizarParametros();
        }

        /// <summary>
        /// Yes/no picker whose only effect is the text placed in the field. The trailing callback
        /// empties the field.
        /// </summary>
        private void OvTXT_Repique_Click(object sender, EventArgs e)
        {
            List<String> lista = new List<String>() { GetString(Resource.String.sim), GetString(Resource.String.nao) };

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.cabecalhoRepique), lista, (View)sender, (s1, e1) =>
            {
                ((EditText)sender).Text = e1.Parent.GetItemAtPosition(e1.Position).ToString();
            }, () =>
            {
               return System.DBNull.Value;
            }
              , null, ((s3, e3) => { ((EditText)sender).Text = string.Empty; }));
        }

        /// <summary>
        /// Storage picker built from the PVPedidoComOuSemArmazenagemEnum values. Selecting applies
        /// the option through the configurator with the controller's change data, and the trailing
        /// callback resets it. Neither callback writes the field text here.
        /// </summary>
        private async void OvTXT_Armazenagem_Click(object sender, EventArgs e)
        {
            List<EnumValues> lista = await DroidUtils.EditText<EnumValues>(() => typeof(PVPedidoComOuSemArmazenagemEnum).ToList<PVPedidoComOuSemArmazenagemEnum>(), sender, true);

            activity.abreSeletorPopup<DBNull>(Drarator.Commom.TZ.TXT_ARMAZENAGEM(), lista, (View)sender, (s1, e1) =>
            {
                EnumValues item = e1.Parent.GetItemAtPosition(e1.Position).Cast<EnumValues>();

                PVPedidoConfiguradorComOuSemArmazenagem.DefinirComBaseNaOperacao((PVPedidoComOuSemArmazenagemEnum)item.ID, this.pvPedidoController.GetObterDadosDaAlteracao());
            }
            , () =>
            {
               return System.DBNull.Value;
            },

            null,
            ((s3, e3) => { PVPedidoConfiguradorComOuSemArmazenagem.Redefinir(this.pvPedidoController.GetObterDadosDaAlteracao()); }));
        }
        /// <summary>
        /// Nulls every agricultural-product exchange field on the current order together, IDs and
        /// their entities alike, so no ID is left pointing to a stale entity.
        /// </summary>
        private void RedefinirCamposProdutoAgricola()
        {
            PVPedidoController.pvPedido.IDProdutoAgricolaTroca = null;
            PVPedidoController.pvPedido.ProdutoAgricolaTrocaEntidade = null;
            PVPedidoController.pvPedido.IDPVCampanhaTrocaProdutoAgricolaValor = null;
            PVPedidoController.pvPedido.PVCampanhaTrocaProdutoAgricolaValorEntidade = null;
            PVPedidoController.pvPedido.ValorProdutoAgricolaTroca = null;
            PVPedidoController.pvPedido.QuantidadeProdutoAgricolaTroca = null;
            PVPedidoController.pvPedido.TrocaaFixar = null;
        }
        /// <summary>
        /// Loads the user's business areas asynchronously and keeps the list in the
        /// listaAreaDeNegocio field, which is then passed to the popup.
        /// </summary>
        private async void OvTXT_AreaDeNegocio_Click(object sender, EventArgs e)
        {
            var listaAreaDeNegocio1 = await DroidUtils.EditText<List<Areadenegocio>>(async () => await AreaDeNegocioBO.GetAreasNegocioUsuarioAsync(CRM.DAO.Contexto.Instance.IDUsuario), sender, true);
            this.listaAreaDeNegocio = listaAreaDeNegocio1;
            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.cabecalhoAreadeNegocio), listaAreaDeNegocio, (View)sender, async (s1, e1) =>
            {
                this.areadenegocio = e1.Parent.GetItemAtPosition(e1.Position).Cast<Areadenegocio>();
                ((EditText)sender).Text = areadenegocio.Descricao;
                // A new business area invalidates the chosen negotiation type, so both the field
                // and its text are reset.
                this.pvTipoDeNegociacao = null;
                this.ovTXT_TipoNegociacao.Text = string.Empty;

                // Reloads the credit-limit configuration with the current purchase group's ID, or
                // with null when no group has been chosen yet.
                await PreencheConfiguracaoLimiteDeCredito(this.grupoDeCompra?.IDGrupoDeCompra);
            },
             () =>
            {
               return System.DBNull.Value;
            });
        }
        /// <summary>
        /// Lists the purchase groups of the current parceiro. The chosen group is stored in
        /// grupoDeCompra, which the business-area handler also reads.
        /// </summary>
        private async void OvTXT_GrupoDeCompra_Click(object sender, EventArgs e)
        {
            var listaGrupoDeCompra = await DroidUtils.EditText<List<GrupoDeCompra>>(() => GrupoDeCompraBO.GetGruposDeCompraPorParceiroAsync(this.parceiro.IDParceiro), sender, true);

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.cabecalhoGrupoDeCompra), listaGrupoDeCompra, (View)sender, async (s1, e1) =>
            {
                this.grupoDeCompra = e1.Parent.GetItemAtPosition(e1.Position).Cast<GrupoDeCompra>();
                ((EditText)sender).Text = this.grupoDeCompra.Descricao;

                // The returned task is discarded, so the callback finishes without waiting for the
                // credit-limit reload, unlike the business-area handler, which awaits it.
                _ = PreencheConfiguracaoLimiteDeCredito(this.grupoDeCompra.IDGrupoDeCompra);

            },
             () =>
            {
               return System.DBNull.Value;
            });
        }
        /// <summary>
        /// Offers only branches linked to the user whose CentroDistribuicao flag equals 1, and
        /// stores the choice in filialCentroDistribuicao.
        /// </summary>
        private async void OvTXT_FilialCentroDistribuicao_Click(object sender, EventArgs e)
        {
            var listaFilialCentroDistribuicao = await DroidUtils.EditText<Filial>(() => FilialBO.GetFiliaisVinculadasAoUsuario(Contexto.Instance.IDUsuario, true).Where(x => x.CentroDistribuicao == 1).ToList(), sender, true);

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.txt_filialcentrodistribuicao), listaFilialCentroDistribuicao, (View)sender, async (s1, e1) =>
            {
                this.filialCentroDistribuicao = e1.Parent.GetItemAtPosition(e1.Position).Cast<Filial>();
                ((EditText)sender).Text = this.filialCentroDistribuicao.Descricao;

            },
            () =>
            {
               return System.DBNull.Value;
            });
        }

        private void OvTXT_Posicao_Click(object sender, EventArgs e)
        {
            // IsShowing is set by the dialog's Show and Dismiss events below, so repeated taps
            // while the picker is open do nothing.
            if (ovTXT_Posicao.IsShowing)
            {
                return;
            }
            // Starts from the date already in the field, or the context's current date and time
            // when the text does not parse.
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(GetString(Resource.String.ok_string), (s1, s2) =>
            {
                // Dates before today are rejected: a warning is shown and the field is set back to
                // `data`, which is the initial date unless the date-set callback has replaced it.
                // Today itself is accepted.
                if (dataPicker.DatePicker.DateTime.Date < Contexto.Instance.DataHoraAtual.Date)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_DATA_MAIOR_IGUAL_DATA_ATUAL_ERRO(), GravityFlags.Center);
                    (sender as EditText).Text = data.ToShortDateString();
                    return;
                }
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });
            dataPicker.SetButton2(GetString(Resource.String.clear_string), (s1, s2) =>
            {
                (sender as EditText).Text = "";
            });
            dataPicker.ShowEvent += (ev, ar) =>
            {
                ovTXT_Posicao.IsShowing = true;
            };
            dataPicker.DismissEvent += (ev, ar) =>
            {
                ovTXT_Posicao.IsShowing = false;
            };
            dataPicker.Show();
        }
        /// <summary>
        /// Modality picker built from the PVPedidoModalidade values. Selecting sets the nullable
        /// pvPedidoModalidade and shows its enum description; the trailing callback clears both.
        /// </summary>
        private async void OvTXT_Modalidade_Click(object sender, EventArgs e)
        {
            List<EnumValues> lista = await DroidUtils.EditText<EnumValues>(() => typeof(PVPedidoModalidade).ToList<PVPedidoModalidade>(), sender, true);

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.txt_pedido_modalidade), lista, (View)sender, (s1, e1) =>
            {
                pvPedidoModalidade = (PVPedidoModalidade)e1.Parent.GetItemAtPosition(e1.Position).Cast<EnumValues>().ID;
                ((EditText)sender).Text = pvPedidoModalidade.GetEnumDescription();
            }
            , () =>
            {
               return System.DBNull.Value;
            }, null, ((s2, e2) =>
            {
                ((EditText)sender).Text = string.Empty;
                pvPedidoModalidade = null;
            }));
        }
        /// <summary>
        /// Same pattern as the modality picker, storing the choice in pvFreteEntregaGrao from the
        /// PVFreteTipo values.
        /// </summary>
        private async void OvTXT_FreteGraoArmazem_Click(object sender, EventArgs e)
        {
            List<EnumValues> lista = await DroidUtils.EditText<EnumValues>(() => typeof(PVFreteTipo).ToList<PVFreteTipo>(), sender, true);

            activity.abreSeletorPopup<DBNull>(GetString(Resource.String.txt_pedido_freteGrao), lista, (View)sender, (s1, e1) =>
            {
                pvFreteEntregaGrao = (PVFreteTipo)e1.Parent.GetItemAtPosition(e1.Position).Cast<EnumValues>().ID;
                ((EditText)sender).Text = pvFreteEntregaGrao.GetEnumDescription();
            }
            , () =>
            {
               return System.DBNull.Value;
            }, null, ((s2, e2) =>
            {
                ((EditText)sender).Text = string.Empty;
                pvFreteEntregaGrao = null;
            }));
        }
        /// <summary>
        /// Any change to the negotiation type text, including setting it to empty, blanks
        /// ovTXT_Safra, ovTXT_Cultura and ovTXT_CondicaoPagamento.
        /// </summary>
        private async void OvTXT_TipoNegociacao_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            ovTXT_Safra.Text = "";
            ovTXT_Cultura.Text = "";
            ovTXT_CondicaoPagamento.Text = "";
        }

        private void OvBT_InformacoesAprovacao_Click(object sender, EventArgs e)
        {
            ContainerBuscaPVPedidoInformacoesAprovacaoBO boLancamento = new ContainerBuscaPVPedidoInformacoesAprovacaoBO();
            // Loads approval information for the current order's IDPVPedido, only to decide
            // whether the consultation screen has anything to show.
            List<ContainerBuscaPVPedidoInformacoesAprovacao> lista = boLancamento.CarregaDadosInformacaoAprovacao(PVPedidoController.pvPedido.IDPVPedido);

            // The activity is opened without this list. A null or empty result shows a message
            // instead.
            if (lista is not null && lista.Count > 0)
            {
                DroidUtils.AbreActivity(new Intent(this.Context, typeof(ConsultaPVPedidoInformacoesAprovacaoActivity)));
            }
            else
            {
                DCUtils.MostraMensagem(TZ.MSG_PVPEDIDO_DADOSDEAPROVACAO(), DCMessagePosition.Center);
            }
        }

        private async void OvTXT_Ciclo_Click(object sender, EventArgs e)
        {
            // Lists only the stock cycles returned as currently valid. The choice goes to the
            // EstoqueCiclo property and its description to the field.
            List<EstoqueCiclo> listaEstoqueCiclo = await new EstoqueCicloBO().GetEstoqueCicloVigentesAsync();

            activity.abreSeletorPopup<DBNull>(Drarator.Commom.TZ.TXT_CICLO(), listaEstoqueCiclo, (View)sender, async (s1, e1) =>
            {
                EstoqueCiclo = e1.Parent.GetItemAtPosition(e1.Position).Cast<EstoqueCiclo>();
                ((EditText)sender).Text = EstoqueCiclo.Descricao;
            }, () =>
            {
               return System.DBNull.Value;
            });
        }

        /// <summary>
        /// Plain date picker for the base due date, with no range check. OK writes the short date
        /// and Clear empties the field.
        /// </summary>
        private void OvTXT_DataBaseVencimentoCondicao_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            var dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);

            dataPicker.SetButton(GetString(Resource.String.ok_string), (s1, s2) =>
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });

            dataPicker.SetButton2(GetString(Resource.String.clear_string), (s1, s2) =>
            {
                (sender as EditText).Text = "";
            });
            dataPicker.Show();
        }

        /// <summary>
        /// Same picker as the base due date, for the final delivery date, also with no range check.
        /// </summary>
        private void OvTXT_DataFinalEntrega_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(GetString(Resource.String.ok_string), (s1, s2) =>
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });
            dataPicker.SetButton2(GetString(Resource.String.clear_string), (s1, s2) =>
            {
                (sender as EditText).Text = "";
            });
            dataPicker.Show();
        }

        /// <summary>
        /// Date picker for the delivery start date. Confirming it also updates the order's items
        /// before the field text changes.
        /// </summary>
        private void OvTXT_DataInicioEntrega_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(activity, (picker, arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);

            dataPicker.SetButton(GetString(Resource.String.ok_string), async (s1, s2) =>
            {
                // With no items, OK only updates the field. Otherwise a progress dialog covers the
                // per-item loop.
                if (PVPedidoController.pvPedido.Itens.Count > 0)
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(this.Context, Resource.Drawable.loader);
                    tpd.Show();

                    foreach (var item in PVPedidoController.pvPedido.Itens)
                    {
                        try
                        {
                            // Only items for which freight must be calculated get the new
                            // DataPrevisaoEntrega and are saved. Other items keep their previous
                            // forecast date.
                            if (PVPedidoItemBO.DeveCalcularFrete(item.ProdutoEntidade, item.FreteTipo, item.FreteModalidadeCobranca))
                            {
                                // An OrigemDestino product with no FreteDistanciaKm keeps its old
                                // calculated freight, but its date is still updated and saved.
                                if (!((item.ProdutoEntidade.TipoFrete == TabelaPrecoTipoFrete.OrigemDestino) && item.FreteDistanciaKm == null))
                                {
                                    item.FreteValorUnitarioCalculado = await PVPedidoItemBO.GetValorFreteCalculadoAsync(PVPedidoController.pvPedido, item);
                                }

                                item.DataPrevisaoEntrega = dataPicker.DatePicker.DateTime;
                                // Each item gets its own transaction object, disposed at the end
                                // of the using block.
                                using (ITransactionDB transactionDB = Contexto.Util.TransactionDBNewInstance())
                                {
                                    // Links the item to the order before saving. Salvar also
                                    // receives the order's exchange-table item entity.
                                    item.PVPedidoEntidade = PVPedidoController.pvPedido;
                                    await new PVPedidoItemBO(transactionDB).Salvar(item, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade);

                                    // The credit limit is checked after each item's save, and a
                                    // non-null message is shown without stopping the loop.
                                    var msgLimite = await new PVPedidoBO(transactionDB).ValidaLimiteDeCreditoAsync(PVPedidoController.pvPedido);
                                    if (msgLimite != null)
                                    {
                                        DroidUtils.MostraMensagem(msgLimite, GravityFlags.Center);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item shows its message and moves on to the next, so
                            // one bad item does not block the rest.
                            DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                            continue;
                        }
                    }

                    // The dialog stays up until every item has been processed.
                    tpd?.Dismiss();
                }

                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
            });

            // Clear empties the field only. Items already saved are not changed back.
            dataPicker.SetButton2(GetString(Resource.String.clear_string), (s1, s2) =>
            {
                (sender as EditText).Text = "";
            });
            dataPicker.Show();
        }
    }
}
