/*
 * Persists a trip and everything attached to it to the device store, sending each record to its
 * own rule or repository class, and offers checks used while the trip is edited. SalvarOuAtualizar
 * inserts or updates the trip row itself. SalvarOuAtualizarDependentes then walks the static
 * viagem's expenses (with attachments and allocations), service links, services and advances, and
 * the Atendimento overload walks each service's child collections. Only items flagged novo,
 * alterado or excluido are written, the first failure stops the walk, and a fully processed list
 * is set to null so its flags are not replayed. State is shared through static fields here and in
 * RegraAtendimento and RegraParceiro, and results travel as Tuple<bool, string> pairs of success
 * and message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.parceiro;

using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.domain.adiantamentoviagem;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.planosafra;
using com.pelnedex.crm.arquitetura.regras.insumo;
using com.pelnedex.crm.arquitetura.regras.planocultivo;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.regras.questionario;
using com.pelnedex.crm.arquitetura.regras.colheita;
using com.pelnedex.crm.arquitetura.regras.vistoria;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.arquitetura.regras.recomendacao;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.arquitetura.regras.insumoaplicado;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.arquitetura.regras.viagem
{
    /// <summary>
    /// Keeps the trip being edited in static fields, so the process has exactly one shared trip and
    /// one occupant list at a time, and every method below reads and writes that same state.
    /// </summary>
    public class RegraViagem
    {
        private static ViagemRepository _repViagem = ViagemRepository.Instance;
        private static AtendimentoRepository _repAtendimento = AtendimentoRepository.Instance;
        private static int _bloqueiaViagemDias = 0;
        /// <summary>
        /// The trip under edit. The dependents save, the link helpers, AlterouRegistros and the
        /// interval checks all read it, and LimparMemoria sets it to null, so it must be loaded
        /// before those methods run.
        /// </summary>
        public static domain.viagem.Viagem viagem = new domain.viagem.Viagem();
        /// <summary>
        /// Occupants sent with both the insert and the update in SalvarOuAtualizar. Because the
        /// list is static, it must hold the occupants of the trip being saved before that call.
        /// </summary>
        public static List<IMultiSeletor> Ocupantes = new List<IMultiSeletor>();
        public static bool viagem_aguardando_aprovacao = false;

        /// <summary>
        /// The parameter shadows the static viagem field, so every viagem read in this method
        /// refers to the argument, while Ocupantes still comes from the static list. Returns (true,
        /// null) on success or (false, exception message) on failure.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(domain.viagem.Viagem viagem)
        {
            Tuple<bool, string> retorno = new Tuple<bool, string>(true, null);
            try
            {

                // A missing id reads as 0 through GetValueOrDefault, so a trip whose idViagem is
                // null or 0, or that is flagged novo, takes the insert path. Any other id is
                // updated.
                if (viagem.idViagem.GetValueOrDefault() == 0 || viagem.novo)
                {
                    //Insert
                    DCConsoleLog.Log("#Viagem| Insert viagem");

                    // The repository's return value becomes the trip's id, which the pavement save
                    // below and later dependent saves need. Arrival coordinates are sent only when
                    // an arrival km exists, so a trip that is still open is stored without an
                    // arrival point.
                    viagem.idViagem = _repViagem.insertViagem(
                        viagem.idUsuario,
                        (long)viagem.idVeiculo,
                        viagem.dataSaida,
                        viagem.dataChegada,
                        viagem.horaSaida,
                        viagem.horaChegada,
                        viagem.kmSaida,
                        viagem.kmChegada,
                        viagem.observacao,
                        viagem.valor,
                        viagem.origem,
                        viagem.destino,
                        viagem.latitude,
                        viagem.longitude,
                        viagem.kmChegada.HasValue ? viagem.latitudeChegada : null,
                        viagem.kmChegada.HasValue ? viagem.longitudeChegada : null,
                        viagem.idTipoViagem,
                        viagem.requisicao,
                        viagem.requisicaoFechada,
                        viagem.requisicaoCancelada,
                        viagem.idViagemRequisicao,
                        Ocupantes);

                    // Clearing novo makes a second call with the same object take the update path
                    // instead of inserting a second row.
                    viagem.novo = false;
                }
                else
                {
                    //Update
                    DCConsoleLog.Log("#Viagem| Update viagem");
                    // When latitudeChegada is set, or there is no arrival km, the arrival pair is
                    // sent as it is, possibly null. Otherwise the departure pair stands in.
                    // Example: kmChegada 120 with latitudeChegada null sends the departure
                    // latitude and longitude as the arrival point. Both choices test
                    // latitudeChegada only, so longitudeChegada follows the latitude's decision.
                    _repViagem.updateViagem(
                            viagem.idUsuario,
                            (long)viagem.idVeiculo,
                            viagem.dataSaida,
                            viagem.dataChegada,
                            viagem.horaSaida,
                            viagem.horaChegada,
                            viagem.kmSaida,
                            viagem.kmChegada,
                            viagem.observacao,
                            viagem.valor,
                            viagem.origem,
                            viagem.destino,
                            (viagem.latitudeChegada != null || !viagem.kmChegada.HasValue) ? viagem.latitudeChegada : viagem.latitude,
                            (viagem.latitudeChegada != null || !viagem.kmChegada.HasValue) ? viagem.longitudeChegada : viagem.longitude,
                            (long)viagem.idViagem,
                            viagem.idTipoViagem,
                            viagem.requisicao,
                            viagem.requisicaoFechada,
                            viagem.requisicaoCancelada,
                            viagem.idViagemRequisicao,
                            Ocupantes);

                    // Only on the update path: when the trip collects points and has an arrival
                    // km, the repository's km update runs for this trip id after the row itself
                    // has been written.
                    if (viagem.coletaPonto)
                    {
                        if (viagem.kmChegada.HasValue)
                        {
                            _repViagem.updateKmViagem((long)viagem.idViagem);
                        }
                    }

                }

                // Runs after either branch, so on insert the id returned by the repository is
                // already in place. Pavement types are saved only once an arrival km exists.
                if (viagem.kmChegada.HasValue)
                {
                    // Salva o tipo de pavimentação.
                    DCConsoleLog.Log("#Viagem| Salva Pavimanetação");
                    _repViagem.salvaPavimentacao((long)viagem.idViagem, viagem.listTipoPavimentacao);
                }
            }
            catch (Exception e)
            {
                // Any exception is reported through EnviaInsights and returned as a failure
                // carrying its message, instead of propagating to the caller.
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                DCConsoleLog.Log("#Viagem| Erro viagem: " + e.Message);
                return new Tuple<bool, string>(false, e.Message);
            }

            return retorno;
        }

        /// <summary>
        /// Saves the children of the static viagem in a fixed order: expenses with their
        /// attachments and allocations, then Callback, then service links, then services with their
        /// own children, then advances. viagem.idViagem must already hold the saved trip's id,
        /// because it is cast to long for each child and a null id throws into the catch. A failure
        /// returns at once with the failing result, and reaching the end always yields (true,
        /// null).
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizarDependentes(Func<Tuple<bool, string>> Callback)
        {
            Tuple<bool, string> result = null;
            try
            {

                //SalvarOuAtualizar
                if (viagem.listDespesaViagem != null)
                {
                    result = new Tuple<bool, string>(true, null);
                    // Attachments and allocations are visited only under expenses that are
                    // themselves flagged novo, alterado or excluido.
                    foreach (var desVia in viagem.listDespesaViagem.Where(s => s.novo || s.alterado || s.excluido))
                    {

                        // Deleting an expense also flags each of its attachments excluido, so the
                        // attachment loop below deletes them through RegraDespesaAnexo.
                        if (desVia.excluido)
                        {
                            result = RegraDespesaViagem.Excluir(desVia.idDespesaViagem);

                            if (desVia.listDespesaAnexo != null)
                            {
                                desVia.listDespesaAnexo.ForEach(s => s.excluido = true);
                            }
                        }
                        else
                        {
                            desVia.idViagem = (long)viagem.idViagem;
                            // New expenses reach the rule with id 0 and existing ones keep their
                            // id. The attachments and allocations below then take
                            // desVia.idDespesaViagem as it stands after this call.
                            desVia.idDespesaViagem = desVia.novo ? 0 : desVia.idDespesaViagem;
                            result = RegraDespesaViagem.SalvarOuAtualizar(desVia);
                        }

                        // Returning here leaves this expense's child lists untouched, so their
                        // flags, and those of later expenses, survive for another attempt.
                        if (!result.Item1)
                        {
                            return result;
                        }

                        if (desVia.listDespesaAnexo != null)
                        {
                            //Salva Anexos
                            foreach (var desAnx in desVia.listDespesaAnexo.Where(s => s.novo || s.alterado || s.excluido))
                            {
                                if (desAnx.excluido)
                                {
                                    result = RegraDespesaAnexo.Excluir(desVia.idDespesaViagem, desAnx.idDespesaAnexo);
                                }
                                else
                                {
                                    desAnx.idDespesaAnexo = desAnx.novo ? 0 : desAnx.idDespesaAnexo;
                                    // Each saved attachment is tied to its parent expense through
                                    // the expense id read after the expense save.
                                    desAnx.idDespesaViagem = desVia.idDespesaViagem;
                                    result = RegraDespesaAnexo.SalvarOuAtualizar(desAnx);

                                    if (!result.Item1)
                                    {
                                        return result;
                                    }
                                }

                            }
                            // Once the attachments have been walked the list is dropped, so
                            // AlterouRegistros and any later save no longer see these attachments.
                            desVia.listDespesaAnexo = null;
                        }

                        if (desVia.listRateioDespesaViagem != null)
                        {
                            // Allocations follow the same pattern as attachments and are keyed by
                            // IDDespesaViagem and IDRateioDespesaViagem.
                            foreach (var rateio in desVia.listRateioDespesaViagem.Where(s => s.novo || s.alterado || s.excluido))
                            {
                                if (rateio.excluido)
                                {
                                    result = RegraDespesaRateio.Excluir(desVia.idDespesaViagem, rateio.IDRateioDespesaViagem);
                                }
                                else
                                {
                                    rateio.IDRateioDespesaViagem = rateio.novo ? 0 : rateio.IDRateioDespesaViagem;
                                    rateio.IDDespesaViagem = desVia.idDespesaViagem;
                                    result = RegraDespesaRateio.SalvarOuAtualizar(rateio);

                                    if (!result.Item1)
                                    {
                                        return result;
                                    }
                                }
                            }
                            // Dropped like the attachment list once every flagged allocation has
                            // been handled.
                            desVia.listRateioDespesaViagem = null;
                        }
                        if (!result.Item1)
                        {
                            return result;
                        }
                    }

                    // Callback runs once, after every flagged expense has been handled, and only
                    // when the trip has an expense list at all. A failed callback stops before
                    // links, services and advances are touched.
                    result = Callback();

                    if (!result.Item1)
                    {
                        return result;
                    }
                }

                // Links between the trip and existing services. Excluded entries are unlinked and
                // the rest are linked, both through the repository because emMemoria keeps its
                // default of false. The empty name is not used on that path.
                if (viagem.listAtendimentoViagem != null)
                {

                    result = new Tuple<bool, string>(true, null);

                    foreach (var expVia in viagem.listAtendimentoViagem.Where(s => s.novo || s.alterado || s.excluido))
                    {
                        if (expVia.excluido)
                        {
                            result = RemoverVinculoAtendimento(expVia.idAtendimento);
                        }
                        else
                        {
                            result = AdicionarVinculoAtendimento(expVia.idAtendimento, "");

                            if (!result.Item1)
                            {
                                return result;
                            }
                        }
                    }

                    // Dropping the list after the pass keeps the links from being written again on
                    // the next save.
                    viagem.listAtendimentoViagem = null;
                }

                // Every service in this list is saved, whether flagged or not. Setting
                // originouDeViagem to false lets the overload's guard pass, so each service's
                // children are saved right after the service itself. This list is kept afterwards.
                if (viagem.listAtendimento != null)
                {
                    foreach (Atendimento exp in viagem.listAtendimento)
                    {
                        exp.originouDeViagem = false;
                        exp.idViagem = viagem.idViagem;
                        result = RegraAtendimento.SalvarOuAtualizar(exp, false);

                        if (!result.Item1)
                        {
                            return result;
                        }

                        result = SalvarOuAtualizarDependentes(exp);

                        if (!result.Item1)
                        {
                            return result;
                        }
                    }
                }

                // Advances: a deletion goes by idAdiantamento, while a save carries the trip id
                // and, for new items, idAdiantamentoViagem reset to 0.
                if (viagem.listAdiantamentoViagem != null)
                {

                    result = new Tuple<bool, string>(true, null);
                    foreach (var exp in viagem.listAdiantamentoViagem.Where(s => s.novo || s.alterado || s.excluido))
                    {
                        if (exp.excluido)
                        {
                            result = RegraAdiantamentoViagem.Excluir(exp.idAdiantamento);
                        }
                        else
                        {
                            exp.idViagem = (long)viagem.idViagem;
                            exp.idAdiantamentoViagem = exp.novo ? 0 : exp.idAdiantamentoViagem;
                            result = RegraAdiantamentoViagem.SalvarOuAtualizar(exp);
                        }

                        if (!result.Item1)
                        {
                            return result;
                        }
                    }

                    viagem.listAdiantamentoViagem = null;
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Problemas ao Salvar dependentes(SalvarOuAtualizarDependentes)");
                // Any exception ends the walk with a fixed message. Lists already set to null
                // before it stay null.
                return new Tuple<bool, string>(false, "Problemas ao Salvar dependentes");
            }

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Saves the child collections of one service. RegraAtendimento.ExistemDadosObrigatorios
        /// runs first, and a true first item from it aborts with its message as a failure. The
        /// lists are handled in this order: listServicoAtendimento, listPlanoDeInsumo,
        /// listPlanoPlantio, listPlantio, listQuestionario, listColheita, listRecomendacoes,
        /// listVistoria, listInsumoAplicado, then the partner's listLocal. Each list is set to null
        /// after a full pass, and the first failure returns at once.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizarDependentes(Atendimento atendimento)
        {
            Tuple<bool, string> result = null;
            try
            {

                result = RegraAtendimento.ExistemDadosObrigatorios(atendimento.idAtendimento, atendimento.idViagem);
                if (result.Item1)
                {
                    return new Tuple<bool, string>(false, result.Item2);
                }
                result = new Tuple<bool, string>(true, result.Item2);

                // Children are written only for a service that did not originate from a trip, or
                // one that has already saved its trip. Otherwise the method returns success
                // without touching them.
                if ((!atendimento.originouDeViagem) || (atendimento.jaSalvouViagem))
                {


                    if (atendimento.listServicoAtendimento != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salva Serviço de Atendimento
                        foreach (var saExp in atendimento.listServicoAtendimento.Where(s => s.novo || s.alterado || s.excluido || (s.listServicoAtendimentoImagem != null && s.listServicoAtendimentoImagem.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))
                        {
                            if (saExp.excluido)
                            {
                                result = RegraServicoAtendimento.Excluir((long)saExp.idServicoAtendimento, false, null);
                            }
                            else
                            {
                                if (saExp.novo || saExp.alterado || saExp.excluido)
                                {
                                    saExp.idAtendimento = atendimento.idAtendimento;
                                    result = RegraServicoAtendimento.SalvarOuAtualizar(saExp, false, saExp.novo);
                                }

                                // A failed service save stops the walk here, before its images are
                                // touched.
                                if (result.Item1)
                                {
                                    //Salva Imagem de Serviço de Atendimento
                                    if (saExp.listServicoAtendimentoImagem != null)
                                    {
                                        foreach (var imExp in saExp.listServicoAtendimentoImagem.Where(s => s.novo || s.alterado || s.excluido))
                                        {
                                            if (imExp.excluido)
                                            {
                                                result = RegraServicoAtendimentoImagem.Excluir((long)imExp.idServicoAtendimentoImagem, false);
                                            }
                                            else
                                            {
                                                imExp.idServicoAtendimento = saExp.idServicoAtendimento;
                                                // The third argument is the parent service's novo
                                                // flag, not the image's own flag.
                                                result = RegraServicoAtendimentoImagem.SalvarOuAtualizar(imExp, false, saExp.novo);

                                                if (!result.Item1)
                                                {
                                                    return result;
                                                }
                                            }
                                        }
                                    }
                                    saExp.listServicoAtendimentoImagem = null;
                                }
                                else
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listServicoAtendimento = null;
                    }

                    if (atendimento.listPlanoDeInsumo != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // Input plans use the same pattern: a plan with clear flags is still
                        // picked when one of its planned inputs changed.
                        foreach (var pdiExp in atendimento.listPlanoDeInsumo.Where(s => s.novo || s.alterado || s.excluido || (s.listInsumoPlanejado != null && s.listInsumoPlanejado.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))
                        {
                            if (pdiExp.excluido)
                            {
                                result = RegraPlanoSafra.Excluir(pdiExp.idPlanoDeInsumo);
                                // After a plan is deleted, and again after one is saved, the
                                // producer's productivity is recalculated when the plan's safra
                                // already has an occurrence or an inspection for this partner.
                                // PlanoDeInsumoRepository takes the partner id first and the safra
                                // id second, while SafraRepository further down takes them the
                                // other way round.
                                if (PlanoDeInsumoRepository.Instance.findSafraTemOcorrencia(atendimento.idParceiro, (long)pdiExp.idSafra) || PlanoDeInsumoRepository.Instance.findSafraTemVistoria(atendimento.idParceiro, (long)pdiExp.idSafra))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor((long)pdiExp.idSafra, atendimento.idParceiro);
                                }
                            }
                            else
                            {
                                if (pdiExp.novo || pdiExp.alterado)
                                {
                                    pdiExp.idAtendimento = atendimento.idAtendimento;
                                    result = RegraPlanoSafra.SalvarOuAtualizar(pdiExp, false, pdiExp.novo);
                                    if (PlanoDeInsumoRepository.Instance.findSafraTemOcorrencia(atendimento.idParceiro, (long)pdiExp.idSafra) || PlanoDeInsumoRepository.Instance.findSafraTemVistoria(atendimento.idParceiro, (long)pdiExp.idSafra))
                                    {
                                        OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor((long)pdiExp.idSafra, atendimento.idParceiro);
                                    }
                                }

                                // For a plan picked only because of its planned inputs, result
                                // still holds the earlier success, so those inputs are saved under
                                // the existing idPlanoDeInsumo.
                                if (result.Item1)
                                {
                                    if (pdiExp.listInsumoPlanejado != null)
                                    {
                                        foreach (var inpExp in pdiExp.listInsumoPlanejado.Where(s => s.novo || s.alterado || s.excluido))
                                        {
                                            if (inpExp.excluido)
                                            {
                                                result = RegraInsumo.Excluir(pdiExp.idPlanoDeInsumo, inpExp.idInsumoPlanejado);
                                            }
                                            else
                                            {
                                                // Planned inputs are tied to the plan through
                                                // idPlanoInsumo.
                                                inpExp.idPlanoInsumo = pdiExp.idPlanoDeInsumo;
                                                result = RegraInsumo.SalvarOuAtualizar(inpExp, false, inpExp.novo);

                                                if (!result.Item1)
                                                {
                                                    return result;
                                                }
                                            }
                                        }
                                    }
                                    pdiExp.listInsumoPlanejado = null;
                                }
                                else
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listPlanoDeInsumo = null;
                    }

                    if (atendimento.listPlanoPlantio != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salva Plano Plantio
                        foreach (var ppExp in atendimento.listPlanoPlantio.Where(s => s.novo || s.alterado || s.excluido || (s.croqui != null && s.croqui.listCroquiPonto != null && (s.croqui.excluido || s.croqui.listCroquiPonto.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0))))
                        {
                            if (ppExp.excluido)
                            {
                                result = RegraPlanoCultivo.Excluir(ppExp.idPlanoPlantio);
                            }
                            else
                            {
                                if (ppExp.novo || ppExp.alterado)
                                {
                                    ppExp.idAtendimento = atendimento.idAtendimento;
                                    result = RegraPlanoCultivo.SalvarOuAtualizar(ppExp, false, ppExp.novo);
                                }
                                if (result.Item1)
                                {
                                    //Salva Croqui padrão
                                    if (ppExp.croqui != null && ppExp.croqui.listCroquiPonto != null)
                                    {
                                        // A deleted croqui is removed as a whole, together with
                                        // its point table, and its points are not walked one by
                                        // one.
                                        if (ppExp.croqui.excluido)
                                        {
                                            result = RegraCroqui.Excluir(ppExp.croqui.idCroqui, ppExp.croqui.tableCroqui, ppExp.croqui.tableCroquiPonto);
                                        }
                                        else
                                        {
                                            foreach (var cqExp in ppExp.croqui.listCroquiPonto.Where(s => s.novo || s.alterado || s.excluido))
                                            {
                                                if (cqExp.excluido)
                                                {
                                                    result = RegraCroqui.ExcluirCroquiPonto(cqExp.idCroqui, cqExp.idCroquiPonto, cqExp.tableCroquiPonto);
                                                }
                                                else
                                                {
                                                    // Each saved point gets idCroqui set to the plan's
                                                    // idPlanoPlantio.
                                                    cqExp.idCroqui = ppExp.idPlanoPlantio;
                                                    result = RegraCroqui.SalvarOuAtualizarCroquiPonto(cqExp, false, cqExp.novo);

                                                    if (!result.Item1)
                                                    {
                                                        return result;
                                                    }
                                                }
                                            }
                                        }
                                        // The croqui reference is dropped only when it had a point
                                        // list. A croqui without one stays on the plan.
                                        ppExp.croqui = null;
                                    }
                                }
                                else
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listPlanoPlantio = null;
                    }


                    if (atendimento.listPlantio != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salva Plantio
                        foreach (var ppExp in atendimento.listPlantio.Where(s => s.novo || s.alterado || s.excluido))
                        {
                            if (ppExp.excluido)
                            {
                                result = RegraPlantio.Excluir((long)ppExp.idPlantio);
                                if (SafraRepository.Instance.findSafraTemOcorrencia(ppExp.idSafra, atendimento.idParceiro) || SafraRepository.Instance.findSafraTemVistoria(ppExp.idSafra, atendimento.idParceiro))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(ppExp.idSafra, atendimento.idParceiro);
                                }
                            }
                            else
                            {
                                ppExp.idAtendimento = atendimento.idAtendimento;
                                result = RegraPlantio.SalvarOuAtualizar(ppExp, false, ppExp.novo);
                                if (SafraRepository.Instance.findSafraTemOcorrencia(ppExp.idSafra, atendimento.idParceiro) || SafraRepository.Instance.findSafraTemVistoria(ppExp.idSafra, atendimento.idParceiro))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(ppExp.idSafra, atendimento.idParceiro);
                                }

                                if (!result.Item1)
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listPlantio = null;
                    }



                    // Questionnaires, harvests and recommendations below follow one pattern:
                    // delete the flagged ones, stamp the service id on the rest and save them, and
                    // return on the first failed save.
                    if (atendimento.listQuestionario != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salva Questionario Aplicado
                        foreach (var qstExp in atendimento.listQuestionario.Where(s => s.novo || s.alterado || s.excluido))
                        {
                            if (qstExp.excluido)
                            {
                                result = RegraQuestionarioAplicado.Excluir((long)qstExp.idQuestionarioAplicado, false);
                            }
                            else
                            {
                                qstExp.idAtendimento = atendimento.idAtendimento;
                                result = RegraQuestionarioAplicado.SalvarOuAtualizar(qstExp, false);

                                if (!result.Item1)
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listQuestionario = null;
                    }


                    if (atendimento.listColheita != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salva Colheita
                        foreach (var colExp in atendimento.listColheita.Where(s => s.novo || s.alterado || s.excluido))
                        {
                            if (colExp.excluido)
                            {
                                result = RegraColheita.Excluir((long)colExp.idColheita);
                            }
                            else
                            {
                                colExp.idAtendimento = atendimento.idAtendimento;
                                result = RegraColheita.SalvarOuAtualizar(colExp, false, colExp.novo);

                                if (!result.Item1)
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listColheita = null;
                    }


                    if (atendimento.listRecomendacoes != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        //Salvar recomendação
                        foreach (var recExp in atendimento.listRecomendacoes.Where(s => s.novo || s.alterado || s.excluido))
                        {
                            if (recExp.excluido)
                            {
                                result = RegraRecomendacao.Excluir((long)recExp.idRecomendacao);
                            }
                            else
                            {
                                recExp.idAtendimento = atendimento.idAtendimento;
                                result = RegraRecomendacao.SalvarOuAtualizar(recExp, false, recExp.novo);
                                if (!result.Item1)
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listRecomendacoes = null;
                    }


                    //Salva Vistoria
                    if (atendimento.listVistoria != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // Inspections are also picked for image changes, and here a change of
                        // order alone (alteradoOrdem) counts, so reordered images are written too.
                        foreach (var vtExp in atendimento.listVistoria.Where(s => s.novo || s.alterado || s.excluido || (s.listVistoriaImagem != null && s.listVistoriaImagem.Where(s2 => s2.novo || s2.alterado || s2.excluido || s2.alteradoOrdem).Count() > 0)))
                        {
                            if (vtExp.excluido)
                            {
                                result = RegraVistoria.Excluir((long)vtExp.idVistoria, false);
                            }
                            else
                            {
                                // An inspection picked only for its images skips its own save and
                                // keeps the previous result.
                                if (vtExp.novo || vtExp.alterado)
                                {
                                    vtExp.idAtendimento = atendimento.idAtendimento;
                                    result = RegraVistoria.SalvarOuAtualizar(vtExp, false, vtExp.novo);

                                    if (!result.Item1)
                                    {
                                        return result;
                                    }
                                }

                                if (result.Item1)
                                {
                                    if (vtExp.listVistoriaImagem != null)
                                    {
                                        foreach (var vimgExp in vtExp.listVistoriaImagem.Where(s => s.novo || s.alterado || s.excluido || s.alteradoOrdem))
                                        {
                                            if (vimgExp.excluido)
                                            {
                                                result = RegraVistoriaImagem.Excluir((long)vimgExp.idVistoriaImagem, false);
                                            }
                                            else
                                            {
                                                // Images take the inspection's id as it stands after
                                                // the inspection save.
                                                vimgExp.idVistoria = vtExp.idVistoria;
                                                result = RegraVistoriaImagem.SalvarOuAtualizar(vimgExp, false, vimgExp.novo);

                                                if (!result.Item1)
                                                {
                                                    return result;
                                                }
                                            }
                                        }
                                    }
                                    vtExp.listVistoriaImagem = null;
                                }
                                else
                                {
                                    return result;
                                }
                            }


                        }
                        atendimento.listVistoria = null;
                    }

                    //Salva Insumo Aplicado
                    if (atendimento.listInsumoAplicado != null)
                    {
                        result = new Tuple<bool, string>(true, null);
                        // Applied inputs follow the same pattern, through the lowercase fields
                        // idatendimento and idinsumoaplicado.
                        foreach (var insapExp in atendimento.listInsumoAplicado.Where(s => s.novo || s.alterado || s.excluido))
                        {
                            if (insapExp.excluido)
                            {
                                result = RegraInsumoAplicado.Excluir(insapExp.idinsumoaplicado);
                            }
                            else
                            {
                                insapExp.idatendimento = atendimento.idAtendimento;
                                result = RegraInsumoAplicado.SalvarOuAtualizar(insapExp, false, insapExp.novo);
                                if (!result.Item1)
                                {
                                    return result;
                                }
                            }
                        }
                        atendimento.listInsumoAplicado = null;
                    }

                    //Salvar Local
                    if (RegraParceiro.parceiro.listLocal != null)
                    {
                        foreach (var lExp in RegraParceiro.parceiro.listLocal.Where(s => s.novo || s.alterado))
                        {
                            // Comma decimal separators are turned into dots, so "-23,5" becomes
                            // "-23.5". Null or empty coordinates are left as they are.
                            if (!lExp.latitude.IsNullOrEmpty())
                            lExp.latitude = lExp.latitude.Replace(",", ".");
                            if (!lExp.longitude.IsNullOrEmpty())
                            lExp.longitude = lExp.longitude.Replace(",", ".");
                            lExp.idParceiro = atendimento.idParceiro;
                            result = RegraLocal.SalvarOuAtualizar(lExp, false, lExp.novo);
                            if (!result.Item1)
                            {
                                return result;
                            }

                        }
                        RegraParceiro.parceiro.listLocal = null;
                    }


                }

            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Problemas ao Salvar dependentes(SalvarOuAtualizarDependentes)");
                return new Tuple<bool, string>(false, "Problemas ao Salvar dependentes");
            }

            // Also returned when the guard above skipped every child list.
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Unlinks a service from the trip. With emMemoria false, the repository call decides
        /// success. With emMemoria true, the matching entry in viagem.listAtendimentoViagem is only
        /// flagged excluido, so the next SalvarOuAtualizarDependentes performs the repository
        /// unlink. A missing list, no matching id, or a false result from the repository gives
        /// (false, "Registro não encontrado").
        /// </summary>
        public static Tuple<bool, string> RemoverVinculoAtendimento(long idAtendimento, bool emMemoria = false)
        {
            string msg = "Registro não encontrado";
            bool sucesso = false;
            try
            {
                if (!emMemoria)
                {
                    sucesso = _repViagem.updateAtendimentoViagem(idAtendimento);
                }
                else
                {
                    if (viagem.listAtendimentoViagem != null)
                    {
                        Atendimento findByKey = viagem.listAtendimentoViagem.Where(s => s.idAtendimento == idAtendimento).FirstOrDefault();
                        sucesso = findByKey != null;
                        if (sucesso)
                        {
                            findByKey.excluido = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método RemoverVinculoAtendimento");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(sucesso, sucesso == false ? msg : null);
        }


        /// <summary>
        /// Links a service to the trip. Without emMemoria the link is written at once under the
        /// static trip's id. With it, any entry with the same id is replaced by a new one flagged
        /// novo and the list is re-sorted by id. For example, ids 7 and 3 plus 5 become 3, 5, 7,
        /// and adding 3 again leaves one entry 3 flagged novo. The in-memory path needs
        /// listAtendimentoViagem to exist; if it does not, the exception is returned as a failure.
        /// </summary>
        public static Tuple<bool, string> AdicionarVinculoAtendimento(long idAtendimento, string parceiro_nome, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    _repAtendimento.vinculaViagemAtendimento((long)viagem.idViagem, idAtendimento);
                }
                else
                {
                    // When no entry matches, FirstOrDefault yields null and List.Remove simply
                    // returns false, so the add goes ahead.
                    viagem.listAtendimentoViagem.Remove(viagem.listAtendimentoViagem.Where(s => s.idAtendimento == idAtendimento).FirstOrDefault());
                    viagem.listAtendimentoViagem.Add(new Atendimento()
                    {
                        idAtendimento = idAtendimento,
                        parceiro_nome = parceiro_nome,
                        novo = true
                    });
                    // OrderBy builds a new list, which replaces the one held by the trip.
                    viagem.listAtendimentoViagem = viagem.listAtendimentoViagem.OrderBy(s => s.idAtendimento).ToList();
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método AdicionarVinculoAtendimento");
                return new Tuple<bool, string>(false, e.Message);
            }

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Reports whether the trip's expense tree has unsaved changes. It checks the expenses
        /// themselves, then each one's attachments, allocations and listLeiDoBemDespesaViagem
        /// entries, and returns true at the first flagged item. Lists already set to null by a save
        /// no longer count, and a null viagem reports false.
        /// </summary>
        public static bool AlterouRegistros()
        {
            if (viagem != null)
            {
                //Despesa da viagem
                if (viagem.listDespesaViagem != null)
                {
                    if (viagem.listDespesaViagem.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                    {
                        return true;
                    }

                    foreach (DespesaViagem desVia in (viagem.listDespesaViagem))
                    {

                        //Anexos
                        if (desVia.listDespesaAnexo != null)
                        {
                            if (desVia.listDespesaAnexo.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                            {
                                return true;
                            }
                        }

                        //Rateio
                        if (desVia.listRateioDespesaViagem != null)
                        {
                            if (desVia.listRateioDespesaViagem.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                            {
                                return true;
                            }
                        }

                        if (desVia.listLeiDoBemDespesaViagem != null)
                        {
                            if (desVia.listLeiDoBemDespesaViagem.Where(s => s.novo || s.alterado || s.excluido).Count() > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the trip and, with it, RegraAtendimento.atendimento. When viagem is already null
        /// nothing is cleared, so a service left in RegraAtendimento survives.
        /// </summary>
        public static void LimparMemoria()
        {
            if (viagem != null)
            {
                viagem = null;

                //Limpa Memoria em depenciasdo dessa classe
                if (RegraAtendimento.atendimento != null)
                {
                    RegraAtendimento.atendimento = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the trip type demands a service and the trip has none. The
        /// repository is asked only for a saved trip; failing that, any in-memory atendimento with
        /// a non-empty listServicoAtendimento counts. A null type gives false. Example: the type
        /// requires a service, the trip is not yet saved, and one atendimento has two service
        /// entries, so the result is false; with an empty list instead, it is true.
        /// </summary>
        public static bool RequerAtendimentoServico(domain.tipoviagem.TipoViagem tipoViagem = null)
        {
            if (tipoViagem == null) return false;

            if (tipoViagem.requerServicoAtendimento)
            {
                bool hasServico = viagem != null && viagem.idViagem != null ? _repViagem.findViagemTemServico((long)viagem.idViagem) : false;
                if (!hasServico)
                {
                    bool hasListAtendimento = viagem != null && viagem.listAtendimento != null && viagem.listAtendimento.Count > 0 && viagem.listAtendimento.Where(a => (a.listServicoAtendimento != null && a.listServicoAtendimento.Count > 0)).Count() > 0;
                    if (!hasListAtendimento) return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Checks each service of the saved trip against the given times and stops at the first one
        /// out of range, whose message ExisteAtendimentoForaDoIntervaloViagem has already shown.
        /// RegraAtendimento.atendimento must be set, because its idViagem is read without a null
        /// check. When the repository finds no services and that atendimento has a trip id, it
        /// alone is checked. An unsaved or missing trip gives (false, "").
        /// </summary>
        public static Tuple<bool, string> TemAtendimentosForaDoIntervalo(string dataSaidaViagemAtualTxt, string horaSaidaViagemAtualTxt, string horaChegadaViagemAtualTxt, string dataChegadaViagemTxt)
        {
            if (viagem != null)
            {
                if (viagem.idViagem != null)
                {
                    Tuple<bool, string> result = new Tuple<bool, string>(true, null);

                    List<Atendimento> listaAtendimentoIncluidosNaViagem = _repAtendimento.GetAtendimentosPorViagem((long)viagem.idViagem);
                    if (RegraAtendimento.atendimento.idViagem != null)
                    {
                        if (listaAtendimentoIncluidosNaViagem == null || listaAtendimentoIncluidosNaViagem.Count == 0)
                        {
                            listaAtendimentoIncluidosNaViagem = new List<Atendimento> { RegraAtendimento.atendimento };
                        }
                    }

                    foreach (Atendimento atend in listaAtendimentoIncluidosNaViagem)
                    {
                        result = RegraViagem.ExisteAtendimentoForaDoIntervaloViagem(dataSaidaViagemAtualTxt, horaSaidaViagemAtualTxt, horaChegadaViagemAtualTxt, dataChegadaViagemTxt, atend.dataInicio, atend.horaInicio);

                        if (result.Item1)
                        {
                            return new Tuple<bool, string>(true, result.Item2);
                        }
                    }
                }
            }

            return new Tuple<bool, string>(false, "");
        }

        /// <summary>
        /// Builds the trip window from date and time text and tests whether the service started
        /// before the trip left or after it arrived. Parsing uses DateTime.Parse and TimeSpan.Parse
        /// with no catch here, so unreadable text throws to the caller.
        /// </summary>
        public static Tuple<bool, string> ExisteAtendimentoForaDoIntervaloViagem(string dataSaidaViagemAtualTxt, string horaSaidaViagemAtualTxt, string horaChegadaViagemAtualTxt, string dataChegadaViagemTxt, DateTime dataInicio, string horaInicioTxt, bool origemAtendimento = false)
        {

            // && binds tighter than ||, so origemAtendimento alone enables the check even when
            // there is no saved trip.
            if ((viagem != null) && (viagem.idViagem != null) || origemAtendimento)
            {

                DateTime dataInicioViagem = DateTime.Parse(dataSaidaViagemAtualTxt);

                TimeSpan? horaInicioViagem = string.IsNullOrEmpty(horaSaidaViagemAtualTxt) ? (TimeSpan?)null : TimeSpan.Parse(horaSaidaViagemAtualTxt);

                // The departure time is added only when it is given; otherwise departure counts as
                // midnight of the departure day.
                if (horaInicioViagem != null)
                {
                    dataInicioViagem += (TimeSpan)horaInicioViagem;
                }

                DateTime? dataFimViagem = string.IsNullOrEmpty(dataChegadaViagemTxt) ? (DateTime?)null : DateTime.Parse(dataChegadaViagemTxt);

                TimeSpan? horaFimViagem = string.IsNullOrEmpty(horaChegadaViagemAtualTxt) ? (TimeSpan?)null : TimeSpan.Parse(horaChegadaViagemAtualTxt);

                // The arrival time is added only when both arrival date and time are present. An
                // arrival date alone means midnight at the start of that day, so a service at
                // 10:00 on the arrival day counts as outside the trip. With no arrival date, only
                // the lower bound is tested.
                if (dataFimViagem != null && horaFimViagem != null)
                {
                    dataFimViagem = dataFimViagem + horaFimViagem;
                }

                // Only the date part of dataInicio is kept, and a null horaInicioTxt counts as
                // 00:00.
                var dataInicioAtendimento = dataInicio.Date + TimeSpan.Parse(horaInicioTxt ?? "00:00");


                // Both bounds are inclusive: a service that starts exactly at departure or at
                // arrival is inside. Example: departure at 08:00 and a service at 07:30 on the
                // same day makes departure later than the service, so the service is outside.
                if ((dataInicioViagem > dataInicioAtendimento) || ((dataFimViagem != null) && (dataFimViagem < dataInicioAtendimento)))
                {
                    // The message is shown here, so the caller receives only an empty string
                    // alongside the true flag.
                    DCUtils.MostraMensagem("TRDZ_MSG_Atendimento_Mensagem_ForaDoIntervaloDaViagem");
                    return new Tuple<bool, string>(true, string.Empty);
                }
            }

            // (false, null) covers both a service inside the window and a call skipped by the
            // guard.
            return new Tuple<bool, string>(false, null);

        }
    }
}
