/*
 * Handles the route part of the trip form: it loads the pavement types for the chosen vehicle and
 * trip type, prices each one, and adds those amounts to the trip's saved expenses to show the trip
 * cost. It also checks odometer readings against the vehicle's other trips, dates and times
 * against today and each other, and required fields before saving. The methods share the static
 * ViagemActivity.listTipoPavimentacao, the trip in RegraViagem.viagem and the form fields.
 * validaKm writes ovTXT_KmTotal, which AtualizaPavimentacao reads both to decide whether to reload
 * the list and to fill a single pavement type.
 */
using System;
using System.Collections.Generic;
using static System.DCExtension;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.tipopavimentacao;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils;
using Android.Runtime;
using com.pelnedex.crm.utils.componentes;
using Android.Text;
using Android.Views.InputMethods;
using Android.Locations;
using com.pelnedex.crm.domain.despesaviagem;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity
    {
        /// <summary>
        /// Recebe e atualiza os tipos de pavimentação de acordo com selecionado. Calcula o custo da viagem
        /// </summary>
        private void AtualizaPavimentacao(bool calculaCusto = true)
        {           
            // With no vehicle the method returns at once, so neither the list nor the displayed
            // cost is touched.
            if (this.veiculo == null)
                return;

            // The flag is true when the trip being edited has a different trip type than the one
            // now selected; a null on either side counts as -1. Example: saved type 3, selected
            // type 5, so the flag is true.
            var recriaListaTipoPavimentacao = false;
            // A true flag stops the saved per-trip pavement breakdown from being loaded below,
            // because it belongs to the old trip type.
            if (RegraViagem.viagem != null && (RegraViagem.viagem.idTipoViagem ?? -1) != (this.tipoViagem?.idTipoViagem ?? -1))
                recriaListaTipoPavimentacao = true;
            
            // Vehicle id 0 or no trip type empties the shared static list in place, so every
            // reader of ViagemActivity.listTipoPavimentacao sees it empty.
            if (this.veiculo.idVeiculo == 0 || tipoViagem == null)
            {
                listTipoPavimentacao?.Clear();
            }
            else
            {               
                // The list is reloaded only when it is empty, when the trip type differs from
                // idTipoViagemAtual, or when the km total is blank. Otherwise the existing entries
                // and their kmParcial values are kept.
                if (ViagemActivity.listTipoPavimentacao?.Count == 0 || this.idTipoViagemAtual != this.tipoViagem?.idTipoViagem || this.ovTXT_KmTotal.Text.IsNullOrEmpty())
                {
                    // The stored breakdown of the saved trip is used only for an existing trip
                    // (not novo) that has an arrival km, the same trip type and a filled km total.
                    // Otherwise the rates for the trip type at the departure date are loaded.
                    if (RegraViagem.viagem != null && RegraViagem.viagem.kmChegada != null && !recriaListaTipoPavimentacao && !RegraViagem.viagem.novo && this.ovTXT_KmTotal.Text.IsNullOrEmpty() == false)
                        ViagemActivity.listTipoPavimentacao = this.viagemDAO.findTiposPavimentacaoComKmChegada(RegraViagem.viagem.idViagem.Value);
                    else if (!string.IsNullOrEmpty(ovTXT_DataSaida.Text))
                        ViagemActivity.listTipoPavimentacao = this.viagemDAO.findTiposPavimentacaoSemKMChegada(this.tipoViagem.idTipoViagem, ovTXT_DataSaida.Text.ParseDateTime().Value);
                    else
                    {
                        // Without a departure date no rates can be chosen, so the list is left
                        // empty.
                        ViagemActivity.listTipoPavimentacao = new List<TipoPavimentacao>();
                    }
                }
                //Caso seja somente 1 tipo de pavimentação, popular com o kmTotal ao invés do kmParcial.
                if (ViagemActivity.listTipoPavimentacao.Count.Equals(1) && !string.IsNullOrEmpty(ovTXT_KmTotal.Text))
                    ViagemActivity.listTipoPavimentacao[0].kmParcial = ovTXT_KmTotal.Text.ToDecimal().Value;

                // If ValidaTipoPavimentacao returns false, the method stops before the totals, the
                // required-field setup and the cost calculation.
                if (!ValidaTipoPavimentacao())
                    return;
                //Calculando kmTotal para cada TipoPavimentacao. kmParcial * valorParcial
                foreach (TipoPavimentacao ltp in ViagemActivity.listTipoPavimentacao)
                {
                   // Despite its name, kmTotal holds a money amount: the rate times the km.
                   // Example: valorParcial 1.50 and kmParcial 120 give 180.
                   ltp.kmTotal = ltp.valorParcial * ltp.kmParcial ;
                }
            }
            
            // Only when a trip type is chosen are the destination requirement and the observation
            // requirement (from requerComplemento) refreshed. After that, PrepareValidation is run
            // again on FormElements.
            if (tipoViagem != null)
            {
                this.VerificaObrigatoriedadeDestino();
                this.ovTXT_Observacao.attr_isRequired = tipoViagem.requerComplemento;
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);
            }

            // Callers pass false to refresh the pavement list without touching ovTXT_Custo.
            if (calculaCusto)
                this.CalculaCustoViagem();
        }

        /// <summary>
        /// Calcula o Custo da Viagem. Soma Despesas e o Total das pavimentações do Tipo Viagem.
        /// </summary>
        private void CalculaCustoViagem()
        {

            // The field and the total are reset first so that repeated calls do not add expenses
            // or pavement amounts twice.
            ovTXT_Custo.Text = string.Empty;
            this.custo = 0;

            /* Aqui calcula as Despesas Existentes */
            if (RegraViagem.viagem != null)
                if(RegraViagem.viagem.idViagem != null)
                        foreach (DespesaViagem despesaViagem in viagemDAO.findDespesasViagem((long)RegraViagem.viagem.idViagem))
                            {
                                // Expenses are read from the database, so only a trip with an
                                // idViagem adds any. A new, unsaved trip adds nothing here.
                                this.custo += despesaViagem.valor;
                            }

            // Pavement amounts are added only while the trip type combo shows text. Example:
            // expenses 50 plus pavement amounts 180 and 90 give a cost of 320.
            if (!ovCMB_TipoViagem.Text.IsNullOrEmpty())
            {
                /* Aqui soma os Custos viagem e Pavimentacoes*/
                decimal kmTotalComPav = ViagemActivity.listTipoPavimentacao.Sum(ltp => ltp.kmTotal);
                this.custo += kmTotalComPav;
            }
            
            // The cost is formatted as currency using the configMonetaria format provider.
            this.ovTXT_Custo.Text = string.Format(this.configMonetaria, "{0:C}", this.custo);
        }
   
        /// <summary>
        /// Validações relacionadas a KmSaida.
        /// </summary>
        private bool validaKm(bool validaKmSaida)
        {
            // Holds the arrival km returned by findKmChegadaVeiculo; it is compared with the typed
            // departure km.
            decimal kmChegadaVeiculo;
                       
            //Ajuste somete se parametro estiver ativo.
            if (validaKmSaida)
            {
                // The odometer check runs only when the caller asks for it and a departure km is
                // typed.
                if (!this.ovTXT_KmSaida.Text.IsNullOrEmpty())
                {
                    // Any exception inside the check is swallowed, and execution goes on to the km
                    // total step. This covers a parse failure, a parameter lookup error or a DAO
                    // error.
                    try
                    {
                        // A missing VERIFICA_KMSAIDA parameter (null) or the value "1" enables the
                        // check; any other value skips it.
                        if (DataUtils.GetParameterValue("VERIFICA_KMSAIDA", CRM.DAO.Contexto.Instance.IDFilial, true) == null || DataUtils.GetParameterValue("VERIFICA_KMSAIDA", CRM.DAO.Contexto.Instance.IDFilial, true).Equals("1"))
                        {
                            //Ajuste para edição
                            if (this.veiculo != null)
                            {
                                //Busca um km chegada que está dentro do intervalo de uma viagem do veiculo que está sendo editado.
                                if (RegraViagem.viagem != null)
                                {
                                    // For a trip being edited, if the departure km lies inside
                                    // another trip's interval for this vehicle (this trip id
                                    // excluded), it must not be below the arrival km found for the
                                    // vehicle. Example: arrival 10500, departure 10400, so the
                                    // message is shown and false is returned.
                                    if (this.viagemDAO.TemKmDentroIntervalo(this.veiculo.idVeiculo, ovTXT_KmSaida.Text.ToDecimal().Value, RegraViagem.viagem?.idViagem))
                                    {
                                        kmChegadaVeiculo = this.viagemDAO.findKmChegadaVeiculo(this.veiculo.idVeiculo, RegraViagem.viagem?.idViagem);
                                        if (kmChegadaVeiculo > ovTXT_KmSaida.Text.ToDecimal().Value)
                                        {
                                            DCUtils.MostraMensagem(Resource.String.atencao, GetString(Resource.String.atencao_km_saida_menor_que_chegada_veiculo, kmChegadaVeiculo.ToString()),
                                                DCMessagePosition.Bottom);
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        //Busca o Km chegada da ultima viagem do veiculo, diferente da viagem que está em edição.
                                        if (!this.viagemDAO.TemKmDentroIntervalo(this.veiculo.idVeiculo, ovTXT_KmSaida.Text.ToDecimal().Value, null)
                                            && validaIntercalacao())
                                        {
                                            // This branch runs when the km falls in no interval,
                                            // even with no trip excluded, and validaIntercalacao
                                            // returns true. The same arrival-km comparison then
                                            // applies.
                                            kmChegadaVeiculo = this.viagemDAO.findKmChegadaVeiculo(this.veiculo.idVeiculo, RegraViagem.viagem?.idViagem);
                                            if (kmChegadaVeiculo > ovTXT_KmSaida.Text.ToDecimal().Value)
                                            {
                                                DCUtils.MostraMensagem(Resource.String.atencao, GetString(Resource.String.atencao_km_saida_menor_que_chegada_veiculo, kmChegadaVeiculo.ToString()),
                                                    DCMessagePosition.Bottom);
                                                return false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //Busca o Km chegada da ultima viagem do veiculo, diferente da viagem que está em edição.
                                    kmChegadaVeiculo = this.viagemDAO.findKmChegadaVeiculo(this.veiculo.idVeiculo, RegraViagem.viagem?.idViagem);
                                    // With no trip in RegraViagem, the idViagem passed is null and
                                    // the departure km is compared directly with the vehicle's
                                    // arrival km.
                                    if (kmChegadaVeiculo > ovTXT_KmSaida.Text.ToDecimal().Value)
                                    {
                                        DCUtils.MostraMensagem(Resource.String.atencao, GetString(Resource.String.atencao_km_saida_menor_que_chegada_veiculo, kmChegadaVeiculo.ToString()),
                                            DCMessagePosition.Bottom);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        //Não faz nada
                    }
                }
            }

            // The km total is computed only when both the arrival and the departure km are filled.
            if (!ovTXT_KmChegada.Text.Trim().Equals("") && (!ovTXT_KmSaida.Text.Trim().IsNullOrEmpty()))
            {
                decimal kmChegada = (decimal)(this.ovTXT_KmChegada.Text.ToDecimal());
                decimal kmSaida = (decimal)this.ovTXT_KmSaida.Text.ToDecimal();

                // A departure km above the arrival km clears the total and rejects the input.
                if (kmSaida > kmChegada)
                {
                    this.ovTXT_KmTotal.Text = "";
                    DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.erro_km_menor, DCMessagePosition.Bottom);
                    return false;
                }
                else
                {
                    // Example: arrival 10250 and departure 10100 show 150 through ToMilhar.
                    // XT_KmTotal is then set by parsing that formatted text back with
                    // Convert.ToDecimal.
                    this.ovTXT_KmTotal.Text = (kmChegada - kmSaida).ToMilhar();
                    XT_KmTotal = Convert.ToDecimal((kmChegada - kmSaida).ToMilhar());
                }
            }
            else
            {
                // When either km is blank the total is cleared, and the method still returns true.
                this.ovTXT_KmTotal.Text = "";
            }

            return true;
        }

        /// <summary>
        /// Validações relacionadas a Datas e Horas.
        /// </summary>
        private bool validaDataHora()
        {
            //Validações relacionadas a Datas e Horas.
            if (!ovTXT_DataChegada.Text.IsNullOrEmpty())
            {
                // An arrival date later than today's date is rejected. Only the date is compared,
                // because the parsed text carries no time.
                if (Convert.ToDateTime(ovTXT_DataChegada.Text, MobileContext.Instance.getDateTimeFormat()).CompareTo(CRM.DAO.Contexto.Instance.DataHoraAtual.Date) > 0)
                {
                    DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.erro_data_saida_maior_hoje, DCMessagePosition.Bottom);
                    return false;
                }
            }

            // Arrival before departure is rejected. The same day passes here, and the times are
            // checked further down.
            if (!this.ovTXT_DataSaida.Text.IsNullOrEmpty() && !ovTXT_DataChegada.Text.IsNullOrEmpty())
            {
                DateTime dt_chegada = Convert.ToDateTime(ovTXT_DataChegada.Text, MobileContext.Instance.getDateTimeFormat());
                DateTime dt_saida = Convert.ToDateTime(ovTXT_DataSaida.Text, MobileContext.Instance.getDateTimeFormat());
                
                if (dt_chegada.CompareTo(dt_saida) < 0)
                {
                    DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.atencao_data_saida, DCMessagePosition.Bottom);
                    return false;
                }
            }

            //Caso parametro esteja inativo, a hora não é exibida, assim a validação é simplificada.
            bool pEXIBIR_HORA = false;
            // EXIBIR_HORA being null or "1" enables the time checks. If the lookup throws, the
            // flag stays false and all time checks are skipped.
            try
            {
                pEXIBIR_HORA = DataUtils.GetParameterValue("EXIBIR_HORA", CRM.DAO.Contexto.Instance.IDFilial, true) == null || DataUtils.GetParameterValue("EXIBIR_HORA", CRM.DAO.Contexto.Instance.IDFilial, true).Equals("1");
            }
            catch
            {
                //Não faz nada
            }
            if (pEXIBIR_HORA)
            {
                if (!ovTXT_DataSaida.Text.IsNullOrEmpty() && !ovTXT_HoraSaida.Text.IsNullOrEmpty())
                {
                    DateTime dt_saida = Convert.ToDateTime(ovTXT_DataSaida.Text, MobileContext.Instance.getDateTimeFormat());
                    DateTime hr_saida = Convert.ToDateTime(ovTXT_HoraSaida.Text, MobileContext.Instance.getDateTimeFormat());
                    TimeSpan hora_saida = hr_saida.TimeOfDay;
                    // Today's date is passed through ToShortDateString and Convert.ToDateTime to
                    // get midnight today. That value can be compared exactly with the parsed
                    // departure date.
                    DateTime agora_dt = Convert.ToDateTime(CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString());
                    TimeSpan agora_tempo = Contexto.Instance.DataHoraAtual.TimeOfDay;

                    // A future departure time is rejected only when the departure date is today.
                    // Example: at 14:00, a departure today at 15:30 fails, but yesterday at 15:30
                    // passes.
                    if (dt_saida.CompareTo(agora_dt) == 0 && hora_saida.CompareTo(agora_tempo) > 0)
                    {
                        DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.atencao_horario_futuro, DCMessagePosition.Bottom);
                        return false;
                    }
                }

                if (!ovTXT_DataChegada.Text.IsNullOrEmpty() && !ovTXT_HoraChegada.Text.IsNullOrEmpty())
                {
                    DateTime dt_chegada = Convert.ToDateTime(ovTXT_DataChegada.Text, MobileContext.Instance.getRegionalSettings().DateTimeFormat);
                    DateTime hr_chegada = Convert.ToDateTime(ovTXT_HoraChegada.Text, MobileContext.Instance.getRegionalSettings().DateTimeFormat);
                    TimeSpan hora_chegada = hr_chegada.TimeOfDay;
                    DateTime agora_dt = Convert.ToDateTime(CRM.DAO.Contexto.Instance.DataHoraAtual.Date.ToShortDateString());
                    TimeSpan agora_tempo = CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay;

                    // The arrival time follows the same rule: a future time is rejected only when
                    // the arrival date is today.
                    if (dt_chegada.CompareTo(agora_dt) == 0 && hora_chegada.CompareTo(agora_tempo) > 0)
                    {
                        DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.atencao_horario_chegada_futuro, DCMessagePosition.Bottom);
                        return false;
                    }
                }
                // With all four date and time fields filled, an arrival time earlier than the
                // departure time is rejected only on the same day. Across different days the times
                // are not compared.
                if (!this.ovTXT_DataSaida.Text.IsNullOrEmpty() && !ovTXT_DataChegada.Text.IsNullOrEmpty() && !this.ovTXT_HoraSaida.Text.IsNullOrEmpty() && !ovTXT_HoraChegada.Text.IsNullOrEmpty())
                {
                    DateTime hr_saida = Convert.ToDateTime(ovTXT_HoraSaida.Text, MobileContext.Instance.getDateTimeFormat());
                    DateTime hr_chegada = Convert.ToDateTime(ovTXT_HoraChegada.Text, MobileContext.Instance.getDateTimeFormat());
                    TimeSpan hora_saida = hr_saida.TimeOfDay;
                    TimeSpan hora_chegada = hr_chegada.TimeOfDay;

                    DateTime saida = Convert.ToDateTime(ovTXT_DataSaida.Text, MobileContext.Instance.getDateTimeFormat());

                    if (Convert.ToDateTime(ovTXT_DataChegada.Text, MobileContext.Instance.getDateTimeFormat()).CompareTo(saida) == 0 && hora_chegada.CompareTo(hora_saida) < 0)
                    {
                        DCUtils.MostraMensagem(Resource.String.atencao, Resource.String.atencao_data_hora_saida, DCMessagePosition.Bottom);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Verifica se campos obrigatórios estão nulos.
        /// </summary>
        public bool verificaCamposNulos()
        {
            // Checks run in order, and the first missing field shows its message and returns
            // false, so only one message appears at a time.
            if (profissional == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo_estilo, GetString(Resource.String.motorista)), DCMessagePosition.Bottom);
                return false;
            }

            if (veiculo == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo_estilo, GetString(Resource.String.veiculo)), DCMessagePosition.Bottom);
                return false;
            }

            // A checked requisition box waives the departure km, date and time. The km is required
            // only when its field is flagged as required.
            if (!CHK_Requisicao.Checked && ovTXT_KmSaida.attr_isRequired == true && this.ovTXT_KmSaida.Text.Trim().IsNullOrEmpty())
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo_estilo, GetString(Resource.String.km_saida)), DCMessagePosition.Bottom);
                return false;
            }
            
            if (!CHK_Requisicao.Checked && ovTXT_DataSaida.Text.IsNullOrEmpty())
            { 
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo, GetString(Resource.String.data_saida)), DCMessagePosition.Bottom);
                return false;
            }

            try
            {
                //Caso parametro "EXIBIR_HORA" esteja inativo, data/hora de saída não deve ser obrigatório.
                if (!CHK_Requisicao.Checked)
                {
                    // The departure time is required only when EXIBIR_HORA is null or "1". If the
                    // parameter lookup throws, the requirement is skipped.
                    if (DataUtils.GetParameterValue("EXIBIR_HORA", CRM.DAO.Contexto.Instance.IDFilial, true) == null || DataUtils.GetParameterValue("EXIBIR_HORA", CRM.DAO.Contexto.Instance.IDFilial, true).Equals("1"))
                    {
                        if (ovTXT_HoraSaida.Text.IsNullOrEmpty())
                        {
                            DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo, GetString(Resource.String.hora_saida)), DCMessagePosition.Bottom);
                            return false;
                        }
                    }
                }
            }
            catch
            {
                //Não faz nada
            }

            // With a requisition the trip type is not required, so the method returns here.
            if (CHK_Requisicao.Checked)
                return true;
            //Correção para falha de carregamento dos Tipos de Pavimentação.
            if (RegraViagem.viagem != null && listTipoPavimentacao != null && listTipoPavimentacao.Count == 0)
                RegraViagem.viagem.idTabelaKmViagem = null;
            // The trip type is required when the trip references a km table or an arrival km is
            // typed. The line above clears idTabelaKmViagem when the pavement list is empty, so an
            // empty list alone does not demand a trip type.
            if ((RegraViagem.viagem != null && RegraViagem.viagem.idTabelaKmViagem != null) || !this.ovTXT_KmChegada.Text.IsNullOrEmpty())
            {
                if (tipoViagem == null)
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.erro_campo_nulo_estilo, GetString(Resource.String.tipo_viagem)), DCMessagePosition.Bottom);
                    // The combo is enabled again so that the user can pick the missing trip type.
                    this.ovCMB_TipoViagem.Enabled = true;
                    return false;
                }
            }
            

            return true;
        }
    }
}
