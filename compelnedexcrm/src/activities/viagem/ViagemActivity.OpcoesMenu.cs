/*
 * Handles the trip screen's options menu, a save-and-close helper, an expense check and the page
 * setup that reads per-branch parameters. The trip being edited lives in the shared static
 * RegraViagem.viagem. Most menu items follow the same path: first a check against
 * QuerEditarViagemComKmEmAberto30Dias, then either a direct open for an approved trip, or
 * ValidarRegras, AssociaValoresCampos when no trip object exists yet, and Salvar. After that,
 * another screen starts with request code 0. initPage sets the parameter flags before PreencheTela
 * runs, and prepares validation last.
 */
using System;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.domain.tipopavimentacao;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO;
using CRM.Entidades;
using CRM.Regras;
using CRMSync.Common;
using Java.Util;
using System.Security.Cryptography;
using Android.Locations;
using Java.Lang;
using Android.Graphics;
using CRM.Integracao;
using ZXing;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using String = System.String;
using Result = Android.App.Result;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity

    {
        /// <summary>
        /// Returns false only when a guard or save step rejects the item; every case that reaches
        /// break falls through to the base handler's result.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Computed once per selection. It picks AtendimentoProdutorActivity over
            // AtendimentoActivity, and it decides whether a filled arrival date blocks the image
            // item.
            var confereItensMenuPermissao = DCItemMenuPocket.getItensMenuPermissao(DCPermissao.OBTENCAO_UNIFICADA_ASSIS_SOCIAIS);
            switch (item.ItemId)
            {

                case Resource.Id.mnu_aba_laudo:

                    // Stops the item when the 30-day open-km check declines; the check's own
                    // prompts are not handled here.
                    if (!QuerEditarViagemComKmEmAberto30Dias())
                        return false;

                    // An approved trip skips validation and saving and opens the pavement query
                    // screen directly.
                    if (RegraViagem.viagem != null && RegraViagem.viagem.aprovada)
                    {
                        ovParent.RequestFocus();
                        this.StartActivityForResult(new Intent(this, typeof(ConsultaPavimentacaoActivity)), 0);
                    }
                    else if (ValidarRegras(true,false,false,false))
                    {
                        // A vehicle object whose idVeiculo is 0 counts as not chosen; a null
                        // veiculo passes this check.
                        if(veiculo != null && veiculo.idVeiculo == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, Resource.String.veiculoObrigatorio, DCMessagePosition.TOP);
                            return false;
                        }
                        // The trip is saved before the pavement screen opens; Salvar's return
                        // value is not checked on this path.
                        Salvar(false, null, null, true);
                        ovParent.RequestFocus();
                        this.StartActivityForResult(new Intent(this, typeof(ConsultaPavimentacaoActivity)), 0);
                    }
                    break;

                case Resource.Id.mnu_aba_imagem:

                    // With the unified-permission flag set, this item refuses to open the producer
                    // attendance screen once the arrival date field has text.
                    if (confereItensMenuPermissao && !String.IsNullOrEmpty(ovTXT_DataChegada.Text))
                    {
                        DCUtils.MostraMensagem(string.Empty, "Não é permitido acessar a tela de Atendimento Produtor quando a viagem possuir Data/Hora Chegada.", DCMessagePosition.TOP);
                        return false;
                    }

                    if (!QuerEditarViagemComKmEmAberto30Dias(true))
                        return false;

                    if (ValidarRegras(false, false, true, false))
                    {
                        if(RegraViagem.viagem == null)
                        {
                            AssociaValoresCampos();
                        }
                        // A new trip must be saved before attendances can point at its id; a
                        // failed save cancels the item with false.
                        if (RegraViagem.viagem.novo)
                        {
                            var res = Salvar(false, null, null, true);
                            if (!res)
                                return false;
                        }
                        // When changes are not allowed, nothing opens and control falls through to
                        // the base handler.
                        if (RegraViagem.viagem.permitirAlteracao)
                        {
                            // The changed-records flag is taken before the fields are copied into
                            // the trip again.
                            alterouRegistros = AlterouRegistro();
                            AssociaValoresCampos();

                            // The attendance screen receives the trip id as a string.
                            // requerServicoAtendimento is false when no trip type is selected.
                            var intent = new Intent(this, confereItensMenuPermissao ? typeof(AtendimentoProdutorActivity) : typeof(AtendimentoActivity));

                            intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.ToString());
                            intent.PutExtra("originouDeViagem", true);
                            intent.PutExtra("requerServicoAtendimento", tipoViagem != null ? tipoViagem.requerServicoAtendimento : false);
                            intent.PutExtra("jaSalvouViagem", true);
                            this.StartActivityForResult(intent, 0);
                        }
                    }
                    break;
                case Resource.Id.mnu_aba_grade:
               
                    // Saves and closes the screen; false comes back only when SalvarViagem's km
                    // check declines.
                    if (!SalvarViagem())
                        return false;
                    break;

                case Resource.Id.mnu_excluir:
                    // Only an existing, editable trip reaches ValidaKmDataViagem.
                    if (RegraViagem.viagem != null && RegraViagem.viagem.permitirAlteracao)
                    {
                        ValidaKmDataViagem();
                    }
                    break;
                case Resource.Id.mnu_voltar:

                    // A trip without an id skips the whole block and falls through to the base
                    // handler.
                    if (RegraViagem.viagem != null)
                    {
                        if (RegraViagem.viagem.idViagem != null)
                        {
                            if (RegraViagem.viagem.aprovada)
                            {
                                DCUtils.MostraMensagem(string.Empty, Resource.String.msgViagemJaAprovada, DCMessagePosition.TOP);
                            }
                            else
                            {
                                if (RegraViagem.viagem.permitirAlteracao)
                                {
                                    // After confirmation, the trip is deleted through the DAO. On
                                    // success the activity finishes with Result.Ok; on failure an
                                    // error built from two string resources is shown.
                                    abreConfirmacao(ref builder, Resource.String.Deseja_realmente_sair, Resource.String.Pergunta_Excluir, async (s1, e1) =>
                                    {
                                        if (await viagemDAO.ExcluirAsync(RegraViagem.viagem.idViagem.Value))
                                        {
                                            flagVerificaServAtend = false;
                                            // The id is cleared once the delete succeeds, so the
                                            // shared trip object no longer refers to the removed
                                            // record.
                                            RegraViagem.viagem.idViagem = null;
                                            SetResult(Result.Ok);

                                            Finish();
                                        }
                                        else
                                        {
                                            DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.Erro_Excluir) + " " + Resources.GetString(Resource.String.Viagem), DCMessagePosition.TOP);
                                        }
                                    }, (s1, e1) => { }, false, false);
                                }
                                else
                                {
                                    DCUtils.MostraMensagem(string.Empty, Resource.String.msgNaoPossivelExcluir, DCMessagePosition.TOP);
                                }
                            }
                        }
                    }
                    break;
                case Resource.Id.mnu_aba_despesa:
                    // For a requisition trip the 30-day open-km check is skipped.
                    if (!CHK_Requisicao.Checked)
                    {
                        if (!QuerEditarViagemComKmEmAberto30Dias())
                            return false;
                    }
                    if (RegraViagem.viagem != null && RegraViagem.viagem.aprovada)
                    {
                        Intent intent = new Intent(this, typeof(ConsultaDespesaViagemActivity));
                        intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.ToString());
                        intent.PutExtra("viagemAprovada", RegraViagem.viagem.aprovada.ToString());
                        // kmSaida is sent as the parsed decimal turned back into text, or as an
                        // empty string when the field is empty.
                        intent.PutExtra("kmSaida", String.IsNullOrEmpty(ovTXT_KmSaida.Text) ? "" : ovTXT_KmSaida.Text.ToDecimal().Value.ToString());
                        this.StartActivityForResult(intent, 0);
                    }
                    else if (ValidarRegras())
                    {
                        if (RegraViagem.viagem == null)
                            AssociaValoresCampos();

                        // Salvar runs first. The approved-trip test is checked only when the save
                        // returns false, and it lets an already saved, approved trip still open.
                        if ((Salvar(false) || (RegraViagem.viagem != null && RegraViagem.viagem.idViagem != null && RegraViagem.viagem.aprovada)))
                        {
                            Intent intent = new Intent(this, typeof(ConsultaDespesaViagemActivity));
                            intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.ToString());
                            intent.PutExtra("viagemAprovada", RegraViagem.viagem.aprovada.ToString());
                            intent.PutExtra("kmSaida", String.IsNullOrEmpty(ovTXT_KmSaida.Text)? "" : ovTXT_KmSaida.Text.ToDecimal().Value.ToString());
                            this.StartActivityForResult(intent, 0);
                        }
                    }
                    break;
                case Resource.Id.mnu_aba_resumo_despesa:
                    if (!CHK_Requisicao.Checked)
                    {
                        if (!QuerEditarViagemComKmEmAberto30Dias())
                            return false;
                    }
                    // An approved trip opens the expense query screen with three extras; the
                    // editable path below opens the summary screen with only the trip id.
                    if (RegraViagem.viagem != null && RegraViagem.viagem.aprovada)
                    {
                        Intent intent = new Intent(this, typeof(ConsultaDespesaViagemActivity));
                        intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.ToString());
                        intent.PutExtra("viagemAprovada", RegraViagem.viagem.aprovada.ToString());
                        intent.PutExtra("kmSaida", String.IsNullOrEmpty(ovTXT_KmSaida.Text) ? "" : ovTXT_KmSaida.Text.ToDecimal().Value.ToString());
                        this.StartActivityForResult(intent, 0);
                    }
                    else if (ValidarRegras())
                    {
                        if (RegraViagem.viagem == null)
                            AssociaValoresCampos();

                        if ((Salvar(false) || (RegraViagem.viagem != null && RegraViagem.viagem.idViagem != null && RegraViagem.viagem.aprovada)))
                        {
                            Intent intent = new Intent(this, typeof(ConsultaResumoDespesaViagemActivity));
                            intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.ToString());
                            this.StartActivityForResult(intent, 0);
                        }
                    }
                    break;
                case Resource.Id.mnu_aba_concatenarmovimentacao:
                    // Unlike the expense items, this check also applies to requisition trips.
                    if (!QuerEditarViagemComKmEmAberto30Dias())
                        return false;
                    if (RegraViagem.viagem != null && RegraViagem.viagem.aprovada)
                    {
                        // The advance query screen is started with no extras.
                        Intent intent = new Intent(this, typeof(ConsultaAdiantamentoActivity));
                        this.StartActivityForResult(intent, 0);
                    }
                    else if (ValidarRegras())
                    {
                        if (RegraViagem.viagem == null)
                            AssociaValoresCampos();

                        if ((Salvar(false) || (RegraViagem.viagem != null && RegraViagem.viagem.idViagem != null && RegraViagem.viagem.aprovada)))
                        {
                            Intent intent = new Intent(this, typeof(ConsultaAdiantamentoActivity));
                            this.StartActivityForResult(intent, 0);
                        }
                    }
                    break;

                // These items have no handling here and go straight to the base handler.
                case Resource.Id.mnu_aba_anexos:
                    break;
                case Resource.Id.mnu_aba_checklist_rural:
                    break;
                case Resource.Id.mnu_pontorota:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true when the trip has at least one expense not marked excluido; otherwise it
        /// shows the no-expense message and returns false, and that includes a null trip.
        /// </summary>
        private bool RetornarDespesas()
        {
            // Expenses are loaded from the DAO only once, when the list is still null and the
            // idViagem field has a value.
            if(RegraViagem.viagem != null && RegraViagem.viagem.listDespesaViagem == null && idViagem != null)
            {
                RegraViagem.viagem.listDespesaViagem = viagemDAO.findDespesasViagem(idViagem.Value);
            }
            if (RegraViagem.viagem != null)
                if(RegraViagem.viagem.listDespesaViagem?.Where(v=> !v.excluido).Count() > 0)
                {
                    return true;
                }
            DCUtils.MostraMensagem(string.Empty, Resource.String.viagemSemDespesa, DCMessagePosition.TOP);
            return false;
        }

      

        /// <summary>
        /// Returns false only when the km check declines. A failed Salvar still returns true
        /// without closing the screen.
        /// </summary>
        private bool SalvarViagem(bool? requisicaoFechada = null, bool? requisicaoCancelada = null)
        {

            var confereItensMenuPermissao = DCItemMenuPocket.getItensMenuPermissao(DCPermissao.OBTENCAO_UNIFICADA_ASSIS_SOCIAIS);
            var novograva = RegraViagem.viagem == null ? true : RegraViagem.viagem.novo;
            if (!CHK_Requisicao.Checked)
            {

                if (!QuerEditarViagemComKmEmAberto30Dias())
                    return false;
            }
            // Saves with the requisition closed and cancelled states passed through as given;
            // everything after this runs only on a successful save.
            if (Salvar(true, requisicaoFechada, requisicaoCancelada, true, true))
            {
                    var criandoAtendimento = this.Intent.GetBooleanExtra("criandoAtendimento", false);
                    // The attendance screen opens automatically only for a new trip that is not a
                    // requisition, when automatic attendance is enabled and the screen was not
                    // opened while creating an attendance.
                    if (novo && !CHK_Requisicao.Checked && atendimentoObrigatorio && !criandoAtendimento)
                    {
                        var intent = new Intent(this, confereItensMenuPermissao ? typeof(AtendimentoProdutorActivity) : typeof(AtendimentoActivity));
                        try
                        {
                            // When EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM is "1", the departure
                            // date and hour prefill the attendance. A null dataSaida makes .Value
                            // throw; the empty catch swallows that, and the intent is sent without
                            // those extras.
                            if (DataUtils.GetParameterValue("EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM", Contexto.Instance.IDFilial).Equals("1"))
                            {
                                intent.PutExtra("dataInicio", RegraViagem.viagem.dataSaida.Value.ToShortDateString());
                                intent.PutExtra("horaInicio", RegraViagem.viagem.horaSaida);
                            }
                        }
                        catch { }
                    intent.PutExtra("idViagem", RegraViagem.viagem.idViagem.Value.ToString());
                    intent.PutExtra("originouDeViagem", true);
                    intent.PutExtra("requerServicoAtendimento", tipoViagem != null ? tipoViagem.requerServicoAtendimento : false);
                    intent.PutExtra("jaSalvouViagem", true);
                    this.StartActivityForResult(intent, 0);
                    }

                    // The screen closes after every successful save, even when an attendance
                    // screen was just started.
                    Finish();
                    // Clears the static pavement-type list that all instances share.
                    ViagemActivity.listTipoPavimentacao = null;
                
            }
            return true;

        }



        /// <summary>
        /// Sets up the screen from branch parameters before filling it. Each parameter is read
        /// twice; a null result leaves the field's default in place.
        /// </summary>
        private void initPage()
        {
            // FormElements must exist before PrepareValidation uses it at the end.
            FormElements = el.ItensMenu(ovParent);
            string moeda = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.IDENTIFICACAO_MOEDA), TipoMonetario.PARTICIPANTE_RURAL_OPERACAO).CurrencySymbol;
            // Swaps the SIMBOLO_MONETARIO placeholder in the cost label for the trimmed currency
            // symbol of the default currency.
            ovLBL_Custo.Text = ovLBL_Custo.Text.Replace("SIMBOLO_MONETARIO", moeda.Trim());

            // Only an explicit "0" turns off trip changes; a missing parameter keeps the field's
            // current value.
            if (DataUtils.GetParameterValue("PERMITIR_ALTERACAO_VIAGEM", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("PERMITIR_ALTERACAO_VIAGEM", Contexto.Instance.IDFilial).Equals("0"))
                permitirAlteracaoViagem = false;

            if (DataUtils.GetParameterValue("CAMPO_ORIGEM_VIAGEM_OBRIGATORIO", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("CAMPO_ORIGEM_VIAGEM_OBRIGATORIO", Contexto.Instance.IDFilial).Equals("1"))
                ovTXT_Origem.attr_isRequired = true;

            if (DataUtils.GetParameterValue("EXIBIR_HORA", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("EXIBIR_HORA", Contexto.Instance.IDFilial).Equals("1"))
            {
                ovTXT_DataSaida.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
                // Date already drops the time, and adding zero hours, minutes and seconds keeps it
                // at midnight, so the arrival hour always shows "00:00". For example, a current
                // time of 14:35 still gives "00:00".
                ovTXT_HoraChegada.Text = Contexto.Instance.DataHoraAtual.Date.AddHours(0).AddMinutes(0).AddSeconds(0).ToString("HH:mm");
                ovRow_Hora.Visibility = ViewStates.Visible;
                // Tag 1 marks the hour row as shown.
                ovRow_Hora.Tag = 1;
            }

            if (DataUtils.GetParameterValue("COLETA_PONTO_VIAGEM", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("COLETA_PONTO_VIAGEM", Contexto.Instance.IDFilial).Equals("1"))
                coletaPonto = true;

            if (DataUtils.GetParameterValue("PREENCHER_HORACHEGADA", Contexto.Instance.IDFilial) != null && DataUtils.GetParameterValue("PREENCHER_HORACHEGADA", Contexto.Instance.IDFilial).Equals("1"))
                permitirPreencherHoraChegada = true;

            // Unlike the other flags, a missing PREENCHER_KMSAIDA_VIAGEM parameter allows filling
            // the departure km; only a value other than "1" disables it.
            permitirPreencherKmSaida = (DataUtils.GetParameterValue("PREENCHER_KMSAIDA_VIAGEM", Contexto.Instance.IDFilial) == null || DataUtils.GetParameterValue("PREENCHER_KMSAIDA_VIAGEM", Contexto.Instance.IDFilial).Equals("1")) ? true : false;

            try
            {
                // Calling Equals on the literal makes a null parameter give false instead of
                // throwing.
                atendimentoObrigatorio = $"1".Equals(DataUtils.GetParameterValue("ATENDIMENTO_AUTOMATICO_NA_VIAGEM", Contexto.Instance.IDFilial));
            }
            catch { }

            // Uses the three-argument overload with false, and treats a null value as "0".
            if ((DataUtils.GetParameterValue("OCULTAR_PAVIMENTACAO_VIAGEM", Contexto.Instance.IDFilial, false) ?? "0").Equals("1"))
                _ocultarPavimentacao = true;

            // Runs after all the parameter-driven flags above have been set.
            PreencheTela();

            // An approved trip gets its departure and arrival km fields locked after the screen is
            // filled.
            if (RegraViagem.viagem != null && RegraViagem.viagem.aprovada)
            {
                ovTXT_KmSaida.Enabled = false;
                ovTXT_KmChegada.Enabled = false;
            }

            // Validation is prepared last, over the elements collected at the start.
            fv.PrepareValidation(FormElements, false, true);
        }
    }
}
