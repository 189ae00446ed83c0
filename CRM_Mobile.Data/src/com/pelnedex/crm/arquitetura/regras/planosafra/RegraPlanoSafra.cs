/*
 * Saves, finds and deletes input plan records (PlanoDeInsumo) either through the shared repository
 * or in the plan list held on RegraAtendimento.atendimento, as chosen by the emMemoria flag. The
 * static methods do not throw: each catches any exception, reports it through
 * DCUtils.EnviaInsights and returns a tuple with a success flag and the exception message. The
 * in-memory path writes nothing to the database; it only sets the novo, alterado or excluido flags
 * and edits the shared list. Any in-memory call needs RegraAtendimento.atendimento to be set
 * first.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.pacote;

namespace com.pelnedex.crm.arquitetura.regras.planosafra
{
    public class RegraPlanoSafra
    {
        /// <summary>
        /// One repository instance shared by every database path of this class.
        /// </summary>
        private static PlanoDeInsumoRepository planoDeInsumoDAO = PlanoDeInsumoRepository.Instance;

        /// <summary>
        /// Returns (true, null) on success or (false, message) on any exception. In database mode,
        /// novo overrides the id check that picks insert or update; the in-memory path ignores
        /// novo.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(PlanoDeInsumo planoDeInsumo, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    // Looked up before branching because both insert and update take this package
                    // id. If idSafra, idUnidadeMedidaArea, freteCif or idAtendimento is null, its
                    // .Value throws, and the caller gets (false, message).
                    var idPacotePotencialNivelTecnologico = planoDeInsumoDAO.GetIdPacotePotencialNivelTecnologico(planoDeInsumo.idSafra.Value, planoDeInsumo.idNivelTecnologico);

                    // With novo null, id 0 inserts and any other id updates. novo = true with id
                    // 42 still inserts, and novo = false with id 0 updates using id 0.
                    if (novo ?? planoDeInsumo.idPlanoDeInsumo == 0)
                    {
                        // The insert returns a nullable id. With ?? 0, a null result leaves the id
                        // at 0, so a later call with novo null would insert again.
                        planoDeInsumo.idPlanoDeInsumo = planoDeInsumoDAO.insertPlanoInsumos(
                            planoDeInsumo.idSafra.Value,
                            planoDeInsumo.area,
                            planoDeInsumo.idUnidadeMedidaArea.Value,
                            planoDeInsumo.potencialDeCompra,
                            planoDeInsumo.potencialCompraDolar,
                            planoDeInsumo.idAtendimento.Value,
                            planoDeInsumo.idNivelTecnologico,
                            planoDeInsumo.produtividadePrevista,
                            planoDeInsumo.producaoFidelizada,
                            (int)planoDeInsumo.freteCif.Value,
                            planoDeInsumo.idVinculoImobiliario,
                            planoDeInsumo.metaCif,
                            planoDeInsumo.metaFob,
                            planoDeInsumo.metaTerceiro,
                            planoDeInsumo.taxaServico,
                            planoDeInsumo.quantidadeServico,
                            planoDeInsumo.observacaoServico,
                            planoDeInsumo.prestacaoServico,
                            planoDeInsumo.idUnidadeMedProdutividade,
                            planoDeInsumo.potencialDeCompraTotal,
                            planoDeInsumo.volumeTON,
                            idPacotePotencialNivelTecnologico,
                            planoDeInsumo.PotencialdeCompraTotalDolar,
                            planoDeInsumo.Codigo,
                            planoDeInsumo.idTipoParceiro,
                            planoDeInsumo.DataInicioVigencia,
                            planoDeInsumo.DataFimVigencia,
                            planoDeInsumo.IDFilial,
                            planoDeInsumo.IDUsuarioCadastro,
                            planoDeInsumo.idParceiro,
                            planoDeInsumo.IDLocal,
                            planoDeInsumo.DataCadastro
                            
                        )??0;
                        
                    }
                    else
                    {
                        // The update is keyed by idPlanoDeInsumo. It does not receive Codigo,
                        // idAtendimento, IDUsuarioCadastro or DataCadastro, so those values are
                        // written only on insert.
                        planoDeInsumoDAO.updatePlanoInsumos(
                            planoDeInsumo.area,
                            planoDeInsumo.idUnidadeMedidaArea.Value,
                            planoDeInsumo.potencialDeCompra,
                            planoDeInsumo.potencialCompraDolar,
                            planoDeInsumo.idNivelTecnologico,
                            planoDeInsumo.produtividadePrevista,
                            planoDeInsumo.producaoFidelizada,
                            (int)planoDeInsumo.freteCif.Value,
                            planoDeInsumo.idVinculoImobiliario,
                            planoDeInsumo.idPlanoDeInsumo,
                            planoDeInsumo.metaCif,
                            planoDeInsumo.metaFob,
                            planoDeInsumo.metaTerceiro,
                            planoDeInsumo.taxaServico,
                            planoDeInsumo.quantidadeServico,
                            planoDeInsumo.observacaoServico,
                            planoDeInsumo.prestacaoServico,
                            planoDeInsumo.idSafra.Value,
                            planoDeInsumo.potencialDeCompraTotal,
                            planoDeInsumo.volumeTON,
                            idPacotePotencialNivelTecnologico,
                            planoDeInsumo.PotencialdeCompraTotalDolar,
                            planoDeInsumo.idTipoParceiro,
                            planoDeInsumo.DataInicioVigencia,
                            planoDeInsumo.DataFimVigencia,
                            planoDeInsumo.IDFilial,
                            planoDeInsumo.idParceiro,
                            planoDeInsumo.IDLocal
                        );
                    }
                    // Reached only if the insert or update returned without throwing.
                    planoDeInsumo.salvo = true;
                }
                else
                {
                    // In memory, only an id of 0 marks a record as new.
                    if (planoDeInsumo.idPlanoDeInsumo == 0)
                    {
                        // The record gets a real id at once, so later finds, updates and deletes
                        // can match it in the list by id.
                        planoDeInsumo.idPlanoDeInsumo = DralaTra.getInstance().getNextID("PLANODEINSUMO");
                        planoDeInsumo.novo = true;
                        // The list is created on the first in-memory insert.
                        if (RegraAtendimento.atendimento.listPlanoDeInsumo == null)
                            RegraAtendimento.atendimento.listPlanoDeInsumo = new List<PlanoDeInsumo>() { planoDeInsumo };
                        else
                            RegraAtendimento.atendimento.listPlanoDeInsumo.Add(planoDeInsumo);
                    }
                    else
                    {
                        // An existing record keeps any novo flag and also gets alterado.
                        planoDeInsumo.alterado = true;
                        // Removes the entry with the same id and appends the new object. If no
                        // match exists, FirstOrDefault gives null, Remove does nothing, and the
                        // record is simply added. A null list throws here, which returns (false,
                        // message). The reordering below puts the replaced record back in
                        // ascending id order.
                        RegraAtendimento.atendimento.listPlanoDeInsumo.Remove(RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == planoDeInsumo.idPlanoDeInsumo).FirstOrDefault());
                        RegraAtendimento.atendimento.listPlanoDeInsumo.Add(planoDeInsumo);

                        //reordenando lista
                        RegraAtendimento.atendimento.listPlanoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.OrderBy(s => s.idPlanoDeInsumo).ToList();
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then returns its message instead of rethrowing.
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return Tuple.Create(false, ex.Message);
            }

            return Tuple.Create(true, (string)null);
        }

        /// <summary>
        /// Returns (plan, found, message). The message is "Registro não encontrado" when no record
        /// is found, or the exception message if an exception is caught.
        /// </summary>
        public static Tuple<PlanoDeInsumo, bool, string> FindPlanoDeInsumo(long idPlanoDeInsumo, bool emMemoria = false)
        {
            string msgName = "Registro não encontrado";
            PlanoDeInsumo planoDeInsumo = null;
            try
            {
                if (!emMemoria)
                {
                    planoDeInsumo = planoDeInsumoDAO.findPlanoDeInsumo(idPlanoDeInsumo, true);
                }
                else
                {
                    // A null list gives "not found" rather than an exception. Records flagged
                    // excluido are still returned from memory.
                    if (RegraAtendimento.atendimento.listPlanoDeInsumo != null)
                        planoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoDeInsumo).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindPlanoDeInsumo");
                return Tuple.Create(planoDeInsumo, false, ex.Message);
            }
            // Example: no match for id 7 gives (null, false, "Registro não encontrado"); a match
            // gives (plan, true, null).
            return Tuple.Create(planoDeInsumo, planoDeInsumo != null, planoDeInsumo != null ? (string)null : msgName);
        }

        /// <summary>
        /// In memory, the record is only flagged excluido and stays in the list, so
        /// FindPlanoDeInsumo can still return it.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idPlanoDeInsumo, bool emMemoria = false)
        {
            var msgName = "Registro não encontrado";
            bool hasResult = false;
            try
            {
                if (!emMemoria)
                {
                    // The result is whatever the repository reports; false gives the "not found"
                    // message below.
                    hasResult = planoDeInsumoDAO.deletePlanoDeInsumo(idPlanoDeInsumo);
                }
                else
                {
                    if (RegraAtendimento.atendimento.listPlanoDeInsumo != null)
                    {
                        var planoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoDeInsumo).FirstOrDefault();
                        // An id with no matching record, or a null list, leaves hasResult false.
                        hasResult = planoDeInsumo != null;
                        if (hasResult)
                            planoDeInsumo.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return Tuple.Create(false, ex.Message);
            }
            // Example: deleting an unknown id in memory returns (false, "Registro não
            // encontrado").
            return Tuple.Create(hasResult, hasResult ? (string)null : msgName);
        }
        /// <summary>
        /// Unlike the other methods, this one is an instance method and has no try/catch, so
        /// repository exceptions reach the caller.
        /// </summary>
        public List<Pacote> findPacotesDoPlanoDeInsumo(long idPlanoInsumo)
        {
            return planoDeInsumoDAO.findPacotesDoPlanoDeInsumo(idPlanoInsumo);
        }
    }
}
