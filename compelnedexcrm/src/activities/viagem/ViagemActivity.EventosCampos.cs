/*
 * Handles the field events of the trip form: choosing the trip type, the departure date, departure
 * and arrival km, and building the options menu. Each handler writes the form controls and shared
 * state such as tipoViagem, veiculo, RegraViagem.viagem and the requisition fields, then calls
 * fv.PrepareValidation(FormElements, false, true) so the required flags it just changed take
 * effect. Departure date changes feed AtualizaPavimentacao and GetDestinoUltimaViagem, and km
 * changes feed ControlaCampoTipoPavimentacao and the trip type requirement.
 * QuerEditarViagemComKmEmAberto30Dias uses the menu stored by OnCreateOptionsMenu, so the menu
 * must have been created before it can lock the form.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parametro;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades;
using CRM_Mobile.Domain;
using CRM.Regras;
using com.pelnedex.crm.utils.enuns;
using Android.Util;
using System.Text;
using Android.Views.InputMethods;
using Android;
using Android.Graphics;
using CRM_Mobile.Data;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity
    {
        #region Métodos

        /// <summary>
        /// Fills the origin from the destination of the latest trip by the same user, with the same
        /// vehicle, on the departure date typed in the form.
        /// </summary>
        private void GetDestinoUltimaViagem()
        {
            // Searches only the trips already loaded into ConsultaViagemActivity.viagemList; no
            // database query is made here.
            var viagensBaixadas = ConsultaViagemActivity.viagemList;
            // Without a vehicle or a departure date nothing is changed, so the origin keeps
            // whatever it held.
            if (veiculo != null && !String.IsNullOrEmpty(ovTXT_DataSaida.Text))
            {
                // Trips are ordered by departure date plus horaSaida. For example, with trips at
                // 08:00 and 14:30 on the same day, the 14:30 one is picked and its destination
                // becomes the new origin.
                var _viagemAnterior = viagensBaixadas
                    .Where(c => (c.idUsuarioViagem == profissional.idUsuario && c.idVeiculo == veiculo.idVeiculo && c.dataSaida.Value.Date == DateTime.Parse(ovTXT_DataSaida.Text).Date))
                    .OrderByDescending(c => DateTime.Parse(c.dataSaida.Value.ToShortDateString() + " " + c.horaSaida)).FirstOrDefault();

                // A previous trip with an empty destination falls through to the branch-parameter
                // check, as if no previous trip existed.
                if (_viagemAnterior != null && _viagemAnterior.destino != "")
                {
                    ovTXT_Origem.Text = _viagemAnterior.destino;
                }
                else if (DataUtils.GetParameterValue("PREENCHER_ORIGEM_VIAGEM_COM_FILIAL", Contexto.Instance.IDFilial, true) != null && DataUtils.GetParameterValue("PREENCHER_ORIGEM_VIAGEM_COM_FILIAL", Contexto.Instance.IDFilial, true).Equals("1"))
                {
                    // Reached when parameter PREENCHER_ORIGEM_VIAGEM_COM_FILIAL equals "1" for the
                    // current branch; any other value, or none, clears the origin instead.
                    ovTXT_Origem.Text = MobileContext.Instance.getFilialDescricao();
                }
                else
                {
                    ovTXT_Origem.Text = "";
                }
            }
        }

        /// <summary>
        /// Opens the trip type picker. The first callback applies a new selection, and the last one
        /// resets every field that depends on the type, as when no type is chosen.
        /// </summary>
        private void ovCMB_TipoViagem_Click(object sender, EventArgs e)
        {
            this.abreSeletorPopup(Resource.String.TipoViagem_titulo, listTipoViagem,
                (View)sender, (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);

                    // Reselecting the current type does nothing, which keeps the origin,
                    // requisition and advances already entered.
                    if (ObjectTypeHelper.Cast<TipoViagem>(item) != tipoViagem)
                    {
                        tipoViagem = ObjectTypeHelper.Cast<TipoViagem>(item);
                        ovCMB_TipoViagem.Text = tipoViagem.descricao;

                        // Paving and destination rules depend on the type, so they are recomputed
                        // before the origin is reset.
                        AtualizaPavimentacao( true);

                        VerificaObrigatoriedadeDestino();
                        ovTXT_Observacao.attr_isRequired = tipoViagem.requerComplemento;

                        // The origin is always re-enabled and cleared on a type change, then
                        // possibly refilled with the branch.
                        ovTXT_Origem.Enabled = true;
                        ovTXT_Origem.Text = string.Empty;

                        PreencherOrigemComFilial();

                        // A type needing pre-approval hides the requisition checkbox; other types
                        // show it again only if it was hidden.
                        if (tipoViagem.requerPreAprovacao)
                        {
                            CHK_Requisicao.Visibility = ViewStates.Gone;
                        }
                        else if (!tipoViagem.requerPreAprovacao && CHK_Requisicao.Visibility == ViewStates.Gone)
                        {
                            CHK_Requisicao.Visibility = ViewStates.Visible;
                        }

                        // The associated requisition row is visible only when the global
                        // pre-approval flag is set, the checkbox is unchecked and the type needs
                        // pre-approval. For example, a type without pre-approval always hides the
                        // row.
                        LIN_RequisicaoAssociada.Visibility = TXT_Requisicao.Visibility = ((ConsultaViagemActivity.RequerPreAprovacao && !CHK_Requisicao.Checked && tipoViagem.requerPreAprovacao) ? ViewStates.Visible : ViewStates.Gone);

                        // With the row hidden, any linked requisition is dropped from the form and
                        // from the trip, and the destination becomes editable again.
                        if (LIN_RequisicaoAssociada.Visibility == ViewStates.Gone)
                        {
                            viagemRequisicao = null;
                            TXT_Requisicao.Text = string.Empty;
                            ovTXT_Destino.Enabled = true;
                            if (RegraViagem.viagem != null)
                                RegraViagem.viagem.idViagemRequisicao = null;
                        }
                        if (RegraViagem.viagem != null)
                        {
                            // Advances are cleared on every effective type change, since they were
                            // recorded under the previous type.
                            RegraViagem.viagem.listAdiantamentoViagem = null;
                        }
                        fv.PrepareValidation(FormElements, false, true);
                    }
                },
                () =>
                {
                    return DBNull.Value;
                },
                null,
                (s1, e1) =>
                {
                    // Clearing the type undoes everything the selection branch set: the complement
                    // is no longer required and the requisition link is removed.
                    tipoViagem = null;
                    AtualizaPavimentacao(true);

                    VerificaObrigatoriedadeDestino();
                    ovTXT_Observacao.attr_isRequired = false;

                    ovTXT_Origem.Enabled = true;
                    ovTXT_Origem.Text = string.Empty;

                    ovTXT_Destino.Enabled = true;

                    PreencherOrigemComFilial();

                    viagemRequisicao = null;
                    TXT_Requisicao.Text = string.Empty;
                    LIN_RequisicaoAssociada.Visibility = TXT_Requisicao.Visibility = ViewStates.Gone;

                    if (RegraViagem.viagem != null)
                    {
                        RegraViagem.viagem.listAdiantamentoViagem = null;
                        RegraViagem.viagem.idViagemRequisicao = null;
                    }

                    fv.PrepareValidation(FormElements, false, true);
                });
        }

        /// <summary>
        /// Runs only when the departure date field loses focus, so that typed dates are validated
        /// before paving and origin are derived from them.
        /// </summary>
        private void ovTXT_DataSaida_FocusChange(Object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                validaDataSaida();
                AtualizaPavimentacao(true);

                // Runs after validation so the origin lookup uses the date that validaDataSaida
                // left in the field.
                GetDestinoUltimaViagem();
            }
        }

        /// <summary>
        /// Opens a date picker for the departure date; the isOpen flag keeps a second tap from
        /// opening another dialog.
        /// </summary>
        private void ovTXT_DataSaida_Click(Object sender, EventArgs e)
        {
            if (!isOpen)
            {
                isOpen = true;

                // Text that does not parse falls back to the current date and time from Contexto.
                DateTime data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

                // The chosen date is written as dd/MM/yyyy and mirrored into the GPS status date
                // field before validation.
                DatePickerDialog dateDialog = new DatePickerDialog(this, (s1, e1) =>
                {
                    ((TextView)sender).Text = string.Format("{0}/{1}/{2}", e1.Date.Day.ToString("00"), e1.Date.Month.ToString("00"), e1.Date.Year.ToString("0000"));

                    ovTXT_DataSaida.attr_viewValue = DateTime.Parse(e1.Date.ToString());
                    ovTXT_DataStatusGPS.attr_viewValue = DateTime.Parse(e1.Date.ToString());
                    validaDataSaida();

                    //validação devido ao erro do Xamarin do sender null
                    if (!(sender is EditText))
                    {
                        // The comment above refers to sender arriving null; in that case paving is
                        // not updated.
                        return;
                    }
                    AtualizaPavimentacao(true);

                }, data.Year, data.Month - 1, data.Day);

                dateDialog.SetButton2(Start.currentActivity.GetString(Resource.String.cancelar), (s, e1) =>
                {});
                dateDialog.Show();
                // The cancel handler is attached after Show, and the Cancel button itself does
                // nothing.
                dateDialog.CancelEvent += dataPicker_CancelEvent;
            }
        }

        /// <summary>
        /// When arrival km loses focus, the km values are validated, missing arrival date and time
        /// may be filled, and whether a trip type is required is set.
        /// </summary>
        private void ovTXT_KmChegada_FocusChange(Object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                validaKm(false);

                // tava copiando a data no momento errado quando o caba mexia no km chegada, isso atrelou outro 
                // bug em que a data só voltava a copiar o valor depois de insera-la manual
                // problemasão ainda maiiores quando tinha sequencia ex: inserir km, ao inserir data ele respondia corrompigndo uma data anterior, 
                // o flag limpouDataChegada e respectivo if faz com que esse comportamento não volte a acontecer
                if (!((Android.Widget.TextView)sender).Text.IsNullOrEmpty())
                {
                    // The copy of the current date and time only happens while limpouDataChegada
                    // is false and permitirPreencherHoraChegada allows it, as the comment above
                    // explains.
                    if (!limpouDataChegada && permitirPreencherHoraChegada)
                    {
                        // A time of "00:00" counts as empty. For example, an arrival date already
                        // set with time 00:00 keeps the date and gets only the current HH:mm.
                        if (ovTXT_DataChegada.Text.IsNullOrEmpty() || ovTXT_HoraChegada.Text.IsNullOrEmpty() || ovTXT_HoraChegada.Text.Equals("00:00"))
                        {
                            if (ovTXT_DataChegada.Text.IsNullOrEmpty())
                            {
                                ovTXT_DataChegada.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                            }
                            if (ovTXT_HoraChegada.Text.IsNullOrEmpty() || ovTXT_HoraChegada.Text.Equals("00:00"))
                            {
                                ovTXT_HoraChegada.Text = Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                            }
                        }
                    }
                }

                ControlaCampoTipoPavimentacao();

                // An empty arrival km makes the trip type optional; a filled one enables the type
                // picker and makes it required.
                if (((EditText)sender).Text.Equals(""))
                {
                    ovCMB_TipoViagem.attr_isRequired = false;
                    fv.PrepareValidation(FormElements, false, true);
                }
                else
                {
                    ovCMB_TipoViagem.Enabled = true;
                    ovCMB_TipoViagem.attr_isRequired = true;
                    fv.PrepareValidation(FormElements, false, true);
                }
                AtualizaPavimentacao( true);
            }
        }

        /// <summary>
        /// Departure km only needs validation and the paving field update; no dates are copied.
        /// </summary>
        private void ovTXT_KmSaida_FocusChange(Object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                validaKm(true);
                ControlaCampoTipoPavimentacao();
            }
        }

        /// <summary>
        /// Atualiza o campo de Km de saída de acordo com o último km da viagem já sincronizada
        /// </summary>
        private void AtualizaKmSaidaVeiculo()
        {
            // Any error while reading or writing km is reported through DCUtils.EnviaInsights and
            // shown at the top of the screen.
            try
            {
                if (permitirPreencherKmSaida) // verifica os parâmetros da consulta
                {
                    // Clears arrival km and suggests the vehicle's last arrival km as the new
                    // departure km, with the current trip id passed to the DAO lookup.
                    ovTXT_KmSaida.Text = "0";
                    ovTXT_KmChegada.Text = string.Empty;
                    ovTXT_KmSaida.Text = viagemDAO.findKmChegadaVeiculo(veiculo.idVeiculo, RegraViagem.viagem?.idViagem).ToMilhar(false);
                }
                else
                {
                    // When the km may not be prefilled, only the values already typed are checked.
                    validaKm(false);
                }
                AtualizaCamposSemVeiculo();
                // The trip type stays locked until arrival km is filled, unless the trip has no
                // vehicle (idVeiculo 0).
                ovCMB_TipoViagem.Enabled = (!ovTXT_KmChegada.Text.Equals("") || veiculo.idVeiculo == 0);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.TOP);
            }
        }

        /// <summary>
        /// A vehicle with idVeiculo 0 stands for a trip without a vehicle: both km fields are
        /// emptied, disabled, and departure km stops being required.
        /// </summary>
        private void AtualizaCamposSemVeiculo()
        {
            ovTXT_KmSaida.attr_isRequired = true;
            if (veiculo != null)
            {
                if (veiculo.idVeiculo == 0)
                {
                    ovTXT_KmChegada.Text = "";
                    ovTXT_KmChegada.Enabled = false;
                    ovTXT_KmSaida.Text = "";
                    ovTXT_KmSaida.Enabled = false;
                    ovTXT_KmSaida.attr_isRequired = false;
                }
                else
                {
                    // For a real vehicle the km fields are re-enabled only when DesabilitarCampos
                    // is false; with a null vehicle they are left as they are.
                    if (!DesabilitarCampos)
                    {
                        ovTXT_KmChegada.Enabled = true;
                        ovTXT_KmSaida.Enabled = true;
                    }
                }
            }
            fv.PrepareValidation(FormElements, false, true);
        }

        /// <summary>
        /// Builds the trip menu and adjusts form flags by permissions and trip state; returning
        /// false while the activity is closing prevents the menu from showing.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            // The menu is kept in a field because QuerEditarViagemComKmEmAberto30Dias hides its
            // items later.
            this.menu = menu;

            MenuInflater.Inflate(Resource.Menu.attendance_menu, menu);

            menuAdiantamento = menu.FindItem(Resource.Id.menu_adiantamentoviagem);
            menuAdiantamento.SetVisible(true);

            menuAtendimento = menu.FindItem(Resource.Id.menu_atendimento);
            menuPavimentacao = menu.FindItem(Resource.Id.menuPavimentacao);


            // Since && binds tighter than ||, editing items are hidden when the trip is synced and
            // awaiting approval, when changes are not allowed, or when its requisition was
            // cancelled or used.
            if ((RegraViagem.viagem?.sincronizada ?? false) && RegraViagem.viagem_aguardando_aprovacao
                || !permitirAlteracaoViagem ||
                ((RegraViagem.viagem?.requisicaoCancelada ?? false) ||
                (RegraViagem.viagem?.requisicaoUtilizada ?? false)))
            {
                menu.FindItem(Resource.Id.menuProximoCampo).SetVisible(false);
                menu.FindItem(Resource.Id.menuEncerrarSemFinalizar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_save).SetVisible(false);
                menuAtendimento.SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.menuProximoCampo).SetVisible(true);
                // The close-without-finishing item is hidden in both branches.
                menu.FindItem(Resource.Id.menuEncerrarSemFinalizar).SetVisible(false);
                menu.FindItem(Resource.Id.menu_save).SetVisible(true);
                menuAtendimento.SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.V10_atendimento_viagem));
            }
            menu.FindItem(Resource.Id.menuCriarViagem).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.REQUISICAO_VIAGEM));
            menu.FindItem(Resource.Id.menu_adiantamentoviagem).SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.VIAGEM_ADIANTAMENTO));

            // menuAdiantamento is the same item found at menu_adiantamentoviagem, so its final
            // visibility comes from USAR_ADIANTAMENTO_VIAGEM_ORDEM_SERVICO, which overrides the
            // settings made above.
            menuAdiantamento.SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.USAR_ADIANTAMENTO_VIAGEM_ORDEM_SERVICO));

            if (_ocultarPavimentacao)
            {
                menuPavimentacao.SetVisible(false);
            }
            else if (veiculo != null && veiculo.idVeiculo != 0)
            {
                menuPavimentacao.SetVisible(true);
                ovCMB_TipoViagem.attr_isRequired = false;
            }
            else
            {
                menuPavimentacao.SetVisible(false);
                ovTXT_KmSaida.Enabled = false;
                ovTXT_KmChegada.Enabled = false;
                ovCMB_TipoViagem.attr_isRequired = true;
            }
            
            // The paving item is checked exactly when it is visible.
            menuPavimentacao.SetChecked(menuPavimentacao.IsVisible);

            ControlaComponentesRequisicao(true);

            // An intent extra isrequisicao equal to "1" opens the form with the requisition
            // checkbox checked.
            if ("1".Equals(Intent.GetStringExtra("isrequisicao")))
            {
                CHK_Requisicao.Checked = true;
            }
            menuAdiantamento.SetVisible(DCItemMenuPocket.getItensMenuPermissao(DCPermissao.USAR_ADIANTAMENTO_VIAGEM_ORDEM_SERVICO));

            fv.PrepareValidation(FormElements, false, true);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Verificar necessidade de Modificar uma viagem Historica Aberta quando se cria uma nova
        /// </summary>
        private bool QuerEditarViagemComKmEmAberto30Dias(bool abaAtendimento = false)
        {
            // Decides whether work continues on the current trip or switches to an open trip of
            // the same user and vehicle found by the DAO; true means continue.
            bool Quer = false;
            // With no vehicle, no open trip found, the same trip found, or a current trip that is
            // not new, it returns true without asking.
            if (veiculo == null)
                return true;

            var ViagemEncontrada = viagemDAO.findViagensComKmAbertoEm30Dias(Contexto.Instance.IDUsuario, veiculo.idVeiculo);
            if (ViagemEncontrada == null)
            {
                return true;
            }
            if (RegraViagem.viagem != null)
            {
                //verifica se a viagem verificada é a mesma que estáacessando
                if (RegraViagem.viagem.idViagem == ViagemEncontrada.idViagem || !RegraViagem.viagem.novo)
                {
                    return true;
                }
                // From the service tab a new trip that conflicts with an open one gets false
                // without a dialog.
                if (abaAtendimento)
                    return false;
            }

            // Quer is changed only inside the dialog callbacks, and the method returns whatever
            // value Quer holds at the return below.
            this.abreConfirmacao(ref builder, Resource.String.confirmacao, GetString(Resource.String.Viagem_DuacaoAberta) + "\n" + GetString(Resource.String.Viagem_QuererEditar30Dias), (s1, e1) =>
            {
                //Se o usuario quer que a viagem corrente modifique para a já em aberto
                idViagem = ViagemEncontrada.idViagem;

                // Confirming loads the open trip into the form by setting idViagem before
                // PreencheTela.
                PreencheTela();

                // The loaded trip is locked read-only when changes are not allowed and it is
                // synced with an id, or when its requisition was cancelled or used; the message
                // shown depends on which.
                if (!permitirAlteracaoViagem && ViagemEncontrada.sincronizada && RegraViagem.viagem != null && RegraViagem.viagem.idViagem != null ||

                    RegraViagem.viagem != null && (RegraViagem.viagem.requisicaoCancelada || RegraViagem.viagem.requisicaoUtilizada))
                {
                    ovLL_StatusGPS.Visibility = ViewStates.Gone;

                    // Every form input is disabled, then the km, type and vehicle fields are also
                    // disabled and unfocused explicitly.
                    foreach (ItemForm item in FormElements)
                    {
                        item.Input.Enabled = false;
                    }
                    ovTXT_KmChegada.Enabled = false;
                    ovTXT_KmSaida.Enabled = false;
                    ovCMB_TipoViagem.Enabled = false;
                    ovCMB_Veiculo.Enabled = false;
                    ovCMB_Veiculo.ClearFocus();
                    ovCMB_TipoViagem.ClearFocus();
                    menu.FindItem(Resource.Id.menuProximoCampo).SetVisible(false);
                    menu.FindItem(Resource.Id.menuEncerrarSemFinalizar).SetVisible(false);
                    menu.FindItem(Resource.Id.menu_save).SetVisible(false);
                    menu.FindItem(Resource.Id.menu_atendimento).SetVisible(false);
                    RegraViagem.viagem.permitirAlteracao = false;
                    if (RegraViagem.viagem != null && (RegraViagem.viagem.requisicaoCancelada || RegraViagem.viagem.requisicaoUtilizada))
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_sem_alteracao_requisicao_finalizada_cancelada, DCMessagePosition.TOP);
                    }
                    else
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_sem_alteracao, DCMessagePosition.TOP);
                    }


                }

                // From here on the form treats the loaded trip as an existing one, not a new trip.
                novo = false;

                Quer = true;
                return;
            }, (s1, e2) =>
            {
                //Não editar
                Quer = false;

                return;
            }, false);

            return Quer;
        }
        #endregion
    }




}
