/*
 * Declares save, delete and lookups for Vistoria. ProdutividadeProdutor returns an
 * OcorrenciaVistoria for the given partner, harvest, property, plot, variety and on-screen
 * productivity and area values.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.domain.ocorrenciavistoria;

namespace com.pelnedex.crm.contracts.vistoria
{
    public interface IVistoriaRepository
    {
        /// <summary>
        /// novo is a nullable bool that defaults to null, so callers have three states to pass.
        /// </summary>
        Boolean Salvar(Vistoria vistoria, Boolean? novo = null);
        Boolean Excluir(long idVistoria);
        List<Vistoria> findVistorias(long? idParceiro, long? idAtendimento, DateTime? dataCadastro);
        OcorrenciaVistoria ProdutividadeProdutor(long idParceiro, long idSafra, long? idVinculoImobiliario, long? idTalhao, long? idVistoria, decimal ProdutividadeTela, decimal AreaTela, long idtalhaoFisico, long idvariedade);        
        Vistoria FindVistoria(long idVistoria);
    }
}
