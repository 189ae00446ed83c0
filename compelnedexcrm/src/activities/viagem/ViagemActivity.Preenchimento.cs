/*
 * Fills the trip screen of the activity, either from a stored trip when idViagem is set or with
 * defaults for a new trip. For a stored trip, PreencheTela loads it into the shared
 * RegraViagem.viagem and calls validaDespesasEAnexos to set its expense and attachment flags. It
 * then works out whether the trip awaits approval, copies its fields into the form, and disables
 * every input for approved, awaiting or closed-requisition trips. For a new trip, it takes date
 * and time from Contexto and the user's last vehicle, then runs ValidaKmDataViagem. That method
 * can set idViagem and call PreencheTela again, reloading the screen as an existing trip.
 * ControlaComponentesRequisicao shows or hides the requisition rows, action buttons and menu items
 * from the same shared trip, tipoViagem and menu state.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using Android.Util;
using CRM.DAO;
using Newtonsoft.Json;
using Drarator.Commom;
using com.pelnedex.crm.arquitetura.repository.produto;
using Android.Support.V4.Content;
using Android.Content.PM;
using Android.Runtime;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.tipoviagem;
using CRM.Integracao;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.domain.usuario;

using com.pelnedex.crm.domain.viagem;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity
    {
        /// <summary>
        /// Chooses its path from idViagem alone; callers that switch trips must set idViagem (and
        /// novo) before calling, as ValidaKmDataViagem does.
        /// </summary>
        private void PreencheTela()
        {
            listTipoViagem = viagemDAO.findTipoViagem();
            profissional = usuarioDAO.GetPorLogin(MobileContext.Instance.getUsuarioLogin());
            // Reset first so a new trip keeps a null registration date; only the stored-trip path
            // assigns it again.
            dataCadastroViagem = null;

            if (idViagem != null)
            {
                CHK_Requisicao.Enabled = false;
                RegraViagem.viagem = viagemDAO.findViagem(idViagem.Value);

                // Must run before the flags below are read, since it rewrites validouDespesa and
                // validouAnexo on this same object.
                if (RegraViagem.viagem != null)
                    validaDespesasEAnexos(RegraViagem.viagem);

                // Awaiting approval means: not deleted, not approved, no justification, not
                // answered, an arrival date, and either an arrival km or no vehicle (idVeiculo
                // null or 0). Example: dataChegada set, kmChegada null, idVeiculo null gives true.
                bool viagem_aguardando_aprovacao = (RegraViagem.viagem != null && RegraViagem.viagem.excluido == false && !RegraViagem.viagem.aprovada && RegraViagem.viagem.idJustificativa == null && !RegraViagem.viagem.Respondido && RegraViagem.viagem.dataChegada != null && (RegraViagem.viagem.kmChegada != null || (RegraViagem.viagem.idVeiculo ?? 0) == 0));
                bool ExisteDespesaAnexoValidacao = RegraViagem.viagem != null && RegraViagem.viagem.validouDespesa && RegraViagem.viagem.validouAnexo;
                // The stored flag also requires both validations, so a finished trip with expenses
                // still missing is not treated as awaiting and stays editable.
                RegraViagem.viagem_aguardando_aprovacao = viagem_aguardando_aprovacao && ExisteDespesaAnexoValidacao;
                
                // Warns only about a finished trip held back by validation; the missing-expense
                // message takes priority over the missing-attachment one.
                if (viagem_aguardando_aprovacao && (!RegraViagem.viagem.aprovada) && !ExisteDespesaAnexoValidacao)
                {
                    if (!RegraViagem.viagem.validouDespesa)
                    {
                        DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_VIAGEM_INFORMAR_DESPESAS(), DCMessagePosition.Bottom);
                    }
                    else if (!RegraViagem.viagem.validouAnexo)
                    {
                        DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_EXISTEMDESPESASCOMLANCAMENTODEANEXOSPENDENTESVERIFIQ(), DCMessagePosition.Bottom);
                    }
                }

                if (RegraViagem.viagem != null && RegraViagem.viagem.idViagemRequisicao != null)
                {
                    viagemRequisicao = viagemDAO.findViagem(RegraViagem.viagem.idViagemRequisicao.Value);

                    if (viagemRequisicao != null && viagemRequisicao.valor.HasValue)
                    {
                        var nfi = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.EUROPEIA), TipoMonetario.SEM_SIMBOLO);


                        // Display text is built as "dd/MM/yyyy - value - origin -> destination".
                        // The value uses the European currency pattern without a symbol.
                        viagemRequisicao.Descricao_Apresentacao = Convert.ToDateTime(viagemRequisicao.dataSaida.Value).ToString("dd/MM/yyyy") + " - " +
                            String.Format(nfi, "{0:C}", viagemRequisicao.valor.Value)
                            + " - " + viagemRequisicao.origem + " -> " + viagemRequisicao.destino;
                    }

                    // Falls back to an empty text when the linked requisition trip is not found.
                    TXT_Requisicao.Text = viagemRequisicao != null ? viagemRequisicao.ToString() : string.Empty;
                }

                if (RegraViagem.viagem != null)
                {
                    // A trip without a plate shows the "not informed" resource text, which then
                    // becomes both plate and description of the rebuilt vehicle.
                    if (RegraViagem.viagem.veiculo_placa == null)
                        RegraViagem.viagem.veiculo_placa = GetString(Resource.String.str_naoinformado);
                    
                    idTipoViagemAtual = RegraViagem.viagem.idTipoViagem;
                    veiculo = new Veiculo();
                    // A null idVeiculo is read as 0, the value used for trips without a
                    // vehicle.
                    veiculo.idVeiculo = RegraViagem.viagem.idVeiculo ?? 0;
                    veiculo.placa = RegraViagem.viagem.veiculo_placa;
                    veiculo.descricao = RegraViagem.viagem.veiculo_placa;

                    ovCMB_Veiculo.Text = veiculo.descricao;
                    // Only enables; when DesabilitarCampos is set, the combo keeps whatever state
                    // it already had.
                    if (!DesabilitarCampos)
                        ovCMB_Veiculo.Enabled = true;

                    AtualizaCamposSemVeiculo();                    

                    if (RegraViagem.viagem.idTipoViagem != null)
                    {
                        tipoViagem = viagemDAO.findTipoViagem(RegraViagem.viagem.idTipoViagem.Value);

                        if (tipoViagem != null)
                        {
                            ovCMB_TipoViagem.Text = tipoViagem.descricao;
                        }
                    }
                                        
                    // Dates use the device's short date format; a missing arrival date leaves the
                    // field empty.
                    ovTXT_DataChegada.Text = RegraViagem.viagem.dataChegada != null ? RegraViagem.viagem.dataChegada.Value.ToShortDateString() : null;
                    ovTXT_DataSaida.Text = RegraViagem.viagem.dataSaida.Value.ToShortDateString();
                    ovTXT_HoraChegada.Text = RegraViagem.viagem.horaChegada;
                    ovTXT_HoraSaida.Text = RegraViagem.viagem.horaSaida;
                    // Km values go through ToMilhar(false); a null km shows an empty field
                    // instead.
                    ovTXT_KmSaida.Text = RegraViagem.viagem.kmSaida != null ? RegraViagem.viagem.kmSaida.Value.ToMilhar(false) : "";
                    ovTXT_KmTotal.Text = RegraViagem.viagem.kmTotal != null ? RegraViagem.viagem.kmTotal.Value.ToMilhar(false) : "";
                    ovTXT_Destino.Text = RegraViagem.viagem.destino != null ? RegraViagem.viagem.destino : "";
                    ovTXT_Origem.Text = RegraViagem.viagem.origem != null ? RegraViagem.viagem.origem : "";
                    ovTXT_Observacao.Text = RegraViagem.viagem.observacao != null ? RegraViagem.viagem.observacao : "";
                    ovTXT_KmChegada.Text = RegraViagem.viagem.kmChegada != null ? RegraViagem.viagem.kmChegada.Value.ToMilhar(false) : "";
                    dataCadastroViagem = RegraViagem.viagem.dataCadastro;

                    // Locks the form for approved trips, trips awaiting approval (after
                    // validation) and closed requisitions.
                    if (RegraViagem.viagem.aprovada || RegraViagem.viagem_aguardando_aprovacao || RegraViagem.viagem.requisicaoFechada)
                    {
                        // The message depends on state: awaiting and neither approved nor
                        // rejected, then rejected, then approved. A closed requisition matching
                        // none of these is locked without a message.
                        if (RegraViagem.viagem_aguardando_aprovacao && !RegraViagem.viagem.aprovada && !RegraViagem.viagem.reprovada)
                        {
                            if (RegraViagem.viagem.idJustificativa == null)
                                DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_VIAGEM_AGUARDANDO_APROV_NAO_EDITAR(), DCMessagePosition.Bottom);
                        }
                        else if (RegraViagem.viagem.reprovada)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_VIAGEM_JA_REPROVADA, DCMessagePosition.Bottom);
                        }
                        else if (RegraViagem.viagem.aprovada)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_VIAGEM_JA_FOI_APROVADA, DCMessagePosition.Bottom);
                        }

                        // permitirAlteracaoViagem is also read by the continue-trip callback in
                        // ValidaKmDataViagem to decide whether to lock the reloaded screen.
                        RegraViagem.viagem.permitirAlteracao = false;
                        permitirAlteracaoViagem = false;

                        // Disables every input registered in the shared FormElements list, not
                        // only the ones filled above.
                        foreach (ItemForm itemForm in CRMActivity.FormElements)
                        {
                            itemForm.Input.Enabled = false;
                        }
                        if (RegraViagem.viagem.requisicao)
                        {
                            // The trip is non-null here, so ControlaComponentesRequisicao takes
                            // its stored-trip branch and the argument is not read.
                            ControlaComponentesRequisicao(false);
                        }
                    }
                    else if (RegraViagem.viagem.aprovada)
                    {
                        if (RegraViagem.viagem.idParceiroAprovador != null)
                        {
                            ovTXT_KmChegada.Enabled = true;
                            ovTXT_Custo.Enabled = true;
                        }
                    }
                    
                }

                else
                {
                    // Shown when idViagem points to a trip the DAO does not return; the form
                    // fields stay as they were.
                    DCUtils.MostraMensagem(string.Empty, Resource.String.msg_erro_carregar_viagem, DCMessagePosition.Bottom);
                }

                // Runs whether or not the trip was found.
                AtualizaPavimentacao(true);

            }

            else
            {
                // NOVA VIAGEM
                ovTXT_KmSaida.Enabled = false;
                // Km fields and trip type stay disabled until a previous vehicle is found below.
                ovTXT_KmChegada.Enabled = false;
                ovTXT_DataChegada.Text = null;
                ovTXT_DataSaida.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString(); // preenche com data/hora de sistema caso o telefone do usuario esteja com a hora errada
                ovCMB_TipoViagem.Enabled = false;

                // Keeps an hour already in the field and fills the system time only when it is
                // empty.
                if (String.IsNullOrEmpty(ovTXT_HoraSaida.Text))
                {
                    ovTXT_HoraSaida.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                }

                // Any exception is swallowed, leaving veiculo with whatever value it held before
                // the call.
                try
                {
                    veiculo = viagemDAO.GetUltimoRegistroPlacaVeiculo(CRM.DAO.Contexto.Instance.IDUsuario);
                }
                catch
                {
                    //Não tem viagem com este profissional.
                }

                
                // ValidaKmDataViagem reads veiculo.idVeiculo, so it must only run after this null
                // check.
                if (veiculo != null)
                {
                    ovCMB_Veiculo.Text = veiculo.placa;
                    ValidaKmDataViagem();
                    AtualizaKmSaidaVeiculo();
                    GetDestinoUltimaViagem();
                    ovTXT_KmSaida.Enabled = true;
                    ovTXT_KmChegada.Enabled = true;
                    ovCMB_TipoViagem.Enabled = true;
                }

                // Runs for both outcomes of the vehicle lookup, and only fills an empty origin.
                PreencherOrigemComFilial();
            }
        }

        /// <summary>
        /// Sets validouDespesa only when ObrigaInformarDespesa is on; otherwise that flag keeps its
        /// loaded value. validouAnexo is always set. Each check looks up this trip's id in a
        /// repository list. Example: list [5, 9] and idViagem 9 gives false; a null or empty list
        /// gives true.
        /// </summary>
        private void validaDespesasEAnexos(Viagem viagem)
        {
            if (ObrigaInformarDespesa)
            {
                var viagensSemDespesas = ViagemRepository.Instance.GetViagensSemDespesas();
                if (viagensSemDespesas != null && viagensSemDespesas.Any())
                {
                    if (viagensSemDespesas.Where(x => x == viagem.idViagem).Any())
                    {
                        viagem.validouDespesa = false;
                    }
                    else
                    {
                        viagem.validouDespesa = true;
                    }
                }
                else
                {
                    viagem.validouDespesa = true;
                }
            }

            // Trips listed here have expenses without a required attachment, so membership marks
            // the attachment check as failed.
            var viagemsAnexo = ViagemRepository.Instance.GetViagensComDespesasSemAnexoObrigatorio();
            if (viagemsAnexo != null && viagemsAnexo.Any())
            {
                if (viagemsAnexo.Where(x => x == viagem.idViagem).Any())
                {
                    viagem.validouAnexo = false;
                }
                else
                {
                    viagem.validouAnexo = true;
                }
            }
            else
            {
                viagem.validouAnexo = true;
            }
        }

        private void PreencherOrigemComFilial()
        {
            if (string.IsNullOrEmpty(ovTXT_Origem.Text))
            {
                // Read per branch through IDFilial. Only the exact value "1" fills the origin;
                // null or any other value leaves it empty.
                string valorParametro = DataUtils.GetParameterValue("PREENCHER_ORIGEM_VIAGEM_COM_FILIAL", CRM.DAO.Contexto.Instance.IDFilial, true);

                if (valorParametro != null && valorParametro.Equals("1"))
                {
                    ovTXT_Origem.Text = MobileContext.Instance.getFilialDescricao();
                }
            }
        }

        /// <summary>
        /// descheckarOcheck is read only for a new screen, where it decides whether the requisition
        /// checkbox is cleared.
        /// </summary>
        private void ControlaComponentesRequisicao(bool descheckarOcheck = true)
        {
            // TXT_Requisicao is reassigned in both branches below, so this line finally decides
            // only LIN_Requisicao.
            LIN_Requisicao.Visibility = TXT_Requisicao.Visibility = ConsultaViagemActivity.RequerPreAprovacao ? ViewStates.Visible : ViewStates.Gone;
            if (RegraViagem.viagem == null) // Tela nova
            {
                if (descheckarOcheck)
                {
                    CHK_Requisicao.Checked = false;
                }
                    
                ovRow_Data.Visibility = ovRow_Km.Visibility = ViewStates.Visible;
                // The hour row is shown only when its Tag holds a value.
                if (ovRow_Hora.Tag != null)
                {
                    ovRow_Hora.Visibility = ViewStates.Visible;
                }

                // The associated-requisition row appears only when the chosen trip type requires
                // pre-approval and the trip is not a requisition itself.
                LIN_RequisicaoAssociada.Visibility = TXT_Requisicao.Visibility = (tipoViagem != null && tipoViagem.requerPreAprovacao && CHK_Requisicao.Checked == false) ? ViewStates.Visible : ViewStates.Gone;
                LIN_Ocupantes.Visibility = TXT_Ocupantes.Visibility = (CHK_Requisicao.Checked) ? ViewStates.Visible : ViewStates.Gone;
                LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Gone;
                LIN_RequisicaoCancelar.Visibility = ViewStates.Gone;

                if (menuPavimentacao != null)
                {
                    menuPavimentacao.SetVisible(!_ocultarPavimentacao);
                    if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.MENU_CADASTRO_CLIENTE))
                    {
                        // With the permission, the attendance item keeps its current visibility.
                        menuAtendimento.SetVisible(menuAtendimento.IsVisible ? true : false);
                    }
                    else
                    {
                        menuAtendimento.SetVisible(false);
                    }
                }
            }
            else
            {
                // For a stored trip, the checkbox mirrors the saved requisition flag.
                CHK_Requisicao.Checked = RegraViagem.viagem.requisicao;
                if(CHK_Requisicao.Checked == true)
                {
                    // Requisition mode makes the trip type required and departure km optional.
                    // Commit and PrepareValidation re-apply the changed rules to the form
                    // validator.
                    this.SetTitle(Resource.String.TLS_NOVA_REQUISICAO);
                    LIN_Requisicao.Visibility = TXT_Requisicao.Visibility = ViewStates.Visible;
                    ovCMB_TipoViagem.attr_isRequired = true;
                    ovTXT_KmSaida.attr_isRequired = false;
                    ovTXT_KmSaida.Commit();
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true, null);
                }
                

                
                // Same rule as for a new screen, using the checkbox value just loaded from the
                // trip.
                LIN_RequisicaoAssociada.Visibility = TXT_Requisicao.Visibility = (tipoViagem != null && tipoViagem.requerPreAprovacao && CHK_Requisicao.Checked == false) ? ViewStates.Visible : ViewStates.Gone;
                
                LIN_Ocupantes.Visibility = TXT_Ocupantes.Visibility = (RegraViagem.viagem.requisicao) ? ViewStates.Visible : ViewStates.Gone;
                LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Gone;
                LIN_RequisicaoCancelar.Visibility = ViewStates.Gone;
                if (menuPavimentacao != null)
                {
                    if (_ocultarPavimentacao)
                    {
                        menuPavimentacao.SetVisible(false);
                    }
                    else
                    {
                        // Requisitions hide pavement and attendance menu items, unless pavement is
                        // hidden globally anyway.
                        menuPavimentacao.SetVisible(!RegraViagem.viagem.requisicao);
                    }

                    if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.MENU_CADASTRO_CLIENTE))
                    {
                        menuAtendimento.SetVisible(!RegraViagem.viagem.requisicao);
                    }

                    else
                    {
                        menuAtendimento.SetVisible(false);
                    }
                }
                // The block below sets both button rows in every branch, so it decides what
                // finally stays visible.
                if (!RegraViagem.viagem.requisicaoCancelada)
                {
                    if (RegraViagem.viagem.requisicaoFechada && !RegraViagem.viagem.aprovada)
                    {
                        LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Visible;
                    }
                
                    if (RegraViagem.viagem.requisicaoFechada && RegraViagem.viagem.aprovada)
                    {
                        LIN_RequisicaoCancelar.Visibility = ViewStates.Visible;
                    }
                }

                // Open requisition (not closed, cancelled or approved): only "send for approval"
                // is offered.
                if (RegraViagem.viagem != null && RegraViagem.viagem.requisicao && !RegraViagem.viagem.requisicaoFechada && !RegraViagem.viagem.requisicaoCancelada && !RegraViagem.viagem.aprovada)
                {
                    LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Visible;
                    LIN_RequisicaoCancelar.Visibility = ViewStates.Gone;
                }
                else if (RegraViagem.viagem != null && RegraViagem.viagem.requisicao && RegraViagem.viagem.requisicaoFechada && !RegraViagem.viagem.requisicaoCancelada && !RegraViagem.viagem.requisicaoUtilizada && RegraViagem.viagem.aprovada)
                {
                    LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Gone;
                    LIN_RequisicaoCancelar.Visibility = ViewStates.Visible;
                    LIN_RequisicaoCancelar.Enabled = true;
                    BTN_RequisicaoCancelar.Enabled = true;

                }
                else
                {
                    LIN_RequisicaoEnviarAprovacao.Visibility = ViewStates.Gone;
                    LIN_RequisicaoCancelar.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Expects veiculo to be non-null; the menu items are handled only once the options menu
        /// exists.
        /// </summary>
        private void ValidaKmDataViagem()
        {
            if (menu != null)
            {
                menu.FindItem(Resource.Id.actionRegistrarPontoInicial).SetVisible(true);
                menu.FindItem(Resource.Id.actionRegistrarPontoFinal).SetVisible(false);
            }

            // Vehicle id 0 stands for a trip without a vehicle, so no open-km lookup is made for
            // it.
            if (veiculo.idVeiculo != 0)
            {
                if (menu != null)
                {
                    menu.FindItem(Resource.Id.actionPavimentacao).SetVisible(!_ocultarPavimentacao);
                }

                // The returned trip, if any, is one the DAO finds with open km for this user and
                // vehicle.
                Viagem ViagemEncontrada = viagemDAO.findViagensComKmAbertoEm30Dias(CRM.DAO.Contexto.Instance.IDUsuario, veiculo.idVeiculo);
                if (ViagemEncontrada != null)
                {
                    // Belongs to another user: confirming clears the chosen vehicle and re-runs
                    // validation so the empty vehicle field is flagged.
                    if (ViagemEncontrada.idUsuarioViagem != CRM.DAO.Contexto.Instance.IDUsuario)  //Viagem de outro profissional? 
                    {
                        this.abreConfirmacao(Resource.String.tit_atencao, GetString(Resource.String.msg_alerta_km_aberto_outro_profissional), (sender1, e1) =>
                        {
                            ovCMB_Veiculo.Text = string.Empty;
                            veiculo = null;
                            fv.PrepareValidation(CRMActivity.FormElements, false, true);
                        }, false);
                    }
                    else
                    {
                        // The user's own trip: confirming switches the screen to it by setting
                        // idViagem and novo and calling PreencheTela again. Declining leaves the
                        // new trip as it is.
                        this.abreConfirmacao(ref builder, Resource.String.msg_atencao, GetString(Resource.String.msg_alerta_km_nao_validado) + "\n" + GetString(Resource.String.msg_deseja_continuar_ultima_viagem), (sender1, e1) =>
                        {
                            idViagem = ViagemEncontrada.idViagem;
                            novo = false;
                            PreencheTela();

                            // After the reload, locks the screen when a synced trip awaits
                            // approval, when editing is not allowed, or when the requisition was
                            // cancelled or used.
                            if ((RegraViagem.viagem != null && RegraViagem.viagem.sincronizada && RegraViagem.viagem_aguardando_aprovacao) || (!permitirAlteracaoViagem || (RegraViagem.viagem != null && RegraViagem.viagem.requisicaoCancelada || RegraViagem.viagem != null && RegraViagem.viagem.requisicaoUtilizada)))
                            {
                                ovLL_StatusGPS.Visibility = ViewStates.Gone;
                                foreach (ItemForm itemForm in CRMActivity.FormElements)
                                {
                                    itemForm.Input.Enabled = false;
                                }
                                ovTXT_KmChegada.Enabled = false;
                                ovTXT_KmSaida.Enabled = false;
                                ovCMB_TipoViagem.Enabled = false;
                                ovCMB_Veiculo.Enabled = false;
                                ovCMB_Veiculo.ClearFocus();
                                ovCMB_TipoViagem.ClearFocus();
                                menu.FindItem(Resource.Id.actionRegistrarPontoInicial).SetVisible(false);
                                menu.FindItem(Resource.Id.actionRegistrarPontoFinal).SetVisible(false);
                                menu.FindItem(Resource.Id.actionHistoricoCelular).SetVisible(false);
                                menu.FindItem(Resource.Id.actionVisualizar).SetVisible(false);

                                RegraViagem.viagem.permitirAlteracao = false;

                                if (RegraViagem.viagem != null)
                                {
                                    if (RegraViagem.viagem.requisicaoCancelada || RegraViagem.viagem.requisicaoUtilizada)
                                    {
                                        // Cancelled or used requisitions get their own message and
                                        // stop here; every other locked case gets the "not opened"
                                        // message.
                                        DCUtils.MostraMensagem(string.Empty, Resource.String.MSG_VIAGEM_CANCELADA, DCMessagePosition.Bottom);
                                        return;
                                    }
                                }
                                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_viagem_nao_aberta, DCMessagePosition.Bottom);
                            }
                        }, (sender1, e1) =>
                        {
                            //Nova viagem
                        }, false, false);
                    }
                }
            }
            else
            {
                if(menu != null)
                    menu.FindItem(Resource.Id.actionPavimentacao).SetVisible(false);
            }

            // The checks run in order and the last one wins. Example: idVeiculo 0 with
            // _ocultarPavimentacao true hides the item, shows it here, then hides it again below.
            if(menu != null)
            {
                if (veiculo.idVeiculo == 0)
                {
                    menu.FindItem(Resource.Id.actionPavimentacao).SetVisible(true);
                }
            }

            if(_ocultarPavimentacao)
            {
                if(menu != null)
                    menu.FindItem(Resource.Id.actionPavimentacao).SetVisible(false);
            }
        }
    }
}
