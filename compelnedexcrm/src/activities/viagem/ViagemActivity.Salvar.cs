/*
 * Validates the trip form and saves the trip held in RegraViagem.viagem. Salvar drives the
 * process: it checks the arrival-date rule for new trips, runs ValidarRegras, checks service
 * attendances and expenses against the trip interval, and persists the trip only when
 * AlterouRegistro finds a difference or a requisition close or cancel is requested. It then saves
 * the "lei do bem" allocations of each expense in one transaction, corrects values, and may
 * approve the trip against its requisition. The helpers read the same shared state: the form
 * fields, veiculo, tipoViagem and RegraViagem.viagem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;
using Java.Lang;
using Java.Util;

using CRM.DAO.interfaces;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Viagem = com.pelnedex.crm.domain.viagem.Viagem;
using DespesaViagem = com.pelnedex.crm.domain.despesaviagem.DespesaViagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity
    {
        #region Test
        /// <summary>
        /// Returns true at the first difference between the form and the trip in
        /// RegraViagem.viagem. Salvar uses the result to decide whether the trip itself must be
        /// written.
        /// </summary>
        private bool AlterouRegistro()
        {
            // The alterouRegistros flag counts as a change without comparing any field.
            if (alterouRegistros)
                return true;

            // A missing trip, one without an id, or one already flagged alterado or novo counts as
            // changed. Returning here also guarantees that idViagem has a value for the ocupantes
            // lookup below.
            if (RegraViagem.viagem == null || (RegraViagem.viagem.idViagem == null || RegraViagem.viagem.alterado | RegraViagem.viagem.novo)) return true;

            // Fields are compared in parsed form. Dates go through ParseDateTime and km values
            // through ToDecimal. Texts are trimmed, and a null stored value counts as empty. An
            // empty arrival hour matches only a null stored hour. The vehicle is compared by id,
            // which is null when no vehicle is selected.
            if (!(ovTXT_DataSaida.Text.ParseDateTime().Equals(RegraViagem.viagem.dataSaida)) ||
                !(ovTXT_DataChegada.Text.ParseDateTime().Equals(RegraViagem.viagem.dataChegada)) ||
                !(ovTXT_HoraSaida.Text.Equals(RegraViagem.viagem.horaSaida)) ||
                (ovTXT_HoraChegada.Text.IsNullOrEmpty() && RegraViagem.viagem.horaChegada != null) ||
                (!ovTXT_HoraChegada.Text.IsNullOrEmpty() && !(ovTXT_HoraChegada.Text.Equals(RegraViagem.viagem.horaChegada))) ||
                !ovTXT_KmSaida.Text.ToDecimal().Equals(RegraViagem.viagem.kmSaida) ||
                !ovTXT_KmChegada.Text.ToDecimal().Equals(RegraViagem.viagem.kmChegada) ||
                !(ovTXT_Observacao.Text.Trim().Equals(RegraViagem.viagem.observacao ?? string.Empty)) ||
                !((veiculo?.idVeiculo).Equals(RegraViagem.viagem.idVeiculo)) ||
                !(ovTXT_Origem.Text.Trim().Equals(RegraViagem.viagem.origem ?? string.Empty)) ||
                !(ovTXT_Destino.Text.Trim().Equals(RegraViagem.viagem.destino ?? string.Empty)) ||
                !(ovTXT_KmTotal.Text.ToDecimal().Equals(RegraViagem.viagem.kmTotal)))
                return true;

            // A selected type with id 0 means no type, so it differs from any stored type.
            // Otherwise the ids must match. No selection differs from any stored type.
            if (tipoViagem != null)
            {
                if (tipoViagem.idTipoViagem == 0 && RegraViagem.viagem.idTipoViagem.HasValue)
                    return true;
                if (tipoViagem != null && !tipoViagem.idTipoViagem.Equals(RegraViagem.viagem.idTipoViagem))
                    return true;
            }
            else if (RegraViagem.viagem.idTipoViagem.HasValue)
            {
                return true;
            }

            // Occupants are compared as sets of checked ids, persisted versus in memory, so order
            // and duplicates are ignored. Example: stored {1,2} and form {2,3} give 3 as an extra
            // id, so the result is true.
            var ocupantes = ViagemRepository.Instance.FindOcupantes(RegraViagem.viagem.idViagem.Value).Where(o => o.Checked).ToList();
            var multiOcupantes = RegraViagem.Ocupantes.Where(o => o.Checked == true).ToList();

            if (multiOcupantes.Select(o => o.Id).Except(ocupantes.Select(o => o.Id)).Count() > 0 ||
                      ocupantes.Select(o => o.Id).Except(multiOcupantes.Select(o => o.Id)).Count() > 0)
                return true;

            return false;
        }

        /// <summary>
        /// The destination is required when configuration VIAGEM_OBRIGAR_DESTINO is "1". Otherwise
        /// it follows the selected trip type's requerComplemento, and it is optional when no type
        /// is selected.
        /// </summary>
        private void VerificaObrigatoriedadeDestino()
        {
            var configuracao = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.VIAGEM_OBRIGAR_DESTINO);

            if (configuracao?.Valor == "1")
                ovTXT_Destino.attr_isRequired = true;
            else if (tipoViagem != null)
                if (tipoViagem.requerComplemento)
                    ovTXT_Destino.attr_isRequired = true;
                else
                    ovTXT_Destino.attr_isRequired = false;
            else
                ovTXT_Destino.attr_isRequired = false;
        }
        /// <summary>
        /// Only a new trip (RegraViagem.viagem null) is limited by date; an existing trip always
        /// passes.
        /// </summary>
        private bool validaDataSaida()
        {
            if (RegraViagem.viagem == null)
            {

                // limite comes from configuration LIMITE_DIAS_CRIACAO_VIAGEM, or else from the
                // branch parameter of the same name. A parse failure is swallowed and leaves 0,
                // and 0 turns the check off.
                int limite = 0;

                try
                {
                    var valor = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.LIMITE_DIAS_CRIACAO_VIAGEM)?.Valor;
                    if (string.IsNullOrEmpty(valor))
                    {
                        var param = DataUtils.GetParameterValue("LIMITE_DIAS_CRIACAO_VIAGEM", Contexto.Instance.IDFilial, true);
                        if (!string.IsNullOrEmpty(param))
                            limite = Convert.ToInt32(param);
                    }
                    else
                        limite = Convert.ToInt32(valor);
                }
                catch { }

                if (limite == 0)
                    return true;

                // The reference day is the trip's registration date when one is set, otherwise the
                // current date from Contexto.
                var DtHoje = dataCadastroViagem.HasValue ? dataCadastroViagem.Value.Date : Contexto.Instance.DataHoraAtual.Date;

                // The allowed window runs from limite days before to limite-1 days after the
                // reference day. Example: limite 3 and reference day the 10th allow the 7th
                // through the 12th.
                var maxDataPermitida = DtHoje.AddDays(limite - 1);

                var minDataPermitida = DtHoje.AddDays(limite * -1);

                var DataSaida = ovTXT_DataSaida.Text.ParseDateTime();

                // An empty or unparsable departure date is not rejected here.
                if (DataSaida == null)
                    return true;

                if (DataSaida < minDataPermitida || DataSaida > maxDataPermitida)
                {
                    DCUtils.MostraMensagem(string.Empty,
                        string.Format(GetString(Resource.String.val_permitir_somente_dias),
                                      minDataPermitida.ToShortDateString(), maxDataPermitida.ToShortDateString()));
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Rejects km ranges that overlap other trips of the same vehicle; with no vehicle
        /// selected, the check passes.
        /// </summary>
        private bool validaIntercalacao()
        {
            if (veiculo != null)
            {
                // When editing, the trip itself is filtered out so its own range is not reported
                // as an overlap.
                List<Viagem> viagens = RegraViagem.viagem != null ? viagemDAO.findViagensPorVeiculo(veiculo.idVeiculo).Where(x => !(x.idViagem == RegraViagem.viagem.idViagem)).ToList() : viagemDAO.findViagensPorVeiculo(veiculo.idVeiculo);

                // The first pass compares the stored km range of the current trip, not the typed
                // one. It only runs when both the current trip and the other trip have an arrival
                // km.
                if (RegraViagem.viagem != null)
                {
                    foreach (Viagem viag in viagens)
                    {
                        if (RegraViagem.viagem.kmChegada != null)
                        {
                            if (viag.kmChegada != null)
                            {
                                if (DCUtils.VerificaIntercalacoesKm((decimal)RegraViagem.viagem.kmSaida, (decimal)RegraViagem.viagem.kmChegada, (decimal)viag.kmSaida, (decimal)viag.kmChegada))
                                {
                                    DCUtils.MostraMensagem(string.Empty, Resource.String.txt_kmIntercalado);
                                    return false;
                                }
                            }
                        }
                    }
                }

                // The second pass uses the typed km values, and only when both parse. Other trips
                // without both km values are skipped.
                if (ovTXT_KmSaida.Text.ToDecimal().HasValue)
                {
                    if (ovTXT_KmChegada.Text.ToDecimal().HasValue)
                    {
                        foreach (Viagem viag in viagens)
                        {
                            if (viag.kmSaida != null)
                            {
                                if (viag.kmChegada != null)
                                {
                                    if (DCUtils.VerificaIntercalacoesKm((decimal)ovTXT_KmSaida.Text.ToDecimal(), (decimal)ovTXT_KmChegada.Text.ToDecimal(), (decimal)viag.kmSaida, (decimal)viag.kmChegada))
                                    {
                                        DCUtils.MostraMensagem(string.Empty, Resource.String.txt_kmIntercalado);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Each saved expense's kmAtual must lie between the typed departure km and, when given,
        /// the arrival km. The check is skipped for an unsaved trip or an empty departure km. A
        /// null kmAtual makes both lifted comparisons false, so that expense passes.
        /// </summary>
        private bool ValidaDespesaKmMaiorKMChegada()
        {
            decimal? kmSaida = ovTXT_KmSaida.Text.ToDecimal();
            if (kmSaida == null || RegraViagem.viagem == null || RegraViagem.viagem.idViagem == null) return true;
            var despesasViagem = viagemDAO.findDespesasViagem((long)RegraViagem.viagem.idViagem);
            foreach (var despesa in despesasViagem)
            {
                if ((despesa.kmAtual < ovTXT_KmSaida.Text.ToDecimal())
                    || (ovTXT_KmChegada.Text.ToDecimal() != null && (despesa.kmAtual > ovTXT_KmChegada.Text.ToDecimal())))
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.val_km_maior_entre_saida_chegada);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Salva ou atualiza os dados da Viagem.
        /// </summary>
        private bool Salvar(bool validarServico = false, bool? requisicaoFechada = null, bool? requisicaoCancelada = null, bool salvarDependentes = true, bool validarDespesas = false)
        {
            // A new trip with no requisition, when attendance is mandatory and the user may
            // include attendances, cannot be saved if an arrival date is already filled.
            if (novo && !CHK_Requisicao.Checked && atendimentoObrigatorio && DCItemMenuPocket.getItensMenuPermissao(DCPermissao.INCLUIR_ATENDIMENTO_SERVICO))
                if (!ovTXT_DataChegada.Text.IsNullOrEmpty())
                {
                    DCUtils.MostraMensagem(string.Empty, "Não é permitido cadastrar uma nova Viagem quando ela já possuir Data/Hora chegada.");
                    return false;
                }

            AjustaHora();
            try
            {
                ovParent.RequestFocus();

                // Any failure in ValidarRegras stops the save before anything is written.
                if (!ValidarRegras(false, validarServico, true, validarDespesas))
                    return false;

                // These checks apply only to trips not tied to a requisition. Item1 signals that
                // attendances fall outside the departure–arrival interval, and Item2 carries the
                // message to show.
                if (!CHK_Requisicao.Checked)
                {
                    var validaAtendimentoFora = RegraViagem.TemAtendimentosForaDoIntervalo(ovTXT_DataSaida.Text
                        , ovTXT_HoraSaida.Text
                        , ovTXT_HoraChegada.Text
                        , ovTXT_DataChegada.Text
                        );

                    if (validaAtendimentoFora.Item1)
                    {
                        DCUtils.MostraMensagem(string.Empty, validaAtendimentoFora.Item2);
                        return false;
                    }

                    // Expense dates and hours are checked only when validarServico is set and the
                    // user has the INCLUIR_DESPESA permission. The single & evaluates both
                    // operands.
                    if (DCItemMenuPocket.getItensMenuPermissao(DCPermissao.INCLUIR_DESPESA) & validarServico)
                        if (!validaDataHoraDespesas())
                            return false;
                }

                // Defaults to success so that dependents are still saved when the trip itself is
                // unchanged.
                Tuple<bool, string> returnValue = new Tuple<bool, string>(true, null);

                // The trip row is written only when the form changed or a requisition close or
                // cancel is requested.
                if (AlterouRegistro() || (requisicaoFechada != null && requisicaoFechada.Value) || (requisicaoCancelada != null && requisicaoCancelada.Value))
                {
                    Log("#Viagem| Alterou Registo de viagem!");

                    if (!CHK_Requisicao.Checked && !ValidaDespesaKmMaiorKMChegada())
                        return false;

                    // Form values are copied into RegraViagem.viagem, and alterado is set before
                    // SalvarOuAtualizar runs.
                    AssociaValoresCampos(requisicaoFechada, requisicaoCancelada);

                    RegraViagem.viagem.alterado = true;

                    returnValue = RegraViagem.SalvarOuAtualizar(RegraViagem.viagem);

                    // The result message is shown whether or not the save succeeded.
                    DCUtils.MostraMensagem(string.Empty, returnValue.Item2);
                }

                // Dependents are processed only if the trip save succeeded or was skipped.
                if (salvarDependentes && returnValue.Item1)
                {
                    returnValue = RegraViagem.SalvarOuAtualizarDependentes(() =>
                  {
                      // For each non-deleted expense, persisted allocations marked deleted are
                      // removed and the remaining ones are saved with the expense's current id.
                      // All of this happens in one transaction, and any exception rolls it all
                      // back and returns the exception message.
                      using (var transaction = Contexto.Util.TransactionDBNewInstance())
                      {
                          try
                          {
                              transaction.BeginTransaction();

                              var DespesaLeiDoBemBO = new DespesaLeiDoBemBO(transaction);

                              RegraViagem.viagem.listDespesaViagem.Where(x => !x.excluido).ForEach(despesa =>
                                  {
                                      despesa.listLeiDoBemDespesaViagem?.Where(x => x.excluido && !x.novo).ForEach(l =>
                                          {
                                              DespesaLeiDoBemBO.Excluir(l.IDDespesaLeiDoBem);
                                          });

                                      despesa.listLeiDoBemDespesaViagem?.Where(x => !x.excluido).ForEach(l =>
                                          {
                                              DespesaLeiDoBemBO.Salvar(new DespesaLeiDoBem
                                              {
                                                  IDDespesaLeiDoBem = l.IDDespesaLeiDoBem,
                                                  IDDespesaViagem = despesa.idDespesaViagem,
                                                  IDParceiro = l.IDParceiro,
                                                  IDServicoAtendimento = l.IDServicoAtendimento,
                                                  Percentual = l.Percentual,
                                                  Valor = l.Valor,
                                              });
                                          });
                                  });

                              transaction.Commit();

                              // The expense list is cleared only after a commit; after a rollback
                              // it stays in memory.
                              RegraViagem.viagem.listDespesaViagem = null;

                              return new Tuple<bool, string>(true, string.Empty);
                          }
                          catch (System.Exception ex)
                          {
                              transaction.Rollback();
                              return new Tuple<bool, string>(false, ex.Message);
                          }
                      }
                  });

                    // This runs with idViagem.Value even when the dependent save failed, so the
                    // trip must already have an id at this point.
                    viagemDAO.corrigeValor(RegraViagem.viagem.idViagem.Value);

                    if (!string.IsNullOrEmpty(returnValue.Item2))
                    {
                        DCUtils.MostraMensagem(string.Empty, returnValue.Item2);
                    }

                    // Approval is attempted only for a trip that has an id, a linked requisition
                    // and both dates. It also needs either both km values or no vehicle (null or
                    // 0).
                    if (RegraViagem.viagem.idViagem != null && RegraViagem.viagem.idViagemRequisicao != null && RegraViagem.viagem.dataSaida != null && RegraViagem.viagem.dataChegada != null &&
                        ((RegraViagem.viagem.kmChegada != null && RegraViagem.viagem.kmSaida != null) || RegraViagem.viagem.idVeiculo == null || RegraViagem.viagem.idVeiculo == 0))
                    {
                        var DespesasDaViagem = ViagemRepository.Instance.findDespesasViagem(RegraViagem.viagem.idViagem.Value);
                        var DespesasDaRequisicao = ViagemRepository.Instance.findDespesasViagem((long)RegraViagem.viagem.idViagemRequisicao);
                        // The trip is approved only when every trip expense appears in the
                        // requisition and the amounts fit the requisition values. Otherwise the
                        // violation message is shown, but the save still counts as successful.
                        var despesasCheckadas = DespesasDaViagemEstaoNaRequisicao(DespesasDaViagem, DespesasDaRequisicao.Select(o => o.idDespesa).ToList());
                        var valorDefinido = DespesasDaViagemEstaoDentroDoValorDaRequisicao(DespesasDaViagem,DespesasDaRequisicao);

                        if (despesasCheckadas && valorDefinido)
                        {
                            var tipoDeAprovador = ViagemRepository.Instance.GetTipoAprovadorViagem(RegraViagem.viagem.idViagemRequisicao.Value);
                            var idAprovacao = ViagemRepository.Instance.AprovarViagemPorRequisicao(RegraViagem.viagem.idViagem.Value, tipoDeAprovador.IDTipoDeAprovador, tipoDeAprovador.IDUsuario);
                            // An id of zero or less means approval failed; the message is shown,
                            // but the return value is not affected.
                            if (idAprovacao <= 0)
                            {
                                DCUtils.MostraMensagem(string.Empty, "Não foi possível aprovar a Viagem.");
                            }
                        }
                        else
                        {
                            DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.despesa_violacao));
                        }
                    }

                    // alterado is reset after the dependents are processed, whether or not they
                    // succeeded.
                    RegraViagem.viagem.alterado = false;

                    if (!returnValue.Item1)
                        return false;
                }

                // A trip that still has no id is reported as not saved.
                if (RegraViagem.viagem.idViagem == null)
                    return false;

                // The flag is set only on the path that reaches the end of the save.
                flagVerificaServAtend = true;

                return returnValue.Item1;
            }
            catch (System.Exception ex)
            {
                // Any exception is sent to insights, shown to the user and returns false.
                // RegraViagem.viagem may already hold the copied form values at that point.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when every trip expense's idDespesa is in the requisition's id list. An
        /// empty trip list gives true.
        /// </summary>
        private bool DespesasDaViagemEstaoNaRequisicao(List<DespesaViagem> DespesasDaViagem, List<long> DespesasDaRequisicao)
        {
            foreach (var despesa in DespesasDaViagem)
            {
                if (!DespesasDaRequisicao.Contains(despesa.idDespesa))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
